/*
 * Tests the template and layout business classes, each case on a fresh data folder from TestData.
 * Templates are saved through AddModel and read back through paged lists, the id list and the
 * movie flags. Layouts are drawn as bitmaps with transparent holes. They are checked first as
 * photo frames found directly, then, after saving, as frames stored at full size and scaled for
 * the preview.
 */
using System.Collections;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using taltedex.Biz;
using taltedex.Model;
using Xunit;

namespace taltedex.Tests
{
    public class BizTests
    {
        /// <summary>
        /// Builds the comma-separated value list that savemodel takes: seq, class, style, the name
        /// quoted with each ' doubled so "a,'b'" stays one value, a size, a date whose day is the
        /// seq (so seq must stay a single digit), and fixed numbers ending in 5.
        /// </summary>
        private static void AddModel(ModelBiz mb, int seq, int classseq, int style, string name)
        {
            mb.savemodel(seq + "," + classseq + "," + style + ",'" + name.Replace("'", "''") + "','8寸','2026-01-0" + seq + "',2,1,1,1,1,800,600,5", seq);
        }

        [Fact]
        public void ModelListPagesThroughOneStyle()
        {
            using (TestData t = new TestData())
            {
                ModelBiz mb = new ModelBiz(t.Root, "", "");
                for (int i = 1; i <= 7; i++) AddModel(mb, i, 10, i <= 5 ? 1 : 2, "m" + i);
                // Seven templates in class 10, five in style 1 (seq 1 to 5) and two in style 2;
                // with style 1 and two rows a page, newest first, page 1 holds 5 and 4, page 2
                // holds 3 and 2, page 3 holds 1, so max is 3.
                int pgn = 2, max = 0;
                DataTable dt = mb.ReadModelList(ref pgn, -1, 1, 10, "", 2, ref max);
                Assert.Equal(3, max);
                Assert.Equal(new[] { "3", "2" }, new[] { dt.Rows[0][0].ToString(), dt.Rows[1][0].ToString() });
                Assert.Equal("m3", dt.Rows[0][3].ToString());

                // Class 11 has no templates, so the list is empty and max is set to 0.
                pgn = 1;
                Assert.Equal(0, mb.ReadModelList(ref pgn, -1, 1, 11, "", 2, ref max).Rows.Count);
                Assert.Equal(0, max);
            }
        }

        [Fact]
        public void SavedTemplatesGiveTheServersIdListAndMovieFlags()
        {
            using (TestData t = new TestData())
            {
                ModelBiz mb = new ModelBiz(t.Root, "", "");
                // Saving seq 2 a second time replaces the first, so the id list gives seq-class
                // pairs 1-10 and 2-12 in seq order, and seq 2 reads back as "new".
                AddModel(mb, 2, 11, 1, "old");
                AddModel(mb, 1, 10, 1, "a,'b'");
                AddModel(mb, 2, 12, 1, "new");
                Assert.Equal("1-10,2-12", mb.GetAllModelIds());
                int pgn = 1, max = 0;
                // Here the first number picks one seq and -1 leaves the style and class filters
                // off; column 3 holds the name.
                Assert.Equal("new", mb.ReadModelList(ref pgn, 2, -1, -1, "", 10, ref max).Rows[0][3].ToString());
                Assert.Equal("a,'b'", mb.ReadModelList(ref pgn, 1, -1, -1, "", 10, ref max).Rows[0][3].ToString());
                // Both flags match the 2 and 5 that AddModel writes for every template.
                Assert.Equal(new[] { 2, 5 }, mb.GetModelMovieFlagsBySeq(2));
            }
        }

        /// <summary>
        /// Draws a white 1226 by 740 image with two transparent rectangles, x 100 to 299 by y 100
        /// to 199 and x 700 to 899 by y 400 to 599, and saves it as PNG.
        /// </summary>
        private static string LayoutWithTwoHoles(string folder)
        {
            Bitmap lo = new Bitmap(1226, 740, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(lo)) g.Clear(Color.White);
            for (int y = 100; y < 200; y++) for (int x = 100; x < 300; x++) lo.SetPixel(x, y, Color.Transparent);
            for (int y = 400; y < 600; y++) for (int x = 700; x < 900; x++) lo.SetPixel(x, y, Color.Transparent);
            string path = folder + "/layout.png";
            lo.Save(path, ImageFormat.Png);
            return path;
        }

        [Fact]
        public void PhotoFramesAreTheSeeThroughRectangles()
        {
            using (TestData t = new TestData())
            {
                ArrayList frames = new GetPhotoFrames(LayoutWithTwoHoles(t.Root), 255).MainCourse();
                Assert.Equal(2, frames.Count);
                RectDist a = (RectDist)frames[0], b = (RectDist)frames[1];
                // End coordinates are one past the last see-through pixel: the hole ending at x
                // 299 gives endX 300.
                Assert.Equal(new float[] { 100, 100, 300, 200 }, new[] { a.startX, a.startY, a.endX, a.endY });
                Assert.Equal(new float[] { 700, 400, 900, 600 }, new[] { b.startX, b.startY, b.endX, b.endY });
                Assert.Equal(0, a.flag);
            }
        }

        [Fact]
        public void SavedLayoutGivesItsFramesBackScaledForThePreview()
        {
            using (TestData t = new TestData())
            {
                LayOutBiz lb = new LayOutBiz(t.Root);
                Assert.True(lb.SaveToBase(LayoutWithTwoHoles(t.Root), new Blood()));
                RectDist[] brds, srds;
                // The first layout saved gets seq 1; brds keeps the image's pixels and srds halves
                // each, so 100 becomes 50 and 300 becomes 150.
                lb.GetRectDistByLOSeq(1, out brds, out srds);
                Assert.Equal(new float[] { 100, 100, 300, 200 }, new[] { brds[0].startX, brds[0].startY, brds[0].endX, brds[0].endY });
                Assert.Equal(new float[] { 50, 50, 150, 100 }, new[] { srds[0].startX, srds[0].startY, srds[0].endX, srds[0].endY });
                Assert.True(File.Exists(t.Root + "/data/LayerOuts/1/1s.png"));
                int pgn = 1, max;
                // Blood fields of -1 and the other -1 arguments leave those filters off here;
                // column 6 of the row holds the image width.
                DataTable dt = lb.ReadLayOutList(ref pgn, -1, 2, -1, -1, new Blood { top = -1, left = -1, right = -1, bottom = -1 }, 10, out max);
                Assert.Equal("1226", dt.Rows[0][6].ToString());
            }
        }
    }
}
