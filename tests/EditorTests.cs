/*
 * Tests the product list, new-work creation and reopening, order handling, and editor parts on
 * their own: RTF line wrapping, a shaped photo frame and the preview box's image transition. Tests
 * that need data make a TestData and point the editor at it, and AddTemplate writes a small
 * four-page template into such a root. CloseNextMessageBox answers message boxes from a WinForms
 * timer that ticks inside the box's modal loop; EditorJobTests uses it too. Internal classes and
 * private members are reached by reflection through EditorWork's helpers.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using taltedex.Biz;
using taltedex.DAL;
using taltedex.Editor;
using taltedex.Editor.BizCtrl;
using taltedex.Model;
using Xunit;

namespace taltedex.Tests
{
    public class EditorTests
    {
        [Fact]
        public void ProductListShowsTheClassesAndTemplatesOfTheDatabase()
        {
            using (TestData t = new TestData())
            {
                t.SetEditorPath();
                // Three classes; the class panel below lists the first two together with a name
                // that is not inserted here.
                DataAccess.executeSql("insert into ModelClass values(10,'家庭相册',1,3)");
                DataAccess.executeSql("insert into ModelClass values(11,'贺卡',1,5)");
                DataAccess.executeSql("insert into ModelClass values(12,'台历',0,5)");
                DataAccess.executeSql("insert into Style values(1,'清新')");
                // Sixteen templates, seq 4 to 19, in class 10 at 8寸, plus seq 3 at 10寸 in class 10
                // and seq 2 in class 11.
                for (int seq = 4; seq < 20; seq++) new ModelBiz(t.Root, "", "").savemodel(seq + ",10,1,'海边','8寸','2026-01-01',0,1,1,1,1,800,600,0", seq);
                new ModelBiz(t.Root, "", "").savemodel("3,10,1,'花园','10寸','2026-01-01',0,1,1,1,1,800,600,0", 3);
                new ModelBiz(t.Root, "", "").savemodel("2,11,1,'新年','8寸','2026-01-01',0,1,1,1,1,800,600,0", 2);

                MainFrm mf = new MainFrm();
                Assert.NotEqual(IntPtr.Zero, mf.Handle);
                mf.LoadPage(0);
                ProductList pl = mf.Controls.OfType<ProductList>().Single();
                Control classes = pl.Controls.Find("modelclassflpanel", true)[0];
                Assert.Equal(new[] { "相册制作", "家庭相册", "卡片制作" }, classes.Controls.Cast<ModelListItem>().Select(i => i.text).ToArray());
                Control list = pl.Controls.Find("modellistflpanel", true)[0];
                ModelBtn[] tiles = list.Controls.Cast<ModelBtn>().ToArray();
                // 15 of the 17 templates of class 10 are tiled, highest seq first: seq 19 leads
                // and is chosen, and every tile lies within the list.
                Assert.Equal(15, tiles.Length);
                Assert.Equal(19, tiles[0].seq);
                Assert.True(tiles[0].ifchose);
                Assert.All(tiles, tile => Assert.True(list.ClientRectangle.Contains(tile.Bounds), tile.Bounds.ToString()));

                // A size filter holds within its subclass; another subclass shows all its sizes,
                // and one with no template at all can be filtered too.
                ((ComboBox)pl.Controls.Find("sizecmb", true)[0]).SelectedValue = "10寸";
                // The 10寸 filter leaves seq 3 alone.
                EditorWork.Call(pl, "submitpic_Click", null, EventArgs.Empty);
                Assert.Equal(new[] { 3 }, list.Controls.Cast<ModelBtn>().Select(b => b.seq).ToArray());
                // The card class lists seq 2; class 12 has no template, and filtering it empties
                // the list.
                EditorWork.Call(pl, "chosebigitem", classes.Controls.Cast<ModelListItem>().Single(i => i.text == "卡片制作"));
                Assert.Equal(new[] { 2 }, list.Controls.Cast<ModelBtn>().Select(b => b.seq).ToArray());
                EditorWork.Call(pl, "chosesmallitem", classes.Controls.Cast<ModelListItem>().Single(i => i.text == "台历"));
                EditorWork.Call(pl, "submitpic_Click", null, EventArgs.Empty);
                Assert.Empty(list.Controls);

                // Loading page 0 again keeps one product list instead of adding a second.
                mf.LoadPage(0);
                Assert.Single(mf.Controls.OfType<ProductList>());
                mf.Dispose();
            }
        }

        /// <summary>
        /// Template 1 (class 10) with one H, two M and one E page, each 600 x 400 with one
        /// background and one layout of one frame, laid out as the update page downloads it.
        /// </summary>
        internal static void AddTemplate(string root)
        {
            // The folders that the files below are saved into are made first.
            foreach (string d in new[] { "/data/Models/1", "/data/BgImgs/1", "/data/LayerOuts/1", "/printer/data/Models/1" }) System.IO.Directory.CreateDirectory(root + d);
            // One frame from (100,100) to (300,300) on the 600x400 page; the print page is the
            // same layout at zoom 4, 2400x1600.
            RectDist[] frames = { new RectDist { startX = 100, startY = 100, endX = 300, endY = 300 } };
            Page p = new Page { pagename = "页", zoom = 4 };
            p.ppage = new PPage { width = 600, height = 400, bgimgs = new[] { new Bgimage { seq = 1 } }, los = new[] { new LayOut { seq = 1, rds = frames } } };
            p.opage = new OPage { width = 2400, height = 1600, bgimgs = p.ppage.bgimgs, los = p.ppage.los };
            // The same Page object serves as all four pages: one H, two M and one E.
            taltedex.Model.Model m = new taltedex.Model.Model { seq = 1, modelname = "海边", classseq = 10, size = "8寸", loop = 1, movieflag = 0, hpages = new[] { p }, mpages = new[] { p, p }, epages = new[] { p } };
            // The template goes into root and its print data into root/printer.
            new XmlPub().SaveToFiles(m, root, root + "/printer");
            Bitmap bg = new Bitmap(600, 400);
            using (Graphics g = Graphics.FromImage(bg)) g.Clear(Color.Beige);
            bg.Save(root + "/data/BgImgs/1/1s.jpg", System.Drawing.Imaging.ImageFormat.Jpeg);
            bg.Save(root + "/data/Models/1/1.png", System.Drawing.Imaging.ImageFormat.Png);
            Bitmap lo = new Bitmap(600, 400);
            // Black with a nearly clear white square over the frame: SourceCopy writes alpha 1 as
            // it is instead of blending, and 201 covers 100 to 300 inclusive.
            using (Graphics g = Graphics.FromImage(lo)) { g.Clear(Color.Black); g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy; g.FillRectangle(new SolidBrush(Color.FromArgb(1, 255, 255, 255)), 100, 100, 201, 201); }
            lo.Save(root + "/data/LayerOuts/1/1s.png", System.Drawing.Imaging.ImageFormat.Png);
            // The database row for template 1 in class 10 at 600x400.
            new ModelBiz(root, "", "").savemodel("1,10,1,'海边','8寸','2026-01-01',0,1,1,2,1,600,400,0", 1);
        }

        [Fact]
        public void NewWorkWritesAPageEntryPerTemplatePageAndOpensAgain()
        {
            using (TestData t = new TestData())
            {
                t.SetEditorPath();
                AddTemplate(t.Root);
                System.IO.Directory.CreateDirectory(t.Root + "/w/trip/photos/textpic");
                MainFrm mf = new MainFrm();
                Assert.NotEqual(IntPtr.Zero, mf.Handle);
                mf.modelinfo = "1";
                mf.filename = t.Root + "/w/trip.cpf";
                // The new work writes trip.cpf with modelinfo 1 and four page entries, one per
                // template page; LoadPage(2) then opens it from the loaded XML.
                mf.LoadPage(1);
                Assert.Single(mf.Controls.OfType<EditorMainPan>());
                System.Xml.XmlDocument work = new System.Xml.XmlDocument();
                work.Load(t.Root + "/w/trip.cpf");
                Assert.Equal("1", work.DocumentElement.GetAttribute("modelinfo"));
                Assert.Equal(4, work.SelectNodes("//page").Count);

                mf.xmldoc = work;
                mf.LoadPage(2);
                Assert.Single(mf.Controls.OfType<EditorMainPan>());

                // A work already unpacked stays when its template is missing, and an archive
                // with no work in it keeps its name.
                System.IO.File.WriteAllText(t.Root + "/w/old.cpf", "<work modelinfo=\"99\"/>");
                System.IO.Directory.CreateDirectory(t.Root + "/w/old");
                mf.LoadPage(0);
                ProductList pl = mf.Controls.OfType<ProductList>().Single();
                // Template 99 does not exist, so a message is shown and the file and its folder
                // stay.
                Func<string> shown = CloseNextMessageBox();
                pl.openolddoc(t.Root + "/w/old.cpf");
                Assert.Contains("不存在", shown());
                Assert.True(System.IO.File.Exists(t.Root + "/w/old.cpf"));
                Assert.True(System.IO.Directory.Exists(t.Root + "/w/old"));
                // An archive holding only note.txt.
                using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(System.IO.File.Create(t.Root + "/w/bad.cpf")))
                {
                    zip.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("note.txt"));
                    zip.Write(new byte[] { 65 }, 0, 1);
                }
                // Up to two boxes are closed; the message text is checked and bad.cpf stays.
                shown = CloseNextMessageBox(null, null);
                pl.openolddoc(t.Root + "/w/bad.cpf");
                Assert.Contains("破坏", shown());
                Assert.True(System.IO.File.Exists(t.Root + "/w/bad.cpf"));
                mf.Dispose();
            }
        }

        /// <summary>
        /// Answers the next message boxes that the program shows, in turn, by the button whose
        /// text is given (Yes, No, Cancel), or closes one box when none is given; gives back
        /// their texts.
        /// </summary>
        internal static Func<string> CloseNextMessageBox(params string[] answers)
        {
            // With no answers one null is queued, which closes a single box without clicking.
            System.Collections.Generic.Queue<string> left = new System.Collections.Generic.Queue<string>(answers.Length == 0 ? new string[] { null } : answers);
            System.Collections.Generic.List<string> texts = new System.Collections.Generic.List<string>();
            // Ticks every 200 ms on the UI thread, also while a message box's modal loop runs.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += delegate
            {
                // A box is any visible open form whose type is named MessageBoxForm.
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
                if (box == null || left.Count == 0) return;
                string answer = left.Dequeue();
                // Every private string field of the box is joined with "|", so caption and text
                // can both be matched.
                texts.Add(string.Join("|", box.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(box))));
                // Button text is matched with "&" mnemonics removed; with no match, as for a null
                // answer, the box is just closed.
                Button button = box.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == answer);
                if (button != null) button.PerformClick(); else box.Close();
                // Stops once every answer is used; the returned function disposes the timer and
                // joins the texts one per line, so call it after the action that shows the boxes.
                if (left.Count == 0) timer.Stop();
            };
            timer.Start();
            return () => { timer.Dispose(); return string.Join("\n", texts); };
        }

        [Fact]
        public void AnOrderGetsTheUnpaidAnswerAndLeavesTheProductList()
        {
            using (TestData t = new TestData())
            {
                t.SetEditorPath();
                MainFrm mf = new MainFrm();
                Assert.NotEqual(IntPtr.Zero, mf.Handle);
                // With orderinfo set, LoadPage(4) sends the order, shows the unpaid answer and
                // returns to the product list.
                mf.orderinfo = "1|" + t.Root + "/w/trip.cpf";
                Func<string> shown = CloseNextMessageBox();
                mf.LoadPage(4);
                Assert.Contains("unpaid", shown());
                Assert.Single(mf.Controls.OfType<ProductList>());
                mf.Dispose();
            }
        }

        [Fact]
        public void AWordThatWrapsTakesItsWholeWidthOntoTheNewLine()
        {
            // RtfLineList is internal; it is built with the given width and the other two
            // arguments as they stand.
            Type type = typeof(MainFrm).Assembly.GetType("taltedex.Editor.Biz.RtfLineList");
            Font font = new Font(FontFamily.GenericSansSerif, 20);
            Func<int, System.Collections.ArrayList> lines = width =>
            {
                object list = Activator.CreateInstance(type, width, 1000, 96);
                foreach (string text in new[] { "xx", " ", "中a", "bbbb" })
                {
                    type.GetMethod("AddString").Invoke(list, new object[] { text, font, Color.Black, HorizontalAlignment.Left });
                }
                return (System.Collections.ArrayList)EditorWork.Get(list, "RtfLines");
            };
            // Width of the whole text on one line, from a 10000-wide list.
            float oneLine = (float)EditorWork.Get(lines(10000)[0], "Length");
            // Too narrow for "bbbb", the line break moves "中a" down with it.
            object second = lines((int)oneLine - 1)[1];
            System.Collections.ArrayList parts = (System.Collections.ArrayList)EditorWork.Get(second, "RtfStrings");
            Assert.Equal(2, parts.Count);
            Assert.Equal(parts.Cast<object>().Sum(part => ((SizeF)EditorWork.Get(part, "SizeF")).Width), (float)EditorWork.Get(second, "Length"), 2);
        }

        [Fact]
        public void AShapedFrameReachingPastTheLayoutsTopLeftTakesItsShapeThere()
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            Bitmap layout = new Bitmap(100, 100);
            using (Graphics g = Graphics.FromImage(layout)) { g.Clear(Color.Black); g.FillRectangle(Brushes.White, 0, 0, 30, 30); }
            // Starting at (-10,-10), the frame places the layout's corner at its own (10,10), so
            // the layout's white 30x30 square gives a region at (10,10) of 30x30.
            PhotoFrame frame = new PhotoFrame(new RectDist { flag = 3, startX = -10, startY = -10, endX = 40, endY = 40 }, layout, 0, 1);
            using (Graphics g = frame.CreateGraphics())
            {
                Assert.Equal(new RectangleF(10, 10, 30, 30), frame.Region.GetBounds(g));
            }
        }

        [Fact]
        public void PreviewBoxTransitionEndsOnTheNewImage()
        {
            PreviewBox pb = new PreviewBox();
            Assert.NotEqual(IntPtr.Zero, pb.Handle);
            Bitmap first = new Bitmap(40, 30), second = new Bitmap(40, 30), third = new Bitmap(40, 30);
            using (Graphics g = Graphics.FromImage(second)) g.Clear(Color.Red);
            // Setting ShowImage twice starts a transition from first to second, and ChangeEnabled
            // is false while it runs.
            pb.ShowImage = first;
            pb.ShowImage = second;
            Assert.False(pb.ChangeEnabled);
            // The frames are shown on the control's own thread, from its message loop.
            Thread.Sleep(300);
            // Still on the first image after 300 ms, since no messages are pumped before DoEvents.
            Assert.Same(first, pb.Image);
            // Pumps messages for up to two seconds until a transition frame replaces first.
            for (int i = 0; i < 100 && pb.Image == first; i++) { Thread.Sleep(20); Application.DoEvents(); }
            // An image set while a frame shows leaves that frame whole, and the transition ends
            // on it.
            pb.ShowImage = third;
            // The frame shown while the new image is set keeps the 40-pixel width.
            Assert.Equal(40, pb.Image.Width);
            // Waits up to five seconds for the transition to end, then Image and ShowImage both
            // hold third.
            for (int i = 0; i < 100 && !pb.ChangeEnabled; i++) { Thread.Sleep(50); Application.DoEvents(); }
            Assert.True(pb.ChangeEnabled);
            Assert.Same(third, pb.Image);
            Assert.Same(third, pb.ShowImage);
        }
    }
}
