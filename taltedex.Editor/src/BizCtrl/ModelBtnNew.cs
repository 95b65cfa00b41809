/*
 * A selectable tile for one model: it shows a preview image loaded from a path built from seq,
 * draws the model name centred in textpanel, and passes every user action to the Update object pl.
 * A single click on the image, the text area or the background flips ifchose, recolours and
 * repaints the tile, then calls pl.modelsnotchose(seq). A double click on those same areas calls
 * pl.dbclicknewfile(seq). The download label hands the whole control to pl.downloadmodel until
 * settext changes its text, and the preview label opens a modal PreView for mf and seq.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using taltedex.BasePage;
using taltedex.Pub;

using taltedex.Model;
using taltedex.Biz;

namespace taltedex.Editor.BizCtrl
{
    public partial class ModelBtnNew : UserControl
    {
        /// <summary>
        /// Selection state; changechose and textpanel_Paint both read it, so change it only through
        /// change() or repaint afterwards.
        /// </summary>
        public bool ifchose=false;
        public int seq = -1;
        public string name="";
        public string worksize = "";
        /// <summary>
        /// Owner that receives selection, double-click and download requests, each identified by
        /// seq or by this control.
        /// </summary>
        Update pl;
        public int movieflag = 0;
        int mf = 0;
        string imgpath = "";
        public DateTime renewtime;
        taltedex.Pub.Pub pub = new taltedex.Pub.Pub();
        public ModelBtnNew(bool _ifchose, int _seq, int _mf, string _name, int _movieflag, string _worksize, DateTime _renewtime,Update _pl)
        {
            
            InitializeComponent();
            ifchose = _ifchose;
            seq = _seq;
            mf = _mf;
            name = _name;
            movieflag = _movieflag;
            worksize = _worksize;
            renewtime = _renewtime;
            pl = _pl;
            // The image path is derived from seq, so each model number maps to one file under
            // Program.EditorPath; Image.FromFile throws if that file is absent, which makes the
            // constructor fail.
            imgpath =pub.PathCreateEditor(seq, 3, Program.EditorPath);

            this.modelimgpic.BackgroundImage = System.Drawing.Image.FromFile(imgpath);

            // The fields above were assigned directly, so the initial selection colour and name
            // colour must be applied here.
            changechose();
            this.textpanel.Invalidate();
        }
        /// <summary>
        /// Two fixed backgrounds, a brighter blue when selected; the unselected colour matches the
        /// Designer's starting colour.
        /// </summary>
        private void changechose()
        {
            if (ifchose)
            {
                this.mypanel.BackColor = Color.FromArgb(129, 194, 244);
                
            }
            else
            {
                this.mypanel.BackColor = Color.FromArgb(234, 241, 249);
            }
            }

        /// <summary>
        /// Centres name in textpanel from its measured size: for the 99x24 panel and a name
        /// measuring 40x14, X = 0.5*(99-40) = 29.5 and Y = 0.5*(24-14) = 5.
        /// </summary>
        private void textpanel_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            FontFamily myft = new FontFamily("宋体");
                float mysize = 12;
                Font myFont = new Font(myft, mysize, FontStyle.Regular, GraphicsUnit.Pixel, 0);
                SizeF mysizef = g.MeasureString(this.name, myFont);
                PointF mypoint = new PointF();
                mypoint.X =(float) (0.5 * (this.textpanel.Width - mysizef.Width));
                mypoint.Y = (float) (0.5 * (this.textpanel.Height - mysizef.Height));
                Color c;
                // White text on the selected background, black otherwise, so the name stays
                // readable in both states.
                if (ifchose)
                {
                    c = Color.FromArgb(255, 255, 255);
                }
                else
                {
                    c = Color.FromArgb(0, 0, 0);
                }
                SolidBrush mysb = new SolidBrush(c);
                g.DrawString(this.name, myFont, mysb, mypoint);
            g.Dispose();
            myft.Dispose();
            }

        private void modelimgpic_Click(object sender, EventArgs e)
        {
            changeall();
        }

        private void textpanel_Click(object sender, EventArgs e)
        {
            changeall();
        }
        /// <summary>
        /// Flips the selection and refreshes both the background and the name colour; pl is not
        /// notified here.
        /// </summary>
        public void change()
        {
            if (ifchose == false)
            {
                ifchose = true;
                
            }
            else
            {
                ifchose = false;
            }
            changechose();
            this.textpanel.Invalidate();
        }
        /// <summary>
        /// Toggles this tile first, then tells pl which seq acted, so pl sees the new ifchose
        /// value.
        /// </summary>
        private void changeall()
        {
            change();
            pl.modelsnotchose(seq);
        }

        private void mypanel_Click(object sender, EventArgs e)
        {
            changeall();

        }

        private void modelimgpic_DoubleClick(object sender, EventArgs e)
        {
            pl.dbclicknewfile(seq);
        }

        private void mypanel_DoubleClick(object sender, EventArgs e)
        {
                        pl.dbclicknewfile(seq);
        }

        private void textpanel_DoubleClick(object sender, EventArgs e)
        {
                        pl.dbclicknewfile(seq);

        }

        private void dnlbl_Click(object sender, EventArgs e)
        {
            // Once settext has written its text, further clicks no longer start a download.
            if (this.dnlbl.Text != "完成")
            {
                pl.downloadmodel(this);
            }
        }
        public void settext()
        {
            this.dnlbl.Text = "完成";
        }

        private void label1_Click(object sender, EventArgs e)
        {
            // mf and seq are the only values in the query string.
            string url = "http://www.preview.example/productswf.aspx?mf=" + this.mf.ToString() + "&id=" + this.seq.ToString();
            // The dialog is modal and is disposed as soon as it closes.
            using (PreView pv = new PreView(url))
            {
                pv.ShowDialog();
            }
        }
    }
}
