/*
 * A small thumbnail tile for an image file that the user can select, drag and double-click inside
 * an EditorMainPan, with a double-size preview drawn in an owner-drawn tooltip. The constructor
 * scales the file into BackgroundImage. On mouse down the tile clears the highlight of its sibling
 * PicItems, highlights itself, and asks the EditorMainPan ancestor to show a move button at the
 * tile's position in that panel's coordinates. Mouse move shifts the button by the drag offset,
 * and mouse up either disposes the button or hides it, passing the tile's child index. The
 * EditorMainPan reference ep is looked up lazily and cached.
 */
using System;
using System.Windows.Forms;
using System.Drawing;


using taltedex.BasePage;
using taltedex.Pub;
using taltedex.DAL;
using System.Web;

namespace taltedex.Editor.BizCtrl
{
    public class PicItem : UserControl
    {
        #region 组件定义
        private System.ComponentModel.IContainer components;
        private PictureBox choseimg;
        private ToolTip toolTip1;
        #endregion
    
        /// <summary>
        /// When true, changeused shows the tick image in choseimg.
        /// </summary>
        public  bool ifused;
        /// <summary>
        /// Type 4 disables the double-click action.
        /// </summary>
        public int pictype;
        /// <summary>
        /// True from MouseDown to MouseUp; it gates MouseMove and stops a second press from
        /// restarting the drag.
        /// </summary>
        bool ismousedown;
        public string imgpath;
        EditorMainPan ep;
        /// <summary>
        /// Press location in tile coordinates; MouseMove measures the drag offset from it.
        /// </summary>
        Point startmousepoint;
        /// <summary>
        /// Tile position in EditorMainPan coordinates at press time, the base to which the offset
        /// is added.
        /// </summary>
        Point startpicbtnpoint;
        #region 组件清理释放
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region 构造函数
        public PicItem(string _imgpath,int _pictype)
        {

            InitializeComponent();
            this.imgpath = _imgpath;
           
            
          this.pictype = _pictype;
         dogetbg();
            // OwnerDraw makes toolTip1_Draw paint the enlarged image; the tooltip text is needed
            // for the tip to appear, and its height is used to shift the image.
            this.toolTip1.OwnerDraw = true;
            toolTip1.SetToolTip(this, "hi");
            }
        #endregion

