// Stand-in for Unity's UnityEngine.Networking.DownloadHandler: the body a request received.
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] received = new byte[0];

        public byte[] data { get { return received; } }
        public string text { get { return Encoding.UTF8.GetString(received); } }
    }
}
