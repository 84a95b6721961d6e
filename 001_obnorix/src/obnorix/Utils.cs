using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace obnorix
{
    public static class Utils
    {
        /// <summary>
        /// Lowercase hex MD5 of the UTF-8 text.
        /// </summary>
        public static string Md5Sum(string text)
        {
            byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text));
            StringBuilder hex = new StringBuilder();
            foreach (byte b in hash)
            {
                hex.Append(b.ToString("x2"));
            }
            return hex.ToString();
        }

        /// <summary>
        /// 0 when the screen does not report its dpi.
        /// </summary>
        public static float DeviceDiagonalSizeInInches()
        {
            if (Screen.dpi <= 0)
            {
                return 0;
            }
            float width = Screen.width / Screen.dpi;
            float height = Screen.height / Screen.dpi;
            return Mathf.Sqrt(width * width + height * height);
        }
    }
}