        #region 组件设计器生成的代码
        /// <summary> 
        /// 在此处添加组件初始化代码。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.choseimg = new System.Windows.Forms.PictureBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.choseimg)).BeginInit();
            this.SuspendLayout();
            // 
            // choseimg
            // 
            this.choseimg.BackColor = System.Drawing.Color.Transparent;
            this.choseimg.Location = new System.Drawing.Point(57, 2);
            this.choseimg.Name = "choseimg";
            this.choseimg.Size = new System.Drawing.Size(14, 14);
            this.choseimg.TabIndex = 0;
            this.choseimg.TabStop = false;
            // 
            // toolTip1
            // 
            this.toolTip1.Popup += new System.Windows.Forms.PopupEventHandler(this.toolTip1_Popup);
            this.toolTip1.Draw += new System.Windows.Forms.DrawToolTipEventHandler(this.toolTip1_Draw);
            // 
            // PicItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((byte)(224)), ((byte)(224)), ((byte)(224)));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.Controls.Add(this.choseimg);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.Margin = new System.Windows.Forms.Padding(1, 2, 1, 2);
            this.Name = "PicItem";
            this.Size = new System.Drawing.Size(72, 54);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PicItem_MouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PicItem_MouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PicItem_MouseUp);
            ((System.ComponentModel.ISupportInitialize)(this.choseimg)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion       
        #region 函数
        /// <summary>
        /// Fits the longer image side to Width-2 and keeps the aspect ratio with integer division:
        /// for Width 72 and a 400x300 image, h = (70*300)/400 = 52 and w = 70. Square images take
        /// the else branch.
        /// </summary>
        private void dogetbg()
        {
            Image iii = Image.FromFile(this.imgpath);
            int w=iii.Width;
            int h=iii.Height;
            if (w > h)
            {
                // The new h must be computed before w is overwritten, because it uses the original
                // width.
                h = ((this.Width - 2) * h) / w;
                w = this.Width-2;
            }
            else
            {
                w = ((this.Width - 2) * w) / h;
                h = this.Width-2;
            }
            Image image ;
          ImagesPub ns=new ImagesPub();
          image = ns.ThumbnailImage(iii, this.Width, w, h);
          // The source is disposed only after the thumbnail has been produced from it.
          iii.Dispose();

          this.BackgroundImage = image;
          
            }

        /// <summary>
        /// Same fitting as dogetbg, then doubled: a 400x300 image gives 140x104, matching the
        /// doubled size set in toolTip1_Popup.
        /// </summary>
        private Bitmap GetTipImage()
        {
            Image iii = Image.FromFile(this.imgpath);
            int w = iii.Width;
            int h = iii.Height;
            if (w > h)
            {
                h = ((this.Width - 2) * h) / w;
                w = this.Width - 2;
            }
            else
            {
                w = ((this.Width - 2) * w) / h;
                h = this.Width - 2;
            }
            w = w * 2;
            h = h * 2;
            Image image;
            ImagesPub ns = new ImagesPub();
            image = ns.ThumbnailImage(iii, this.Width*2, w, h);
            iii.Dispose();
            // Returns a Bitmap so that toolTip1_Draw can call MakeTransparent on it.
            return new Bitmap(image);
        }
        #endregion
        public void changeused()
        {
            if (this.ifused)
            {
                this.choseimg.Image = Image.FromFile(Program.tickimg);
            }
            else
            {
                this.choseimg.Image =null;
            }
            
            }
        #region 事件
        private void PicItem_MouseDown(object sender, MouseEventArgs e)
        {
            if (!ismousedown)
            {
                // Siblings are matched by type-name suffix; this tile is reset too, then gets the
                // selected colour below.
                for (int ii = 0; ii < this.Parent.Controls.Count; ii++)
                {
                    if (this.Parent.Controls[ii].GetType().ToString().EndsWith("PicItem"))
                    {
                        ((PicItem)this.Parent.Controls[ii]).donotSelected();
                    }
                }
                this.BackColor = Color.FromArgb(39, 118, 193);
                if (ep == null)
                {
                    ep = GetParent();
                }
                // The move button lives in EditorMainPan, so it is placed in that panel's
                // coordinates rather than the tile's.
                Point pp=GetEditorMainPanPoint();
                ep.showmovepicbutton((PicItem)sender,pp);
          
                this.startpicbtnpoint = pp;
               
                this.startmousepoint = e.Location;
                this.ismousedown = true;
            }
        }
        /// <summary>
        /// Adds Left/Top up the parent chain until the parent is an EditorMainPan: a tile at
        /// (10,20) in a panel at (5,30) gives (15,50). The method requires such an ancestor.
        /// </summary>
        private Point GetEditorMainPanPoint()
        {
            Point p = new Point();
            int x=0;int y=0;
            Control ee = this;
            x=ee.Left;
            y=ee.Top;

            while (!ee.Parent.GetType().ToString().EndsWith("EditorMainPan"))
            {
                ee = ee.Parent;
                x += ee.Left;
                y += ee.Top;
            }
            p.X =x;
            p.Y =y;
            return p;
        }

        public void donotSelected()
        {
            // The check skips reassigning BackColor when it is already the unselected colour.
            if (this.BackColor != Color.LightSteelBlue)
            {
                this.BackColor = Color.LightSteelBlue;

            }
        }

        /// <summary>
        /// Returns the nearest ancestor whose type name ends in EditorMainPan, or null when the
        /// chain runs out.
        /// </summary>
        private EditorMainPan GetParent()
        {
            Control pp=this;
             while(true)
            {
                pp = pp.Parent;
                if (pp == null)
                {
                    return null;
                }
                if (pp.GetType().ToString().EndsWith("EditorMainPan"))
                {
                    return ((EditorMainPan)pp);
                }
             }
        }

        private void PicItem_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.ismousedown)
            {
                if (ep == null)
                {
                    ep = GetParent();
                }
                Point p = new Point();
                // With a base of (15,50), a press at (30,20) and the mouse now at (40,25), the
                // button moves to (25,55).
                p.X = startpicbtnpoint.X + (e.X - startmousepoint.X);
                p.Y = startpicbtnpoint.Y + (e.Y - startmousepoint.Y);
                ep.setposformovepicbutton(p);
            }
        }

        private void PicItem_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.ismousedown)
            {
                // Releasing at the exact press point counts as a click, so the move button is
                // discarded; any movement passes the child index with false, whereas a
                // double-click passes true.
                if (e.Location == this.startmousepoint)
                {
                    ep.Disposepicbuttonformove();
                }
                else
                {
                    ep.hiddenmovepicbutton(this.Parent.Controls.GetChildIndex(this), false);
                }
                this.ismousedown = false;
            }
        }
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            // For type 4 even the base double-click handling is skipped.
            if (this.pictype != 4)
            {
                base.OnMouseDoubleClick(e);
                if (ep == null)
                {
                    ep = GetParent();
                }
                ep.hiddenmovepicbutton(this.Parent.Controls.GetChildIndex(this), true);
            }
        }
        private void toolTip1_Draw(object sender, DrawToolTipEventArgs e)
        {
            Bitmap iii = GetTipImage();
          // The image is drawn above the origin by the text height plus 5 pixels.
          int xx=TextRenderer.MeasureText(toolTip1.GetToolTip(e.AssociatedControl), this.Font).Height;
            e.DrawBackground();
            // This one key colour becomes transparent in the tip image.
            iii.MakeTransparent(Color.FromArgb(255, 0, 0x80, 0x80));
            e.Graphics.DrawImage(iii, new Point(0, -1 * xx-5));
            e.DrawBorder();
        }

        private void toolTip1_Popup(object sender, PopupEventArgs e)
        {
            // The tip is twice the tile size, the same scale as GetTipImage.
            Size si = new Size(this.Width*2, this.Height*2);
            e.ToolTipSize = si;
        }
        #endregion
    }
}
