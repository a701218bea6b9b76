// Stand-in for the Bluetooth library that SendBT calls (see README.md): lists the device folders
// under BLUETOOTH_DEVICES and returns the one chosen.
using System;
using System.IO;
using System.Windows.Forms;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;

namespace InTheHand.Windows.Forms
{
    public class SelectBluetoothDeviceDialog : Form
    {
        /// <summary>
        /// This stub never reads these three fields, unlike the library's dialog, which uses them
        /// to choose which devices it lists.
        /// </summary>
        public bool ShowAuthenticated, ShowRemembered, ShowUnknown;
        public BluetoothDeviceInfo SelectedDevice = null;
        private ListBox devices = new ListBox();

        public SelectBluetoothDeviceDialog()
        {
            Text = "Select Bluetooth device";
            devices.Dock = DockStyle.Fill;
            Button ok = new Button();
            ok.Text = "OK";
            ok.Dock = DockStyle.Bottom;
            ok.Click += new EventHandler(ok_Click);
            Controls.Add(devices);
            Controls.Add(ok);
            if (BluetoothRadio.PrimaryRadio != null)
                foreach (DirectoryInfo device in new DirectoryInfo(BluetoothRadio.DevicesFolder).GetDirectories())
                    devices.Items.Add(device.Name);
        }

        private void ok_Click(object sender, EventArgs e)
        {
            if (devices.SelectedItem != null)
            {
                SelectedDevice = new BluetoothDeviceInfo((string)devices.SelectedItem);
                DialogResult = DialogResult.OK;
            }
        }
    }
}
