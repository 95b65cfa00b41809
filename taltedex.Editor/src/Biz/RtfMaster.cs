/*
 * Renders the text of a RichTextBox into a transparent bitmap. GetTextImage records the requested
 * size and calls SetRtfLines, which derives the output size and resolution from the po flag and
 * zoom. SetRtfLines then reads the box one character at a time, passes each character's text,
 * font, color and alignment to an RtfLineList, and has the list lay the strings out. GetTextImage
 * draws the laid-out strings line by line. For preview (po false) it returns a thumbnail at the
 * requested size; for output it returns the full bitmap tagged with the output DPI.
 */
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Web;
using System.Web.Hosting;
using taltedex.DAL;
using taltedex.Model;
using taltedex.Pub;
using System.Drawing.Drawing2D;


namespace taltedex.Editor.Biz
{
    public class RtfMaster
    {
        /// <summary>
        /// 子窗体默认DPI
        /// </summary>
        private const int dpi_preview = 96;
        /// <summary>
        /// 图文混输RTF指针
        /// </summary>
        public RichTextBox richTextBox;
        /// <summary>
        /// 绘制文本图片的RTF行对象集
        /// </summary>
        private RtfLineList rtfLinesList;
        //从picturebox获取前位图大小
        private int PreviewImageWidth;
        private int PreviewImageHeight;

        //当前位图大小
        private int OutputImageWidth;
        private int OutputImageHeight;

        /// <summary>
        /// 当前采用的DPI，默认是输出的dpi，可选为预览的dpi
        /// </summary>
        private int dpi_output = Program.dpi;
        /// <summary>
        /// 缩放比例
        /// </summary>
        private float zoom;

        /// <summary>
        /// Multiplies the chosen DPI before it reaches the line list and the bitmap resolution; the
        /// bitmap's pixel size is not multiplied, so with po false and zoom 1 a 400x300 request
        /// yields a 400x300 bitmap at 96*4 = 384 DPI.
        /// </summary>
        const int dpifactor = 4;

        /// <summary>
        /// The box passed here is read, and its selection moved, during every GetTextImage call;
        /// zoom scales both output dimensions.
        /// </summary>
        public RtfMaster(RichTextBox m_richTextBox, float m_zoom)
        {
            richTextBox = m_richTextBox;
            zoom = m_zoom;
        }

        /// <summary>
        /// 把RTF中的文本填加到RTF行集合
        /// </summary>
        /// <param name="po">True时，会根据stu.dpi设置相应的dpi</param>
        /// <param name="currdpi">当前应有的dpi</param>
        private void SetRtfLines(bool po,out int currdpi)
        {
            //根据缩放比例，PictureBox与RichTextBox相应转化成输出图片的大小
            if (po)
            {
                // The multiplication and division run in integers before zoom is applied, so the
                // remainder is dropped: if Program.dpi were 300, a width of 400 gives 400*300 =
                // 120000, /96 = 1250, and with zoom 1.5 the width is 1875.
                OutputImageWidth = (int)(PreviewImageWidth * dpi_output / dpi_preview * zoom);
                OutputImageHeight = (int)(PreviewImageHeight * dpi_output / dpi_preview * zoom);
                currdpi = dpi_output;
            }
            else
            {
                OutputImageWidth = (int)(PreviewImageWidth * zoom);
                OutputImageHeight = (int)(PreviewImageHeight * zoom);
                currdpi = dpi_preview;
            }
            
            currdpi = currdpi * dpifactor;
            rtfLinesList = new RtfLineList(OutputImageWidth, OutputImageHeight, currdpi);
            for (int n = 0; n < richTextBox.Text.Length; n++)
            {
                //RichTextBox RTF的逐字解析文本
                richTextBox.Select(n, 1);

                // Only a space at the very first position is skipped; spaces elsewhere are added
                // like any other character.
                if (n == 0 && (richTextBox.SelectedText == " "))
                {
                    continue;
                }
                rtfLinesList.AddString(richTextBox.SelectedText, richTextBox.SelectionFont, richTextBox.SelectionColor, richTextBox.SelectionAlignment);
            }
            // GetTextImage reads each string's Location and each line's LineHeight and IsDrawed,
            // so this layout step must finish before drawing.
            rtfLinesList.SetRtfStringsLocation();
        }

        /// <summary>
        /// 获取文字图片
        /// </summary>
        /// <param name="po">true时，为PO输出</param>
        /// <returns></returns>
        public Image GetTextImage(int imageWidth, int imageHeight,bool po)
        {
            //取PictureBox位图大小
            PreviewImageWidth = imageWidth;
            PreviewImageHeight = imageHeight;
            int currdpi;
            SetRtfLines(po,out currdpi);

            //绘制文本图片
            Bitmap bmp = new Bitmap(OutputImageWidth, OutputImageHeight, PixelFormat.Format32bppArgb);
            bmp.SetResolution(currdpi, currdpi);
            Graphics gra = Graphics.FromImage(bmp);//当前文本图片的绘制对象
            // The 32bpp ARGB format keeps the cleared background transparent, leaving only the
            // glyphs opaque.
            gra.Clear(Color.Transparent);
            for (int i = 0; i < rtfLinesList.RtfLines.Count; i++)
            {
                //逐行绘制文本
                if (!((RtfLine)rtfLinesList.RtfLines[i]).IsDrawed)
                {
                    // Drawing stops at the first line not flagged as drawn, and every later line
                    // is skipped with it.
                    break;
                }
                RtfLine rtfLine = (RtfLine)rtfLinesList.RtfLines[i];
                for (int j = 0; j < rtfLine.RtfStrings.Count; j++)
                {
                    //逐字绘制
                    RtfString rtfString = (RtfString)rtfLine.RtfStrings[j];
                    System.Drawing.Brush brush = new System.Drawing.SolidBrush(rtfString.ForeColor);
                    Font font = RtfString.PixelFont(rtfString.Font, currdpi);
                    // Moves the string down by 0.67 of the gap between line height and string
                    // height, so smaller text sits lower in a tall line: with line height 40 and
                    // string height 25, the offset is 15*0.67 = 10.05.
                    PointF point = new PointF(rtfString.Location.X, (float)(rtfString.Location.Y+(rtfLine.LineHeight - rtfString.SizeF.Height)*0.67));
                    gra.DrawString(rtfString.Text, font, brush, point);
                    font.Dispose();
                    brush.Dispose();
                }
            }
            gra.Dispose();
            // Preview output is handed to ImagesPub.ThumbnailImage with the originally requested
            // width and height.
            if (!po)
            {
                ImagesPub ip = new ImagesPub();
                return ip.ThumbnailImage(bmp, imageWidth, imageHeight);
            }
            // Only the resolution metadata changes here; the pixels drawn at the multiplied DPI
            // stay as they are.
            bmp.SetResolution(dpi_output, dpi_output);
            return bmp;
        }
    }
}
