// Stand-in for Unity's UnityEngine.WWWForm: the headers a form post would send.
using System.Collections.Generic;

namespace UnityEngine
{
    public class WWWForm
    {
        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }
}
