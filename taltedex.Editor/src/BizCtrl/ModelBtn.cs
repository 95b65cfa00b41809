/*
 * A template tile: the constructor stores its fields, sets a background picture from a file path
 * built from seq when that file exists, and colours the tile by the starting choice. A click on
 * the panel, picture or text strip toggles the choice and then passes seq to the owning
 * ProductList. A double click on any of them only passes seq to its dbclicknewfile. The name is
 * drawn on each paint of the text strip, in white when chosen and black otherwise.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace taltedex.Editor.BizCtrl
{
    /// <summary>
    /// A template tile of the product list, the twin of the update page's ModelBtnNew: a click
    /// chooses it, a double click makes a new work from it, and its label shows the preview.
    /// </summary>
    public partial class ModelBtn : UserControl
    {
        public bool ifchose = false;
        public int seq = -1;
        public string name = "";
        public string worksize = "";
        public int movieflag = 0;
        public DateTime renewtime;
        ProductList pl;
        string mf = "";
        taltedex.Pub.Pub pub = new taltedex.Pub.Pub();

        public ModelBtn(bool _ifchose, int _seq, string _name, int _movieflag, string _worksize, DateTime _renewtime, ProductList _pl, string _mf, string _movieindex)
        {
            InitializeComponent();
            ifchose = _ifchose;
            seq = _seq;
            name = _name;
            movieflag = _movieflag;
            worksize = _worksize;
            renewtime = _renewtime;
            pl = _pl;
            mf = _mf;
            string imgpath = pub.PathCreateEditor(seq, 3, Program.EditorPath);
            // Without a file at that path the picture stays blank and the tile still works.
            if (System.IO.File.Exists(imgpath))
            {
                this.modelimgpic.BackgroundImage = Image.FromFile(imgpath);
            }
            // This only applies the colours for the given state; it does not toggle it.
            changechose();
        }

        private void changechose()
        {
            this.mypanel.BackColor = ifchose ? Color.FromArgb(129, 194, 244) : Color.FromArgb(234, 241, 249);
            // The name's colour is chosen only in textpanel_Paint, so the strip must repaint
            // whenever ifchose changes.
            this.textpanel.Invalidate();
        }

        /// <summary>
        /// Toggles, so clicking an already chosen tile clears it.
        /// </summary>
        public void change()
        {
            ifchose = !ifchose;
            changechose();
        }

        private void changeall(object sender, EventArgs e)
        {
            // The toggle comes first, so this tile's new state is already set when the list is
            // told.
            change();
            pl.modelsnotchose(seq);
        }

        private void newfile(object sender, EventArgs e)
        {
            pl.dbclicknewfile(seq);
        }

        private void textpanel_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            using (Font myFont = new Font(new FontFamily("宋体"), 12, FontStyle.Regular, GraphicsUnit.Pixel))
            using (SolidBrush mysb = new SolidBrush(ifchose ? Color.White : Color.Black))
            {
                SizeF mysizef = g.MeasureString(this.name, myFont);
                // The name is centred in the 136 by 24 strip: for text measuring 60 by 12, x = 0.5
                // × 76 = 38 and y = 0.5 × 12 = 6.
                g.DrawString(this.name, myFont, mysb, (float)(0.5 * (textpanel.Width - mysizef.Width)), (float)(0.5 * (textpanel.Height - mysizef.Height)));
            }
        }

        private void previewlbl_Click(object sender, EventArgs e)
        {
            PreView pv = new PreView("http://www.preview.example/productswf.aspx?mf=" + this.mf + "&id=" + this.seq.ToString());
            pv.ShowDialog();
        }
    }
}
