// Stand-in for the Bluetooth library that SendBT calls (see README.md): the remote devices are the
// subfolders of the folder that the BLUETOOTH_DEVICES environment variable names, each named by
// its address. Without that variable there is no radio.
using System;
using System.IO;

namespace InTheHand.Net.Bluetooth
{
    public class BluetoothRadio
    {
        internal static string DevicesFolder
        {
            get { return Environment.GetEnvironmentVariable("BLUETOOTH_DEVICES"); }
        }

        /// <summary>
        /// Null when the machine has no radio: BLUETOOTH_DEVICES unset or not a folder.
        /// </summary>
        public static BluetoothRadio PrimaryRadio
        {
            get
            {
                string folder = DevicesFolder;
                return folder != null && Directory.Exists(folder) ? new BluetoothRadio() : null;
            }
        }
    }
}
