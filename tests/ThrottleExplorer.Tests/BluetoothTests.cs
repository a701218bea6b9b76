/*
 * Checks that Send using Bluetooth can't run while BLUETOOTH_DEVICES is unset, nor for a held
 * folder, and that choosing it for a held file copies that file into the chosen device's folder
 * and reports OK. The variable is cleared in finally so later tests start with it unset.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ThrottleExplorer.Core;
using Xunit;

namespace ThrottleExplorer.Tests
{
    public class BluetoothTests
    {
        [Fact]
        public void SendsTheHeldFileToTheChosenDevice()
        {
            Explorer.Run(x =>
            {
                // The name contains percent-sign characters, which must reach the device folder
                // exactly as written.
                x.Make("50%25.txt", "payload");
                x.Make("Sub", null);
                // The device folder's parent becomes BLUETOOTH_DEVICES below, so the picker lists
                // this one device.
                string device = x.Make("devices/00AA11BB22CC", null);
                x.Open(x.Folder);
                x.Hold(x.Row("50%25.txt"));
                Assert.False(new SendBT().CanBeRunned());
                Environment.SetEnvironmentVariable("BLUETOOTH_DEVICES", Path.GetDirectoryName(device));
                try
                {
                    x.Tap(new System.Drawing.Point(1, x.FilesLayer.FocusArea.Bottom - 1));
                    x.Hold(x.Row("Sub"));
                    Assert.False(new SendBT().CanBeRunned());
                    x.Tap(new System.Drawing.Point(1, x.FilesLayer.FocusArea.Bottom - 1));
                    string status = null;
                    // Picks the first listed device and presses OK, then reads the text of the
                    // message box that follows and closes it.
                    Explorer.Answer(f =>
                    {
                        ((ListBox)f.Controls[0]).SelectedIndex = 0;
                        Explorer.Press(f, "OK");
                        Explorer.Answer(g => { status = Explorer.MessageText(g); Explorer.Press(g, "OK"); });
                    });
                    x.Hold(x.Row("50%25.txt"));
                    x.Choose("Send using Bluetooth...");
                    Assert.Equal("OK", status);
                    // The copy keeps the original name and content.
                    Assert.Equal("payload", File.ReadAllText(Path.Combine(device, "50%25.txt")));
                }
                finally
                {
                    Environment.SetEnvironmentVariable("BLUETOOTH_DEVICES", null);
                }
            });
        }
    }
}
