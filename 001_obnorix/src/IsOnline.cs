/*
 * Tests internet reachability by requesting a fixed web page and reading at most 80 characters of
 * its body. It returns true only when a 2xx response yields more than 70 characters, and false
 * when the request throws.
 */
using System.Net;
using System.IO;

    public class IsOnline
    {
        public static bool IsPlayerOnline()
        {
            string HtmlText = string.Empty;

            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create("http://www.google.com");

            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    // Accepts codes 200 to 298; any other code leaves HtmlText empty, so the
                    // method returns false.
                    if (((int)response.StatusCode < 299) && ((int)response.StatusCode >= 200))
                    {
                        using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                        {
                            char[] cs = new char[80];
                            // Reads fewer than 80 characters only when the body ends first.
                            int count = reader.ReadBlock(cs, 0, cs.Length);
                            for (int i = 0; i < count; i++)
                            {
                                HtmlText += cs[i];
                            }
                        }
                    }
                }
            }

            catch
            {
                // Any exception from the request or the read counts as offline.
                return false;
            }

            // A full block of 80 characters returns true, while a body of 50 characters returns
            // false.
            if (HtmlText.Length > 70)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
