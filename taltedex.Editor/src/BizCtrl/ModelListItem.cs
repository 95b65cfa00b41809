/*
 * A class-list row holds its text and two flags, chosen and class-or-subclass. Size, colours, font
 * and indent all come from these flags. Toggling the choice repaints the row from them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace taltedex.Editor.BizCtrl
{
    /// <summary>
    /// A row of the class list of the product and update pages: a class (ifbig) or one of its
    /// subclasses, drawn highlighted while it is chosen.
    /// </summary>
    public class ModelListItem : UserControl
    {
        public string text;
        public bool ifchose;
        public bool ifbig;

        public ModelListItem(string _text, bool _ifchose, bool _ifbig)
        {
            text = _text;
            ifchose = _ifchose;
            ifbig = _ifbig;
            // Class rows are 30 high and subclass rows 24.
            this.Size = new Size(200, ifbig ? 30 : 24);
            this.Margin = new Padding(3, 1, 3, 1);
            this.Cursor = Cursors.Hand;
            // Double buffering avoids flicker when a toggle repaints the row.
            this.DoubleBuffered = true;
        }

        public void changechose()
        {
            ifchose = !ifchose;
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // The chosen colour wins over the kind of row.
            Color back = ifchose ? Color.FromArgb(129, 194, 244) : (ifbig ? Color.FromArgb(234, 241, 249) : Color.White);
            using (SolidBrush bb = new SolidBrush(back))
            {
                g.FillRectangle(bb, this.ClientRectangle);
            }
            using (Font f = new Font(this.Font.FontFamily, ifbig ? 14 : 12, ifbig ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Pixel))
            using (SolidBrush tb = new SolidBrush(ifchose ? Color.White : Color.Black))
            {
                // Subclass rows get four leading spaces as an indent. The y value uses integer
                // division: a font height of 16 in a 30-high row gives (30 − 16) / 2 = 7.
                g.DrawString((ifbig ? "" : "    ") + text, f, tb, 4, (this.Height - f.Height) / 2);
            }
        }
    }
}
