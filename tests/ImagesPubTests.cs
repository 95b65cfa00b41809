/*
 * Checks ImagesPub's bitmap operations: cropping to a thumbnail, drawing a photo through a
 * layout's transparent hole, quarter turns and mirroring, gray conversion, convex and concave
 * distortion, and red-eye removal. Each test paints small solid images with Filled and probes
 * single pixels whose expected colour follows from the geometry. Several tests also re-read the
 * input bitmap to show that the operation left it unchanged. DrawPhotoInImage is the exception: it
 * draws onto the background it is given and returns that same object.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using taltedex.DAL;
using taltedex.Model;
using Xunit;

namespace taltedex.Tests
{
    public class ImagesPubTests
    {
        private readonly ImagesPub ip = new ImagesPub();

        /// <summary>
        /// Returns a new 32-bit ARGB bitmap of w by h cleared to c, so every pixel starts from a
        /// known value.
        /// </summary>
        private static Bitmap Filled(int w, int h, Color c)
        {
            Bitmap b = new Bitmap(w, h, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(b)) g.Clear(c);
            return b;
        }

        [Fact]
        public void ThumbnailOfAPartShowsOnlyThatPart()
        {
            Bitmap img = Filled(8, 8, Color.Red);
            using (Graphics g = Graphics.FromImage(img)) g.FillRectangle(Brushes.Blue, 4, 0, 4, 8);
            // Rectangle (4,0,4,8) is exactly the blue right half, so scaling it down to 2x2 must
            // leave no red at all.
            Bitmap part = ip.ThumbnailImage(img, 2, 2, new Rectangle(4, 0, 4, 8));
            Assert.Equal(new Size(2, 2), part.Size);
            foreach (Color c in new[] { part.GetPixel(0, 0), part.GetPixel(1, 1) })
            {
                // A tolerance of 3 per channel allows for resampling rounding, while any real
                // mixing with the red half would fail.
                Assert.True(c.R < 3 && c.G < 3 && c.B > 252 && c.A > 252, c.ToString());
            }
        }

        [Fact]
        public void PhotoShowsOnlyThroughTheLayoutsHole()
        {
            string layout = Path.GetTempFileName() + ".png";
            Bitmap lo = Filled(20, 20, Color.Black);
            // Pixels 5 to 14 on both axes become fully transparent, giving a 10x10 hole in an
            // opaque black frame.
            for (int y = 5; y < 15; y++) for (int x = 5; x < 15; x++) lo.SetPixel(x, y, Color.FromArgb(0, 255, 255, 255));
            lo.Save(layout, ImageFormat.Png);
            Bitmap back = Filled(20, 20, Color.White);
            RectDist rd = new RectDist { startX = 5, startY = 5, endX = 15, endY = 15 };
            // The 14x14 red photo at (3,3) covers pixels 3 to 16, which reaches well past the hole
            // on every side.
            Bitmap page = ip.DrawPhotoInImage(back, Filled(14, 14, Color.Red), new Point(3, 3), rd, layout, "");
            // Same object: the photo is drawn into the background passed in, not into a copy.
            Assert.Same(back, page);
            Assert.Equal(Color.Red.ToArgb(), page.GetPixel(10, 10).ToArgb());
            // (5,14) is the hole's bottom-left corner, so its last row is still filled.
            Assert.Equal(Color.Red.ToArgb(), page.GetPixel(5, 14).ToArgb());
            // (4,4) lies under the photo but just outside the hole, and (18,18) lies under the
            // black frame; both stay white.
            Assert.Equal(Color.White.ToArgb(), page.GetPixel(4, 4).ToArgb());
            Assert.Equal(Color.White.ToArgb(), page.GetPixel(18, 18).ToArgb());
            File.Delete(layout);
        }

        [Fact]
        public void QuarterTurnAndMirrorMoveAMarkedPixel()
        {
            Bitmap img = Filled(3, 2, Color.White);
            img.SetPixel(0, 0, Color.Red);
            // Mode 1 on a 3x2 image gives 2x3 with the top-left pixel at (1,0), a clockwise
            // quarter turn: (x,y) goes to (H-1-y, x) with H=2.
            Bitmap turned = ip.Rotation(img, 1);
            Assert.Equal(new Size(2, 3), turned.Size);
            Assert.Equal(Color.Red.ToArgb(), turned.GetPixel(1, 0).ToArgb());
            // Mode 1 flips left to right, (0,0) to (2,0); mode 3 flips both ways, to (2,1).
            Assert.Equal(Color.Red.ToArgb(), ip.Mirror(img, 1).GetPixel(2, 0).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), ip.Mirror(img, 3).GetPixel(2, 1).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), img.GetPixel(0, 0).ToArgb());
        }

        [Fact]
        public void GrayGivesEqualChannels()
        {
            Color c = ip.Gray(Filled(2, 2, Color.FromArgb(200, 100, 30)), 1).GetPixel(1, 1);
            Assert.Equal(c.R, c.G);
            Assert.Equal(c.G, c.B);
            // Per-mille luma weights with integer truncation: (59800 + 58700 + 3420) / 1000 = 121.
            Assert.Equal((200 * 299 + 100 * 587 + 30 * 114) / 1000, c.R);
        }

        [Fact]
        public void ConvexMagnifiesTheMiddleAndConcaveShrinksIt()
        {
            Bitmap img = Filled(20, 20, Color.Red);
            using (Graphics g = Graphics.FromImage(img)) g.FillRectangle(Brushes.Blue, 8, 8, 4, 4);
            Rectangle all = new Rectangle(0, 0, 20, 20);
            // The blue square spans 8 to 11; convex pushes blue out to 13, while concave turns the
            // former blue pixel 11 red.
            Assert.Equal(Color.Blue.ToArgb(), ip.Convex(img, all).GetPixel(13, 10).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), ip.Concave(img, all).GetPixel(11, 10).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), img.GetPixel(13, 10).ToArgb());
        }

        [Fact]
        public void RedEyeLosesRedOnlyInsideItsRectangle()
        {
            // Rectangle (0,0,2,2) covers only pixels 0 and 1 on each axis, so (2,2) keeps red 200
            // and its green.
            Bitmap fixedEyes = ip.RedEyes(Filled(4, 4, Color.FromArgb(200, 50, 50)), new Rectangle(0, 0, 2, 2));
            Assert.Equal(50, fixedEyes.GetPixel(1, 1).R);
            Assert.Equal(200, fixedEyes.GetPixel(2, 2).R);
            Assert.Equal(50, fixedEyes.GetPixel(2, 2).G);
        }
    }
}
