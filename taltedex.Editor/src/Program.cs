/*
 * Starts the editor. It reads a config flag, then pulls two integer lists from a web service and
 * deletes matching rows from the local Access database. Next it compares the remote and local
 * version numbers and may launch a separate updater instead of the editor. Otherwise it opens the
 * main form, optionally with a file and working directory taken from the command line. Every
 * network and database step is wrapped so that a failure never stops startup.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using taltedex.DAL;

namespace taltedex.Editor
{
    static class Program
    {
        public static bool ifswfsave = false;
        public static string  EditorPath = Application.StartupPath;
        public static string workdir;
        public static string inworkphotodirname = "photos";
        public static string tickimg = Program.EditorPath + "/images/picktick.png";
        public static string ImagePath = @"images/";
        public static int dpi = 300;
        public static string username = "";
        public static string password = "";
        public static string userinfo = "";
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // If the key is missing, the exception is swallowed and the flag stays false.
            string ifsave = "0";
            try
            {
                ifsave = ConfigurationManager.AppSettings["ifswfsave"].ToString();
            }
            catch
            {
            }
            if (ifsave == "1")
            {
                ifswfsave = true;
            }

            #region  严重问题紧急修正
            ///---删除数据库中过期模板数据---

            try
            {
                Download down = new Download();
                string seqlist = down.GetPage("http://www.photobook.example/cityphotobook/softwareinner/getnewmodels.aspx?f=7");
                // The reply is spliced into SQL only if IsSeqList accepts it, so an empty, failed
                // or malformed reply deletes nothing.
                if (seqlist != null && seqlist.Length > 0 && IsSeqList(seqlist))
                {
                    DataAccess.path = Program.EditorPath + "/data/data.mdb";
                    // Deletes the models whose seq appears in the list.
                    DataAccess.executeSql("delete from models where seq in(" + seqlist + ")");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }

            try
            {
                Download down = new Download();
                string seqlist = down.GetPage("http://www.photobook.example/cityphotobook/softwareinner/getnewmodels.aspx?f=8");
                if (seqlist != null && seqlist.Length > 0 && IsSeqList(seqlist))
                {
                    DataAccess.path = Program.EditorPath + "/data/data.mdb";
                    // This query is the inverse of the first: it deletes every Elements row whose
                    // seq is not in the list.
                    DataAccess.executeSql("delete from Elements where seq not in(" + seqlist + ")");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            #endregion

            //检测更新

            bool ifhasupdate = true;

            if (updatecheck())
            {

                DialogResult dr = MessageBox.Show("发现软件有更新，您现在就要下载更新吗？", "城市快相", System.Windows.Forms.MessageBoxButtons.YesNo);
                // If the user agrees but the updater executable is absent, startup falls through
                // to the editor as if no update were found.
                if (dr.Equals(DialogResult.Yes) && File.Exists(EditorPath + "/taltedex.update.exe"))
                {
                    Process.Start(EditorPath + "/taltedex.update.exe");
                    ifhasupdate = false;
                }
            }

            if (ifhasupdate)
            {
                MainFrm mf = new MainFrm();
                string[] arguments = Environment.GetCommandLineArgs();
                // GetCommandLineArgs puts the executable path at index 0, so three entries mean
                // two user arguments: a file to open and a working directory.
                if (arguments.Length >= 3)
                {
                    FileInfo fi = new FileInfo(arguments[1]);
                    if (File.Exists(fi.FullName))
                    {
                        // The working directory is changed only when the file given as the first
                        // argument exists.
                        Environment.CurrentDirectory = arguments[2].Trim();
                        mf.DefaultPath = fi.FullName;
                
                    }
                }

                // Set before Application.Run so the form sees it. It is a subfolder of the user's
                // Personal folder.
                workdir = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/CityPhotoBook";

                Application.Run(mf);

               
            }

        }

        /// <summary>
        /// Accepts only integers separated by commas with optional whitespace, such as "3, 17,42".
        /// Something like "3;x" or an empty string is rejected.
        /// </summary>
        static bool IsSeqList(string seqlist)
        {
            return Regex.IsMatch(seqlist, @"^\s*\d+(\s*,\s*\d+)*\s*$");
        }

        /// <summary>
        /// Compares both version texts as floats, so "1.2" against "1.15" reports an update because
        /// 1.2 &gt; 1.15. Any download, parse or file error returns false.
        /// </summary>
        static bool updatecheck(){
            Download down = new Download();
            try
            {
                string cloudversion = down.GetPage("http://www.photobook.example/cityphotobook/softwaredown/app.txt");
                float fcloudversion = float.Parse(cloudversion);

                using (StreamReader reader = new StreamReader(Program.EditorPath + "/App.txt"))
                {
                    // The same variable is reused to hold the local version text read from
                    // App.txt.
                    cloudversion = reader.ReadToEnd();
                }
                float flocalversion = float.Parse(cloudversion);
                if (fcloudversion > flocalversion)
                    return true;
            }
            catch
            {
                return false;
            }

            return false;
            
        }
    }
}
