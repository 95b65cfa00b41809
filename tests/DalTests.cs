/*
 * Tests the file, archive, registry, text and download helpers of IOPub and Download, and the
 * template files of XmlPub. Most cases work in a throwaway folder from TestData. The registry
 * cases add keys under LocalMachine, and the download case starts a local HttpListener on a free
 * port. Archive names, comments and contents are read back with SharpZipLib. The template case
 * saves one Model to an editor root and a printer root and reads each file back.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using taltedex.DAL;
using taltedex.Model;
using Xunit;

namespace taltedex.Tests
{
    public class DalTests
    {
        /// <summary>
        /// xUnit builds a new instance of the test class for each case, so every case gets its own
        /// IOPub.
        /// </summary>
        private readonly IOPub io = new IOPub();

        [Fact]
        public void WorkFolderZipsWithItsCommentAndUnzipsAgain()
        {
            using (TestData t = new TestData())
            {
                Directory.CreateDirectory(t.Root + "/w/旅行/照片");
                File.WriteAllText(t.Root + "/w/旅行/照片/一.jpg", "photo");
                File.WriteAllText(t.Root + "/w/旅行.cpf", "<work/>");
                // With true, the archive is expected to carry the .cpf file lying beside the
                // folder as well as the folder; the comment is stored on the archive, and
                // GetZipWTWName reports that .cpf entry.
                io.ZipFileCreate2(t.Root + "/out.zip", t.Root + "/w/旅行", true, "7|旅行");
                Assert.Equal("7|旅行", io.ReadZipFileComment(t.Root + "/out.zip"));
                Assert.Equal("旅行.cpf", io.GetZipWTWName(t.Root + "/out.zip"));
                io.UnZip(t.Root + "/out.zip", t.Root + "/x");
                Assert.Equal("photo", File.ReadAllText(t.Root + "/x/旅行/照片/一.jpg"));
                Assert.Equal("<work/>", File.ReadAllText(t.Root + "/x/旅行.cpf"));
            }
        }

        [Fact]
        public void UnZipSkipsEntriesOutsideTheFolder()
        {
            using (TestData t = new TestData())
            {
                using (ZipOutputStream zs = new ZipOutputStream(File.Create(t.Root + "/evil.zip")))
                {
                    // Two names climb out of the target folder, one with / and one with \, and one
                    // stays inside; only in.txt may be written, and neither outside path may
                    // appear.
                    foreach (string name in new[] { "../escaped.txt", "..\\x", "in.txt" })
                    {
                        zs.PutNextEntry(new ZipEntry(name));
                        zs.Write(new byte[] { 65 }, 0, 1);
                    }
                }
                Directory.CreateDirectory(t.Root + "/out");
                io.UnZip(t.Root + "/evil.zip", t.Root + "/out");
                Assert.True(File.Exists(t.Root + "/out/in.txt"));
                Assert.False(File.Exists(t.Root + "/escaped.txt"));
                Assert.False(File.Exists(t.Root + "/x"));
            }
        }

        [Fact]
        public void DeleteFolderKeepsTheListedFiles()
        {
            using (TestData t = new TestData())
            {
                Directory.CreateDirectory(t.Root + "/p/sub");
                foreach (string f in new[] { "/p/keep.jpg", "/p/gone.jpg", "/p/sub/s.jpg" }) File.WriteAllText(t.Root + f, "x");
                // Keep-list entries are full paths: listed files stay, other files in the folder
                // go, and the subfolder is left alone. Without a list the whole folder is removed.
                io.DeleteFolder(t.Root + "/p", new ArrayList { Path.GetFullPath(t.Root + "/p/keep.jpg") });
                Assert.True(File.Exists(t.Root + "/p/keep.jpg"));
                Assert.False(File.Exists(t.Root + "/p/gone.jpg"));
                Assert.True(File.Exists(t.Root + "/p/sub/s.jpg"));
                io.DeleteFolder(t.Root + "/p");
                Assert.False(Directory.Exists(t.Root + "/p"));
            }
        }

        [Fact]
        public void WinRarPacksTheFolderThroughTheKeyAndPath()
        {
            using (TestData t = new TestData())
            {
                // Registers the App Paths key with the test's bin folder and puts that folder
                // first on PATH, joined with the Unix ':' separator, so winRAR can find a
                // Winrar.exe there.
                string bin = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\WinRAR.exe");
                key.SetValue("", bin + "/Winrar.exe");
                key.SetValue("Path", bin);
                key.Close();
                Environment.SetEnvironmentVariable("PATH", bin + ":" + Environment.GetEnvironmentVariable("PATH"));
                Directory.CreateDirectory(t.Root + "/work/photos");
                File.WriteAllText(t.Root + "/work/photos/a.jpg", "photo");
                File.WriteAllText(t.Root + "/note.txt", "7|work");
                string current = Environment.CurrentDirectory;
                // The current directory is moved to the data folder for the call and set back in
                // finally, even if the call throws.
                Environment.CurrentDirectory = t.Root;
                try
                {
                    // winRAR returns its fourth argument; the note's text becomes the archive
                    // comment.
                    Assert.Equal("done", io.winRAR(t.Root + "/work", t.Root + "/work.exe", t.Root + "/note.txt", "done", true));
                }
                finally
                {
                    Environment.CurrentDirectory = current;
                }
                // The source folder is removed only after the call returns, so the test waits up
                // to 100 times 100 ms, ten seconds in all, for it to go.
                for (int i = 0; i < 100 && Directory.Exists(t.Root + "/work"); i++) Thread.Sleep(100);
                Assert.False(Directory.Exists(t.Root + "/work"));
                Assert.Equal("7|work", io.ReadZipFileComment(t.Root + "/work.exe"));
                ZipFile zf = new ZipFile(t.Root + "/work.exe");
                Assert.NotNull(zf.GetEntry("work/photos/a.jpg"));
                zf.Close();
            }
        }

        [Fact]
        public void ACreatedFileIsEmptyAndFreeToWrite()
        {
            using (TestData t = new TestData())
            {
                // createFile gives true for a new file and again for an existing one, which it
                // leaves empty.
                Assert.True(io.createFile(t.Root + "/a.txt"));
                File.WriteAllText(t.Root + "/a.txt", "x");
                Assert.True(io.createFile(t.Root + "/a.txt"));
                Assert.Equal("", File.ReadAllText(t.Root + "/a.txt"));
            }
        }

        [Fact]
        public void CharConverterMakesFullWidthTextHalfWidth()
        {
            // Full-width letters, digits, comma and ideographic spaces become their half-width
            // forms; Chinese characters stay as they are.
            Assert.Equal("AB12, x 相册", io.CharConverter("ＡＢ１２，　ｘ　相册"));
            Assert.Equal("", io.CharConverter(""));
        }

        [Fact]
        public void ReadWinExGivesEmptyTextWhenTheValueIsMissing()
        {
            string path = @"SOFTWARE\taltedex-" + Guid.NewGuid().ToString("N");
            Microsoft.Win32.Registry.LocalMachine.CreateSubKey(path).Close();
            // The returned function gives the text of a message box closed in the meantime; the
            // empty result asserted below means none was shown for the missing value.
            Func<string> shown = EditorTests.CloseNextMessageBox();
            try
            {
                Assert.Equal("", io.Read_WinEx(path, "Path"));
                Assert.Equal("", shown());
            }
            finally
            {
                Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(path);
            }
        }

        [Fact]
        public void DelFolderNameJoinsTheDatesPartsByDashes()
        {
            using (TestData t = new TestData())
            {
                DateTime today = DateTime.Today;
                // Month and day are written without leading zeros, and a space follows the day.
                Assert.StartsWith("bl_w1_" + today.Year + "-" + today.Month + "-" + today.Day + " ", io.GetDelFolderName(t.Root, "w1"));
            }
        }

        [Fact]
        public void DownloadGetsPagesAndFilesAndAnswersEmptyWithoutServer()
        {
            // Binding port 0 lets the system choose a free port, which is released at once so that
            // the HttpListener can take it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Thread server = new Thread(() =>
            {
                // The server answers exactly two requests, each with "答:" and the request path,
                // and then stops taking requests.
                for (int i = 0; i < 2; i++)
                {
                    HttpListenerContext ctx = listener.GetContext();
                    byte[] body = Encoding.UTF8.GetBytes("答:" + ctx.Request.Url.AbsolutePath);
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
            });
            server.Start();
            string url = "http://127.0.0.1:" + port + "/";
            Download dl = new Download();
            Assert.Equal("答:/page", dl.GetPage(url + "page"));
            string file = Path.GetTempFileName();
            Assert.True(dl.downloadimage(url + "f.png", file));
            Assert.Equal("答:/f.png", File.ReadAllText(file));
            // Join waits until both answers are sent before the listener stops; after that no
            // server is listening, so GetPage gives "" and downloadimage false.
            server.Join();
            listener.Stop();
            Assert.Equal("", dl.GetPage(url + "page"));
            Assert.False(dl.downloadimage(url + "f.png", file));
            File.Delete(file);
        }

        [Fact]
        public void TemplateFilesReadBackAsTheyWereSaved()
        {
            using (TestData e = new TestData())
            using (TestData g = new TestData())
            {
                // Both roots need the Models folder before SaveToFiles writes 250.xml into it.
                Directory.CreateDirectory(e.Root + "/data/Models/3");
                Directory.CreateDirectory(g.Root + "/data/Models/3");
                Page p = new Page { pagename = "封面", zoom = 2 };
                RectDist[] frames = { new RectDist { flag = 1, startX = 10.5f, startY = 20, endX = 110, endY = 220 }, new RectDist { flag = 4, startX = 1, startY = 2, endX = 3, endY = 4 } };
                // The printer page has its own background, one frame more and one layout more.
                RectDist[] printed = { frames[0], frames[1], new RectDist { flag = 5, startX = 5, startY = 6, endX = 7, endY = 8 } };
                p.ppage = new PPage { width = 600, height = 400, bgimgs = new[] { new Bgimage { seq = 7 } }, los = new[] { new LayOut { seq = 8, rds = frames } } };
                p.opage = new OPage { width = 1200, height = 800, blood = new Blood { left = 3, right = 3, top = 2, bottom = 2 }, bgimgs = new[] { new Bgimage { seq = 9 } }, los = new[] { new LayOut { seq = 8, rds = printed }, new LayOut { seq = 9 } } };
                taltedex.Model.Model m = new taltedex.Model.Model { seq = 250, modelname = "相册", classseq = 10, size = "8寸", loop = 1, movieflag = 2, hpages = new[] { p }, mpages = new[] { p, p }, epages = new Page[0] };
                XmlPub xp = new XmlPub();
                Assert.True(xp.SaveToFiles(m, e.Root, g.Root));

                taltedex.Model.Model er = xp.ReadEditorXml(e.Root + "/data/Models/3/250.xml");
                Assert.Equal("相册", er.modelname);
                Assert.Equal(2, er.mpages.Length);
                // An empty epages array reads back as null, not as an empty array.
                Assert.Null(er.epages);
                Assert.Equal(600, er.hpages[0].ppage.width);
                Assert.Equal(7, er.hpages[0].ppage.bgimgs[0].seq);
                RectDist f = er.hpages[0].ppage.los[0].rds[0];
                Assert.Equal(new float[] { 10.5f, 20, 110, 220 }, new[] { f.startX, f.startY, f.endX, f.endY });
                // In the editor file the first frame's flag 1 reads back as 4, the same as the
                // second frame's.
                Assert.Equal(4, f.flag);
                Assert.Equal(4, er.hpages[0].ppage.los[0].rds[1].flag);

                taltedex.Model.Model gr = xp.ReadPrinterXml(g.Root + "/data/Models/3/250.xml");
                // The printer file keeps each page of mpages, here the same page twice, with its
                // width, bleed, own background and both layouts.
                Assert.Equal(1200, gr.mpages[1].opage.width);
                Assert.Equal(3, gr.hpages[0].opage.blood.left);
                Assert.Equal(2, gr.hpages[0].opage.blood.bottom);
                // Here the first frame keeps its flag 1, and the third frame, which only the
                // printer page has, keeps its 5.
                Assert.Equal(1, gr.hpages[0].opage.los[0].rds[0].flag);
                Assert.Equal(9, gr.hpages[0].opage.bgimgs[0].seq);
                Assert.Equal(new[] { 8, 9 }, gr.hpages[0].opage.los.Select(l => l.seq).ToArray());
                Assert.Equal(5, gr.hpages[0].opage.los[0].rds[2].flag);
            }
        }
    }
}
