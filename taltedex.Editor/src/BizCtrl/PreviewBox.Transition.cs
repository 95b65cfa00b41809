using System.Drawing;
using System.Drawing.Imaging;

namespace taltedex.Editor.BizCtrl
{
    public partial class PreviewBox
    {
        /// <summary>
        /// Fills the frames between the old image (0) and the new one (PROCOUNT): frame i shows
        /// the new image over the old at the opacity i / PROCOUNT.
        /// </summary>
        private void createProImages()
        {
            for (int i = 1; i < PROCOUNT; i++)
            {
                ColorMatrix cm = new ColorMatrix();
                cm.Matrix33 = (float)i / PROCOUNT;
                ImageAttributes ia = new ImageAttributes();
                ia.SetColorMatrix(cm);
                Image next = _processImage[PROCOUNT];
                using (Graphics g = Graphics.FromImage(_processImage[i]))
                {
                    g.DrawImage(next, new Rectangle(0, 0, _processImage[i].Width, _processImage[i].Height), 0, 0, next.Width, next.Height, GraphicsUnit.Pixel, ia);
                }
                ia.Dispose();
            }
        }
    }
}
