/*
 * Drives the photo-book editor end to end through its own event handlers and private members.
 * EditorWork copies the test catalog into a fresh data root, registers its first template and
 * opens a new work "trip" in a MainFrm. It also gives helpers that reach fields and methods by
 * reflection and send fake mouse input. Modal dialogs are answered by WinForms timers started
 * before the blocking call: they tick inside the dialog's own message loop and act on the form
 * found in Application.OpenForms. Each test builds its own EditorWork in a using block, and
 * Dispose releases the frame before the TestData.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using taltedex.DAL;
using taltedex.Editor;
using taltedex.Editor.BizCtrl;
using Xunit;

namespace taltedex.Tests
{
    /// <summary>
    /// A new work "trip" from the test template, open in the editor, with two photos of the
    /// user's to import: a large one and one too small for print.
    /// </summary>
    public sealed class EditorWork : IDisposable
    {
        /// <summary>
        /// Per-instance test data; Root is the folder that every path of the work, its photos and
        /// the copied catalog is built from.
        /// </summary>
        public readonly TestData Data = new TestData();
        /// <summary>
        /// Built with the field, before the constructor runs; its native window is forced further
        /// down, before any page is loaded into it.
        /// </summary>
        public readonly MainFrm Frame = new MainFrm();
        /// <summary>
        /// Full paths of the two JPEGs that Photo writes straight into Data.Root; they are outside
        /// the work until Import copies them in.
        /// </summary>
        public readonly string Big, Small;

        public EditorWork()
        {
            // Called before any file of the catalog is copied or any row is inserted.
            Data.SetEditorPath();
            // Set from the program's folder when it starts; here that is the test host's.
            typeof(MainFrm).Assembly.GetType("taltedex.Editor.Program").GetField("tickimg").SetValue(null, AppDomain.CurrentDomain.BaseDirectory + "/images/picktick.png");
            // The first template of the update server stand-in's catalog, as the update page
            // downloads it, with the catalog's borders and stickers.
            string catalog = AppDomain.CurrentDomain.BaseDirectory + "/catalog";
            // Mirrors catalog/data under Data.Root by keeping the part of each path after the
            // catalog folder, so catalog/data/x/y.png becomes Root/data/x/y.png. The parent folder
            // is created first because File.Copy creates none.
            foreach (string f in Directory.GetFiles(catalog + "/data", "*", SearchOption.AllDirectories))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Data.Root + f.Substring(catalog.Length)));
                File.Copy(f, Data.Root + f.Substring(catalog.Length));
            }
            // Registers the template on the first line of models.txt under sequence 1, the same
            // number that modelinfo is set to below.
            new taltedex.Biz.ModelBiz(Data.Root, "", "").savemodel(File.ReadAllLines(catalog + "/models.txt")[0], 1);
            foreach (string table in new[] { "ElementClass", "Elements" })
            {
                // Each line of the table's file is a value list pasted into the insert as it
                // stands, ElementClass rows first and then Elements.
                foreach (string row in File.ReadAllLines(catalog + "/" + table + ".txt")) DataAccess.executeSql("insert into " + table + " values(" + row + ")");
            }
            // The images folder of the test output is copied under Root/images, where the preview
            // test later reads play.htm.
            Directory.CreateDirectory(Data.Root + "/images");
            foreach (string f in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory + "/images")) File.Copy(f, Data.Root + "/images/" + Path.GetFileName(f));
            // The work's folder and its photos/textpic subfolder exist before LoadPage; imported
            // photos are later expected under w/trip/photos.
            Directory.CreateDirectory(Data.Root + "/w/trip/photos/textpic");
            // Big is ten times Small on each side (1600x1200 against 160x120); only Small is below
            // what the template's frame needs, as the warning test shows.
            Big = Photo("big.jpg", 1600, 1200, Color.Orange);
            Small = Photo("small.jpg", 160, 120, Color.Teal);
            // Reading Handle creates the form's window before any page is loaded and before any
            // timer-answered dialog is shown.
            Assert.NotEqual(IntPtr.Zero, Frame.Handle);
            // Template 1 and the work file path are set before LoadPage(1) opens a new work;
            // reopening a saved one goes through LoadPage(2) instead.
            Frame.modelinfo = "1";
            Frame.filename = Data.Root + "/w/trip.cpf";
            Frame.LoadPage(1);
        }

        /// <summary>
        /// Single throws unless exactly one EditorMainPan sits on the frame, so after the editor
        /// gives way to the product list this property cannot be used.
        /// </summary>
        public EditorMainPan Editor
        {
            get { return Frame.Controls.OfType<EditorMainPan>().Single(); }
        }

        /// <summary>
        /// Writes a w x h JPEG filled with c and a white ellipse over its middle half, so pixel
        /// (5,5) shows c; tests check that pixel to tell which photo a frame draws.
        /// </summary>
        public string Photo(string name, int w, int h, Color c)
        {
            Bitmap b = new Bitmap(w, h);
            using (Graphics g = Graphics.FromImage(b)) { g.Clear(c); g.FillEllipse(Brushes.White, w / 4, h / 4, w / 2, h / 2); }
            b.Save(Data.Root + "/" + name, System.Drawing.Imaging.ImageFormat.Jpeg);
            return Data.Root + "/" + name;
        }

        /// <summary>
        /// Looks the field up on the runtime type only, public or not; a private field declared on
        /// a base class is not found, GetField returns null and GetValue then throws.
        /// </summary>
        public static object Get(object o, string field)
        {
            return o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// Takes the first instance method with that name and argument count, so overloads with
        /// equal counts are not told apart; value-type results come back boxed.
        /// </summary>
        public static object Call(object o, string method, params object[] args)
        {
            return o.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(o, args);
        }

        /// <summary>
        /// Searches the editor's whole control tree for the name and returns the direct T children
        /// of the first match; indexing throws when the name is not found.
        /// </summary>
        public T[] Find<T>(string name) where T : Control
        {
            return Editor.Controls.Find(name, true)[0].Controls.OfType<T>().ToArray();
        }

        /// <summary>
        /// Imports the files through the import button, answering its file dialog.
        /// </summary>
        public void Import(params string[] files)
        {
            // The editor's open-file dialog; the timer below fills in its private WinForms fields
            // while it is showing.
            FileDialog dialog = (FileDialog)Get(Editor, "ofd_openpic");
            // The timer ticks on the UI thread inside the modal loop of the file dialog, so it
            // answers the dialog while the import handler below is blocked showing it.
            Timer timer = new Timer { Interval = 300 };
            timer.Tick += delegate
            {
                // Stopped first so that a later tick cannot click a second time. The names are
                // quoted and separated by spaces, as the dialog's file-name box takes several
                // files.
                timer.Stop();
                ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog)).Text = string.Join(" ", files.Select(f => "\"" + f + "\""));
                ((Button)typeof(FileDialog).GetField("openSaveButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog)).PerformClick();
            };
            timer.Start();
            // Blocks until the dialog is answered and the handler has imported the photos; this
            // helper object is passed as the sender.
            Call(Editor, "menubtn_impphoto_Click", this, EventArgs.Empty);
            timer.Dispose();
            // The import goes back to the program's folder, which here holds no images/.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>
        /// Imports the photos and drags the first into the page's one frame.
        /// </summary>
        public PhotoFrame Fill(params string[] photos)
        {
            // Import adds one tile per photo to photoflpanel; the first tile is the first photo
            // given, which is dropped on the middle of the only frame.
            Import(photos);
            // Single throws unless the page shows exactly one frame.
            PhotoFrame frame = Frames.Single();
            Drag(Find<PicItem>("photoflpanel")[0], Middle(frame));
            return frame;
        }

        /// <summary>
        /// Drags a tile with the mouse so that the dragged copy's middle lands on the point, given
        /// in the coordinates of the page (px_main).
        /// </summary>
        public void Drag(PicItem tile, Point onPage)
        {
            // The page control; its offsets are added to its parent's, which this code takes to
            // sit directly in the editor.
            Control page = Editor.Controls.Find("px_main", true)[0];
            // Both points are in editor coordinates: the tile's through InEditor, the target by
            // adding the page's and its parent's offsets to the point on the page.
            Point start = InEditor(tile), target = new Point(onPage.X + page.Left + page.Parent.Left, onPage.Y + page.Top + page.Parent.Top);
            // Moves the tile's top-left so its middle reaches the target; a 100x80 tile at (10,10)
            // with a target at (300,200) gives (300-10-50, 200-10-40) = (240,150).
            Point delta = new Point(target.X - start.X - tile.Width / 2, target.Y - start.Y - tile.Height / 2);
            // Press, move and release are in the tile's own coordinates, pressed at (1,1), so the
            // copy is dropped where the move by delta ends.
            Mouse(tile, "OnMouseDown", 1, 1);
            Mouse(tile, "OnMouseMove", 1 + delta.X, 1 + delta.Y);
            Mouse(tile, "OnMouseUp", 1 + delta.X, 1 + delta.Y);
        }

        /// <summary>
        /// Acts on the next window of type T that the program opens (as a dialog).
        /// </summary>
        public static IDisposable OnNext<T>(Action<T> act) where T : Form
        {
            // Polls every 300 ms for a visible T, acts on it once and stops; the caller disposes
            // the returned timer after the blocking call, which ends the polling if no T ever
            // showed.
            Timer timer = new Timer { Interval = 300 };
            timer.Tick += delegate
            {
                // Visible leaves out forms that were created but not yet shown, or hidden after
                // closing.
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null) return;
                // Stopped before act runs, so a dialog still open while act works on it is not
                // handled twice.
                timer.Stop();
                act(form);
            };
            timer.Start();
            return timer;
        }

        public PhotoFrame[] Frames
        {
            // The PhotoFrame controls that are direct children of the page px_main.
            get { return Find<PhotoFrame>("px_main"); }
        }

        public static Point Middle(Control c)
        {
            // The centre of the control in its parent's coordinates; for a frame that is a page
            // coordinate, the form Drag expects.
            return new Point(c.Left + c.Width / 2, c.Top + c.Height / 2);
        }

        /// <summary>
        /// Presses the mouse on the control at one point, moves it to another and lets go.
        /// </summary>
        public static void Press(Control c, int x, int y, int toX, int toY)
        {
            // All coordinates are in the control's own client space, sent down, move, up with the
            // left button.
            Mouse(c, "OnMouseDown", x, y);
            Mouse(c, "OnMouseMove", toX, toY);
            Mouse(c, "OnMouseUp", toX, toY);
        }

        public static void Mouse(Control c, string handler, int x, int y)
        {
            // Calls the protected OnMouse* method declared on Control, which runs the control's
            // overrides and raises its mouse events, for one left-button click.
            typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }

        private static Point InEditor(Control c)
        {
            Point p = c.Location;
            // Adds the location of every parent up to, but not including, the EditorMainPan; a
            // control outside the editor would climb to a null parent and throw.
            for (Control up = c.Parent; !(up is EditorMainPan); up = up.Parent) p.Offset(up.Location);
            return p;
        }

        public void Dispose()
        {
            // The frame is released first, then the data folder it was working in.
            Frame.Dispose();
            Data.Dispose();
        }
    }

    public class EditorJobTests
    {
        /// <summary>
        /// A null sender and empty EventArgs, the arguments the editor's click handlers get through
        /// Call.
        /// </summary>
        private static readonly object[] NoEvent = { null, EventArgs.Empty };

        /// <summary>
        /// Lists the archive's entry names with SharpZipLib; Close releases the file so the work
        /// can be opened again afterwards.
        /// </summary>
        private static string[] ZipEntries(string path)
        {
            ICSharpCode.SharpZipLib.Zip.ZipFile zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(path);
            string[] names = zip.Cast<ICSharpCode.SharpZipLib.Zip.ZipEntry>().Select(e => e.Name).ToArray();
            zip.Close();
            return names;
        }

        /// <summary>
        /// Both photos are copied under the work's photos folder and tiled; reloading the work file
        /// from disk and opening it with LoadPage(2) tiles them again.
        /// </summary>
        [Fact]
        public void ImportedPhotosAreCopiedIntoTheWorkAndListedAgainWhenItOpens()
        {
            using (EditorWork w = new EditorWork())
            {
                w.Import(w.Big, w.Small);
                Assert.Equal(2, Directory.GetFiles(w.Data.Root + "/w/trip/photos", "*.jpg").Length);
                Assert.Equal(2, w.Find<PicItem>("photoflpanel").Length);

                // The saved work file is read into xmldoc so that LoadPage(2) opens it as an
                // existing work.
                w.Frame.xmldoc = new System.Xml.XmlDocument();
                w.Frame.xmldoc.Load(w.Frame.filename);
                w.Frame.LoadPage(2);
                Assert.Equal(2, w.Find<PicItem>("photoflpanel").Length);
            }
        }

        [Fact]
        public void APhotoDraggedOntoAFrameFillsItAndCanBeMovedZoomedAndRemoved()
        {
            using (EditorWork w = new EditorWork())
            {
                PhotoFrame frame = w.Fill(w.Big);
                Assert.StartsWith(w.Data.Root + "/w/trip/photos/", frame.PicturePath);
                // Orange at (5,5) shows the frame draws the Big photo itself, and the empty tip
                // means no size warning.
                Assert.Equal(Color.Orange.ToArgb(), ((Bitmap)frame.BackgroundImage).GetPixel(5, 5).ToArgb());
                Assert.Equal("", ((Label)EditorWork.Get(frame, "tip")).Text);

                // Dragging from y=100 up to y=80 on the frame shifts the visible part of the
                // source by 20, so the shown rectangle's Y grows by 20.
                Rectangle shown = frame.PicSrcZoomedinRectangle;
                EditorWork.Mouse(frame, "OnMouseDown", 100, 100);
                EditorWork.Mouse(frame, "OnMouseUp", 100, 80);
                Assert.Equal(shown.Y + 20, frame.PicSrcZoomedinRectangle.Y);

                // The frame's menu is placed on the frame's parent; deleting the image brings back
                // nopic.png and takes the menu off the page.
                Control menu = (Control)EditorWork.Get(frame, "menupb");
                Assert.Contains(menu, frame.Parent.Controls.Cast<Control>());
                EditorWork.Call(frame, "pbdelimg_click", NoEvent);
                Assert.EndsWith("nopic.png", frame.PicturePath);
                Assert.DoesNotContain(menu, frame.Parent.Controls.Cast<Control>());
            }
        }

        [Fact]
        public void TheDisplayModesShowThePhotoOnceAtPrintScaleWithThePageAroundIt()
        {
            using (EditorWork w = new EditorWork())
            {
                PhotoFrame frame = w.Fill(w.Big);
                ComboBox modes = (ComboBox)EditorWork.Get(frame, "menucbx");
                // In display modes 1 and 3 the frame's zoom equals the source zoom, and the
                // bounding box of every pixel with any alpha is compared with the current source
                // image within 2 pixels.
                foreach (int mode in new[] { 1, 3 })
                {
                    modes.SelectedIndex = mode;
                    Assert.Equal(EditorWork.Get(frame, "srczoom"), EditorWork.Get(frame, "zoom"));
                    Image photo = (Image)EditorWork.Get(frame, "CurrSrcImage");
                    Bitmap shown = (Bitmap)frame.BackgroundImage;
                    Rectangle seen = Rectangle.Empty;
                    for (int y = 0; y < shown.Height; y++)
                        for (int x = 0; x < shown.Width; x++)
                            if (shown.GetPixel(x, y).A > 0) seen = seen.IsEmpty ? new Rectangle(x, y, 1, 1) : Rectangle.Union(seen, new Rectangle(x, y, 1, 1));
                    Assert.InRange(seen.Width, photo.Width - 2, photo.Width + 2);
                    Assert.InRange(seen.Height, photo.Height - 2, photo.Height + 2);
                    // In mode 1 the photo is drawn at minus the zoomed-in rectangle's origin, with
                    // the page around it; in mode 3 it starts at the corner.
                    Point at = mode == 1 ? new Point(-frame.PicSrcZoomedinRectangle.X, -frame.PicSrcZoomedinRectangle.Y) : Point.Empty;
                    Assert.InRange(seen.X, at.X - 1, at.X + 1);
                    Assert.InRange(seen.Y, at.Y - 1, at.Y + 1);
                }
            }
        }

        [Fact]
        public void APhotoTooSmallForPrintShowsTheFramesWarning()
        {
            using (EditorWork w = new EditorWork())
            {
                // The 160x120 photo fills the frame, and the tip label shows the warning text
                // compared below.
                PhotoFrame frame = w.Fill(w.Small);
                Assert.Equal("图片像素不够填充此相框！", ((Label)EditorWork.Get(frame, "tip")).Text);
            }
        }

        [Fact]
        public void AnotherLayoutRedrawsTheFramesAndAnotherBackgroundKeepsThePhotos()
        {
            using (EditorWork w = new EditorWork())
            {
                w.Fill(w.Big);
                PictureBox page = (PictureBox)w.Editor.Controls.Find("px_main", true)[0];
                Image before = page.Image;
                // The background panel lists two; dropping the second on the page replaces the
                // page image, while the frame keeps the imported photo.
                EditorWork.Call(w.Editor, "bgbtn_Click", NoEvent);
                PicItem[] backgrounds = w.Find<PicItem>("elementflpanel");
                Assert.Equal(2, backgrounds.Length);
                w.Drag(backgrounds[1], new Point(300, 180));
                Assert.NotSame(before, page.Image);
                Assert.StartsWith(w.Data.Root + "/w/trip/photos/", w.Frames.Single().PicturePath);

                // The second layout has two frames, and the first page entry of the work XML
                // records lyimgid 1.
                EditorWork.Call(w.Editor, "lobtn_Click", NoEvent);
                PicItem[] layouts = w.Find<PicItem>("elementflpanel");
                Assert.Equal(2, layouts.Length);
                w.Drag(layouts[1], new Point(300, 180));
                Assert.Equal(2, w.Frames.Length);
                Assert.Equal("1", ((System.Xml.XmlDocument)EditorWork.Get(w.Editor, "xmlDoc")).SelectSingleNode("//page").Attributes["lyimgid"].Value);
            }
        }

        [Fact]
        public void ABorderEdgesAFramesPhotoAndAStickerIsMovedResizedAndDeleted()
        {
            using (EditorWork w = new EditorWork())
            {
                EditorWork.Call(w.Editor, "fbbtn_Click", NoEvent);
                PicItem[] borders = w.Find<PicItem>("elementflpanel");
                Assert.Equal(2, borders.Length);
                PhotoFrame frame = w.Frames.Single();
                // Dropped on a frame, a border sets FlowerFramePath and draws into the frame's
                // Image; removing it clears Image again.
                w.Drag(borders[0], EditorWork.Middle(frame));
                Assert.NotNull(frame.FlowerFramePath);
                Assert.NotNull(frame.Image);
                EditorWork.Call(frame, "pbdelfb_click", NoEvent);
                Assert.Null(frame.Image);

                EditorWork.Call(w.Editor, "qpbtn_Click", NoEvent);
                PicItem[] stickers = w.Find<PicItem>("elementflpanel");
                Assert.Equal(2, stickers.Length);
                // A sticker dropped on the page becomes its only SmallImage; pressed at (5,5) and
                // released at (25,15), it moves by (20,10).
                w.Drag(stickers[0], new Point(300, 180));
                SmallImage sticker = w.Find<SmallImage>("px_main").Single();
                Point at = sticker.Location;
                EditorWork.Press(sticker, 5, 5, 25, 15);
                Assert.Equal(new Point(at.X + 20, at.Y + 10), sticker.Location);

                // Resized about its middle, it keeps its place on the background.
                PictureBox outline = (PictureBox)EditorWork.Get(sticker, "pb");
                // Pulling the bottom-right corner of the outline 20 pixels left shrinks the width
                // by 40, twice the drag, so the location changes while ToBgPosition keeps the same
                // offset from it.
                Size size = sticker.Size;
                Point offset = new Point(sticker.Left - sticker.ToBgPosition.X, sticker.Top - sticker.ToBgPosition.Y);
                at = sticker.Location;
                EditorWork.Press(outline, size.Width - 3, size.Height - 3, size.Width - 23, size.Height - 3);
                Assert.Equal(size.Width - 40, sticker.Width);
                Assert.NotEqual(at, sticker.Location);
                Assert.Equal(new Point(sticker.Left - offset.X, sticker.Top - offset.Y), sticker.ToBgPosition);


                // Deleting the sticker takes it off the page.
                EditorWork.Call(sticker, "pbdel_click", NoEvent);
                Assert.Empty(w.Find<SmallImage>("px_main"));
            }
        }

        [Fact]
        public void TextIsAddedEditedAgainRotatedMovedAndDeleted()
        {
            using (EditorWork w = new EditorWork())
            {
                // The text window is answered before menubtn_addtext_Click returns: the text, a
                // bold 20-point serif font and red over all of it, then OK.
                using (EditorWork.OnNext<TextFrm>(f =>
                {
                    f.richTextBox.Text = "海边的夏天 Summer";
                    f.richTextBox.SelectAll();
                    f.richTextBox.SelectionFont = new Font(FontFamily.GenericSerif, 20, FontStyle.Bold);
                    f.richTextBox.SelectionColor = Color.Red;
                    f.DialogResult = DialogResult.OK;
                }))
                {
                    EditorWork.Call(w.Editor, "menubtn_addtext_Click", NoEvent);
                }
                TextButton text = w.Find<TextButton>("px_main").Single();
                // RtfString is read back through a RichTextBox and compared without its trailing
                // newlines.
                Assert.Equal("海边的夏天 Summer", new RichTextBox { Rtf = text.RtfString }.Text.TrimEnd('\n'));
                using (Graphics g = text.CreateGraphics())
                {
                    // Drawn at a size that can be read: the outline of its ink is wider than a
                    // few pixels.
                    Assert.True(text.Region.GetBounds(g).Width > 40);
                }

                // Edited again, the window shows the text's look, and a "!" typed at its end joins
                // its line.
                string shown = null;
                // doedit reopens the window on the existing text; Look records each character's
                // style before "!" is typed at the end.
                using (EditorWork.OnNext<TextFrm>(f =>
                {
                    shown = Look(f.richTextBox);
                    f.richTextBox.Select(f.richTextBox.TextLength, 0);
                    f.richTextBox.SelectedText = "!";
                    f.DialogResult = DialogResult.OK;
                }))
                {
                    w.Editor.doedit(text);
                }
                // "海边的夏天 Summer" is 12 characters, 5 + 1 + 6, each 20 points, bold and red; with
                // the "!" there are 13.
                string look = "20 True " + Color.Red.ToArgb();
                Assert.Equal(string.Join("", Enumerable.Repeat(look + ";", 12)), shown);
                // Loaded as opening a work loads it, every character keeps the look, and the RTF
                // taken from there again reads as the same text.
                text = w.Find<TextButton>("px_main").Single();
                RichTextBox kept = new RichTextBox { Rtf = text.RtfString };
                Assert.Equal("海边的夏天 Summer!", kept.Text.TrimEnd('\n'));
                Assert.Equal(string.Join("", Enumerable.Repeat(look + ";", 13)), Look(kept));
                // GetRtf taken from the reloaded box gives back the same plain text.
                Assert.Equal(kept.Text, new RichTextBox { Rtf = TextFrm.GetRtf(kept) }.Text);

                // Turned back to 0, the text has its own size again, and turned once more, the
                // size it had turned.
                ComboBox rotate = (ComboBox)EditorWork.Get(text, "cbrotate");
                Size flat = text.Size;
                // Index 1 of the rotate list sets a 30-degree angle; the turned size is the same
                // on each turn, and index 0 restores the flat size.
                rotate.SelectedIndex = 1;
                Assert.Equal(30, text.angle);
                Size turned = text.Size;
                rotate.SelectedIndex = 0;
                Assert.Equal(flat, text.Size);
                rotate.SelectedIndex = 1;
                Assert.Equal(turned, text.Size);

                // Pressed at (5,5) and released at (25,15), the text moves by (20,10).
                Point at = text.Location;
                EditorWork.Press(text, 5, 5, 25, 15);
                Assert.Equal(new Point(at.X + 20, at.Y + 10), text.Location);

                // Deleting it leaves no TextButton on the page.
                EditorWork.Call(text, "pbdel_click", NoEvent);
                Assert.Empty(w.Find<TextButton>("px_main"));
            }
        }

        /// <summary>
        /// The size, boldness and colour of each character of a text, up to its last new line.
        /// </summary>
        private static string Look(RichTextBox box)
        {
            // Selects one character at a time, leaving the selection on the last; one "size bold
            // argb;" entry is written per character.
            string look = "";
            for (int i = 0; i < box.Text.TrimEnd('\n').Length; i++)
            {
                box.Select(i, 1);
                look += box.SelectionFont.Size + " " + box.SelectionFont.Bold + " " + box.SelectionColor.ToArgb() + ";";
            }
            return look;
        }

        [Fact]
        public void PhotoEditingChangesTheFramesPhotoAndCancelLeavesIt()
        {
            using (EditorWork w = new EditorWork())
            {
                // Big fills the frame; the 900x900 olive photo is imported as the second tile and
                // used at the end.
                PhotoFrame frame = w.Fill(w.Big, w.Photo("square.jpg", 900, 900, Color.Olive));
                // A crop box drawn on the picture crops it; undone back to the opening state, the
                // box stands where it stood.
                using (EditorWork.OnNext<PhotoFrm>(f =>
                {
                    // A press from (50,50) to (300,200) on the mask picture draws the crop box,
                    // and Finish applies it to the frame.
                    EditorWork.Press((Control)EditorWork.Get(f, "_MaskPicBox"), 50, 50, 300, 200);
                    EditorWork.Call(f, "Finishbutton_Click", NoEvent);
                }))
                {
                    w.Editor.EditImage(frame);
                }
                Rectangle crop = frame.PicSrcRectangle;
                Assert.InRange(crop.Width, 100, 1000);
                int boxes = 0;
                // Relief and then Undo return to the opening state: one SelectPanel crop box on
                // pictureBox1, relief off and the crop within 5 pixels.
                using (EditorWork.OnNext<PhotoFrm>(f =>
                {
                    EditorWork.Call(f, "Reliefbutton_Click", NoEvent);
                    EditorWork.Call(f, "UndoBtn_Click", NoEvent);
                    boxes = ((Control)EditorWork.Get(f, "pictureBox1")).Controls.OfType<SelectPanel>().Count();
                    EditorWork.Call(f, "Finishbutton_Click", NoEvent);
                }))
                {
                    w.Editor.EditImage(frame);
                }
                Assert.False(frame.Relief);
                Assert.Equal(1, boxes);
                Assert.InRange(frame.PicSrcRectangle.X - crop.X, -5, 5);
                Assert.InRange(frame.PicSrcRectangle.Y - crop.Y, -5, 5);
                Assert.InRange(frame.PicSrcRectangle.Width - crop.Width, -5, 5);
                Assert.InRange(frame.PicSrcRectangle.Height - crop.Height, -5, 5);
                // Cancel drops the rotation and gray set in the window, leaving both at 0 on the
                // frame.
                using (EditorWork.OnNext<PhotoFrm>(f => { f.ExecuteRotate(1); f.ExecuteGray(1); EditorWork.Call(f, "cancelbutton_Click", NoEvent); }))
                {
                    w.Editor.EditImage(frame);
                }
                Assert.Equal(0, frame.RotateAngle);
                Assert.Equal(0, frame.Gray);

                // Every setting applied before Finish is stored on the frame, and the redrawn
                // photo no longer shows orange at (5,5).
                using (EditorWork.OnNext<PhotoFrm>(f =>
                {
                    f.ExecuteRotate(1);
                    f.ExecuteMirror(1);
                    f.ExecuteBright(20);
                    f.ExecuteGray(1);
                    f.ExecuteBaohe(0.5f);
                    EditorWork.Call(f, "Reliefbutton_Click", NoEvent);
                    EditorWork.Call(f, "OldBtn_Click", NoEvent);
                    EditorWork.Call(f, "Finishbutton_Click", NoEvent);
                }))
                {
                    w.Editor.EditImage(frame);
                }
                // No MaskFrm is left visible once the window has finished.
                Assert.DoesNotContain(Application.OpenForms.OfType<MaskFrm>(), f => f.Visible);
                Assert.Equal(1, frame.RotateAngle);
                Assert.Equal(1, frame.Mirror);
                Assert.Equal(20, frame.BrightRate);
                Assert.Equal(1, frame.Gray);
                Assert.Equal(0.5f, frame.AutoFix);
                Assert.True(frame.Relief);
                Assert.True(frame.Old);
                Assert.NotEqual(Color.Orange.ToArgb(), ((Bitmap)frame.BackgroundImage).GetPixel(5, 5).ToArgb());

                // With no crop box on the picture, Finish keeps the whole picture.
                crop = frame.PicSrcRectangle;
                using (EditorWork.OnNext<PhotoFrm>(f => EditorWork.Call(f, "Finishbutton_Click", NoEvent)))
                {
                    w.Editor.EditImage(frame);
                }
                Assert.Equal(crop, frame.PicSrcRectangle);

                // A square photo turned a quarter fits the box, and a red-eye area dragged on it
                // is undone and done again.
                w.Drag(w.Find<PicItem>("photoflpanel")[1], EditorWork.Middle(frame));
                RectangleF turned = RectangleF.Empty;
                int areas = -1;
                using (EditorWork.OnNext<PhotoFrm>(f =>
                {
                    // Index 1 of _ImageRectF is read as the shown rectangle of the turned square.
                    turned = ((RectangleF[])EditorWork.Get(f, "_ImageRectF"))[1];
                    ((ComboBox)EditorWork.Get(f, "redeyescomboBox")).SelectedIndex = 2;
                    // With red-eye option 2, a press from (300,250) to (360,300) on pictureBox1
                    // adds one area; undo and redo leave one in _RedeyesRects before Cancel.
                    EditorWork.Press((Control)EditorWork.Get(f, "pictureBox1"), 300, 250, 360, 300);
                    EditorWork.Call(f, "UndoBtn_Click", NoEvent);
                    EditorWork.Call(f, "RedoBtn_Click", NoEvent);
                    areas = ((System.Collections.ArrayList)EditorWork.Get(f, "_RedeyesRects")).Count;
                    EditorWork.Call(f, "cancelbutton_Click", NoEvent);
                }))
                {
                    w.Editor.EditImage(frame);
                }
                // The rectangle must lie within 680x570; the message prints it when it does not.
                Assert.True(new RectangleF(0, 0, 680, 570).Contains(turned), turned.ToString());
                Assert.Equal(1, areas);
            }
        }

        [Fact]
        public void GoingToAnotherPageStoresTheShownOneAndDrawsTheOther()
        {
            using (EditorWork w = new EditorWork())
            {
                w.Fill(w.Big);
                // One PageButton per template page, four in all.
                PageButton[] pages = (PageButton[])EditorWork.Get(w.Editor, "pgbs");
                Assert.Equal(4, pages.Length);

                // Clicking page 2 stores page 1's photo in the work XML and shows page 2 with an
                // empty frame.
                EditorWork.Call(pages[1], "PageButton_Click", NoEvent);
                Assert.Equal(2, EditorWork.Get(w.Editor, "CurrPageNumber"));
                Assert.EndsWith("nopic.png", w.Frames.Single().PicturePath);
                System.Xml.XmlDocument work = (System.Xml.XmlDocument)EditorWork.Get(w.Editor, "xmlDoc");
                Assert.Single(work.SelectNodes("//page[@pagenumber='1']//photo"));

                // Back on page 1 the photo is drawn from the stored XML, and the first page
                // button's image is as wide as the button.
                EditorWork.Call(pages[0], "PageButton_Click", NoEvent);
                Assert.StartsWith(w.Data.Root + "/w/trip/photos/", w.Frames.Single().PicturePath);
                Assert.Equal(pages[0].Width, pages[0].myImage.Width);
            }
        }

        [Fact]
        public void PreviewWritesThePagesAndOpensTheirPlayPage()
        {
            using (EditorWork w = new EditorWork())
            {
                // Preview writes the pages as JPEGs under cp in the user's local application data,
                // at least four, and play.htm in Root/images must name that folder.
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/cp";
                bool opened = false;
                // The preview window is closed with Cancel as soon as it shows.
                using (EditorWork.OnNext<PreView>(f => { opened = true; f.DialogResult = DialogResult.Cancel; }))
                {
                    EditorWork.Call(w.Editor, "menubtn_preview_Click", NoEvent);
                }
                Assert.True(opened);
                Assert.True(Directory.GetFiles(folder, "*.jpg", SearchOption.AllDirectories).Length >= 4);
                Assert.Contains(folder, File.ReadAllText(w.Data.Root + "/images/play.htm"));
            }
        }

        [Fact]
        public void SaveZipsTheWorkWithItsUsedPhotosAndItOpensAgain()
        {
            using (EditorWork w = new EditorWork())
            {
                w.Fill(w.Big, w.Small);
                // Save asks up to two questions, answered Yes and then No; their texts are read
                // after the handler returns.
                Func<string> asked = EditorTests.CloseNextMessageBox("Yes", "No");
                EditorWork.Call(w.Editor, "menubtn_savework_Click", NoEvent);
                Assert.Contains("清理", asked());
                // Saving returns to the product list and removes the unpacked folder; only Big,
                // the photo used in a frame, goes into the archive, Small does not.
                Assert.Single(w.Frame.Controls.OfType<ProductList>());
                Assert.False(Directory.Exists(w.Data.Root + "/w/trip"));
                string[] entries = ZipEntries(w.Frame.filename);
                Assert.Single(entries, e => e.EndsWith(".jpg"));

                // Reopening the archive unpacks it again, with one photo tile and the frame's
                // photo back under w/trip/photos.
                w.Frame.Controls.OfType<ProductList>().Single().openolddoc(w.Frame.filename);
                Assert.Single(w.Find<PicItem>("photoflpanel"));
                Assert.StartsWith(w.Data.Root + "/w/trip/photos/", w.Frames.Single().PicturePath);
            }
        }

        [Fact]
        public void BackOffersSaveDiscardOrCancel()
        {
            using (EditorWork w = new EditorWork())
            {
                // Cancel keeps the editor open; No then discards the new work, so the product list
                // shows and no work file is written.
                Func<string> asked = EditorTests.CloseNextMessageBox("Cancel");
                EditorWork.Call(w.Editor, "menubtn_back_Click", NoEvent);
                Assert.Contains("保存", asked());
                Assert.NotNull(w.Editor);

                EditorTests.CloseNextMessageBox("No");
                EditorWork.Call(w.Editor, "menubtn_back_Click", NoEvent);
                Assert.Single(w.Frame.Controls.OfType<ProductList>());
                Assert.False(File.Exists(w.Frame.filename));
            }
        }

        [Fact]
        public void AnOrderSavesTheWorkAndGetsTheUnpaidAnswer()
        {
            using (EditorWork w = new EditorWork())
            {
                // Ordering saves the work, so the archive has entries, and orderinfo gets "1|" and
                // the work file's path; the answer comes in a message box.
                Func<string> shown = EditorTests.CloseNextMessageBox();
                EditorWork.Call(w.Editor, "menubtn_order_Click", NoEvent);
                Assert.Contains("unpaid", shown());
                Assert.Contains("1|" + w.Frame.filename, w.Frame.orderinfo);
                Assert.NotEmpty(ZipEntries(w.Frame.filename));
            }
        }
    }
}
