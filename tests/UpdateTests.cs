/*
 * Runs the program against a local update server. CatalogServer serves a catalog folder on a free
 * port and points WebRequest.DefaultWebProxy at it, so every request the program makes reaches
 * that server. Each test pairs it with a TestData folder and calls SetEditorPath before creating
 * forms or Biz objects, so that reads and writes go to the copied database. Templates, elements
 * and the local version are seeded, and the update flows are driven through MainFrm. Assertions
 * then read back the resulting database ids, files and tiles. The proxy is process-wide state,
 * which is why TestData turns off parallel test runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using taltedex.Biz;
using taltedex.DAL;
using taltedex.Editor;
using taltedex.Editor.BizCtrl;
using Xunit;

namespace taltedex.Tests
{
    /// <summary>
    /// The update server stand-in on a free port with its shipped catalog; every request of the
    /// program goes to it, as http_proxy sends it when the program runs.
    /// </summary>
    public sealed class CatalogServer : IDisposable
    {
        private readonly UpdateServer.Server server;
        /// <summary>
        /// Captured at construction so that Dispose can put back whatever proxy was active before.
        /// </summary>
        private readonly IWebProxy proxy = WebRequest.DefaultWebProxy;

        public CatalogServer(string catalog = null)
        {
            // Port 0 lets the server choose a free port, read back through server.Port; a null
            // catalog means the shipped catalog folder beside the test assembly.
            server = new UpdateServer.Server(0, catalog ?? AppDomain.CurrentDomain.BaseDirectory + "/catalog");
            server.Start();
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + server.Port);
        }

        public void Dispose()
        {
            WebRequest.DefaultWebProxy = proxy;
            server.Stop();
        }
    }

    public class UpdateTests
    {
        [Fact]
        public void StartUpDeletesWithdrawnTemplatesAndElementsTheServerDropsAndOffersANewerVersion()
        {
            using (TestData t = new TestData())
            using (new CatalogServer())
            {
                t.SetEditorPath();
                // Seeds templates 1, 7 and 8, and below elements 2 and 9, so the server's catalog
                // can keep some and drop others.
                foreach (int seq in new[] { 1, 7, 8 }) new ModelBiz(t.Root, "", "").savemodel(seq + ",10,1,'t','8寸','2026-01-01',0,1,1,1,1,600,400,0", seq);
                DataAccess.executeSql("insert into Elements values(2,1,'2026-01-01',1)");
                DataAccess.executeSql("insert into Elements values(9,1,'2026-01-01',1)");
                // A local version of 0.9 is lower than the catalog's, so startup shows a message
                // offering a newer version.
                File.WriteAllText(t.Root + "/App.txt", "0.9");
                Func<string> offer = EditorTests.CloseNextMessageBox();
                // After 3 seconds every open MainFrm is closed, so running the entry point below
                // can end and the test goes on.
                Timer close = new Timer { Interval = 3000 };
                close.Tick += delegate { close.Stop(); foreach (MainFrm f in Application.OpenForms.OfType<MainFrm>().ToArray()) f.Close(); };
                close.Start();

                // Runs the program's parameterless entry point, including its startup update check
                // against the catalog server.
                typeof(MainFrm).Assembly.EntryPoint.Invoke(null, null);

                Assert.Contains("更新", offer());
                // Only template 1 remains, so 7 and 8 were deleted; likewise element 9 was deleted
                // and 2 kept.
                Assert.Equal("1-10", new ModelBiz(t.Root, "", "").GetAllModelIds());
                Assert.Equal("2", new ElementBiz(0, t.Root, "", "").GetAllElementIds());
            }
        }

        [Fact]
        public void TheUpdatePageListsNewTemplatesAndDownloadsOne()
        {
            using (TestData t = new TestData())
            using (new CatalogServer())
            {
                t.SetEditorPath();
                MainFrm mf = new MainFrm();
                // Reading Handle creates the form's window without showing it.
                Assert.NotEqual(IntPtr.Zero, mf.Handle);
                mf.LoadPage(3);
                Update update = mf.Controls.OfType<Update>().Single();
                ModelBtnNew[] tiles = update.Controls.Find("modellistflpanel", true)[0].Controls.Cast<ModelBtnNew>().ToArray();
                // The shipped catalog offers templates 1 and 2, in that order.
                Assert.Equal(new[] { 1, 2 }, tiles.Select(b => b.seq).ToArray());

                update.downloadmodel(tiles[1]);
                // The download brings the template's xml and preview, plus the editor-size ("s")
                // backgrounds and layouts 3 and 4.
                foreach (string f in new[] { "Models/1/2.xml", "Models/1/2.png", "BgImgs/1/3s.jpg", "BgImgs/1/4s.jpg", "LayerOuts/1/3s.png", "LayerOuts/1/4s.png" })
                {
                    Assert.True(File.Exists(t.Root + "/data/" + f), f);
                }
                Assert.Equal("2-10", new ModelBiz(t.Root, "", "").GetAllModelIds());

                // The product list must now show the downloaded template as its only tile.
                mf.LoadPage(0);
                ModelBtn tile = mf.Controls.OfType<ProductList>().Single().Controls.Find("modellistflpanel", true)[0].Controls.Cast<ModelBtn>().Single();
                Assert.Equal(2, tile.seq);
                mf.Dispose();
            }
        }

        [Fact]
        public void TheUpdatePageFindsNothingNewWhenTheServerListsNoTemplate()
        {
            using (TestData t = new TestData())
            {
                string catalog = t.Root + "/catalog";
                Directory.CreateDirectory(catalog);
                foreach (string f in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory + "/catalog")) File.Copy(f, catalog + "/" + Path.GetFileName(f));
                // Same catalog, but with an empty template list, so the server offers nothing.
                File.WriteAllText(catalog + "/models.txt", "");
                using (new CatalogServer(catalog))
                {
                    t.SetEditorPath();
                    // One template is installed locally, so the update page has something to
                    // compare the empty list against.
                    new ModelBiz(t.Root, "", "").savemodel("1,10,1,'海边','8寸','2026-03-01',0,1,1,2,1,613,370,0", 1);
                    MainFrm mf = new MainFrm();
                    Assert.NotEqual(IntPtr.Zero, mf.Handle);
                    Func<string> shown = EditorTests.CloseNextMessageBox();
                    mf.LoadPage(3);
                    // The update page reports through a message box that nothing needs updating.
                    Assert.Contains("不需要更新", shown());
                    mf.Dispose();
                }
            }
        }

        [Fact]
        public void TheEditorsElementDownloadAddsTheNewBordersAndStickers()
        {
            using (TestData t = new TestData())
            using (new CatalogServer())
            {
                t.SetEditorPath();
                EditorTests.AddTemplate(t.Root);
                // Element class 1 and element 2 with its image exist beforehand; the download
                // should add only what is missing.
                DataAccess.executeSql("insert into ElementClass values(1,'简约花边',1)");
                DataAccess.executeSql("insert into Elements values(2,1,'2026-01-01',1)");
                Directory.CreateDirectory(t.Root + "/data/Elements/1");
                new System.Drawing.Bitmap(20, 20).Save(t.Root + "/data/Elements/1/2.png", System.Drawing.Imaging.ImageFormat.Png);
                Directory.CreateDirectory(t.Root + "/w/trip/photos/textpic");
                MainFrm mf = new MainFrm();
                Assert.NotEqual(IntPtr.Zero, mf.Handle);
                // Opens template 1 on a project file under w/trip, whose photos/textpic folder was
                // created above.
                mf.modelinfo = "1";
                mf.filename = t.Root + "/w/trip.cpf";
                mf.LoadPage(1);
                EditorMainPan editor = mf.Controls.OfType<EditorMainPan>().Single();

                // Invokes the editor's label1_Click handler by name, which starts the element
                // download.
                EditorWork.Call(editor, "label1_Click", null, EventArgs.Empty);

                // Ids are compared as sorted strings: elements 1 to 5 now exist, and 5.png was
                // saved to disk.
                Assert.Equal(new[] { "1", "2", "3", "4", "5" }, new ElementBiz(0, t.Root, "", "").GetAllElementIds().Split(',').OrderBy(s => s).ToArray());
                Assert.True(File.Exists(t.Root + "/data/Elements/1/5.png"));
                // The element panel then shows two PicItem tiles.
                Assert.Equal(2, editor.Controls.Find("elementflpanel", true)[0].Controls.OfType<PicItem>().Count());
                mf.Dispose();
            }
        }
    }
}
