// Stand-in for the Bluetooth library that SendBT calls (see README.md): a device is a subfolder of
// the BLUETOOTH_DEVICES folder, and its name is the device's address.
namespace InTheHand.Net.Sockets
{
    public class BluetoothDeviceInfo
    {
        public readonly string DeviceAddress;

        public BluetoothDeviceInfo(string address)
        {
            DeviceAddress = address;
        }
    }
}
