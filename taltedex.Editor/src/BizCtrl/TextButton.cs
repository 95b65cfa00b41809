/*
 * Shows a block of rich text as a picture on a page picture box, and lets the user select, move,
 * resize, rotate, edit or delete it. RtfMaster renders the text to a bitmap, which may then be
 * rotated, and GetRegion clips the control to the visible pixels of that bitmap. Selecting the
 * text adds a red one-pixel outline, nine 8-pixel handles and a small menu bar as siblings on the
 * parent. Dragging moves only the outline and the control jumps to it on mouse-up; handle drags
 * draw a dashed XOR frame and re-render the text at the new size when the mouse is released. All
 * positions are clamped to the page image centred in the parent, inset by 10 pixels, and
 * GetOutPutImage writes the page's PNG.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using taltedex.Editor.Biz;
using taltedex.DAL;
namespace taltedex.Editor.BizCtrl
{
    /// <summary>
    /// 文字对象
    /// </summary>
    public class TextButton : PictureBox
    {
        private IContainer components;

        /// <summary>
        /// Selection outline; it stays null until the first CheckedMyself, and several methods use
        /// that null to skip frame work.
        /// </summary>
        public PictureBox pb = null;
        /// <summary>
        /// Page picture box that hosts this control; its centred Image defines the bounds used for
        /// clamping and for ToBgPosition.
        /// </summary>
        private PictureBox ppb;
        /// <summary>
        /// Nine handles: 0-2 top row left to right, 3 and 4 left and right middle, 5-7 bottom row,
        /// and 8 the centre move handle.
        /// </summary>
        private PictureBox[] recpbs;
        /// <summary>
        /// X of -1 means no move drag is in progress; movefinish resets it to -1.
        /// </summary>
        private Point StartMouse = new Point(-1, -1);
        private Point StartThis;

        /// <summary>
        /// Same -1 convention as StartMouse, but for resize drags from handles 0-7.
        /// </summary>
        private Point StartMouse_f = new Point(-1, -1);
        private Point StartThis_f;
        private RtfMaster rftmaster;
        private string rtfstring;
        /// <summary>
        /// True when the text must be rendered again for output; false means the PNG already at
        /// savepath is still current.
        /// </summary>
        private bool ifchange = true;
        /// <summary>
        /// Rubber-band rectangle of the resize in progress, held in screen coordinates while it is
        /// being drawn.
        /// </summary>
        private Rectangle tempRect;
        private PictureBox pbdel;
        private PictureBox pbedit;
        private PictureBox pbrotate;
        private ComboBox cbrotate;
        private PictureBox pbmenu;
        public int mindex;
        private ImagesPub imgpub;
        //旋转角度
        public int angle = 0;
        /// <summary>
        /// Size of the unrotated text; rotation renders at this size, so the control can grow to
        /// fit a rotated bitmap without changing the text layout.
        /// </summary>
        public Size sz;
        public string savepath = "";
        public TextButton(PictureBox m_pb, RtfMaster m_rftmaster,
            int w, int h, int pagenum, int index, string txtdir, bool m_ifchange)
        {
            InitializeComponent();

            inimenu();
            imgpub = new ImagesPub();
            this.ppb = m_pb;
            this.BackColor = Color.White;
            this.mindex = index;
            rftmaster = m_rftmaster;
            // Keeps the RTF as it was when the control was built; GetOutPutImage loads it back
            // into the rich text box before rendering.
            rtfstring = TextFrm.GetRtf(rftmaster.richTextBox);
            this.Width = w;
            this.Height = h;
            this.ifchange = m_ifchange;
            // For txtdir "out", page 2, index 5 this gives
            // "out/<inworkphotodirname>/textpic/2-5.png", so every text object on a page needs its
            // own index.
            this.savepath = txtdir +
                        "/" + Program.inworkphotodirname + "/textpic/" + pagenum + "-" + index + ".png";
            Image img;
            // A changed text is rendered fresh; an unchanged one reuses the PNG saved earlier and
            // only scales it to the control size.
            if (ifchange)
            {
                img = rftmaster.GetTextImage(this.Width, this.Height, false);
            }
            else
            {
                // The using disposes the loaded file image after the thumbnail is made, so the PNG
                // is not held open.
                using (Image saved = Image.FromFile(this.savepath))
                {
                    img = imgpub.ThumbnailImage(saved, Width, Height);
                }
            }
            this.Image = img;
            // sz is never set directly here; GetRegion fills it from the control size because
            // angle is still 0.
            this.GetRegion();

        }
        /// <summary>
        /// Rebuilds a rotated text: w and h are the unrotated text size, while w1 and h1 are only a
        /// starting control size.
        /// </summary>
        public TextButton(PictureBox m_pb, RtfMaster m_rftmaster,
            int w, int h, int pagenum, int index, string txtdir, bool m_ifchange, int _angle, int w1, int h1)
        {
            InitializeComponent();

            inimenu();
            imgpub = new ImagesPub();
            this.ppb = m_pb;
            this.BackColor = Color.White;
            this.mindex = index;
            rftmaster = m_rftmaster;
            rtfstring = TextFrm.GetRtf(rftmaster.richTextBox);
            this.Width = w1;
            this.Height = h1;
            this.ifchange = m_ifchange;
            this.savepath = txtdir +
                        "/" + Program.inworkphotodirname + "/textpic/" + pagenum + "-" + index + ".png";
            Image img;

            // Renders at the unrotated size; the rotated bitmap is then larger, and GetRegion
            // resizes the control to it when the angle is above 0.
            img = rftmaster.GetTextImage(w, h, false);

            this.angle = _angle;
            this.sz = new Size(w, h);

            this.Image = imgpub.Rotate(new Bitmap(img), angle);

            this.GetRegion();

        }
        #region 文字对象菜单
        /// <summary>
        /// Builds the floating menu bar of delete, edit and rotate icons plus an angle list. It is
        /// created once per control and only put on the parent by CheckedMyself.
        /// </summary>
        private void inimenu()
        {
            this.pbdel = new System.Windows.Forms.PictureBox();
            this.pbedit = new System.Windows.Forms.PictureBox();
            this.pbrotate = new System.Windows.Forms.PictureBox();
            this.cbrotate = new System.Windows.Forms.ComboBox();
            this.pbmenu = new System.Windows.Forms.PictureBox();
            // 
            // pbdel
            // 
            this.pbdel.Width = 29;
            this.pbdel.Height = 29;
            ToolTip ttdel = new ToolTip();
            ttdel.SetToolTip(this.pbdel, "删除");
            // Icons load from paths relative to the working directory, so the images folder must
            // be there when the control is created.
            this.pbdel.Image = Image.FromFile("images/textdel.png");
            pbdel.Location = new Point(2, 0);
            this.pbdel.Click += new System.EventHandler(this.pbdel_click);
            // 
            // pbedit
            // 
            this.pbedit.Width = 29;
            this.pbedit.Height = 29;
            ToolTip ttedit = new ToolTip();
            ttedit.SetToolTip(this.pbedit, "编辑");
            this.pbedit.Image = Image.FromFile("images/textedit.png");
            pbedit.Location = new Point(31, 0);
            this.pbedit.Click += new System.EventHandler(this.pbedit_click);

            // 
            // pbrotate
            // 
            this.pbrotate.Width = 29;
            this.pbrotate.Height = 29;
            ToolTip ttrotate = new ToolTip();
            ttrotate.SetToolTip(this.pbrotate, "旋转");
            pbrotate.Location = new Point(60, 0);
            this.pbrotate.Image = Image.FromFile("images/textrot.png");
            // 
            // cbrotate
            // 
            this.cbrotate.Font = new System.Drawing.Font("Arial", 9F);

            // The item order matters: cbrotate_SelectedIndexChanged turns index n into n*30
            // degrees, so item n must read n*30.
            this.cbrotate.Items.Add("0");
            this.cbrotate.Items.Add("30");
            this.cbrotate.Items.Add("60");
            this.cbrotate.Items.Add("90");
            this.cbrotate.Items.Add("120");
            this.cbrotate.Items.Add("150");
            this.cbrotate.Items.Add("180");
            this.cbrotate.Items.Add("210");
            this.cbrotate.Items.Add("240");
            this.cbrotate.Items.Add("270");
            this.cbrotate.Items.Add("300");
            this.cbrotate.Items.Add("330");
            this.cbrotate.Items.Add("360");
            // Children are laid out left to right at x 2, 31, 60 and 91 inside the 150-pixel bar.
            this.cbrotate.Location = new Point(91, 0);
            this.cbrotate.SelectedIndexChanged += new System.EventHandler(this.cbrotate_SelectedIndexChanged);
            this.cbrotate.Width = 45;
            // 
            // pbmenu
            // 
            this.pbmenu.Width = 150;
            this.pbmenu.Height = 29;

            this.pbmenu.BackgroundImage = Image.FromFile(@"images/pfmenubg.png");

            this.pbmenu.Controls.Add(pbedit);
            this.pbmenu.Controls.Add(pbdel);
            this.pbmenu.Controls.Add(pbrotate);
            this.pbmenu.Controls.Add(cbrotate);
        }

        /// <summary>
        /// Renders the text again at the unrotated size sz and rotates it by index*30 degrees, for
        /// example index 3 gives 90. GetRegion then sizes the control to the rotated bitmap.
        /// </summary>
        private void cbrotate_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.angle = cbrotate.SelectedIndex * 30;
            Image img = rftmaster.GetTextImage(sz.Width, sz.Height, false);
            this.Image = imgpub.Rotate(new Bitmap(img), angle);
            if (this.angle == 0)
            {
                // Back at 0 the control and its frame take the text's own size again.
                this.Size = sz;
                SetBigFrame(new Rectangle(this.Location, sz));
                SetRectPos(new Rectangle(this.Location, sz));
            }
            GetRegion();
        }

        /// <summary>
        /// Takes down the frame and menu before removing the control itself, because RemoveFrame
        /// still needs this.Parent.
        /// </summary>
        private void pbdel_click(object sender, EventArgs e)
        {
            RemoveFrame();
            this.Parent.Controls.Remove(this);
        }

        private void pbedit_click(object sender, EventArgs e)
        {
            // A rotated text can no longer be edited, so editing is only passed to the grandparent
            // EditorMainPan when the angle is 0.
            if (this.angle == 0)
            {
                EditorMainPan ps = (EditorMainPan)this.Parent.Parent;
                ps.doedit(this);
            }
            else
            {
                MessageBox.Show("因该文字已旋转并转换为图元对象，不能再编辑", "图文编辑器");
            }
        }
        /// <summary>
        /// Puts the menu bar's right edge on the control's right edge, just above the control, and
        /// clamps it to 0. For example Left 20 and Width 100 give 20+100-150 = -30, so the bar goes
        /// to 0.
        /// </summary>
        private void setmenulocation()
        {
            pbmenu.Left = this.Left + this.Width - pbmenu.Width;

            if (pbmenu.Left < 0) { pbmenu.Left = 0; }
            pbmenu.Top = this.Top - pbmenu.Height;

            if (pbmenu.Top < 0) { pbmenu.Top = 0; }
        }
        #endregion

        /// <summary>
        /// 获取文字输出图片
        /// </summary>
        /// <returns></returns>
        public string GetOutPutImage()
        {
            // An unchanged text returns the path of the PNG that is already on disk, without
            // rendering it again.
            if (ifchange)
            {
                rftmaster.richTextBox.Rtf = this.RtfString;
                // Renders at sz, the unrotated size, with the flag set to true, whereas on-screen
                // rendering passes false.
                Image img = rftmaster.GetTextImage(sz.Width, sz.Height, true);
                img.Save(savepath);
            }
            return savepath;
        }
        public string RtfString
        {
            get { return rtfstring; }
            set { rtfstring = value; }
        }

        /// <summary>
        /// Clips the control to the pixels whose alpha is above 24, so clicks and painting only
        /// land on the text strokes. Each row is scanned left to right, and every run of such
        /// pixels becomes a one-pixel-high rectangle added to the region.
        /// </summary>
        public unsafe void GetRegion()
        {
            if (this.angle == 0) {
                // sz follows the real size only while the text is unrotated; a rotated text keeps
                // its original text size.
                this.sz = this.Size;
            }
            Region reg = new Region();
            Bitmap bmp = new Bitmap(Image);
            // Locking the pixels as Format32bppArgb gives 4 bytes per pixel in B, G, R, A order,
            // whatever the source format is.
            System.Drawing.Imaging.BitmapData data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);


            reg.MakeEmpty();
            bool containTransPix;
            Rectangle r = new Rectangle();
            r.Height = 1;
            // Despite its name, this is the offset of the alpha byte inside each 4-byte pixel, not
            // a byte count.
            int bytePP = 3;
            byte* scan0 = (byte*)data.Scan0.ToPointer();
            int level = 24;//判断文字区域像素级别

            for (int y = 0; y < bmp.Height; y++)
            {
                // Each row starts as if it followed a transparent pixel, so a run beginning at x =
                // 0 is opened correctly.
                containTransPix = true;
                for (int x = 0; x < bmp.Width; x++)
                {
                    // A run closes at the first transparent pixel or at the last column. Its width
                    // is x - r.X, so the closing pixel is not included.
                    if (scan0[bytePP] <= level || x == bmp.Width - 1)
                    {
                        if (!containTransPix)
                        { //非透明色的结束点
                            r.Width = x - r.X;
                            reg.Union(r);
                        }
                    }
                    else
                    {
                        if (containTransPix)
                        { //透明色的结束点
                            r.X = x; r.Y = y;
                        }
                    }
                    // Records whether this pixel was transparent, so the next pixel can tell
                    // whether a run starts or ends there.
                    containTransPix = (scan0[bytePP] <= level);
                    scan0 += 4;
                }
                // Skips any padding at the end of the row: Stride can be larger than Width*4.
                scan0 += (data.Stride - bmp.Width * 4);
            }
            bmp.UnlockBits(data);
            Point p = new Point(this.Left + this.Width / 2, this.Top + this.Height / 2);


            this.Region = reg;

            // A rotated bitmap is larger than the text box, so the control and its selection frame
            // grow to the bitmap's size.
            if (this.angle > 0)
            {
                this.Width = Image.Width;
                this.Height = Image.Height;
                Rectangle rc = new Rectangle(this.Left, this.Top, this.Width, this.Height);
                SetBigFrame(rc);
                SetRectPos(rc);
            }

        }

        /// <summary>
        /// Backing field for ToBgPosition, holding the location relative to the top-left of the
        /// page image.
        /// </summary>
        private Point tobgpos;
        /// <summary>
        /// 距离背景的位置，用于切换背景时不变动坐标
        /// </summary>
        public Point ToBgPosition
        {
            get { return tobgpos; }
            set
            {
                this.Location = value;
                // Subtracts the margin around the centred page image. With ppb 800 wide and an
                // image 600 wide, the margin is 100, so location x 150 is stored as 50.
                tobgpos = new Point(value.X - (ppb.Width - ppb.Image.Width) / 2, value.Y - (ppb.Height - ppb.Image.Height) / 2);
            }
        }

        #region 鼠标对象建框移动
        private void TextButton_Click(object sender, EventArgs e)
        {
            CheckedMyself();
        }
        /// <summary>
        /// Makes this the current selection. It builds the outline and handles the first time, then
        /// puts them and the menu on the parent above everything else.
        /// </summary>
        public void CheckedMyself()
        {
            ((EditorMainPan)this.Parent.Parent).CurrSelectCtl = this;
            if (pb == null)//创建选择边框
            {
                pb = new PictureBox();
                recpbs = new PictureBox[9];
                for (int i = 0; i < 9; i++)
                {
                    recpbs[i] = new PictureBox();
                    recpbs[i].Width = 8;
                    recpbs[i].Height = 8;
                    recpbs[i].Name = i.ToString();
                    recpbs[i].BorderStyle = BorderStyle.FixedSingle;
                    recpbs[i].MouseDown += new MouseEventHandler(RectPB_OnMouseDown);
                    recpbs[i].MouseMove += new MouseEventHandler(RectPB_OnMouseMove);
                    recpbs[i].MouseUp += new MouseEventHandler(RectPB_OnMouseUp);
                    recpbs[i].MouseHover += new EventHandler(RectPB_OnMouseHover);
                    recpbs[i].Tag = this;
                    recpbs[i].MouseDoubleClick += new MouseEventHandler(RectPB_OnMouseDoubleClick);
                    recpbs[i].ContextMenuStrip = this.ContextMenuStrip;
                }
                Rectangle rc = new Rectangle(this.Left, this.Top, this.Width, this.Height);
                SetBigFrame(rc);
                SetRectPos(rc);
            }
            pb.BackColor = GetFrameColor();
            for (int i = 0; i < 9; i++)
            {
                recpbs[i].BackColor = pb.BackColor;
            }
            // Before adding its own frame, removes every control whose type is exactly PictureBox,
            // such as another text's frame and handles. A TextButton is a subclass, so it fails
            // that exact-type check and stays.
            if (!this.Parent.Controls.Contains(pb))
            {
                // Matches are collected first and removed afterwards, because removing inside the
                // index loop would shift the later controls and skip some.
                System.Collections.ArrayList alPB = new System.Collections.ArrayList();
                for (int i = 0; i < this.Parent.Controls.Count; i++)
                {
                    if (this.Parent.Controls[i].GetType().ToString() == "System.Windows.Forms.PictureBox")
                    {
                        alPB.Add(this.Parent.Controls[i]);
                    }
                }
                for (int i = 0; i < alPB.Count; i++)
                {
                    this.Parent.Controls.Remove((PictureBox)alPB[i]);
                }
                alPB.Clear();

                this.Parent.Controls.Add(pb);
                pb.BringToFront();
                for (int i = 0; i < 9; i++)
                {
                    this.Parent.Controls.Add(recpbs[i]);
                    recpbs[i].BringToFront();
                }
            }
            // The menu is added to the parent and positioned on every selection, even when the
            // frame is already there.
            this.Parent.Controls.Add(pbmenu);
            pbmenu.BringToFront();
            setmenulocation();
        }
        /// <summary>
        /// 四边框架
        /// </summary>
        /// <param name="brect"></param>
        private void SetBigFrame(Rectangle brect)
        {
            // Does nothing before the first selection, because the outline does not exist yet.
            if (pb == null) { return; }
            Region reg = new Region(); reg.MakeEmpty();
            int w = brect.Width;
            int h = brect.Height;
            int lw = 1;
            Rectangle[] rectlines = new Rectangle[4];
            // Four one-pixel edges: for 100x50 they are (0,0,100,1), (0,49,100,1), (0,1,1,48) and
            // (99,1,1,48). The outline's region is only this ring, so clicks inside still reach
            // the text.
            rectlines[0] = new Rectangle(0, 0, w, lw);
            rectlines[1] = new Rectangle(0, h - lw, w, lw);
            rectlines[2] = new Rectangle(0, lw, lw, h - lw - lw);
            rectlines[3] = new Rectangle(w - lw, lw, lw, h - lw - lw);
            reg.Union(rectlines[0]);
            reg.Union(rectlines[1]);
            reg.Union(rectlines[2]);
            reg.Union(rectlines[3]);
            pb.Width = w;
            pb.Height = h;
            pb.Left = brect.Left;
            pb.Top = brect.Top;
            pb.Region = reg;
        }
        private void RectPB_OnMouseDown(object sender, MouseEventArgs e)
        {
            if (angle > 0)
            {
                MessageBox.Show("因该文字已旋转并转换为图元对象，不能变化原文字框大小", "图文编辑器");
                return;
            }
            // Handle names are their indexes, set in CheckedMyself, and every handle event parses
            // them back.
            int i = int.Parse(((PictureBox)sender).Name);
            if (i == 8)
            {
                // The centre handle moves the text. Move code only uses differences between mouse
                // positions, so handle-relative coordinates work because the handles stay put
                // while the outline is dragged.
                TextButton_MouseDown(this, e);
            }
            else
            {
                tempRect = new Rectangle();
                tempRect = this.Bounds;
                tempRect.Offset(this.Parent.PointToScreen(new Point(0, 0)));
                // Reversible frames are XOR-drawn, so drawing the same rectangle a second time
                // erases it; each later draw of tempRect depends on this pairing.
                ControlPaint.DrawReversibleFrame(tempRect, Color.White, FrameStyle.Dashed);

                StartMouse_f = e.Location;
                // The resize starts from the outline's location, and the outline sits at the
                // control's location while it is selected.
                StartThis_f = pb.Location;

                RectPBMouseHoverCursor(i);
            }
        }
        private void RectPB_OnMouseUp(object sender, MouseEventArgs e)
        {
            if (angle > 0)
            {
                return;
            }
            try
            {
                int i = int.Parse(((PictureBox)sender).Name);
                if (i == 8)
                {
                    TextButton_MouseUp(this, e);
                }
                else
                {
                    // Erases the last rubber-band frame before applying the result.
                    ControlPaint.DrawReversibleFrame(tempRect, Color.White, FrameStyle.Dashed);

                    StartMouse_f.X = -1;

                    Point p = this.Parent.PointToScreen(new Point(0, 0));
                    // Changes tempRect from screen to parent coordinates, which
                    // movefinish(Rectangle) expects.
                    tempRect.X = tempRect.X - p.X;
                    tempRect.Y = tempRect.Y - p.Y;

                    movefinish(tempRect);
                }
                this.Cursor = Cursors.Default;

            }
            catch { }
        }
        private void RectPB_OnMouseMove(object sender, MouseEventArgs e)
        {
            if (angle > 0)
            {
                return;
            }
            int i = int.Parse(((PictureBox)sender).Name);
            if (i == 8)
            {
                TextButton_MouseMove(this, e);
            }
            else
            {
                // Runs only after a handle mouse-down has set the start point, so hovering alone
                // does not resize.
                if (StartMouse_f.X != -1)
                {
                    // Erases the previous rubber-band frame before the new one is computed.
                    ControlPaint.DrawReversibleFrame(tempRect, Color.White, FrameStyle.Dashed);

                    int x = 0, y = 0, w = 0, h = 0;
                    int diff_x = e.X - StartMouse_f.X;
                    int diff_y = e.Y - StartMouse_f.Y;
                    if (diff_x != 0 || diff_y != 0)
                    {
                        switch (i)
                        {
                            case 0:
                                x = StartThis_f.X + diff_x;
                                y = StartThis_f.Y + diff_y;
                                // When a moving edge is clamped, diff is recalculated so the
                                // opposite edge stays fixed. Start x 120, width 200, drag -30: x
                                // 90 is below the bound 110, so x becomes 110, diff -10 and width
                                // 210, and the right edge stays at 320.
                                if (x < ((ppb.Width - ppb.Image.Width) / 2 + 10)) { x = ((ppb.Width - ppb.Image.Width) / 2 + 10); diff_x = x - StartThis_f.X; }
                                if (y < ((ppb.Height - ppb.Image.Height) / 2 + 10)) { y = ((ppb.Height - ppb.Image.Height) / 2 + 10); diff_y = y - StartThis_f.Y; }
                                w = pb.Width - diff_x;
                                h = pb.Height - diff_y;
                                break;
                            case 1:
                                x = StartThis_f.X;
                                y = StartThis_f.Y + diff_y;
                                if (y < ((ppb.Height - ppb.Image.Height) / 2 + 10)) { y = ((ppb.Height - ppb.Image.Height) / 2 + 10); diff_y = y - StartThis_f.Y; }
                                w = pb.Width;
                                h = pb.Height - diff_y;
                                break;
                            case 2:
                                x = StartThis_f.X;
                                y = StartThis_f.Y + diff_y;
                                w = pb.Width + diff_x;
                                // The right edge is clamped 10 pixels inside the page image. With
                                // ppb 800 wide and an image 600 wide the limit is 690, so the
                                // width becomes 690 - x.
                                if (x + w > ((ppb.Width + ppb.Image.Width) / 2 - 10)) { w = ((ppb.Width + ppb.Image.Width) / 2 - 10) - x; }
                                if (y < ((ppb.Height - ppb.Image.Height) / 2 + 10)) { y = ((ppb.Height - ppb.Image.Height) / 2 + 10); diff_y = y - StartThis_f.Y; }
                                h = pb.Height - diff_y;
                                break;
                            case 3:
                                x = StartThis_f.X + diff_x;
                                y = StartThis_f.Y;
                                if (x < ((ppb.Width - ppb.Image.Width) / 2 + 10)) { x = ((ppb.Width - ppb.Image.Width) / 2 + 10); diff_x = x - StartThis_f.X; }
                                w = pb.Width - diff_x;
                                h = pb.Height;
                                break;
                            case 4:
                                x = StartThis_f.X;
                                y = StartThis_f.Y;
                                w = pb.Width + diff_x;
                                if (x + w > ((ppb.Width + ppb.Image.Width) / 2 - 10)) { w = ((ppb.Width + ppb.Image.Width) / 2 - 10) - x; }
                                h = pb.Height;
                                break;
                            case 5:
                                x = StartThis_f.X + diff_x;
                                if (x < ((ppb.Width - ppb.Image.Width) / 2 + 10)) { x = ((ppb.Width - ppb.Image.Width) / 2 + 10); diff_x = x - StartThis_f.X; }
                                w = pb.Width - diff_x;
                                y = StartThis_f.Y;
                                h = pb.Height + diff_y;
                                if (h + y > ((ppb.Height + ppb.Image.Height) / 2 - 10)) { h = ((ppb.Height + ppb.Image.Height) / 2 - 10) - y; }
                                break;
                            case 6:
                                x = StartThis_f.X;
                                y = StartThis_f.Y;
                                h = pb.Height + diff_y;
                                w = pb.Width;
                                if (h + y > ((ppb.Height + ppb.Image.Height) / 2 - 10)) { h = ((ppb.Height + ppb.Image.Height) / 2 - 10) - y; }
                                break;
                            case 7:
                                x = StartThis_f.X;
                                y = StartThis_f.Y;
                                w = pb.Width + diff_x;
                                if (w + x > ((ppb.Width + ppb.Image.Width) / 2 - 10)) { w = ((ppb.Width + ppb.Image.Width) / 2 - 10) - x; }
                                h = pb.Height + diff_y;
                                if (h + y > ((ppb.Height + ppb.Image.Height) / 2 - 10)) { h = ((ppb.Height + ppb.Image.Height) / 2 - 10) - y; }
                                break;
                        }
                        // Only a positive size is drawn as the new rubber band; otherwise tempRect
                        // keeps the last valid rectangle.
                        if (w > 0 && h > 0)
                        {
                            Rectangle rc = new Rectangle(x, y, w, h);
                            tempRect = rc;
                            tempRect.Offset(this.Parent.PointToScreen(new Point(0, 0)));
                            ControlPaint.DrawReversibleFrame(tempRect, Color.White, FrameStyle.Dashed);
                        }
                    }
                }
            }
        }
        private void RectPB_OnMouseHover(object sender, EventArgs e)
        {
            int i = int.Parse(((PictureBox)sender).Name);
            RectPBMouseHoverCursor(i);
        }
        private void RectPB_OnMouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (angle > 0)
            {
                MessageBox.Show("因该文字已旋转并转换为图元对象，不能再编辑", "图文编辑器");
                return;
            }
            TextButton_MouseDoubleClick(this, e);
        }

        /// <summary>
        /// Sets the resize cursor for each handle's direction. Handle 8 and rotated text get no
        /// change.
        /// </summary>
        private void RectPBMouseHoverCursor(int f)
        {
            if (angle > 0)
            {
                return;
            }
            switch (f)
            {
                case 0:
                    {
                        this.Cursor = Cursors.SizeNWSE;
                        break;
                    }
                case 1:
                    {
                        this.Cursor = Cursors.SizeNS;
                        break;
                    }
                case 2:
                    {
                        this.Cursor = Cursors.SizeNESW;
                        break;
                    }
                case 3:
                    {
                        this.Cursor = Cursors.SizeWE;
                        break;
                    }
                case 4:
                    {
                        this.Cursor = Cursors.SizeWE;
                        break;
                    }
                case 5:
                    {
                        this.Cursor = Cursors.SizeNESW;
                        break;
                    }
                case 6:
                    {
                        this.Cursor = Cursors.SizeNS;
                        break;
                    }
                case 7:
                    {
                        this.Cursor = Cursors.SizeNWSE;
                        break;
                    }
            }
        }
        /// <summary>
        /// Applies the resized rectangle. The text is rendered again at the new size, and ifchange
        /// is set so the output PNG is rebuilt too.
        /// </summary>
        private void movefinish(Rectangle rc)
        {

            if (rc.Width > 0 && rc.Height > 0)
            {
                this.SetBigFrame(rc);
                this.SetRectPos(rc);
                // Setting the location through ToBgPosition also updates the position relative to
                // the page image.
                this.ToBgPosition = rc.Location;
                this.Width = rc.Width;
                this.Height = rc.Height;
                try
                {
                    // Resizing is blocked while rotated, so angle is 0 here and the rotation
                    // leaves the bitmap unchanged.
                    this.Image = imgpub.Rotate(new Bitmap(rftmaster.GetTextImage(rc.Width, rc.Height, false)), angle);
                }
                catch
                {
                    MessageBox.Show("文字移动过程发生异常,请删除该文字");
                }
                // With angle 0 this also copies the new size into sz, so later rotation and output
                // use it.
                this.GetRegion();
                this.ifchange = true;
            }
        }
        private Color GetFrameColor()
        {
            Random ro = new Random();
            int c = ro.Next(5);
            Color[] cs = new Color[5] { Color.Black, Color.Red, Color.Green, Color.Blue, Color.White };
            // Always returns red.
            return cs[1];
        }

        /// <summary>
        /// Moves the outline and handles back onto the control's current bounds without changing
        /// their size.
        /// </summary>
        public void SetFramePosition()
        {
            if (pb != null)
            {
                pb.Left = this.Left;
                pb.Top = this.Top;
                Rectangle rc = new Rectangle(this.Left, this.Top, this.Width, this.Height);
                SetRectPos(rc);
            }
        }
        private void SetRectPos(Rectangle brect)
        {
            if (recpbs == null) { return; }
            // Each 8-pixel handle is centred on its point by subtracting 4. The right and bottom
            // ones use -5 because the last pixel column of a width w lies at w - 1.
            recpbs[0].Left = brect.Left - 4;
            recpbs[0].Top = brect.Top - 4;

            recpbs[1].Left = brect.Left + (brect.Width - 1) / 2 - 4;
            recpbs[1].Top = brect.Top - 4;

            recpbs[2].Left = brect.Left + brect.Width - 5;
            recpbs[2].Top = brect.Top - 4;

            recpbs[3].Left = brect.Left - 4;
            recpbs[3].Top = brect.Top + (brect.Height - 1) / 2 - 4;

            recpbs[4].Left = brect.Left + brect.Width - 5;
            recpbs[4].Top = brect.Top + (brect.Height - 1) / 2 - 4;

            recpbs[5].Left = brect.Left - 4;
            recpbs[5].Top = brect.Top + brect.Height - 5;

            recpbs[6].Left = brect.Left + (brect.Width - 1) / 2 - 4;
            recpbs[6].Top = brect.Top + brect.Height - 5;

            recpbs[7].Left = brect.Left + brect.Width - 5;
            recpbs[7].Top = brect.Top + brect.Height - 5;

            // The centre handle uses Width/2 rather than (Width-1)/2, so on even sizes it sits one
            // pixel right of or below the edge handles' centre line.
            recpbs[8].Left = brect.Left + brect.Width / 2 - 4;
            recpbs[8].Top = brect.Top + brect.Height / 2 - 4;
            for (int i = 0; i < 9; i++)
            {
                recpbs[i].BringToFront();
            }
        }
        /// <summary>
        /// The outline and handles are removed from ppb but the menu from Parent, so this assumes
        /// ppb is the parent. Handles are only checked once the outline has been found there.
        /// </summary>
        public void RemoveFrame()
        {
            if (ppb.Controls.Contains(pb))
            {
                ppb.Controls.Remove(pb);
                for (int i = 0; i < 9; i++)
                {
                    if (ppb.Controls.Contains(recpbs[i]))
                    {
                        ppb.Controls.Remove(recpbs[i]);
                    }
                }
            }
            if (this.Parent.Controls.Contains(pbmenu))
            {
                this.Parent.Controls.Remove(pbmenu);
            }
        }

        private void TextButton_MouseDown(object sender, MouseEventArgs e)
        {
            this.movestart(e.Location);
        }
        /// <summary>
        /// Starts a move: records the mouse point and control location, selects the control, and
        /// shows the move cursor.
        /// </summary>
        public void movestart(Point p)
        {
            StartMouse = p;
            StartThis = this.Location;

            this.CheckedMyself();
            this.Cursor = Cursors.SizeAll;
        }
        private void TextButton_MouseMove(object sender, MouseEventArgs e)
        {
            this.moving(e.Location);
        }

        /// <summary>
        /// While dragging, only the outline moves; the control stays put until movefinish. Both
        /// corners are clamped: with ppb 800 wide and an image 600 wide, x stays between 110 and
        /// 690 - Width.
        /// </summary>
        public void moving(Point p)
        {
            if (StartMouse.X != -1)
            {
                int x, y;
                x = StartThis.X + (p.X - StartMouse.X);
                y = StartThis.Y + (p.Y - StartMouse.Y);
                if (x < ((ppb.Width - ppb.Image.Width) / 2 + 10)) { x = ((ppb.Width - ppb.Image.Width) / 2 + 10); }
                if (y < ((ppb.Height - ppb.Image.Height) / 2 + 10)) { y = ((ppb.Height - ppb.Image.Height) / 2 + 10); }
                if (x + this.Width > ((ppb.Width + ppb.Image.Width) / 2 - 10)) { x = ((ppb.Width + ppb.Image.Width) / 2 - 10) - this.Width; }
                if (y + this.Height > ((ppb.Height + ppb.Image.Height) / 2 - 10)) { y = ((ppb.Height + ppb.Image.Height) / 2 - 10) - this.Height; }
                pb.Top = y;
                pb.Left = x;
            }
        }

        private void TextButton_MouseUp(object sender, MouseEventArgs e)
        {
            this.movefinish();
        }
        /// <summary>
        /// Ends a move by putting the control where the outline was dropped, then moving the menu
        /// and handles after it. Calls made when no move is in progress do nothing.
        /// </summary>
        public void movefinish()
        {
            if (StartMouse.X != -1)
            {
                ToBgPosition = pb.Location;
                this.setmenulocation();
                Rectangle rc = new Rectangle(this.Left, this.Top, this.Width, this.Height);
                SetRectPos(rc);
                StartMouse.X = -1;
            }
        }

        private void TextButton_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            EditorMainPan ps = (EditorMainPan)this.Parent.Parent;
            ps.doedit(this);
        }
        #endregion

        /// <summary>
        /// Keeps the outline, handles and page-relative position in step whenever the control's
        /// location changes, including changes made through ToBgPosition.
        /// </summary>
        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            if (pb == null) { return; }
            ToBgPosition = pb.Location = this.Location;
            SetRectPos(this.Bounds);
        }
        /// <summary>
        /// Sets the default 120x120 transparent look and wires the control's own mouse events to
        /// the move, select and edit handlers.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // TextButton
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Size = new System.Drawing.Size(120, 120);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TextButton_MouseMove);
            this.Click += new System.EventHandler(this.TextButton_Click);
            this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.TextButton_MouseDoubleClick);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TextButton_MouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TextButton_MouseUp);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Only the components container is disposed here. Frame, handles and menu are separate
        /// controls and are handled by RemoveFrame.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
