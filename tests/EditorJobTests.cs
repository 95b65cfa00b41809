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
        public readonly TestData Data = new TestData();
        public readonly MainFrm Frame = new MainFrm();
        public readonly string Big, Small;

        public EditorWork()
        {
            Type program = typeof(MainFrm).Assembly.GetType("taltedex.Editor.Program");
            program.GetField("EditorPath").SetValue(null, Data.Root);
            // Set from the program's folder when it starts; here that is the test host's.
            program.GetField("tickimg").SetValue(null, AppDomain.CurrentDomain.BaseDirectory + "/images/picktick.png");
            DataAccess.path = Data.Root + "/data/data.mdb";
            EditorTests.AddTemplate(Data.Root);
            Directory.CreateDirectory(Data.Root + "/w/trip/photos/textpic");
            Big = Photo("big.jpg", 1600, 1200, Color.Orange);
            Small = Photo("small.jpg", 160, 120, Color.Teal);
            Assert.NotEqual(IntPtr.Zero, Frame.Handle);
            Frame.modelinfo = "1";
            Frame.filename = Data.Root + "/w/trip.cpf";
            Frame.LoadPage(1);
        }

        public EditorMainPan Editor
        {
            get { return Frame.Controls.OfType<EditorMainPan>().Single(); }
        }

        private string Photo(string name, int w, int h, Color c)
        {
            Bitmap b = new Bitmap(w, h);
            using (Graphics g = Graphics.FromImage(b)) { g.Clear(c); g.FillEllipse(Brushes.White, w / 4, h / 4, w / 2, h / 2); }
            b.Save(Data.Root + "/" + name, System.Drawing.Imaging.ImageFormat.Jpeg);
            return Data.Root + "/" + name;
        }

        public static object Get(object o, string field)
        {
            return o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
        }

        public static object Call(object o, string method, params object[] args)
        {
            return o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance, null, args.Select(a => a.GetType()).ToArray(), null).Invoke(o, args);
        }

        public T[] Find<T>(string name) where T : Control
        {
            return Editor.Controls.Find(name, true)[0].Controls.OfType<T>().ToArray();
        }

        /// <summary>
        /// Imports the files through the import button, answering its file dialog.
        /// </summary>
        public void Import(params string[] files)
        {
            FileDialog dialog = (FileDialog)Get(Editor, "ofd_openpic");
            Timer timer = new Timer { Interval = 300 };
            timer.Tick += delegate
            {
                timer.Stop();
                ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog)).Text = string.Join(" ", files.Select(f => "\"" + f + "\""));
                ((Button)typeof(FileDialog).GetField("openSaveButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog)).PerformClick();
            };
            timer.Start();
            Call(Editor, "menubtn_impphoto_Click", this, EventArgs.Empty);
            timer.Dispose();
            // The import goes back to the program's folder, which here holds no images/.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>
        /// Drags a tile with the mouse so that the dragged copy's middle lands on the point, given
        /// in the coordinates of the page (px_main).
        /// </summary>
        public void Drag(PicItem tile, Point onPage)
        {
            Control page = Editor.Controls.Find("px_main", true)[0];
            Point start = InEditor(tile), target = new Point(onPage.X + page.Left + page.Parent.Left, onPage.Y + page.Top + page.Parent.Top);
            Point delta = new Point(target.X - start.X - tile.Width / 2, target.Y - start.Y - tile.Height / 2);
            Mouse(tile, "OnMouseDown", 1, 1);
            Mouse(tile, "OnMouseMove", 1 + delta.X, 1 + delta.Y);
            Mouse(tile, "OnMouseUp", 1 + delta.X, 1 + delta.Y);
        }

        public static void Mouse(Control c, string handler, int x, int y)
        {
            typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }

        private static Point InEditor(Control c)
        {
            Point p = c.Location;
            for (Control up = c.Parent; !(up is EditorMainPan); up = up.Parent) p.Offset(up.Location);
            return p;
        }

        public void Dispose()
        {
            Frame.Dispose();
            Data.Dispose();
        }
    }

    public class EditorJobTests
    {
        [Fact]
        public void ImportedPhotosAreCopiedIntoTheWorkAndListedAgainWhenItOpens()
        {
            using (EditorWork w = new EditorWork())
            {
                w.Import(w.Big, w.Small);
                Assert.Equal(2, Directory.GetFiles(w.Data.Root + "/w/trip/photos", "*.jpg").Length);
                Assert.Equal(2, w.Find<PicItem>("photoflpanel").Length);
            }
        }

        [Fact]
        public void APhotoDraggedOntoAFrameFillsIt()
        {
            using (EditorWork w = new EditorWork())
            {
                w.Import(w.Big);
                PhotoFrame frame = w.Find<PhotoFrame>("px_main").Single();
                w.Drag(w.Find<PicItem>("photoflpanel")[0], new Point(frame.Left + frame.Width / 2, frame.Top + frame.Height / 2));
                Assert.StartsWith(w.Data.Root + "/w/trip/photos/", frame.PicturePath);
                Assert.Equal(Color.Orange.ToArgb(), ((Bitmap)frame.BackgroundImage).GetPixel(5, 5).ToArgb());
            }
        }
    }
}
