using System;
using System.Net;
using System.Text;

namespace taltedex.DAL
{
    /// <summary>
    /// Talks to the update server. A failure gives "" (GetPage) or false (downloadimage), which the
    /// callers read as "cannot reach the server".
    /// </summary>
    public class Download
    {
        public string GetPage(string url)
        {
            try
            {
                using (WebClient wc = new WebClient())
                {
                    wc.Encoding = Encoding.UTF8;
                    return wc.DownloadString(url);
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        public bool downloadimage(string url, string saveFile)
        {
            try
            {
                using (WebClient wc = new WebClient())
                {
                    wc.DownloadFile(url, saveFile);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
