/*
 * Holds one run of text drawn in a single font and color, together with its position and measured
 * size. The constructor, AddText and Clone each lead to ReNewSizeF, which measures the text on a
 * throwaway one-pixel bitmap at the run's dpi. CompareFont tells whether new text can join this
 * run.
 */
using System.Drawing;

namespace taltedex.Editor.Biz
{
    class RtfString
    {
        public string Text = "";
        public Font Font;
        public Color ForeColor;
        public PointF Location = new PointF();
        public SizeF SizeF = new SizeF();
        private int dpi;

        //字符串
        //字体
        //字符串的实际宽度(从第一个字符运行到最后一个字符的位置)
        public RtfString(string text, Font font, Color foreColor,int m_dpi)
        {
            this.Text = text;
            // Cloning means that disposing or changing the caller's font leaves this run's font
            // untouched.
            this.Font = (Font)font.Clone();
            this.ForeColor = foreColor;
            this.dpi = m_dpi;
            this.ReNewSizeF();
        }

        public SizeF ReNewSizeF()
        {
            Bitmap bitmap = new Bitmap(1, 1);
            bitmap.SetResolution(dpi, dpi);
            Graphics graphics = Graphics.FromImage(bitmap);
            // The font is measured in pixels at that dpi, as RtfMaster draws it: libgdiplus sizes
            // a font given in points at 96 dpi whatever the bitmap's resolution.
            Font font = PixelFont(Font, dpi);

            float spaceWidth;

            spaceWidth = graphics.MeasureString(" ", font).Width;

            SizeF = graphics.MeasureString(Text, font);
            // Half a space width is trimmed only when the text is wider than one space, and the
            // cast truncates it: a space width of 8.4 takes 4 off.
            if (SizeF.Width > spaceWidth)
            {
                SizeF.Width -= (int)(graphics.MeasureString(" ", font).Width * 0.5);
            }
            // The pixel font, graphics and bitmap are made afresh on each call and freed here.
            font.Dispose();
            graphics.Dispose();
            bitmap.Dispose();

            return SizeF;
        }

        /// <summary>
        /// The font in pixels at the given dpi.
        /// </summary>
        public static Font PixelFont(Font font, int dpi)
        {
            // Converts points to pixels: 12 points at 96 dpi gives 12 * 96 / 72 = 16 pixels.
            return new Font(font.FontFamily, font.SizeInPoints * dpi / 72f, font.Style, GraphicsUnit.Pixel);
        }

        public bool CompareFont(Font font, Color foreColor)
        {
            // An empty run accepts any font and color.
            if (this.Text == "")
            {
                return true;
            }

            if (this.ForeColor != foreColor)
            {
                return false;
            }

            if (this.Font.Bold != font.Bold)
            {
                return false;
            }

            if (this.Font.Italic != font.Italic)
            {
                return false;
            }

            if (this.Font.Name != font.Name)
            {
                return false;
            }

            if (this.Font.Size != font.Size)
            {
                return false;
            }

            if (this.Font.Underline != font.Underline)
            {
                return false;
            }

            return true;
        }

        public void AddText(string text)
        {
            this.Text += text;
            this.ReNewSizeF();
        }

        public RtfString Clone()
        {
            RtfString newRtfString = new RtfString(this.Text, this.Font, this.ForeColor,this.dpi);
            newRtfString.Location = this.Location;
            // This overwrites the size that the constructor just measured with the source's stored
            // size.
            newRtfString.SizeF = this.SizeF;
            return newRtfString;
        }
    }
}
