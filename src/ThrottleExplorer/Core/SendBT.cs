using System;
using InTheHand.Net.Sockets;
using System.Windows.Forms;
using InTheHand.Net.Bluetooth;
using InTheHand.Net;
using ThrottleExplorer.Visual.Layers.Scrollable;
using System.IO;

namespace ThrottleExplorer.Core {
    class SendBT:Action{
        public override void Execute() {
            Item item = Controler.Instance.w.FilesLayer.LastSelectedItem;
            if (item != null && item.tag is FileInfo)
            {
                FileInfo file = (FileInfo)item.tag;
                InTheHand.Windows.Forms.SelectBluetoothDeviceDialog dialog = new InTheHand.Windows.Forms.SelectBluetoothDeviceDialog();
                dialog.ShowAuthenticated =true;
                dialog.ShowRemembered = true;
                dialog.ShowUnknown = true;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    try {
                        // Any exception from building the URI, reading the file or the exchange
                        // lands in the catch below and is reported with one generic message.
                        var u = new Uri("obex://" + dialog.SelectedDevice.DeviceAddress.ToString() + "/" + file.Name);
                        var req = new ObexWebRequest(u);
                        req.ReadFile(file.FullName);

                        var resp = (ObexWebResponse)req.GetResponse();
                        MessageBox.Show(resp.StatusCode.ToString());
                        resp.Close();
                    }
                    catch (Exception) {
                        MessageBox.Show("Unable to send file", "Send file error");
                    }
                    // The catch swallows the exception, so this line restores the cursor after
                    // both success and failure.
                    Cursor.Current = Cursors.Default;
                }
                // Runs whether the user confirmed or cancelled the dialog.
                dialog.Dispose();
            }
        }

        public override bool CanBeRunned() {
            BluetoothRadio br = BluetoothRadio.PrimaryRadio;
            Item item = Controler.Instance.w.FilesLayer.LastSelectedItem;
            // Only FileInfo tags pass, so directory entries cannot be sent.
            return br!= null && item != null && item.tag is FileInfo;
        }
    }
}
