/*
 * A PictureBox that shows a scaled copy of an image file over a background picture box (ppb),
 * clipped to its fully opaque pixels, and lets the user select, drag and resize it. Selecting it
 * adds a red frame box (pb), shaped as a thin outline with four corner handles, and a delete
 * button (pbdel) to the same parent. Handle drags on pb draw a reversible dashed rectangle in
 * screen coordinates and apply it on mouse-up. Body drags move only pb until mouse-up, which
 * commits the position to the control. StartMouse.X == -1 means no drag is under way: mouse-down
 * sets it and mouse-up clears it. Positions are kept 10 pixels inside ppb's image, which the code
 * treats as centred in ppb.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Imaging;
using taltedex.DAL;
using taltedex.Model;

namespace taltedex.Editor.BizCtrl
{
    public  class SmallImage:PictureBox
    {
        private IContainer components;
        private string imagepath="";
        /// <summary>
        /// The scaled bitmap made in the constructor; each resize redraws from this bitmap rather
        /// than from the current Image.
        /// </summary>
        private Bitmap SrcImage;
        private Point StartThis;
        /// <summary>
        /// X of -1 means no drag is in progress; both mouse-up handlers reset it to that value.
        /// </summary>
        private Point StartMouse = new Point(-1, -1);
        /// <summary>
        /// Index 0..3 of the handle last hit in SetMouseDir, or -1 until one is hit; it keeps its
        /// last value when the pointer is over no handle.
        /// </summary>
        private int direct = -1;
        private PictureBox ppb;
        /// <summary>
        /// Selection frame, created on first selection and then reused.
        /// </summary>
        private PictureBox pb;
        private Size minSize = new Size(10, 10);
        /// <summary>
        /// Factor that the file's pixel size is divided by to get the displayed size.
        /// </summary>
        private float zoom;
        private ImagesPub imgpub;
        /// <summary>
        /// Width divided by height, used to keep resizes proportional.
        /// </summary>
        private float scale = 1f;
        /// <summary>
        /// Screen rectangle of ppb's image, captured on frame mouse-down and used as the resize
        /// bounds; distinct from tempRect, the dashed rectangle now drawn.
        /// </summary>
        private Rectangle temprect = new Rectangle();
        private int dpi=Program.dpi;
        /// <summary>
        /// Handle rectangles in pb client coordinates, in the order top-left, top-right,
        /// bottom-right, bottom-left; null when the frame is too small.
        /// </summary>
        private Rectangle[] selector;
        private Rectangle tempRect;
        /// <summary>
        /// Largest size a handle drag may produce.
        /// </summary>
        private Size maxSize;
        /// <summary>
        /// Location relative to the top-left of ppb's centred image.
        /// </summary>
        private Point tobgpos;
        PictureBox pbdel=new PictureBox();

        public SmallImage(string m_imagepath, PictureBox m_pb, float m_zoom)
        {
            InitializeComponent();

            inipbdel();
            ppb = m_pb;
            imagepath = m_imagepath;
            // Example: m_zoom 1 and dpi 96 give zoom 3.125, so a file 3125 pixels wide is shown
            // 1000 pixels wide.
            zoom = (float)(m_zoom  * 300d / dpi);
            imgpub = new ImagesPub();
            SrcImage = new Bitmap(imagepath);

            //缩略图
            SrcImage = imgpub.ThumbnailImage((Bitmap)SrcImage.Clone(),
                    (int)(SrcImage.Width / zoom), (int)(SrcImage.Height / zoom), new Rectangle(0, 0, SrcImage.Width, SrcImage.Height));

            Width = SrcImage.Width;
            Height = SrcImage.Height;
            Image = SrcImage;
            // The first displayed size is the upper limit for later resizes.
            maxSize = new Size(Width, Height);
            // Example: a 400x300 thumbnail gives scale 1.333.
            scale = (Width * 1.0f) / Height;
            GetRegion();
        }
        /// <summary>
        /// Sizes, loads and labels the delete button; removing the Click handler before adding it
        /// keeps repeated calls from stacking handlers.
        /// </summary>
        private void inipbdel()
        {
            pbdel.Width = 33;
            pbdel.Height = 29;
            pbdel.Image = Image.FromFile(Program.EditorPath + "/images/delqt.png");
            string dpinfo = "删除";
            ToolTip ti = new ToolTip();
            ti.SetToolTip(pbdel, dpinfo);
            pbdel.Click -= pbdel_click;
            pbdel.Click += pbdel_click;
            setdelpblocation();
        }
        /// <summary>
        /// Puts the delete button just above the control's top-right corner: Left 100 and Width 200
        /// give a button Left of 267 and a Top of Top minus 29.
        /// </summary>
        private void setdelpblocation()
        {
            pbdel.Left = this.Left + this.Width - pbdel.Width;
            pbdel.Top = this.Top - pbdel.Height ;

        }
        /// <summary>
        /// Removes the frame and delete button before the control itself; an exception from the
        /// removal, such as when Parent is null, is swallowed.
        /// </summary>
        private void pbdel_click(object sender,EventArgs e)
        {
            RemoveFrame();
            try
            {
                this.Parent.Controls.Remove(this);
           
            }
            catch { }
        }
        /// <summary>
        /// Shows the image stretched to w by h, while maxSize and scale still come from the
        /// thumbnail size. The delete button is set up only when this control is first selected.
        /// </summary>
        public SmallImage(string m_imagepath, PictureBox m_pb, float m_zoom,int w,int h)
        {
            InitializeComponent();
            ppb = m_pb;
            imagepath = m_imagepath;
            zoom = (float)(m_zoom  * 300d / dpi);
            imgpub = new ImagesPub();
            SrcImage = new Bitmap(imagepath);

            //缩略图
            SrcImage = imgpub.ThumbnailImage((Bitmap)SrcImage.Clone(),
                    (int)(SrcImage.Width /zoom), (int)(SrcImage.Height / zoom), new Rectangle(0, 0, SrcImage.Width, SrcImage.Height));

            Width = w;
            Height = h;
                        
            Bitmap bmpsize = new Bitmap(w, h);
            Graphics g = Graphics.FromImage(bmpsize);
            g.DrawImage(SrcImage, new Rectangle(0, 0, w, h), new Rectangle(0, 0, SrcImage.Width, SrcImage.Height), GraphicsUnit.Pixel);
            g.Dispose();

            Image = bmpsize;
            // Resize limits follow the thumbnail, not the requested w and h.
            maxSize = new Size(SrcImage.Width, SrcImage.Height);
            scale = (SrcImage.Width * 1.0f) / SrcImage.Height;
            GetRegion();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 设置图片路径
        /// </summary>
        public string ImagePath
        {
            get { return imagepath; }
            set { imagepath = value; }
        }

        /// <summary>
        /// 获取底色块的坐标
        /// </summary>
        public Point ToBgPosition
        {
            get { return tobgpos; }
            // Moves the control and records its offset from ppb's centred image. Example: ppb
            // 800x600 holding a 600x400 image gives an offset of (100,100), so a value of
            // (150,120) stores (50,20).
            set
            {
                this.Location = value;
                tobgpos = new Point(value.X - (ppb.Width - ppb.Image.Width) / 2, value.Y - (ppb.Height - ppb.Image.Height) / 2);
            }
        }

        /// <summary>
        /// The setter only stores the value; nothing is rescaled.
        /// </summary>
        public float Zoom
        {
            get { return zoom; }
            set { zoom = value; }
        }
        /// <summary>
        /// Builds the control's clip region from runs of pixels with alpha 255 in each row, each
        /// run added as a one-pixel-high rectangle. Example: a row with alphas 0,255,255,0 adds
        /// (1,y,2,1). A fully transparent image gives an empty region, so the control neither shows
        /// nor gets clicks.
        /// </summary>
        public unsafe void GetRegion()
        {
            // Copying into a new Bitmap lets LockBits read it as 32bpp ARGB, whose bytes are
            // stored blue, green, red, alpha, so offset 3 is alpha.
            Bitmap bmp = new Bitmap(Image);
            BitmapData data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height),
                ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            Region region = new Region();
            region.MakeEmpty();
            bool addflag = true;
            Rectangle tempRect = new Rectangle();
            //矩阵表示一行,组合成一个多个全部区域
            tempRect.Height = 1;

            int  i = 3;     //指向每个象素的第4个字节，即透明度
            int transparent = 255;
            byte* pixel = (byte*)data.Scan0.ToPointer();
            for (int y = 0; y < bmp.Height; y++)
            {
                //第N行透明象素存在标识
                addflag = true;
                for (int x = 0; x < bmp.Width; x++)
                {
                    // A non-opaque pixel, or the last column, closes the run opened by the
                    // previous opaque pixel.
                    if (pixel[i] != transparent || x == bmp.Width - 1)
                    {
                        //找到透明象素或行尾
                        if (addflag == false)
                        {
                            //结束一个不透明矩形行，并存入组合变量中
                            tempRect.Width = x - tempRect.X;
                            region.Union(tempRect);
                        }
                    }
                    else
                    {
                        //找到不透明象素
                        if (addflag == true)
                        {
                            //建立并初始化一个最小矩形，用于表示不透明行
                            tempRect.X = x;
                            tempRect.Y = y;
                        }
                    }
                    //第N行第M列的透明情况
                    addflag = (pixel[i] == transparent)?false:true ;
                    //四个字节代表一个象素
                    pixel += 4;
                }
                //此行处理完，跳过行尾的填充字节
                pixel += data.Stride - bmp.Width * 4;
            }
            bmp.UnlockBits(data);

            Region = region;
        }
        private void SmallImage_Click(object sender, EventArgs e)
        {
            CheckedMyself();
        }

         /// <summary>
         /// Marks this control as the editor's current selection; Parent.Parent must be an
         /// EditorMainPan or the cast throws. When the frame is not yet in the parent, other
         /// selections' frames and delete buttons are removed first.
         /// </summary>
         private void CheckedMyself()
        {
            ((EditorMainPan)(Parent.Parent)).CurrSelectCtl = this;

            if (pb == null)
            {
                pb = new PictureBox();
                SetpbRegion();
            }
            pb.BackColor = Color.Red;
            if (!Parent.Controls.Contains(pb))
            {
                // Matches are collected first and then removed, because removing during the
                // indexed loop would skip the next control.
                System.Collections.ArrayList al = new System.Collections.ArrayList();
                for (int i = 0; i < Parent.Controls.Count; i++)
                {
                    // The exact type-name match keeps SmallImage instances and other subclasses
                    // and removes only plain PictureBoxes.
                    if (Parent.Controls[i].GetType().ToString() == "System.Windows.Forms.PictureBox")
                        al.Add(Parent.Controls[i]);
                }
                for (int i = 0; i < al.Count; i++)
                {
                    Parent.Controls.Remove((PictureBox)al[i]);
                }
                al.Clear();
             
                Parent.Controls.Add(pb);
                setdelpblocation();
                Parent.Controls.Add(pbdel);
                // The frame keeps its handlers from an earlier selection, so each is attached once.
                pb.MouseDown -= pb_MouseDown;
                pb.MouseMove -= pb_MouseMove;
                pb.MouseUp -= pb_MouseUp;
                pb.MouseDown += new MouseEventHandler(pb_MouseDown);
                pb.MouseMove += new MouseEventHandler(pb_MouseMove);
                pb.MouseUp += new MouseEventHandler(pb_MouseUp);
                pb.BringToFront();
                // inipbdel runs again on every selection; it attaches its Click handler once.
                inipbdel();
                pbdel.BringToFront();
            }

        }
        /// <summary>
        /// Makes pb's region a one-pixel border plus 4x4 handles inset one pixel from each corner.
        /// Example: at 200x100 the bottom-right handle is (195,95,4,4).
        /// </summary>
        private void SetpbRegion()
        {
            Region region = new Region();

            region.MakeEmpty();

            int width = Width;
            int height = Height;
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            Rectangle[] tempRectArray = new Rectangle[4];
            tempRectArray[0] = new Rectangle(0, 0, width, 1);
            tempRectArray[1] = new Rectangle(0, height - 1, width, 1);
            tempRectArray[2] = new Rectangle(0, 1, 1, height - 2);
            tempRectArray[3] = new Rectangle(width - 1, 1, 1, height - 2);
            path.AddRectangles(tempRectArray);

            //绘制控点
            if (width >= 10 || height >= 10)
            {
                selector = new Rectangle[4];
                selector[0] = new Rectangle(1, 1, 4, 4);
                selector[1] = new Rectangle(width - 5, 1, 4, 4);
                selector[2] = new Rectangle(width - 5, height - 5, 4, 4);
                selector[3] = new Rectangle(1, height - 5, 4, 4);
                path.AddRectangles(selector);
            }
            else
            {
                selector = null;
            }

            region.Union(path);

            pb.Width = width;
            pb.Height = height;
            pb.Left = Left;
            pb.Top = Top;
            pb.Region = region;
        }
        /// <summary>
        /// Applies the last dashed rectangle: it erases it by drawing it again, converts it from
        /// screen to parent coordinates, moves and resizes the control, and redraws its image from
        /// SrcImage at the new size. The frame shape and clip region are rebuilt for that size.
        /// </summary>
        private void pb_MouseUp(object sender, MouseEventArgs e)
        {
            if (StartMouse.X != -1)
            {
                ControlPaint.DrawReversibleFrame(tempRect, Color.White, FrameStyle.Dashed);
                //获取 控制图片的parent panel 的screen 坐标
                Point basePoint = pb.Parent.PointToScreen(new Point(0, 0));
                //设置Image
                SetBounds(tempRect.X - basePoint.X,
                    tempRect.Y - basePoint.Y,
                    tempRect.Width,
                    tempRect.Height);
                ToBgPosition = Location;

                //重绘Image
                Bitmap BackImage = imgpub.ThumbnailImage((Bitmap)SrcImage.Clone(),
                    tempRect.Width, tempRect.Height, new Rectangle(0, 0, SrcImage.Width, SrcImage.Height));

                Image = BackImage;

                //重新构造pb的外形
                SetpbRegion();
                GetRegion();

                //清除鼠标位置，此处非常重要。
                StartMouse.X = -1;
            }
        }

        /// <summary>
        /// While a handle is held, each move starts again from pb.Bounds and uses only the
        /// horizontal distance from the mouse-down point. Width changes by twice that distance
        /// about the centre, and height follows from scale. Example: handle 1 on a 200x100 frame
        /// (scale 2), moved 10 right, gives X-10, Width 220, Y-5, Height 110.
        /// </summary>
        private void pb_MouseMove(object sender, MouseEventArgs e)
        {
            if (StartMouse.X != -1)
            {
                // Drawing the previous rectangle again erases it, because the reversible frame is
                // inverted on each draw.
                ControlPaint.DrawReversibleFrame(this.tempRect, Color.White, FrameStyle.Dashed);
                Rectangle tempRect = pb.Bounds;
                //使矩形的位置完全像对于图片的位置
                tempRect.Offset(pb.Parent.PointToScreen(new Point(0, 0)));
                int tempValue = e.X - StartMouse.X;
                switch (direct)
                {
                    //--------
                    case 0:
                        tempRect.X = tempRect.X + tempValue;
                        tempRect.Width = tempRect.Width - 2 * tempValue;
                        tempRect.Y = tempRect.Y + (int)(tempValue / scale);
                        tempRect.Height = (int)(tempRect.Width / scale);
                        break;
                    //+     +
                    case 1:
                        tempRect.X = tempRect.X - tempValue;
                        tempRect.Width = tempRect.Width + 2 * tempValue;
                        tempRect.Y = tempRect.Y - (int)(tempValue / scale);
                        tempRect.Height = (int)(tempRect.Width / scale);
                        break;
                    //-    -
                    case 2:
                        tempRect.X = tempRect.X - tempValue;
                        tempRect.Width = tempRect.Width + 2 * tempValue;
                        tempRect.Y = tempRect.Y - (int)(tempValue / scale);
                        tempRect.Height = (int)(tempRect.Width / scale);
                        break;
                    //+      +
                    case 3:
                        tempRect.X = tempRect.X + tempValue;
                        tempRect.Width = tempRect.Width - 2 * tempValue;
                        tempRect.Y = tempRect.Y + (int)(tempValue / scale);
                        tempRect.Height = (int)(tempRect.Width / scale);
                        break;

                }
                Point pos = pb.Location;
                pos.Offset(pb.Parent.PointToScreen(new Point(0, 0)));//使位置像对于图片的位置

                // Over-wide results snap to maxSize, centred on pb. Example: maxSize 400x300 and
                // pb 300x225 at screen (500,400) give (450,363,400,300).
                if (tempRect.Width > maxSize.Width)
                {
                    tempRect.Width = maxSize.Width;
                    tempRect.Height = maxSize.Height;
                    tempRect.X = pos.X - (maxSize.Width - pb.Width) / 2;
                    tempRect.Y = pos.Y - (maxSize.Height - pb.Height) / 2;
                }
                if (tempRect.Width < minSize.Width)
                {
                    tempRect.Width = minSize.Width;
                    tempRect.Height = minSize.Height;
                    tempRect.X = pos.X + (pb.Width - minSize.Width) / 2;
                    tempRect.Y = pos.Y + (pb.Height - minSize.Height) / 2;
                }

                //边界处理
                if (tempRect.X < this.temprect.X + 10)
                {
                    tempRect.X = this.temprect.X + 10;
                }
                if (tempRect.Y < this.temprect.Y + 10)
                {
                    tempRect.Y = this.temprect.Y + 10;
                }
                if (tempRect.X + tempRect.Width > this.temprect.X + this.temprect.Width - 10)
                {
                    tempRect.X = this.temprect.X + this.temprect.Width - tempRect.Width - 10;
                }
                if (tempRect.Y + tempRect.Height > this.temprect.Y + this.temprect.Height - 10)
                {
                    tempRect.Y = this.temprect.Y + this.temprect.Height - tempRect.Height - 10;
                }

                this.tempRect = tempRect;

                ControlPaint.DrawReversibleFrame(this.tempRect, Color.White, FrameStyle.Dashed);
            }
            else
            {
                // With no drag under way, hovering only updates the handle index and cursor.
                SetMouseDir(e.Location);
            }
        }

        /// <summary>
        /// Starts a handle drag: it records the handle and pointer, draws the first dashed
        /// rectangle in screen coordinates, and stores the screen bounds of ppb's image as a
        /// centred rectangle.
        /// </summary>
        private void pb_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                SetMouseDir(e.Location);
                StartMouse = e.Location;

                tempRect = pb.Bounds;
                tempRect.Offset(pb.Parent.PointToScreen(new Point(0, 0)));
                ControlPaint.DrawReversibleFrame(tempRect, Color.White, FrameStyle.Dashed);

                //temprect
                Point pos = ppb.Location;
                pos.Offset(ppb.Parent.PointToScreen(new Point(0, 0)));//使位置像对于图片的位置
                temprect.X = pos.X + (ppb.Width - ppb.Image.Width) / 2;
                temprect.Y = pos.Y + (ppb.Height - ppb.Image.Height) / 2;
                temprect.Size = ppb.Image.Size;
            }
        }
        /// <summary>
        /// Takes the first handle containing p, a point in pb client coordinates, and sets the
        /// matching diagonal cursor on this control.
        /// </summary>
        private void SetMouseDir(Point p)
        {
            if (selector != null)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (selector[i].Contains(p))
                    {
                        direct = i;
                        break;
                    }
                }
                switch (direct)
                {
                    case 0:
                        Cursor = Cursors.SizeNWSE;
                        break;
                    case 1:
                        Cursor = Cursors.SizeNESW;
                        break;
                    case 2:
                        Cursor = Cursors.SizeNWSE;
                        break;
                    case 3:
                        Cursor = Cursors.SizeNESW;
                        break;
                    default:
                        Cursor = Cursors.Default;
                        break;
                }
            }
        }

        /// <summary>
        /// Aligns the frame with the control's current location, if the frame exists.
        /// </summary>
        public void SetFramePosition()
        {
            if (pb != null)
            {
                pb.Left = Left;
                pb.Top = Top;
            }
        }

        /// <summary>
        /// Records where the body drag began, in control and parent coordinates, and selects this
        /// control.
        /// </summary>
        private void SmallImage_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                StartMouse = e.Location; //截图鼠标位置  
                StartThis = Location; //截图图片位置
                CheckedMyself();//检查本身

                Cursor = Cursors.Hand;
            }
        }
        
        
        /// <summary>
        /// Moves only the frame during a body drag; e.X stays relative to the unmoved control, so
        /// the offset from StartMouse is the full drag distance. Example: in an 800-wide ppb
        /// holding a 600-wide image, Left stays between 110 and 690 minus Width.
        /// </summary>
        private void SmallImage_MouseMove(object sender, MouseEventArgs e)
        {
            Cursor = Cursors.Hand;
            if (e.Button == MouseButtons.Left && StartMouse.X != -1)
            {
                int newTopTemp, newLeftTemp;
                
                //只移动是根据不断变化的鼠标位置和假鼠标位置的距离差 + 真图位置 = 动态移动到位置矫正移动
                newLeftTemp = StartThis.X + (e.X - StartMouse.X);

                newTopTemp = StartThis.Y + (e.Y - StartMouse.Y);

                if (newLeftTemp < (ppb.Width - ppb.Image.Width) / 2 + 10) newLeftTemp = (ppb.Width - ppb.Image.Width) / 2 + 10;
                if (newTopTemp < (ppb.Height - ppb.Image.Height) / 2 + 10) newTopTemp = (ppb.Height - ppb.Image.Height) / 2 + 10;
                if (newLeftTemp + Width > (ppb.Width + ppb.Image.Width) / 2 - 10)
                    newLeftTemp = (ppb.Width + ppb.Image.Width) / 2 - 10 - Width;
                if (newTopTemp + Height > (ppb.Height + ppb.Image.Height) / 2 - 10)
                    newTopTemp = (ppb.Height + ppb.Image.Height) / 2 - 10 - Height;
                pb.Top = newTopTemp;
                pb.Left = newLeftTemp;

            }
        }

        /// <summary>
        /// Commits the frame's location to the control, which also updates tobgpos, and moves the
        /// delete button to match.
        /// </summary>
        private void SmallImage_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && StartMouse.X != -1)
            {
                //将 控制图片的位置 最终设置到 图片上
                ToBgPosition = pb.Location;
                setdelpblocation();
                //清除鼠标位置，此处非常重要。
                StartMouse.X = -1;
            }
        }
        
        /// <summary>
        /// Removes the frame from ppb and the delete button from the parent; a failure, such as a
        /// null Parent, is swallowed.
        /// </summary>
        public void RemoveFrame()
        {
            if (ppb.Controls.Contains(pb))
            {
                ppb.Controls.Remove(pb);
            }
            try
            {
                if (Parent.Controls.Contains(pbdel))
                {
                    Parent.Controls.Remove(pbdel);
                   
                }
                
            }
            catch { }
        }
        

        /// <summary>
        /// Click fires after MouseDown, so CheckedMyself runs twice per click; the second run only
        /// sets the selection again, because the frame is already in place.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // SmallImage
            // 
            this.MouseMove += SmallImage_MouseMove;
            this.Click += new System.EventHandler(this.SmallImage_Click);
            this.MouseDown += SmallImage_MouseDown;
            this.MouseUp +=SmallImage_MouseUp;
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Keeps the frame over the control whenever the control moves; the delete button is moved
        /// separately by setdelpblocation.
        /// </summary>
        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            if (pb == null) return;
            pb.Location = Location;
        }

        

    }
}
