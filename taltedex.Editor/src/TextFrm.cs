using System;
using System.Drawing;
using System.Windows.Forms;

namespace taltedex.Editor
{
    /// <summary>
    /// The text editor: the user writes the text and sets the font and colour of the selection;
    /// RtfMaster draws the RTF. OK and Cancel answer through DialogResult.
    /// </summary>
    public class TextFrm : Form
    {
        public RichTextBox richTextBox;
        private Button fontbtn;
        private Button colorbtn;
        private Button okbtn;
        private Button cancelbtn;

        public TextFrm()
        {
            this.richTextBox = new RichTextBox();
            this.fontbtn = new Button();
            this.colorbtn = new Button();
            this.okbtn = new Button();
            this.cancelbtn = new Button();
            this.richTextBox.Location = new Point(8, 40);
            this.richTextBox.Size = new Size(384, 200);
            this.fontbtn.Text = "字体";
            this.fontbtn.Location = new Point(8, 8);
            this.fontbtn.Click += new EventHandler(fontbtn_Click);
            this.colorbtn.Text = "颜色";
            this.colorbtn.Location = new Point(90, 8);
            this.colorbtn.Click += new EventHandler(colorbtn_Click);
            this.okbtn.Text = "确定";
            this.okbtn.Location = new Point(230, 248);
            this.okbtn.DialogResult = DialogResult.OK;
            this.cancelbtn.Text = "取消";
            this.cancelbtn.Location = new Point(316, 248);
            this.cancelbtn.DialogResult = DialogResult.Cancel;
            this.Controls.Add(this.richTextBox);
            this.Controls.Add(this.fontbtn);
            this.Controls.Add(this.colorbtn);
            this.Controls.Add(this.okbtn);
            this.Controls.Add(this.cancelbtn);
            this.AcceptButton = this.okbtn;
            this.CancelButton = this.cancelbtn;
            this.ClientSize = new Size(400, 280);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "文字编辑";
        }

        private string rtf = "";

        /// <summary>
        /// Starts the editor on the given RTF when it is shown; "" starts it empty.
        /// </summary>
        public void setRtf(string rtf)
        {
            this.rtf = rtf;
        }

        /// <summary>
        /// Mono's RichTextBox drops the fonts and colours of RTF put in before its window is shown,
        /// so the RTF is put in when it shows, without the last \par, which its reader takes as one
        /// more, empty line.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (rtf.Length > 0)
            {
                richTextBox.Rtf = WithoutLastPar(rtf);
            }
            else
            {
                richTextBox.Clear();
            }
        }

        /// <summary>
        /// The box's RTF, as the text buttons keep it to edit again and to save. Mono's RichTextBox
        /// writes a character above 255 as \' and four hex digits, which no RTF reader takes (its
        /// own reads the first two as a byte); such characters are written as \uN? instead. It ends
        /// the text with \par, which its reader needs to give the last character after \uN? ones
        /// its colour, and which it reads as a new line at the end; where the box's text ends with
        /// that new line, the \par written after it is left out, so the RTF read and written again
        /// stays the same.
        /// </summary>
        public static string GetRtf(RichTextBox box)
        {
            string rtf = System.Text.RegularExpressions.Regex.Replace(box.Rtf, @"\\'([0-9A-F]{4})",
                m => "\\u" + (short)Convert.ToInt32(m.Groups[1].Value, 16) + "?");
            return box.Text.EndsWith("\n") ? WithoutLastPar(rtf) : rtf;
        }

        private static string WithoutLastPar(string rtf)
        {
            return System.Text.RegularExpressions.Regex.Replace(rtf, @"\\par\s*\}\s*$", "}");
        }

        private void fontbtn_Click(object sender, EventArgs e)
        {
            FontDialog fd = new FontDialog();
            fd.Font = richTextBox.SelectionFont ?? richTextBox.Font;
            if (fd.ShowDialog() == DialogResult.OK)
            {
                richTextBox.SelectionFont = fd.Font;
            }
        }

        private void colorbtn_Click(object sender, EventArgs e)
        {
            ColorDialog cd = new ColorDialog();
            cd.Color = richTextBox.SelectionColor;
            if (cd.ShowDialog() == DialogResult.OK)
            {
                richTextBox.SelectionColor = cd.Color;
            }
        }
    }
}
