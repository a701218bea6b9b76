// Stand-in for the Bluetooth library that SendBT calls (see README.md): an OBEX push to
// obex://ADDRESS/NAME writes the file's bytes as NAME into the folder of device ADDRESS under
// BLUETOOTH_DEVICES.
using System;
using System.IO;
using System.Net;
using InTheHand.Net.Bluetooth;

namespace InTheHand.Net
{
    public class ObexWebRequest
    {
        private Uri uri;
        private byte[] content = new byte[0];

        public ObexWebRequest(Uri uri)
        {
            this.uri = uri;
        }

        public void ReadFile(string fileName)
        {
            content = File.ReadAllBytes(fileName);
        }

        /// <summary>
        /// NotFound when no device has the Uri's address.
        /// </summary>
        public ObexWebResponse GetResponse()
        {
            string target = uri.OriginalString.Substring(uri.Scheme.Length + 3);
            int slash = target.IndexOf('/');
            string device = Path.Combine(BluetoothRadio.DevicesFolder, target.Substring(0, slash));
            if (!Directory.Exists(device))
                return new ObexWebResponse(HttpStatusCode.NotFound);
            File.WriteAllBytes(Path.Combine(device, target.Substring(slash + 1)), content);
            return new ObexWebResponse(HttpStatusCode.OK);
        }
    }

    public class ObexWebResponse
    {
        public readonly HttpStatusCode StatusCode;

        internal ObexWebResponse(HttpStatusCode status)
        {
            StatusCode = status;
        }

        public void Close()
        {
        }
    }
}
