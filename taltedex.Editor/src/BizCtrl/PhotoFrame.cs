/*
 * Shows one photo slot of a layout as a shaped picture box: it cuts itself to the slot's outline,
 * fits a photo into it by a show mode, and keeps the photo's crop, pan window and edit settings.
 * The setimage overloads store settings and then call setimage(Image, byte), which computes zoom,
 * applies region edits, shrinks and crops the photo, applies rotation and colour effects, and
 * hands the result to ImageRender. Dragging or MoveImage shifts the visible window within clamped
 * bounds. CreateOriginImage reloads the file and repeats the same steps at full size for output,
 * using the same rectangles, zoom and srczoom.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using taltedex.Model;
using taltedex.Pub;
using taltedex.DAL;

namespace taltedex.Editor.BizCtrl
{
	/// <summary>
	/// 图片框
	/// </summary>
	public class PhotoFrame : PictureBox
	{
        private IContainer components;

		/// <summary>
		/// 图片框的位置量距
		/// </summary>
		private RectDist myRectDist;

		/// <summary>
		/// 整版图像
		/// </summary>
		private Bitmap LayoutImage;

		/// <summary>
		/// 产品版面的索引号
		/// </summary>
		private byte index;

		/// <summary>
		/// 相框着色器颜色
		/// </summary>
		private Color PaintColor;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // PhotoFrame
            // 
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.MouseLeave += new System.EventHandler(this.PhotoFrame_MouseLeave);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PhotoFrame_MouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PhotoFrame_MouseDown);
            this.Click += new System.EventHandler(this.PhotoFrame_Click);
            this.MouseHover += new System.EventHandler(this.PhotoFrame_MouseHover);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PhotoFrame_MouseUp);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

		#region 属性方法部分
		/// <summary>
		/// 索引
		/// </summary>
		public byte Index
		{
			get{return index;}
		}

		/// <summary>
		/// 照片路径
		/// </summary>
		private string picpath = "";

        public string PicturePath
        {
            set
            {
                picpath = value;
            }
            get { return picpath; }
        }

		/// <summary>
		/// 相框照片显示模式
		/// </summary>
		private byte picshowmode; 

		public byte PictureShowMode
		{
            set { picshowmode = value; }
            get { return picshowmode; }
		}

		/// <summary>
		/// 源照片显示区域
		/// </summary>
		private Rectangle picsrcrect = Rectangle.Empty;
        /// <summary>
        /// Crop of the source file in source pixels. A full reload in setimage(string, true) resets
        /// it to the whole image, and CreateOriginImage maps it into rotated coordinates before
        /// cropping.
        /// </summary>
        public Rectangle PicSrcRectangle
		{
            set { picsrcrect = value; }
            get { return picsrcrect; }
		}

		/// <summary>
		/// 经缩放的源图像显示的区域
		/// </summary>
		private Rectangle piczoomedsrcrect;
        /// <summary>
        /// Size of the cropped source after division by zoom. Example: a 3000x2000 crop at zoom
        /// 9.84 gives about 305x203. MouseUp and MoveImage use it as the pan limits, swapping width
        /// and height for quarter turns.
        /// </summary>
        public Rectangle PicSrcZoomedRectangle
		{
            set { piczoomedsrcrect = value; }
            get { return piczoomedsrcrect; }
		}

		/// <summary>
		/// 显示在框内的经缩放的源图像的区域
		/// </summary>
		private Rectangle piczoomedinsrcrect;
        /// <summary>
        /// Window into the zoomed image that the frame shows. Its X and Y include the extra offset
        /// added when the slot starts left of or above the layout, so a slot at startX -20 has a
        /// minimum X of 20.
        /// </summary>
        public Rectangle PicSrcZoomedinRectangle
		{
            set { piczoomedinsrcrect = value; }
            get { return piczoomedinsrcrect; }
		}

		/// <summary>
		/// 百分比
		/// </summary>
		private float zoom = 1f;

        /// <summary>
        /// Source pixels per frame pixel for the current show mode. GetZoombyShowMode sets it, and
        /// bgcolorset compares it with srczoom to decide whether to show the low-resolution
        /// warning.
        /// </summary>
        public float Zoom
		{
            set { zoom = value; }
            get { return zoom; }
		}

		/// <summary>
		/// 原图的缩放值
		/// </summary>
		private float srczoom = 1f;

		/// <summary>
		/// 图像
		/// </summary>
		private System.Drawing.Image CurrSrcImage;

		/// <summary>
		/// 相框背景花边路径
		/// </summary>
		private string flowerframepath;

        public string FlowerFramePath
		{
            set { flowerframepath = value; }
            get { return flowerframepath; }
		}

        /// <summary>
        /// Image helper that performs every crop, scale and effect step in both the preview path
        /// and CreateOriginImage, so the two paths stay consistent.
        /// </summary>
        private taltedex.DAL.ImagesPub imgpub;

		/// <summary>
		/// 鼠标位移初始值
		/// </summary>
		Point StartMouse = new Point(-1,-1);

		/// <summary>
		/// 分辨率
		/// </summary>
		private int dpi = Program.dpi;

		/// <summary>
		/// 临时存放路径
		/// </summary>
		public string TempPath = "";

        #endregion

        public PicItem picbtn;//模板的图片元素节点
		/// <summary>
		/// Cached from Parent.Parent on the first left press and used by pbedit_click, so the edit
		/// button relies on a left press having happened first.
		/// </summary>
		private EditorMainPan ep;

        #region 右键菜单栏
		/// <summary>
		/// Controls of the floating toolbar. inimenu builds them once, and setmenulocation attaches
		/// the toolbar to the parent whenever the frame is selected with a photo loaded.
		/// </summary>
		private ComboBox menucbx;
		private PictureBox pbedit;
		private PictureBox pbdelfb;
		private PictureBox pbdelimg;
		private PictureBox pbglow;
        #endregion


		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="m_myRectDist"></param>
		/// <param name="m_LayoutImage"></param>
		/// <param name="m_index"></param>
		/// <param name="m_srczoom"></param>
		public PhotoFrame(RectDist m_myRectDist,Bitmap m_LayoutImage,byte m_index,float m_srczoom)
		{
            // InitializeComponent wires the mouse events, and inimenu builds the toolbar before
            // any handler can reach menucbx.
            InitializeComponent();
			inimenu();
            tip = new Label();
            tip.Font = new Font("Microsoft Sans Serif", 7);
            tip.AutoSize = true;
            tip.BackColor = Color.Transparent;
            this.Controls.Add(tip);
            dpismalltext = "图片像素不够填充此相框！";

			imgpub = new ImagesPub();
			this.myRectDist=m_myRectDist;
			this.LayoutImage = m_LayoutImage;
			this.index = m_index;
			// The incoming scale is referred to 300 and divided by the program dpi. Example:
			// m_srczoom 2 with dpi 150 gives srczoom 4.
			srczoom = (float)(m_srczoom*300d/dpi);
			// GetRegion sizes the control and sets its Region, so myRectDist and LayoutImage have
			// to be assigned before this call.
			GetRegion();
            string npicpath = "images/nopic.png";
            // The frame starts empty with the placeholder image. Code throughout treats a path
            // ending in nopic.png as meaning no photo is loaded.
            this.BackgroundImageLayout = ImageLayout.Center;
            this.BackgroundImage = System.Drawing.Image.FromFile(npicpath);
            picpath = npicpath;
		}

		/// <summary>
		/// 取当前点位所对应的区域
		/// </summary>
		private unsafe void GetRegion()
		{
			RectDist rd = myRectDist;//量距
			// Width and height add 2 to the slot span, so a slot from x 10 to 110 makes a control
			// 102 wide.
			int width = (int)(rd.endX-rd.startX)+2;//
			int height = (int)(rd.endY-rd.startY)+2;//

			Region r;
			this.Width = width;//
			this.Height = height;//
			// Flags 0 to 2 use a plain rectangle. Flags 3 and up trace a shaped outline from the
			// layout's pixels.
			if(rd.flag<3)
			{//只需构造含有一个区域的区域
                r = new Region(new Rectangle(0, 0, width, height));
            }
			else
			{//四个角则需构造异形不规则区域
                // The scan works on a copy of the layout bitmap, so locking its bits leaves
                // LayoutImage untouched.
                Bitmap bmp = new Bitmap(LayoutImage);

				Rectangle rect = new Rectangle((int)rd.startX,(int)rd.startY,width,height);//
                // LockBits needs the rectangle to lie inside the bitmap, so it is cut back at the
                // edges of the layout. What is cut at the left and top moves the shape back by as
                // much when the scan is done.
                int cutX = Math.Max(0, -rect.X);
                int cutY = Math.Max(0, -rect.Y);
                rect.X += cutX;
                rect.Width -= cutX;
                rect.Y += cutY;
                rect.Height -= cutY;
                if (bmp.Width < rect.X + rect.Width)
                {
                    rect.Width = bmp.Width - rect.X;
                }
                if (bmp.Height < rect.Y + rect.Height)
                {
                    rect.Height = bmp.Height - rect.Y;
                }
                // The loop bounds take the clipped size, so the scan never reads past the locked
                // rectangle.
                width = rect.Width;
                height = rect.Height;
                // Format32bppArgb keeps the bytes of each pixel in memory in the order blue,
                // green, red, alpha.
                BitmapData bmpdata = bmp.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);//获取图像数据

                r = new Region();
                r.MakeEmpty();

                // Byte offset within each pixel: flag 3 reads blue, 4 reads green and 5 reads red,
                // matching the colours chosen in GetPaintColor.
                int depth = myRectDist.flag - 3;

                bool found;
                Rectangle rr;
                rr = new Rectangle();
                rr.Height = 1;

				byte *pdata = (byte *) bmpdata.Scan0.ToPointer();//地址指针

                // A pixel belongs to the shape when the chosen channel byte is above 64. Values of
                // 64 or less count as outside.
                int threshold = 64;
                // Each row is turned into one-pixel-high runs of inside pixels, and every run is
                // unioned into the region.
                for (int y = 0; y < height; y++)
                {//按行
                    // found means the previous pixel was outside. It is reset per row so runs
                    // never span two rows.
                    found = true;//

                    for (int x = 0; x < width; x++)
                    {//每行
                        // An outside pixel, or the last column, closes a run that is open. A run
                        // still open at the last column is closed at that column, without it.
                        if (pdata[depth] <= threshold || x == width - 1)
                        {
                            if (!found)
                            {
                                // Example: a run starting at x 5 and closed at x 12 adds a
                                // rectangle 7 wide covering columns 5 to 11.
                                rr.Width = x - rr.X;
                                r.Union(rr);//
                            }
                        }
                        else
                        {
                            if (found)
                            {
                                rr.X = x;
                                rr.Y = y;
                            }
                        }
                        // Remembers this pixel's state for the next column, which is how run
                        // starts and ends are detected.
                        found = pdata[depth] <= threshold;
                        pdata = pdata + 4;//地址指针向下4个字节（一个像素点）
                    }

                    // After width pixels of 4 bytes, this skips whatever lies between the row's
                    // end and the next row's start in the locked data.
                    pdata = pdata + bmpdata.Stride - width * 4;
                }

                //解锁
                bmp.UnlockBits(bmpdata);
                // Example: with startX -10 the scan's column 0 is layout x 0, which is control x
                // 10, so the shape moves right by 10.
                r.Translate(cutX, cutY);
            }
			// The tint depends only on flag and is reused as the warning text colour in
			// bgcolorset.
			PaintColor = GetPaintColor();
			this.BackColor = PaintColor;
			this.Region = r;
		}

		/// <summary>
		/// 设置被选中的状态
		/// </summary>
		private void CheckedMyself()
		{
			((EditorMainPan)(this.Parent.Parent)).CurrSelectCtl=this;
			// The outline box is built once, at the frame's size and position at that moment.
			// Later moves go through SetFramePosition.
			if(pb==null)
			{
				Region rr = new Region();
				rr.MakeEmpty();
				
				int width =this.Width;
				int height = this.Height;

				// Four one-pixel strips for top, bottom, left and right. The side strips skip the
				// corner rows, so no pixel is covered twice.
				Rectangle[] r = new Rectangle[4];
				r[0] = new Rectangle(0,0,width,1);				
				r[1] = new Rectangle(0,height-1,width,1);
				r[2] = new Rectangle(0,1,1,height-2);
				r[3] = new Rectangle(width-1,1,1,height-2);
	
				rr.Union(r[0]);
				rr.Union(r[1]);
				rr.Union(r[2]);
				rr.Union(r[3]);
				pb = new PictureBox();

				pb.Width = width;
				pb.Height = height;
				pb.Left = this.Left;
				pb.Top = this.Top;
				pb.Region = rr;
				pb.BackColor = GetFrameColor();
			}
			// The parent's plain PictureBox children are the outline and toolbar of whichever
			// frame was selected before, and they are removed so only this frame's are shown.
			if(!this.Parent.Controls.Contains(pb))
			{
				// Matches are collected first and removed afterwards, because removing inside the
				// index loop would shift the controls and skip some.
				ArrayList framepbarraylist = new ArrayList();
				for (int i=0;i<this.Parent.Controls.Count;i++)
				{
					// The exact type name is compared, so PhotoFrame and other subclasses stay,
					// while plain PictureBox controls, including another frame's menupb, are
					// removed.
					if(this.Parent.Controls[i].GetType().ToString()=="System.Windows.Forms.PictureBox")
					{
						framepbarraylist.Add(this.Parent.Controls[i]);
					}
				}
				for (int i=0;i<framepbarraylist.Count;i++)
				{
					this.Parent.Controls.Remove((PictureBox)framepbarraylist[i]);
				}
				framepbarraylist.Clear();
				
				this.Parent.Controls.Add(pb);
				pb.BringToFront();
			}
            // The toolbar appears only when a photo is loaded.
            if (!picpath.EndsWith("nopic.png"))
            {
                setmenulocation();
                // Setting SelectedIndex raises SelectedIndexChanged when the value changes, which
                // re-runs setimage through menucbx_SelectedIndexChanged.
                menucbx.SelectedIndex = this.picshowmode;
            }
		}
		
		/// <summary>
		/// 设置外框位置
		/// </summary>
		public void SetFramePosition()
		{
			// Keeps the outline aligned after the frame is moved. It does nothing before the first
			// selection.
			if(pb != null)
			{
				pb.Left = this.Left;
				pb.Top = this.Top;
			}
		}
		
		private void PhotoFrame_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// 获取相框着色器颜色
		/// </summary>
		/// <returns></returns>
		private Color GetPaintColor()
		{
			Color pc = new Color();
			// Flags 0 and 3, 1 and 4, and 2 and 5 share a colour. Any other flag leaves
			// Color.Empty, which ends up as black at alpha 200.
			switch(myRectDist.flag)
			{
				case 0:
				case 3:
					pc = Color.Blue;
					break;
				case 1:
				case 4:
					pc = Color.Green;
					break;
				case 2:
				case 5:
					pc = Color.Red;
					break;
					
			}
			// Alpha 200 of 255 keeps the tint slightly see-through over the layout.
			return Color.FromArgb(200,pc);
		}

        /// <summary>
        /// 获取相框背景颜色
        /// </summary>
        /// <returns></returns>
        private Color GetFrameColor()
        {
            return Color.Red;
        }

		/// <summary>
		/// 指定照片路径
		/// </summary>
		/// <param name="m_picpath"></param>
		public void setimage(string m_picpath,bool f)
		{
            // An empty path returns at once and keeps the current photo and settings.
            if (m_picpath.Length == 0) return;
            this.picpath = m_picpath;
            System.Drawing.Image img = System.Drawing.Image.FromFile(m_picpath);
            // With f set, this is a fresh photo: the crop becomes the whole image, every edit is
            // cleared, and the pan window is recomputed. With f clear, the saved edits are kept.
            if (f)
            {
                this.PicSrcRectangle = new Rectangle(0, 0, img.Width, img.Height);
                rotateangle = 0;
                mirror = 0;
                brightrate = 0;
                gray = 0;
                relief = false;
                soften = false;
                Old = false;
                AutoFix = 0;
                if (RedEyesRects != null)
                    RedEyesRects.Clear();
                if (ConvexRects != null)
                    ConvexRects.Clear();
                if (ConcaveRects != null)
                    ConcaveRects.Clear();
                // The file is loaded again from PicturePath, which was just set to m_picpath. Flag
                // 1 makes setimage choose a new window by show mode.
                setimage(System.Drawing.Image.FromFile(PicturePath), 1);
            }
            else
            {
                // Flag 1 here too, so a change of show mode re-centres the window.
                setimage(img, 1);
            }
		}

        //保留原有设置对图片进行重新设置
        public void setimage(System.Drawing.Rectangle srcrect,byte m_rotateangle,byte m_mirror,int m_brightrate,byte m_gray,bool m_relief,bool m_soften,bool m_oldphoto,float m_autofix, System.Collections.ArrayList m_redrects, System.Collections.ArrayList m_convexrects, System.Collections.ArrayList m_concaverects)
        {
            // Restores saved edits but not the window. Flag 1 below makes setimage pick a new
            // window.
            this.PicSrcRectangle = srcrect;
            rotateangle = m_rotateangle;
            mirror = m_mirror;
            brightrate = m_brightrate;
            gray = m_gray;
            relief = m_relief;
            soften = m_soften;
            Old = m_oldphoto;
            AutoFix = m_autofix;
            // A null list keeps the frame's current list. A non-null list is copied, so later adds
            // or removes on the caller's list do not reach this frame.
            if (m_redrects != null)
                RedEyesRects = (ArrayList)m_redrects.Clone();
            if (m_convexrects != null)
                ConvexRects = (ArrayList)m_convexrects.Clone();
            if (m_concaverects != null)
                ConcaveRects = (ArrayList)m_concaverects.Clone();
            // Always reloads from PicturePath, so the current path has to point to a readable
            // file.
            setimage(System.Drawing.Image.FromFile(PicturePath), 1);
        }

		//保留原有设置对图片进行重新设置
		public void setimage(System.Drawing.Rectangle srcrect,byte m_picshowmode,Rectangle m_zoomdinrect,string m_imagepath,byte m_rotateangle,byte m_mirror,int m_brightrate,byte m_gray,bool m_relief,bool m_soften,bool m_oldphoto,float m_autofix, System.Collections.ArrayList m_redrects, System.Collections.ArrayList m_convexrects, System.Collections.ArrayList m_concaverects)
		{
			// Restores a full saved state, including the pan window. Flag 2 below keeps
			// m_zoomdinrect rather than recomputing it.
			this.PicSrcRectangle = srcrect;
			this.PictureShowMode= m_picshowmode;
			this.PicturePath = m_imagepath;
			this.PicSrcZoomedinRectangle = m_zoomdinrect;
			rotateangle = m_rotateangle;
			mirror = m_mirror;
			brightrate = m_brightrate;
			gray = m_gray;
			relief = m_relief;
			soften = m_soften;
            AutoFix = m_autofix;
            Old = m_oldphoto;
            if (m_redrects != null)
                RedEyesRects = (ArrayList)m_redrects.Clone();
            if (m_convexrects != null)
                ConvexRects = (ArrayList)m_convexrects.Clone();
            if (m_concaverects != null)
                ConcaveRects = (ArrayList)m_concaverects.Clone();
            // The edits are reapplied to a fresh load, so the saved window refers to the edited,
            // zoomed image.
            setimage(System.Drawing.Image.FromFile(PicturePath), 2);
		}

		/// <summary>
		/// Restores crop, mode, path and window while keeping the current edit settings.
		/// </summary>
		public void setimage(System.Drawing.Rectangle srcrect,byte m_picshowmode,Rectangle m_zoomdinrect,string m_imagepath)
		{
			this.PicSrcRectangle = srcrect;
			this.PictureShowMode= m_picshowmode;
			this.PicturePath = m_imagepath;
			this.PicSrcZoomedinRectangle = m_zoomdinrect;
            setimage(System.Drawing.Image.FromFile(PicturePath), 2);
		}

		/// <summary>
		/// 设置图像
		/// </summary>
		/// <param name="img"></param>
		/// <param name="chgimgflag"></param>
		public void setimage(System.Drawing.Image img, byte chgimgflag)
		{
			// The +5 margin must match the size used for the pan rectangle and in
			// CreateOriginImage, so that zoom and crop agree.
			GetZoombyShowMode((int)(myRectDist.endX-myRectDist.startX)+5,(int)(myRectDist.endY-myRectDist.startY)+5);
			// zoom was just set by the show mode. Example: a 3000x2000 crop in a 300x100 slot
			// (305x105 with the margin) in mode 0 gets zoom 3000/305 ≈ 9.84 and a zoomed size of
			// about 305x203.
			PicSrcZoomedRectangle = new Rectangle(0,0,(int)(PicSrcRectangle.Width/zoom),(int)(PicSrcRectangle.Height/zoom));
            // Red-eye, convex and concave edits run on the full source before shrinking, because
            // their rectangles are in source pixels.
            if (RedEyesRects != null && RedEyesRects.Count > 0)
            {
                for (int i = 0; i < RedEyesRects.Count; i++)
                {
                    img = imgpub.RedEyes((Bitmap)img, (Rectangle)RedEyesRects[i]);
                }
            }

            if (ConvexRects != null && ConvexRects.Count > 0)
            {
                for (int i = 0; i < ConvexRects.Count; i++)
                {
                    img = imgpub.Convex((Bitmap)img, (Rectangle)ConvexRects[i]);
                }
            }

            if (ConcaveRects != null && ConcaveRects.Count > 0)
            {
                for (int i = 0; i < ConcaveRects.Count; i++)
                {
                    img = imgpub.Concave((Bitmap)img, (Rectangle)ConcaveRects[i]);
                }
            }

            // Rotation and the colour effects run on the small image only. CreateOriginImage
            // repeats them at full size for output.
            CurrSrcImage = imgpub.ThumbnailImage(img, PicSrcZoomedRectangle.Width, PicSrcZoomedRectangle.Height, PicSrcRectangle);
            // Effects run in a fixed order: rotation, mirror, brightness, gray, AutoFix, relief,
            // soften, old photo. CreateOriginImage uses the same order after its rotation, so both
            // have to change together.
            if (rotateangle > 0)
            {
                CurrSrcImage = imgpub.Rotation((Bitmap)CurrSrcImage, rotateangle);
            }
            if (mirror > 0)
            {
                CurrSrcImage = imgpub.Mirror((Bitmap)CurrSrcImage, mirror);
            }
            if (brightrate != 0)
            {
                CurrSrcImage = imgpub.Bright((Bitmap)CurrSrcImage, brightrate);
            }
            if (gray != 0)
            {
                CurrSrcImage = imgpub.Gray((Bitmap)CurrSrcImage, gray);
            }
            if (AutoFix!=0)
            {
                CurrSrcImage = imgpub.AdjustHsl((Bitmap)CurrSrcImage, AutoFix);
            }
            if (relief)
            {
                CurrSrcImage = imgpub.Relief((Bitmap)CurrSrcImage);
            }
            if (soften)
            {
                CurrSrcImage = imgpub.Soften((Bitmap)CurrSrcImage);
            }

            if (Old)
            {
                CurrSrcImage = imgpub.OldPhoto((Bitmap)CurrSrcImage);
            }

            // Flags 0 and 1 pick a new window by show mode. Flag 2 keeps the window the caller
            // restored.
            if (chgimgflag < 2)
            {
                // The window is computed on the rotated image, so for quarter turns it uses the
                // swapped width and height.
                PicSrcZoomedinRectangle = GetSrcRectbyShowMode(CurrSrcImage, (int)(myRectDist.endX - myRectDist.startX) + 5, (int)(myRectDist.endY - myRectDist.startY) + 5);
            }

            // ImageRender draws first, and then bgcolorset sets transparency and the
            // low-resolution warning from the new zoom.
            ImageRender();
            bgcolorset();
        }

		/// <summary>
		/// 改变显示模式
		/// </summary>
		/// <param name="m_showmode"></param>
		public void setimage(byte m_showmode)
		{
			PictureShowMode = m_showmode;
			setimage(PicturePath,false);
		}

        private Label tip;
        private string dpismalltext;

        /// <summary>
        /// The placeholder gets a solid gray background and no tip. A real photo gets a transparent
        /// background, so the shaped Region shows the photo only.
        /// </summary>
        private void bgcolorset()
        {
            if (PicturePath.EndsWith("nopic.png"))
            {
                this.BackColor = Color.FromArgb(111, 111, 111);
                tip.Text = "";
            }
            else
            {
                this.BackColor = Color.Transparent;
                // Warns when the fill zoom is less than two thirds of srczoom. Example: srczoom 4
                // and zoom 2 gives 4 > 3, so the text is shown, centred in the frame.
                if (srczoom > zoom*1.5)
                {
                    tip.Text = dpismalltext;
                    tip.ForeColor = PaintColor;
                    tip.Top = (this.Height - tip.Height) / 2;
                    tip.Left = (this.Width - tip.Width) / 2;
                }else
                {
                    tip.Text = "";
                }
            }
        }

		/// <summary>
		/// 图像在框中呈现出来
		/// </summary>
        public void ImageRender()
        {
            // Nothing is drawn until CurrSrcImage exists. setimage and SetExistImage are the two
            // places that set it.
            if (CurrSrcImage != null)
            {
                if (!PicturePath.EndsWith("nopic.png"))
                {
                    // The window is cut from a clone one pixel larger than the control, so the
                    // helper never disposes or changes CurrSrcImage.
                    System.Drawing.Image img = imgpub.ThumbnailImage((System.Drawing.Image)(CurrSrcImage.Clone()), this.Width + 1, this.Height + 1, PicSrcZoomedinRectangle, zoom, srczoom);
                    if (showglow)
                    {
                        try
                        {
                            // Glow mode copies the patch of layout under the frame into curbmp, at
                            // the same size as the photo, so GetGlowPhoto can use it.
                            Bitmap bmp = new Bitmap(img);
                            Bitmap curbmp = new Bitmap(bmp.Width, bmp.Height, PixelFormat.Format32bppArgb);
                            Graphics g = Graphics.FromImage(curbmp);
                            g.DrawImage(this.LayoutImage, new Rectangle(0, 0, bmp.Width, bmp.Height), new Rectangle((int)myRectDist.startX, (int)myRectDist.startY, bmp.Width, bmp.Height), GraphicsUnit.Pixel);
                            g.Dispose();
                            // The channel argument folds both flag groups to 0, 1 or 2, the same
                            // grouping as in GetPaintColor.
                            imgpub.GetGlowPhoto(curbmp, new Rectangle(0, 0, bmp.Width, bmp.Height), ref bmp, myRectDist.flag > 2 ? (myRectDist.flag - 3) : myRectDist.flag, 20);
                            curbmp.Dispose();
                            this.BackgroundImage = bmp;
                        }
                        catch
                        {
                            // On any failure while building the glow, a message is shown and the
                            // plain photo is drawn instead.
                            MessageBox.Show("您操作太快！反应失效！", "照片编辑");
                            this.BackgroundImage = img;
                        }
                    }
                    else
                    {
                        this.BackgroundImage = img;
                        return;

                    }
                }
                else
                {
                    // The placeholder branch scales to exactly the control size, without zoom
                    // arguments.
                    this.BackgroundImage = imgpub.ThumbnailImage((System.Drawing.Image)(CurrSrcImage.Clone()), this.Width, this.Height, PicSrcZoomedinRectangle);
                }
            }
        }

		/// <summary>
		/// 根据显示模式取实际源图像显示的区域
		/// </summary>
		/// <param name="img"></param>
		/// <param name="newWidth"></param>
		/// <param name="newHeight"></param>
		private Rectangle GetSrcRectbyShowMode(System.Drawing.Image img, int newWidth,int newHeight)
		{
			// Returns the initial pan window inside the zoomed image. newWidth and newHeight are
			// the slot size with the +5 margin.
			int x,y,newSrcWidth;
			int newSrcHeight = newHeight;

            newSrcWidth = newWidth;
            switch (picshowmode)
            {
                case 0://居中包含显示
                    // Mode 0: when the image is relatively wider than the slot, it is centred
                    // horizontally, otherwise vertically. Example: 305x203 against 305x105 gives
                    // ratios 1 and 1.93, so x = 0 and y = (203 - 105) / 2 = 49.
                    if (img.Width / (float)newWidth > img.Height / (float)newHeight)
                    {
                        y = 0;
                        x = (img.Width - newSrcWidth) / 2;
                    }
                    else
                    {
                        x = 0;
                        y = (img.Height - newSrcHeight) / 2;
                    }
                    break;
                case 1://居中显示
                    // Mode 1 centres on both axes. An image smaller than the slot gives a negative
                    // offset.
                    x = (img.Width - newSrcWidth) / 2;
                    y = (img.Height - newSrcHeight) / 2;
                    break;
                default:
                    x = 0;
                    y = 0;
                    break;
            }

            // A slot that starts left of or above the layout shifts the window by the same amount.
            // MouseUp, MoveImage and CreateOriginImage all account for this offset.
            if (myRectDist.startX < 0)
			{
				x = x-(int)myRectDist.startX;
			}
			if (myRectDist.startY < 0)
			{
				y = y-(int)myRectDist.startY;
			}
			// The offset comes from the slot plus margin, but the window size comes from the
			// control, which is 3 pixels smaller on each axis.
			newSrcWidth = this.Width;
			newSrcHeight = this.Height;

			return new Rectangle(x, y, newSrcWidth, newSrcHeight);
		}
		
		/// <summary>
		/// 根据显示模式取缩放值
		/// </summary>
		private void GetZoombyShowMode(int newWidth,int newHeight)
		{
			// Modes 0 and 2 pick the smaller of the two size ratios, so the photo covers the slot
			// on both axes and the longer side is cropped.
			switch(PictureShowMode)
			{
				case 0://居中包含显示
                case 2://起点包含显示
                    // Rotation values 1 and 3 are quarter turns, so the crop's height is matched
                    // to the slot width. Any value above 3 leaves zoom unchanged.
                    if (this.rotateangle == 0 || this.rotateangle == 2)
                    {
                        if (this.PicSrcRectangle.Width / (float)newWidth > this.PicSrcRectangle.Height / (float)newHeight)
                        {
                            zoom = this.PicSrcRectangle.Height / (float)newHeight;
                        }
                        else
                        {
                            zoom = this.PicSrcRectangle.Width / (float)newWidth;
                        }
                    }
                    else if (this.rotateangle == 1 || this.rotateangle == 3)
                    {
                        // Example: a 2000x3000 crop turned a quarter turn in a 305x105 slot
                        // compares 3000/305 with 2000/105. Since 9.84 is less than 19.05, zoom
                        // becomes 3000/305.
                        if (this.PicSrcRectangle.Height / (float)newWidth > this.PicSrcRectangle.Width / (float)newHeight)
                        {
                            zoom = this.PicSrcRectangle.Width / (float)newHeight;
                        }
                        else
                        {
                            zoom = this.PicSrcRectangle.Height / (float)newWidth;
                        }
                    }
					break;
				case 1://居中显示
                case 3://起点显示
				default:
					// Modes 1 and 3, and any other value, show the photo at its native scale for
					// output, srczoom.
					zoom = srczoom;
					break;
			}
		}

        #region 菜单功能
        /// <summary>
        /// 初始化菜单
        /// </summary>
        private void inimenu()
        {
            // The four items follow the indexes used by the show-mode code, so the combo box's
            // SelectedIndex can be cast straight to the mode.
            this.menucbx = new ComboBox();
            this.menucbx.Font = new Font("宋体", 9);
            this.menucbx.Width = 70;
            // Item order has to stay aligned with modes 0 to 3 in GetZoombyShowMode,
            // GetSrcRectbyShowMode and CreateOriginImage.
            this.menucbx.Items.Add("居中填充");
            this.menucbx.Items.Add("居中显示");
            this.menucbx.Items.Add("起点填充");
            this.menucbx.Items.Add("起点显示");
            this.menucbx.Location = new Point(2, 6);
            this.menucbx.SelectedIndexChanged += new EventHandler(menucbx_SelectedIndexChanged);

            this.pbedit = new PictureBox();
            this.pbedit.Width = 29;
            this.pbedit.Height = 29;
            ToolTip thisToolTip = new ToolTip();
            thisToolTip.SetToolTip(pbedit, "裁剪");
            this.pbedit.Image = Image.FromFile("images/editbtn.png");
            this.pbedit.Location = new Point(71, 0);
            this.pbedit.Click += new EventHandler(pbedit_click);

            this.pbdelfb = new PictureBox();
            this.pbdelfb.Width = 33;
            this.pbdelfb.Height = 29;
            ToolTip thisToolTip1 = new ToolTip();
            thisToolTip1.SetToolTip(pbdelfb, "删除花边");
            this.pbdelfb.Image = Image.FromFile("images/delfbbtn.png");
            this.pbdelfb.Location = new Point(100, 0);
            this.pbdelfb.Click += new EventHandler(pbdelfb_click);

            this.pbdelimg = new PictureBox();
            this.pbdelimg.Width = 35;
            this.pbdelimg.Height = 29;
            ToolTip thisToolTip2 = new ToolTip();
            thisToolTip2.SetToolTip(pbdelimg, "删除照片");
            this.pbdelimg.Image = Image.FromFile("images/delbtn.png");
            this.pbdelimg.Location = new Point(134, 0);
            this.pbdelimg.Click += new EventHandler(pbdelimg_click);

            this.pbglow = new PictureBox();
            this.pbglow.Width = 29;
            this.pbglow.Height = 29;
            ToolTip thisToolTip3 = new ToolTip();
            thisToolTip3.SetToolTip(pbglow, "发光效果");
            this.pbglow.Image = Image.FromFile("images/glowbtn.png");
            this.pbglow.Location = new Point(180, 0);
            this.pbglow.Click += new EventHandler(pbglow_click);

            // The toolbar is a 220x29 strip that hosts the other controls. setmenulocation places
            // it relative to the frame.
            this.menupb = new PictureBox();
            this.menupb.Width = 220;
            this.menupb.Height = 29;
            this.menupb.BackgroundImage = Image.FromFile("images/pfmenubg.png");
            this.menupb.Controls.Add(this.menucbx);
            this.menupb.Controls.Add(this.pbedit);
            this.menupb.Controls.Add(this.pbdelfb);
            this.menupb.Controls.Add(this.pbdelimg);
            this.menupb.Controls.Add(this.pbglow);
        }

        /// <summary>
        /// Applies only to rendering. ImageRender reads it every time it draws.
        /// </summary>
        public bool showglow = false;

        private void pbglow_click(object sender, EventArgs e)
        {
            // Toggling redraws from the existing CurrSrcImage without reprocessing the photo.
            showglow = !showglow;
            if (!PicturePath.EndsWith("nopic.png"))
                this.ImageRender();
        }

        private void menucbx_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A mode change re-runs setimage(byte), which reloads the file and re-centres the
            // window.
            if (!PicturePath.EndsWith("nopic.png"))
                setimage((byte)this.menucbx.SelectedIndex);
        }

        private void pbdelfb_click(object sender, EventArgs e)
        {
            dropflowerborder();
        }

        private void pbdelimg_click(object sender, EventArgs e)//recover picframe　
        {
            // Restores the placeholder look and path and removes the toolbar. Every path check in
            // the class then treats the frame as having no photo.
            string npicpath = "images/nopic.png";
            this.BackgroundImageLayout = ImageLayout.Center;
            this.BackgroundImage = System.Drawing.Image.FromFile(npicpath);
            PicturePath = npicpath;
            this.Parent.Controls.Remove(menupb);
        }
        /// <summary>
        /// Rectangles in source pixels for region edits. The setimage overloads copy lists into
        /// them, and setimage(string, true) empties them.
        /// </summary>
        public System.Collections.ArrayList RedEyesRects;
        public System.Collections.ArrayList ConvexRects;
        public System.Collections.ArrayList ConcaveRects;
        /// <summary>
        /// A non-zero value runs AdjustHsl with this amount in both the preview and the output.
        /// </summary>
        public float AutoFix = 0;
        public bool Old = false;

        /// <summary>
        /// Quarter-turn count: 1 and 3 swap axes in zoom and pan logic, and 2 is handled in
        /// CreateOriginImage's mapping.
        /// </summary>
        public byte RotateAngle
        {
            set
            {
                rotateangle = value;
            }
            get
            {
                return rotateangle;
            }
        }
        public byte Mirror
        {
            set
            {
                mirror = value;
            }
            get
            {
                return mirror;
            }
        }
        public int BrightRate
        {
            set
            {
                brightrate = value;
            }
            get
            {
                return brightrate;
            }
        }
        public byte Gray
        {
            set
            {
                gray = value;
            }
            get
            {
                return gray;
            }
        }
        public bool Relief
        {
            set
            {
                relief = value;
            }
            get
            {
                return relief;
            }
        }
        public bool Soften
        {
            set
            {
                soften = value;
            }
            get
            {
                return soften;
            }
        }
        /// <summary>
        /// Edit settings read by both setimage(Image, byte) and CreateOriginImage. Zero or false
        /// means the effect is skipped.
        /// </summary>
        private byte rotateangle=0;
        private byte mirror=0;
        private int brightrate=0;
        private byte gray=0;
        private bool relief = false;
        private bool soften = false;

        /// <summary>
        /// Selection outline created by CheckedMyself and positioned by SetFramePosition.
        /// </summary>
        private PictureBox pb;

        private void pbedit_click(object sender, EventArgs e)
        {
            // ep is set only by a left mouse press, so it is null until then.
            ep.EditImage(this);
        }
        private PictureBox menupb;

        private void setmenulocation()
        {
            // Right-aligns the toolbar with the frame and places it just above. Example: Left 50
            // and Width 100 give 150 - 220 = -70, which is clamped to 0. Top 10 gives -19, which
            // is clamped to 0.
            this.menupb.Left = this.Left + this.Width - this.menupb.Width;
            if (this.menupb.Left < 0)
            {
                this.menupb.Left = 0;
            }
            this.menupb.Top = this.Top - this.menupb.Height;
            if (this.menupb.Top < 0)
            {
                this.menupb.Top = 0;
            }
            // Adding the toolbar to the parent, where it is a plain PictureBox, is what lets the
            // next CheckedMyself remove it.
            this.Parent.Controls.Add(this.menupb);
            this.menupb.BringToFront();
        }

        #endregion


        #region 背景花边

		/// <summary>
		/// 指定背景花边
		/// </summary>
        public void setflowerborder(string m_fpath)
        {
            // A null path leaves the current border as it is.
            if (m_fpath == null)
            {
            }else
            {
                this.FlowerFramePath = m_fpath;
                System.Drawing.Image img = System.Drawing.Image.FromFile(m_fpath);
                // The border is stretched to the control size and set as Image, so it draws over
                // the photo, which is held in BackgroundImage.
                this.Image = imgpub.ThumbnailImage(img, this.Width, this.Height, new Rectangle(0, 0, img.Width, img.Height));
            }
        }

		/// <summary>
		/// 去掉背景花边
		/// </summary>
		public void dropflowerborder()
		{
			// Clearing both Image and FlowerFramePath keeps the display and the saved path in
			// agreement.
			this.Image = null;
			this.FlowerFramePath = null;
		}
        #endregion

		#region 鼠标移动图片框部分事件


		/// <summary>
		/// 鼠标按下
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PhotoFrame_MouseDown(object sender, MouseEventArgs e)
		{
            // Only the left button selects or starts a drag.
            if (e.Button == MouseButtons.Left)
            {
                if (ep == null)
                {
                    ep = (EditorMainPan)this.Parent.Parent;
                }
                // The click point is converted into parent coordinates, so a text button lying
                // over the frame wins the click.
                TextButton tbtn = ep.chosetextbtn(new Point(e.X + this.Left, e.Y + this.Top));//判断有没有
                if (tbtn != null)
                {
                    tbtn.CheckedMyself();
                }
                else
                {
                    this.CheckedMyself();//被选中状况
                    // A drag start is recorded only when a photo is loaded. -1 in StartMouse.X
                    // means no drag is in progress.
                    if (!picpath.EndsWith("nopic.png"))
                    {
                        StartMouse = e.Location;
                        this.Cursor = Cursors.Hand;
                    }
                }
            }
		}
		
		/// <summary>
		/// 鼠标移动中
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PhotoFrame_MouseMove(object sender, MouseEventArgs e)
		{
		}

		/// <summary>
		/// 鼠标停下
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PhotoFrame_MouseUp(object sender, MouseEventArgs e)
		{
            // With the placeholder there is nothing to pan.
            if (picpath.EndsWith("nopic.png"))
            {
                return;
            }
            if (StartMouse.X != -1)
            {
                Point endMouse = e.Location;
                // The window moves opposite to the mouse. Example: a drag from (100,50) to
                // (130,50) gives moveX -30, so the window's X drops by 30 and the photo appears to
                // move right.
                int moveX = StartMouse.X - endMouse.X;
                int moveY = StartMouse.Y - endMouse.Y;
                Rectangle picsrcrect = this.PicSrcZoomedRectangle;
                //旋转的情况
                if (this.rotateangle == 1 || this.rotateangle == 3)
                {
                    // After a quarter turn the processed image has swapped axes, so the limits
                    // swap too.
                    int temp;
                    temp = picsrcrect.Width;
                    picsrcrect.Width = picsrcrect.Height;
                    picsrcrect.Height = temp;
                }

                if (moveX != 0 || moveY != 0)
                {
                    int Zoomedinleft, Zoomedintop, Zoomedinright, Zoomedinbottom, mintemp, maxtemp, rbtemp, btemp;
                    // Panning is skipped only when the window is larger than the image on both
                    // axes.
                    if (this.PicSrcZoomedinRectangle.Width <= picsrcrect.Width || this.PicSrcZoomedinRectangle.Height <= picsrcrect.Height)
                    {
                        Zoomedinleft = this.PicSrcZoomedinRectangle.X + moveX;
                        Zoomedintop = this.PicSrcZoomedinRectangle.Y + moveY;
                        Zoomedinright = this.PicSrcZoomedinRectangle.X + this.PicSrcZoomedinRectangle.Width - 1 + moveX;
                        Zoomedinbottom = this.PicSrcZoomedinRectangle.Y + this.PicSrcZoomedinRectangle.Height - 1 + moveY;
                        // The lower bound is the offset added for a slot that starts off the
                        // layout, or 0.
                        if (myRectDist.startX < 0)
                        {
                            mintemp = -1 * (int)myRectDist.startX;
                        }
                        else
                        {
                            mintemp = 0;
                        }
                        if (Zoomedinleft < mintemp)
                        {
                            Zoomedinleft = mintemp;
                            Zoomedinright = Zoomedinleft + this.PicSrcZoomedinRectangle.Width - 1;
                        }
                        if (myRectDist.startY < 0)
                        {
                            maxtemp = -1 * (int)myRectDist.startY;
                        }
                        else
                        {
                            maxtemp = 0;
                        }
                        if (Zoomedintop < maxtemp)
                        {
                            Zoomedintop = maxtemp;
                            Zoomedinbottom = Zoomedintop + this.PicSrcZoomedinRectangle.Height - 1;
                        }
                        // When the slot runs past the layout's right edge, the right limit grows
                        // by that overflow.
                        if (myRectDist.endX > LayoutImage.Width - 1)
                        {
                            rbtemp = picsrcrect.Width + (int)myRectDist.endX - LayoutImage.Width;
                        }
                        else
                        {
                            rbtemp = picsrcrect.Width - 1;
                        }
                        // When the limit is exceeded, the right edge is pinned to the image's last
                        // column and the width is kept. Example: width 305, window X 0 and width
                        // 302, with moveX 10 gives right 311, so right becomes 304 and left
                        // becomes 3.
                        if (Zoomedinright > rbtemp)
                        {
                            Zoomedinright = picsrcrect.Width - 1;
                            Zoomedinleft = Zoomedinright - this.PicSrcZoomedinRectangle.Width + 1;
                        }
                        if (myRectDist.endY > LayoutImage.Height - 1)
                        {
                            btemp = picsrcrect.Height + (int)myRectDist.endY - LayoutImage.Height;
                        }
                        else
                        {
                            btemp = picsrcrect.Height - 1;
                        }
                        if (Zoomedinbottom > btemp)
                        {
                            Zoomedinbottom = picsrcrect.Height - 1;
                            Zoomedintop = Zoomedinbottom - this.PicSrcZoomedinRectangle.Height + 1;
                        }
                        // The rebuilt window keeps its width and height, because each clamp moves
                        // both edges together.
                        this.PicSrcZoomedinRectangle = new Rectangle(Zoomedinleft, Zoomedintop, Zoomedinright - Zoomedinleft + 1, Zoomedinbottom - Zoomedintop + 1);
                        this.Cursor = Cursors.WaitCursor;
                        ImageRender();
                        this.Cursor = Cursors.Default;
                    }
                }
                // Resets the drag sentinel, so a later release without a press does nothing.
                StartMouse.X = -1;
            }
		}

        #endregion

		#region 鼠标划过提示编辑信息部分事件

		/// <summary>
		/// 鼠标划过
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PhotoFrame_MouseHover(object sender, EventArgs e)
		{
            // The tip label holds either the warning or empty text, as set by bgcolorset.
            tip.Show();
		}		
		
		/// <summary>
		/// 鼠标移出
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PhotoFrame_MouseLeave(object sender, EventArgs e)
		{
            tip.Hide();
		}
        #endregion

	
		#region  保存图像时对用到的位置进行校准处理


		/// <summary>
		/// 取有图像区的效果图片显示位置
		/// </summary>
		/// <returns></returns>
		public Rectangle GetEffectThbRect()
		{
			//记录原图容器大小
			Size pbsize = ((PictureBox)this.Parent).Image.Size;
			// A slot fully inside the parent's image needs no conversion.
			if(myRectDist.startX>=0 && myRectDist.startY>=0 && myRectDist.endX<pbsize.Width && myRectDist.endY<pbsize.Height)
			{//区域完全在底图中
				return PicSrcZoomedinRectangle;
			}
			// Widens the window by the parts of the slot outside the layout. Example: startX -20
			// with a window X of 20 and width 102 gives X 0 and width 122.
			Rectangle effrect;
			effrect = new Rectangle();
			effrect = this.PicSrcZoomedinRectangle;
			int width;
			int height;
			width = effrect.X+effrect.Width-1;
			height = effrect.Y+effrect.Height-1;
			if(myRectDist.startX<0)
			{
				effrect.X = effrect.X + (int)myRectDist.startX;
			}
			if(myRectDist.startY<0)
			{
				effrect.Y = effrect.Y + (int)myRectDist.startY;
			}
			// Overflow past the right or bottom edge extends the far edge by that amount.
			if(myRectDist.endX>=pbsize.Width)
			{
				width += (int)(myRectDist.endX-pbsize.Width+1);
			}
			if(myRectDist.endY>=pbsize.Height)
			{
				height += (int)(myRectDist.endY-pbsize.Height+1);
			}
			effrect.Width = width - effrect.X+1;
			effrect.Height = height - effrect.Y +1;
			return effrect;
		}

		/// <summary>
		/// 及相框不完整则取截取相框内图像区的矩形
		/// </summary>
		/// <param name="effrect"></param>
		/// <returns></returns>
		public Rectangle GetPicSrcZoomedinRectangle(Rectangle effrect)
		{
			//记录原图容器大小
			Size pbsize = ((PictureBox)this.Parent).Image.Size;
			// Reverses GetEffectThbRect for the same frame. Example: X 0 and width 122 with startX
			// -20 gives back X 20 and width 102.
			if(myRectDist.startX>=0 && myRectDist.startY>=0 && myRectDist.endX<pbsize.Width && myRectDist.endY<pbsize.Height)
			{//区域完全在底图中
				return effrect;
			}
			Rectangle picrect;
			picrect = new Rectangle();
			picrect = effrect;
			int width;
			int height;
			width = picrect.X+picrect.Width-1;
			height = picrect.Y+picrect.Height-1;
			if(myRectDist.startX<0)
			{
				picrect.X = picrect.X - (int)myRectDist.startX;
			}
			if(myRectDist.startY<0)
			{
				picrect.Y = picrect.Y - (int)myRectDist.startY;
			}
			// Removes the right and bottom overflow that GetEffectThbRect added.
			if(myRectDist.endX>=pbsize.Width)
			{
                width -= (int)(myRectDist.endX - pbsize.Width + 1);
			}
			if(myRectDist.endY>=pbsize.Height)
			{
                height -= (int)(myRectDist.endY - pbsize.Height + 1);
			}
			picrect.Width = width - picrect.X+1;
			picrect.Height = height - picrect.Y +1;
			return picrect;
		}

		/// <summary>
		/// 取相框的内框区域
		/// </summary>
		/// <returns></returns>
		public Rectangle GetBorderRect()
		{
			//记录原图容器大小
			Size pbsize = ((PictureBox)this.Parent).Image.Size;
			Rectangle borderrect;
			borderrect = new Rectangle();
			// Gives where the frame's own area starts inside the widened rectangle: -startX when
			// the slot starts left of the layout, otherwise 0. The size is the control size.
			if(myRectDist.startX<0)
			{
				borderrect.X = -(int)myRectDist.startX;
			}
			else
			{
				borderrect.X = 0;
			}
			if(myRectDist.startY<0)
			{
				borderrect.Y = -(int)myRectDist.startY;
			}
			else
			{
				borderrect.Y = 0;
			}
			borderrect.Width = this.Width;
			borderrect.Height = this.Height;
			return borderrect;
		}


		#endregion

		#region 生成原图效果的方法
		/// <summary>
		/// 生成原图效果
		/// </summary>
		/// <returns></returns>
		public Bitmap CreateOriginImage()
		{
			// Works on a full-size load of picpath, so the output uses every source pixel and not
			// the preview thumbnail.
			Bitmap img = new Bitmap(picpath);//加载图像文件
            if (RedEyesRects != null && RedEyesRects.Count > 0)
            {
                for (int i = 0; i < RedEyesRects.Count; i++)
                {
                    img = imgpub.RedEyes(img, (Rectangle)RedEyesRects[i]);
                }
            }

            if (ConvexRects != null && ConvexRects.Count > 0)
            {
                for (int i = 0; i < ConvexRects.Count; i++)
                {
                    img = imgpub.Convex(img, (Rectangle)ConvexRects[i]);
                }
            }

            if (ConcaveRects != null && ConcaveRects.Count > 0)
            {
                for (int i = 0; i < ConcaveRects.Count; i++)
                {
                    img = imgpub.Concave(img, (Rectangle)ConcaveRects[i]);
                }
            }

            // The crop is in unrotated source coordinates. Since the full image is rotated before
            // cropping, the switch below moves the crop into rotated coordinates.
            Rectangle srcrect = this.PicSrcRectangle;//取得源照片显示区域

            //0转90度
            //0转180
            //0转270

            switch (this.rotateangle)
            {
                // Example: a 4000x3000 image with crop (100, 200, 1000, 500) becomes X = 3000 -
                // 200 - 500 = 2300, Y = 100, width 500 and height 1000.
                case 1:
                    int e;
                    e = srcrect.X;
                    srcrect.X = img.Height - srcrect.Y - srcrect.Height;
                    srcrect.Y = e;
                    
                    int f;
                    f = srcrect.Width;
                    srcrect.Width = srcrect.Height;
                    srcrect.Height = f;
                    break;
                // Two quarter turns mirror the crop on both axes: X becomes width - cropWidth - X.
                case 2:
                    srcrect.X = img.Width - srcrect.Width - srcrect.X;
                    srcrect.Y = img.Height - srcrect.Height - srcrect.Y;
                    break;
                // The opposite quarter turn: Y becomes image width - cropWidth - old X, and the
                // sizes swap.
                case 3:
                    int k;
                    k = srcrect.X;
                    srcrect.X = srcrect.Y;
                    srcrect.Y = img.Width - srcrect.Width - k;

                    int kk;
                    kk = srcrect.Width;
                    srcrect.Width = srcrect.Height;
                    srcrect.Height = kk;
                    break;
                default:break;
            }
            float curzoom = 1;
            Rectangle rect = new Rectangle();
            // Uses the slot size plus the same 5-pixel margin as setimage, so output and preview
            // frame the same area.
            Rectangle zoomedinrect = new Rectangle(this.PicSrcZoomedinRectangle.X, this.PicSrcZoomedinRectangle.Y, (int)(myRectDist.endX - myRectDist.startX) + 5, (int)(myRectDist.endY - myRectDist.startY) + 5);
            // Removes the offset that GetSrcRectbyShowMode added for slots starting off the
            // layout.
            if (myRectDist.startX < 0)
            {
                zoomedinrect.X += (int)myRectDist.startX;
            }

            if (myRectDist.startY < 0)
            {
                zoomedinrect.Y += (int)myRectDist.startY;
            }
            // Modes 1 and 3 scale by srczoom. On an axis where the offset is 0 or less, the whole
            // crop is used on that axis.
            switch (this.picshowmode)
            {
                case 1:
                case 3:
                    if (zoomedinrect.X <= 0)
                    {
                        rect.X = srcrect.X;
                        rect.Width = srcrect.Width;
                    }
                    else
                    {
                        rect.X = (int)(srcrect.X + zoomedinrect.X * srczoom);
                        rect.Width = (int)(zoomedinrect.Width * srczoom);
                    }

                    if (zoomedinrect.Y <= 0)
                    {
                        rect.Y = srcrect.Y;
                        rect.Height = srcrect.Height;
                    }
                    else
                    {
                        rect.Y = (int)(srcrect.Y + zoomedinrect.Y * srczoom);
                        rect.Height = (int)(zoomedinrect.Height * srczoom);
                    }

                    break;
                default:
                    // Fill modes scale the window by zoom. Example: zoom 9.84 and a 305-wide
                    // window give a 3000-pixel-wide source rectangle.
                    curzoom = this.zoom;
                    rect = new Rectangle((int)(srcrect.X + zoomedinrect.X * curzoom), (int)(srcrect.Y + zoomedinrect.Y * curzoom), (int)(zoomedinrect.Width * curzoom), (int)(zoomedinrect.Height * curzoom));
                    break;
            }

            // Rotation is applied to the whole image, matching the crop mapping above.
            if (this.rotateangle > 0)
            {
                img = imgpub.Rotation(img, this.rotateangle);
            }
            // Negative origins are clamped to 0, before the far-edge checks below.
            if (rect.X < 0)
                rect.X = 0;
            if (rect.Y < 0)
                rect.Y = 0;
            // Overflow first shifts the rectangle back. Example: width 4000 with X 3500 and width
            // 800 gives X 3200. If shifting would go below 0, it is cut to X 0 and a width that
            // ends at the image edge.
            if (rect.X + rect.Width > img.Width)
            {
                int ttt;
                ttt = rect.X + rect.Width - img.Width;
                if (rect.X - ttt < 0)
                {
                    rect.Width = rect.Width + rect.X - ttt;
                    rect.X = 0;
                }
                else
                {
                    rect.X = rect.X - ttt;
                }
            }
            if (rect.Y + rect.Height > img.Height)
            {
                int kk;
                kk = rect.Y + rect.Height - img.Height;
                if (rect.Y - kk < 0)
                {
                    rect.Height = rect.Height + rect.Y - kk;
                    rect.Y = 0;
                }
                else
                {
                    rect.Y = rect.Y - kk;
                }
            }

            // The output size is the rectangle times srczoom over zoom, which comes to the slot
            // size plus margin times srczoom. Example: 3000 × 4 / 9.84 ≈ 1220 = 305 × 4.
            img = imgpub.ThumbnailImage(img, (int)(rect.Width * srczoom / zoom), (int)(rect.Height * srczoom / zoom), rect);

            // The remaining effects follow the same order as in setimage.
            if (this.mirror > 0)
            {

                img = imgpub.Mirror(img, this.mirror);
            }

            if (this.brightrate != 0)
            {

                img = imgpub.Bright(img, this.brightrate);
            }

            if (this.gray != 0)
            {

                img = imgpub.Gray(img, this.gray);
            }

            if (this.AutoFix!=0)
            {
                img = imgpub.AdjustHsl(img, AutoFix);
            }

            if (this.relief)
            {

                img = imgpub.Relief(img);
            }

            if (this.soften)
            {

                img = imgpub.Soften(img);
            }

            if (this.Old)
            {

                img = imgpub.OldPhoto(img);
            }
            // Every output image is stamped at 96 dpi, whatever the source resolution.
            img.SetResolution(96, 96);
			return img;
		}
		#endregion


        #region 修改功能

        /// <summary>
        /// 设置指定的图片
        /// </summary>
        public void SetExistImage(string path, Point loc)
        {
            // Releases the previous image before replacing it.
            if (CurrSrcImage != null)
                CurrSrcImage.Dispose();
            // picpath keeps only the file name after the last slash or backslash, while TempPath
            // keeps the full path. Example: C:\tmp\a.jpg gives a.jpg.
            picpath = path.Substring(path.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
            TempPath = path;
            this.BackgroundImage = null;//原始图片处理
            this.BackColor = Color.Transparent;
            CurrSrcImage = System.Drawing.Image.FromFile(path);
            // The given image is treated as already cropped and edited, so only srczoom sets its
            // display size.
            this.PicSrcZoomedRectangle = new Rectangle(0, 0, (int)(CurrSrcImage.Width / this.srczoom), (int)(CurrSrcImage.Height / this.srczoom));
            // loc is moved by the same off-layout offset used for every window.
            if (myRectDist.startX < 0)
            {
                loc.X -= (int)myRectDist.startX;
            }
            if (myRectDist.startY < 0)
            {
                loc.Y -= (int)myRectDist.startY;
            }
            this.PicSrcZoomedinRectangle = new Rectangle(loc.X, loc.Y, this.Width, this.Height);
            // The image is shrunk once to the zoomed size. ImageRender then cuts the window from
            // it.
            CurrSrcImage = imgpub.ThumbnailImage(CurrSrcImage, PicSrcZoomedRectangle.Width, PicSrcZoomedRectangle.Height, new Rectangle(0, 0, CurrSrcImage.Width, CurrSrcImage.Height));
            // Setting zoom to srczoom matches modes 1 and 3, so bgcolorset would show no warning.
            this.zoom = this.srczoom;
            this.ImageRender();
        }

        /// <summary>
        /// Pans the window by x and y in zoomed pixels, with the same clamping as MouseUp. Positive
        /// values move the window right or down in the image.
        /// </summary>
        public void MoveImage(int x, int y)
        {
            Rectangle picsrcrect = this.PicSrcZoomedRectangle;
            //旋转的情况
            if (this.rotateangle == 1 || this.rotateangle == 3)
            {
                int temp;
                temp = picsrcrect.Width;
                picsrcrect.Width = picsrcrect.Height;
                picsrcrect.Height = temp;
            }

            if (x != 0 || y != 0)
            {
                int Zoomedinleft, Zoomedintop, Zoomedinright, Zoomedinbottom, mintemp, maxtemp, rbtemp, btemp;
                // Skipped only when the window is larger than the image on both axes, as in
                // MouseUp.
                if (this.PicSrcZoomedinRectangle.Width <= picsrcrect.Width || this.PicSrcZoomedinRectangle.Height <= picsrcrect.Height)
                {
                    Zoomedinleft = this.PicSrcZoomedinRectangle.X + x;
                    Zoomedintop = this.PicSrcZoomedinRectangle.Y + y;
                    Zoomedinright = this.PicSrcZoomedinRectangle.X + this.PicSrcZoomedinRectangle.Width - 1 + x;
                    Zoomedinbottom = this.PicSrcZoomedinRectangle.Y + this.PicSrcZoomedinRectangle.Height - 1 + y;
                    if (myRectDist.startX < 0)
                    {
                        mintemp = -1 * (int)myRectDist.startX;
                    }
                    else
                    {
                        mintemp = 0;
                    }
                    if (Zoomedinleft < mintemp)
                    {
                        Zoomedinleft = mintemp;
                        Zoomedinright = Zoomedinleft + this.PicSrcZoomedinRectangle.Width - 1;
                    }
                    if (myRectDist.startY < 0)
                    {
                        maxtemp = -1 * (int)myRectDist.startY;
                    }
                    else
                    {
                        maxtemp = 0;
                    }
                    if (Zoomedintop < maxtemp)
                    {
                        Zoomedintop = maxtemp;
                        Zoomedinbottom = Zoomedintop + this.PicSrcZoomedinRectangle.Height - 1;
                    }
                    // Right and bottom limits grow by the slot's overflow past the layout.
                    // Exceeding them pins the edge to the image's last column or row.
                    if (myRectDist.endX > LayoutImage.Width - 1)
                    {
                        rbtemp = picsrcrect.Width + (int)myRectDist.endX - LayoutImage.Width;
                    }
                    else
                    {
                        rbtemp = picsrcrect.Width - 1;
                    }
                    if (Zoomedinright > rbtemp)
                    {
                        Zoomedinright = picsrcrect.Width - 1;
                        Zoomedinleft = Zoomedinright - this.PicSrcZoomedinRectangle.Width + 1;
                    }
                    if (myRectDist.endY > LayoutImage.Height - 1)
                    {
                        btemp = picsrcrect.Height + (int)myRectDist.endY - LayoutImage.Height;
                    }
                    else
                    {
                        btemp = picsrcrect.Height - 1;
                    }
                    if (Zoomedinbottom > btemp)
                    {
                        Zoomedinbottom = picsrcrect.Height - 1;
                        Zoomedintop = Zoomedinbottom - this.PicSrcZoomedinRectangle.Height + 1;
                    }
                    this.PicSrcZoomedinRectangle = new Rectangle(Zoomedinleft, Zoomedintop, Zoomedinright - Zoomedinleft + 1, Zoomedinbottom - Zoomedintop + 1);
                    this.Cursor = Cursors.WaitCursor;
                    ImageRender();
                    this.Cursor = Cursors.Default;
                }
            }
            // Clears any drag in progress, so a later mouse release does not pan a second time.
            StartMouse.X = -1;
        }
        #endregion

       
    }
}
