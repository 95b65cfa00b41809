/*
 * Shows one page as a clickable thumbnail tile with a page label, and keeps the clicked tile
 * highlighted among its siblings. The constructor and changimage both pass the bitmap through
 * GetPic. GetPic scales the bitmap to the tile width, swaps the held image for the thumbnail and
 * writes it as a PNG named by page number in the editor's temporary directory. A click on the tile
 * or its label clears the highlight on every sibling, highlights this tile and asks the editor
 * panel to switch to this page.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace taltedex.Editor.BizCtrl
{
    public partial class PageButton : UserControl
    {
        taltedex.DAL.ImagesPub ip = new taltedex.DAL.ImagesPub();

        /// <summary>
        /// ep is assigned before the path is built because mytimg reads ep.tmpdir. GetPic runs last
        /// because it needs img, mytimg and the width set by the designer.
        /// </summary>
        public PageButton(Bitmap bt,byte m_flag,byte m_loop,byte m_modelpageorder,int m_pagenumber,EditorMainPan m_ep,string m_pgname)
        {
            InitializeComponent();
            img = bt;
            flag = m_flag;
            loop = m_loop;
            modelpageorder = m_modelpageorder;
            this.ep = m_ep;
            pagenumber = m_pagenumber;
            pgname = m_pgname;
            mytimg = ep.tmpdir + "/" + PageNumber.ToString()+".png";
            // Flags 0 and 2 put a prefix before the page label, and 1 shows just P and the number;
            // any other value leaves the label text unset.
            switch (flag)
            {
                case 0:
                    lbl_pagenumber.Text = "封壳:P" + pagenumber.ToString();
                    break;
                case 1:
                    lbl_pagenumber.Text = "P" + pagenumber.ToString();
                    break;
                case 2:
                    lbl_pagenumber.Text = "封底:P" + pagenumber.ToString();
                    break;
            }
            this.BackgroundImage = GetPic();
        }

        /// <summary>
        /// Rebuilds the thumbnail, which also overwrites the PNG at the current mytimg path.
        /// </summary>
        public void changimage(Bitmap bt)
        {
            img = bt;
            this.BackgroundImage = GetPic();
        }

        private byte flag;
        public byte Flag
        {
            get
            {
                return flag;
            }
        }
        private byte loop;
        public byte Loop
        {
            get
            {
                return loop;
            }
            set
            {
                loop = value;
            }
        }
        private byte modelpageorder;
        public byte Modelpageorder
        {
            get
            {
                return modelpageorder;
            }
        }

        private int pagenumber;
        public int PageNumber
        {
            get
            {
                return pagenumber;
            }
            set
            {
                // Renumbering switches the label to the number-name form, dropping the P and any
                // prefix. It also points mytimg at the new number, but no file is written there
                // until GetPic runs again.
                pagenumber = value;
                lbl_pagenumber.Text = pagenumber.ToString()+"-" + pgname;
                mytimg = ep.tmpdir + "/" + PageNumber.ToString() + ".png";
            }
        }

        private string pgname;

        private EditorMainPan ep;

        private string mytimg;

        private Image img;
        public Image myImage
        {
            get
            {
                return img;
            }
        }

        private Image GetPic()
        {
            int width = img.Width;
            int h = img.Height;

            // The longer side is fitted to Width minus 2 and the other side is scaled by integer
            // division. On a 70-wide tile, a 400x300 image gives 68x51 and a 300x400 image gives
            // 51x68; a square image takes the else branch.
            if (width > h)
            {
                h = ((this.Width - 2) * h) / width;
                width = this.Width - 2;
            }
            else
            {
                width = ((this.Width - 2) * width) / h;
                h = this.Width - 2;
            }
            //缩略图
            Image rImg = ip.ThumbnailImage(img, this.Width, width,h);
            // The bitmap passed in is disposed here, so callers must not reuse it; the tile's
            // image is the thumbnail from now on.
            img.Dispose();
            img = rImg;

            // Overwrites any file already saved under this page number.
            rImg.Save(mytimg, System.Drawing.Imaging.ImageFormat.Png);
                
            return rImg;
        }

        private void PageButton_Click(object sender, EventArgs e)
        {
            // Every sibling must be a PageButton or the cast throws. Clearing them all first
            // leaves only this tile highlighted after the click.
            for (int i = 0; i < this.Parent.Controls.Count; i++)
            {
                ((PageButton)this.Parent.Controls[i]).donotSelected();
            }
            doselect();
            // The editor is told only after the highlight has changed, and it receives this tile
            // along with its page number.
            ep.ChangePage(PageNumber, this);
        }
        
        
        public void doselect()
        {
            lbl_pagenumber.ForeColor = Color.White;
            this.BackColor = Color.FromArgb(39, 118, 193);
            lbl_pagenumber.BackColor = Color.FromArgb(39, 118, 193);
        }
        public void donotSelected()
        {
            // White label text is the only marker of the selected state, so tiles that are not
            // selected are left unchanged.
            if (lbl_pagenumber.ForeColor == Color.White)
            {
                lbl_pagenumber.ForeColor = Color.Black;
                this.BackColor = Color.White;
                lbl_pagenumber.BackColor = Color.White;
                
            }
            
        }

        private void lbl_pagenumber_Click(object sender, EventArgs e)
        {
            // The label is docked across the bottom of the tile, so its clicks are forwarded to
            // count as clicks on the tile.
            PageButton_Click(sender, e);

        }

    }
}
