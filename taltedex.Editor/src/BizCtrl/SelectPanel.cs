/*
 * Shows a resizable selection rectangle over an image: the control's bounds are the selection
 * inflated by 2 pixels on every side, and its Region is cut down to a 1-pixel outline plus eight
 * 6x6 grab handles. Pressing on a handle records a drag direction. Each mouse move erases and
 * redraws a dashed XOR frame in screen coordinates, clamped to the parent's image area. Releasing
 * the mouse converts that frame back and applies it with SetBounds, which rebuilds handles and
 * Region through SizeChanged when the size changes, and then calls SetSelectPicBox on the
 * grandparent PhotoFrm.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace taltedex.Editor.BizCtrl
{
    /// <summary>
    /// 选择矩形控件
    /// </summary>
    public class SelectPanel : UserControl
    {
        /// <summary>
        /// Pixels a drag leaves when it reaches or crosses the opposite edge of the selection.
        /// </summary>
        private const int Offset = 4;

        private Color _SelectorColor = Color.White;

        private Color _LineColor = Color.Black;

        /// <summary>
        /// Selection in the control's own client coordinates; its location stays at (2,2) and its
        /// size follows Width - 4 by Height - 4.
        /// </summary>
        private Rectangle _SelectRect;
        /// <summary>
        /// Image area in the parent's client coordinates; MouseMove converts it to screen
        /// coordinates and uses it as the bound for every drag.
        /// </summary>
        private Rectangle _ParentImageRect;
        /// <summary>
        /// 选取矩形
        /// </summary>
        public Rectangle SelectRect
        {
            // Bounds shrunk by 2 on each side, giving the selection in the parent's coordinates.
            // This matches ParentSelectRect only while _SelectRect stays at (2,2) with size Width-4
            // by Height-4.
            get
            {
                Rectangle r = this.Bounds;
                return new Rectangle(r.X + 2, r.Y + 2, r.Width - 4, r.Height - 4);
            }
        }

        #region 定向枚举
        public enum Director
        {
            Left,
            LeftTop,
            Top,
            RightTop,
            Right,
            RightBottom,
            Bottom,
            LeftBottom
        }
        #endregion

        /// <summary>
        /// 6x6 handle rectangles in client coordinates, at the four corners and the four edge
        /// midpoints; the constructor and SelectPanel_SizeChanged lay them out the same way.
        /// </summary>
        private Rectangle _LeftRect;
        private Rectangle _LeftTopRect;
        private Rectangle _TopRect;
        private Rectangle _RightTopRect;
        private Rectangle _RightRect;
        private Rectangle _RightBottomRect;
        private Rectangle _BottomRect;
        private Rectangle _LeftBottomRect;
        /// <summary>
        /// Handle chosen by the last SetDirector call; a press that misses every handle keeps the
        /// previous value, which is Left before any handle has been hit.
        /// </summary>
        private Director _Dir;
        private bool _IsMouseDown = false;
        /// <summary>
        /// Client position of the press; each move measures its total displacement from here.
        /// </summary>
        private Point _MouseDownPosition = new Point();
        /// <summary>
        /// Frame currently drawn on screen, in screen coordinates, kept so the next move or the
        /// release can erase it.
        /// </summary>
        private Rectangle _TempRect = new Rectangle();

        #region 构造函数
        /// <summary>
        /// 
        /// </summary>
        /// <param name="r">选区对于图片的位置和大小</param>
        /// <param name="imagerect">图片容器区域</param>
        public SelectPanel(Rectangle r, Rectangle imagerect)
        {
            InitializeComponent();

            _ParentImageRect = imagerect;

            _SelectRect = r;
            // Location is set in the parent's coordinates, so r is read as parent client
            // coordinates; e.g. r = (10,20,100,50) gives Location (8,18) and Size 104x54.
            this.Location = new Point(r.X - 2, r.Y - 2);
            this.Size = new System.Drawing.Size(r.Width + 4, r.Height + 4);

            // Location and Size have already been set, so _SelectRect is moved to (2,2) inside the
            // control; in the example it becomes (2,2,100,50).
            _SelectRect.Location = new Point(2, 2);

            // The SizeChanged handler is attached only at the end, so the Size set above does not
            // run it and the handles are laid out here. With Size 104x54, Left sits at (0,24),
            // RightTop at (97,0) and RightBottom at (97,47); the Width - 7 and Height - 7 offsets
            // leave one free column and row past each right and bottom handle.
            this._LeftRect.X = 0;
            this._LeftRect.Y = Height / 2 - 3;
            this._LeftRect.Width = 6;
            this._LeftRect.Height = 6;
            this._LeftTopRect.X = 0;
            this._LeftTopRect.Y = 0;
            this._LeftTopRect.Width = 6;
            this._LeftTopRect.Height = 6;
            this._TopRect.X = Width / 2 - 3;
            this._TopRect.Y = 0;
            this._TopRect.Width = 6;
            this._TopRect.Height = 6;
            this._RightTopRect.X = Width - 7;
            this._RightTopRect.Y = 0;
            this._RightTopRect.Width = 6;
            this._RightTopRect.Height = 6;
            this._RightRect.X = Width - 7;
            this._RightRect.Y = Height / 2 - 3;
            this._RightRect.Width = 6;
            this._RightRect.Height = 6;
            this._RightBottomRect.X = Width - 7;
            this._RightBottomRect.Y = Height - 7;
            this._RightBottomRect.Width = 6;
            this._RightBottomRect.Height = 6;
            this._BottomRect.X = Width / 2 - 3;
            this._BottomRect.Y = Height - 7;
            this._BottomRect.Width = 6;
            this._BottomRect.Height = 6;
            this._LeftBottomRect.X = 0;
            this._LeftBottomRect.Y = Height - 7;
            this._LeftBottomRect.Width = 6;
            this._LeftBottomRect.Height = 6;

            SetRegion();

            //事件注册
            this.SizeChanged += new EventHandler(SelectPanel_SizeChanged);
        }

        /// <summary>
        /// 按新区域设置控件区域；对外隐藏控件边
        /// </summary>
        private void SetRegion()
        {
            // Builds the Region from the eight handles and four 1-pixel strips on the edges of
            // _SelectRect. For (2,2,100,50) the strips are column 2, row 2, column 101 and row 51.
            // Only these pixels are painted and receive the mouse, and they show the red
            // BackColor.
            Rectangle[] rs = new Rectangle[8] { _TopRect, _LeftTopRect, _LeftRect,_LeftBottomRect,_RightTopRect, _RightRect,_RightBottomRect, _BottomRect };
            Rectangle temp_r1 = new Rectangle(_SelectRect.X , _SelectRect.Y, 1, _SelectRect.Height);
            Rectangle temp_r2 = new Rectangle(_SelectRect.X , _SelectRect.Y , _SelectRect.Width, 1);
            Rectangle temp_r3 = new Rectangle(_SelectRect.X + _SelectRect.Width - 1, _SelectRect.Y , 1, _SelectRect.Height);
            Rectangle temp_r4 = new Rectangle(_SelectRect.X , _SelectRect.Y + _SelectRect.Height - 1, _SelectRect.Width, 1);
            Rectangle[] temp_rs = new Rectangle[4] { temp_r1, temp_r2, temp_r3, temp_r4 };

            System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
            gp.AddRectangles(rs);
            gp.AddRectangles(temp_rs);
            System.Drawing.Region r = new System.Drawing.Region();
            // A new Region is infinite, so it has to be emptied before the union or it would keep
            // covering the whole control.
            r.MakeEmpty();
            r.Union(gp);

            this.Region = r;
        }
        #endregion

        #region 事件处理
        /// <summary>
        /// 大小改变事件处理-更改控件区域
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectPanel_SizeChanged(object sender, EventArgs e)
        {
            // Only the size follows the new bounds; the (2,2) location stays, so the 2-pixel
            // margin on every side is kept.
            _SelectRect.Size = new Size(Width - 4, Height - 4);

            this._LeftRect.X = 0;
            this._LeftRect.Y = Height / 2 - 3;
            this._LeftRect.Width = 6;
            this._LeftRect.Height = 6;
            this._LeftTopRect.X = 0;
            this._LeftTopRect.Y = 0;
            this._LeftTopRect.Width = 6;
            this._LeftTopRect.Height = 6;
            this._TopRect.X = Width / 2 - 3;
            this._TopRect.Y = 0;
            this._TopRect.Width = 6;
            this._TopRect.Height = 6;
            this._RightTopRect.X = Width - 7;
            this._RightTopRect.Y = 0;
            this._RightTopRect.Width = 6;
            this._RightTopRect.Height = 6;
            this._RightRect.X = Width - 7;
            this._RightRect.Y = Height / 2 - 3;
            this._RightRect.Width = 6;
            this._RightRect.Height = 6;
            this._RightBottomRect.X = Width - 7;
            this._RightBottomRect.Y = Height - 7;
            this._RightBottomRect.Width = 6;
            this._RightBottomRect.Height = 6;
            this._BottomRect.X = Width / 2 - 3;
            this._BottomRect.Y = Height - 7;
            this._BottomRect.Width = 6;
            this._BottomRect.Height = 6;
            this._LeftBottomRect.X = 0;
            this._LeftBottomRect.Y = Height - 7;
            this._LeftBottomRect.Width = 6;
            this._LeftBottomRect.Height = 6;

            SetRegion();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // The guard keeps a second press during a drag from restarting it and leaving a stale
            // frame on screen.
            if (!_IsMouseDown)
            {
                SetDirector(e.Location);
                _TempRect = _SelectRect;
                // Adding the control's screen origin turns the client rectangle into screen
                // coordinates, which DrawReversibleFrame requires.
                _TempRect.Offset(this.PointToScreen(new Point(0, 0)));
                _MouseDownPosition = e.Location;
                _IsMouseDown = true;
                // Reversible frames invert the screen, so drawing the same rectangle a second time
                // erases it; MouseMove and MouseUp depend on this.
                ControlPaint.DrawReversibleFrame(_TempRect, _LineColor, FrameStyle.Dashed);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (_IsMouseDown)
            {
                // Erases the frame drawn by the press or by the previous move.
                ControlPaint.DrawReversibleFrame(_TempRect, _LineColor, FrameStyle.Dashed);

                // The frame is rebuilt from the unchanged _SelectRect on each move. Because the
                // control does not move during the drag, e.Location minus _MouseDownPosition is
                // the total displacement since the press.
                Rectangle temp = _SelectRect;
                temp.Offset(this.PointToScreen(new Point(0, 0)));
                Rectangle pnlImageRect = _ParentImageRect;
                // _ParentImageRect is offset by the parent's screen origin, so it must be given in
                // the parent's client coordinates.
                pnlImageRect.Offset(this.Parent.PointToScreen(new Point(0, 0)));

                int offset = 0;
                Point p = e.Location;
                switch (_Dir)
                {
                    case Director.Left:
                        #region 左
                        // An offset of Width or more is cut to Width - Offset, so dragging past
                        // the right edge leaves a 4-pixel strip; e.g. width 100 and a drag of +120
                        // give X += 96 and width 4. If the new left edge would leave the image, X
                        // snaps to the image's left edge and the width grows by the gap; e.g. X
                        // 300, image X 250, drag -80 gives X 250 and width + 50.
                        offset = p.X - _MouseDownPosition.X;
                        if (offset >= temp.Width)
                            offset = temp.Width - Offset;

                        if (temp.X + offset < pnlImageRect.X)
                        {
                            temp.Width += temp.X - pnlImageRect.X;
                            temp.X = pnlImageRect.X;
                        }
                        else
                        {
                            temp.X += offset;
                            temp.Width -= offset;
                        }
                        #endregion
                        break;
                    case Director.Right:
                        #region 右
                        // An offset that would make the width zero or negative is set to 4 -
                        // Width, so the width becomes 4. A right edge past the image's right edge
                        // is clamped to it, and X never changes.
                        offset = p.X - _MouseDownPosition.X;
                        if (offset + temp.Width <= 0)
                            offset = Offset - temp.Width;

                        if (temp.X + temp.Width + offset > pnlImageRect.X + pnlImageRect.Width)
                        {
                            temp.Width = pnlImageRect.X + pnlImageRect.Width - temp.X;
                        }
                        else
                        {
                            temp.Width += offset;
                        }
                        #endregion
                        break;
                    case Director.Top:
                        #region 上
                        // Same rule as Left on the Y axis: a drag down to or past the bottom edge
                        // leaves 4 pixels, and the top edge stops at the image's top.
                        offset = p.Y - _MouseDownPosition.Y;
                        if (offset >= temp.Height)
                            offset = temp.Height - Offset;

                        if (temp.Y + offset < pnlImageRect.Y)
                        {
                            temp.Height += (temp.Y - pnlImageRect.Y);
                            temp.Y = pnlImageRect.Y;
                        }
                        else
                        {
                            temp.Y += offset;
                            temp.Height -= offset;
                        }
                        #endregion
                        break;
                    case Director.Bottom:
                        #region 下
                        // Same rule as Right on the Y axis: the height never drops to zero or
                        // below, and the bottom edge stops at the image's bottom.
                        offset = p.Y - _MouseDownPosition.Y;
                        if (offset + temp.Height <= 0)
                            offset = Offset - temp.Height;

                        if (temp.Y + temp.Height + offset > pnlImageRect.Y + pnlImageRect.Height)
                        {
                            temp.Height = pnlImageRect.Y + pnlImageRect.Height - temp.Y;
                        }
                        else
                        {
                            temp.Height += offset;
                        }
                        #endregion
                        break;
                    case Director.LeftBottom:
                        #region 左下
                        // Each corner case runs its horizontal rule and then its vertical rule.
                        // The offset variable is reused, and both rules work on the same temp.
                        offset = p.X - _MouseDownPosition.X;
                        if (offset >= temp.Width)
                            offset = temp.Width - Offset;

                        if (temp.X + offset < pnlImageRect.X)
                        {
                            temp.Width += temp.X - pnlImageRect.X;
                            temp.X = pnlImageRect.X;
                        }
                        else
                        {
                            temp.X += offset;
                            temp.Width -= offset;
                        }

                        offset = p.Y - _MouseDownPosition.Y;
                        if (offset + temp.Height <= 0)
                            offset = Offset - temp.Height;

                        if (temp.Y + temp.Height + offset > pnlImageRect.Y + pnlImageRect.Height)
                        {
                            temp.Height = pnlImageRect.Y + pnlImageRect.Height - temp.Y;
                        }
                        else
                        {
                            temp.Height += offset;
                        }
                        #endregion
                        break;
                    case Director.LeftTop:
                        #region 左上
                        offset = p.X - _MouseDownPosition.X;
                        if (offset >= temp.Width)
                            offset = temp.Width - Offset;

                        if (temp.X + offset < pnlImageRect.X)
                        {
                            temp.Width += temp.X - pnlImageRect.X;
                            temp.X = pnlImageRect.X;
                        }
                        else
                        {
                            temp.X += offset;
                            temp.Width -= offset;
                        }

                        offset = p.Y - _MouseDownPosition.Y;
                        if (offset >= temp.Height)
                            offset = temp.Height - Offset;

                        if (temp.Y + offset < pnlImageRect.Y)
                        {
                            temp.Height += (temp.Y - pnlImageRect.Y);
                            temp.Y = pnlImageRect.Y;
                        }
                        else
                        {
                            temp.Y += offset;
                            temp.Height -= offset;
                        }
                        #endregion
                        break;
                    case Director.RightTop:
                        #region 右上
                        offset = p.X - _MouseDownPosition.X;
                        if (offset + temp.Width <= 0)
                            offset = Offset - temp.Width;

                        if (temp.X + temp.Width + offset > pnlImageRect.X + pnlImageRect.Width)
                        {
                            temp.Width = pnlImageRect.X + pnlImageRect.Width - temp.X;
                        }
                        else
                        {
                            temp.Width += offset;
                        }

                        offset = p.Y - _MouseDownPosition.Y;
                        if (offset >= temp.Height)
                            offset = temp.Height - Offset;

                        if (temp.Y + offset < pnlImageRect.Y)
                        {
                            temp.Height += (temp.Y - pnlImageRect.Y);
                            temp.Y = pnlImageRect.Y;
                        }
                        else
                        {
                            temp.Y += offset;
                            temp.Height -= offset;
                        }
                        #endregion
                        break;
                    case Director.RightBottom:
                        #region 右下
                        offset = p.X - _MouseDownPosition.X;
                        if (offset + temp.Width <= 0)
                            offset = Offset - temp.Width;

                        if (temp.X + temp.Width + offset > pnlImageRect.X + pnlImageRect.Width)
                        {
                            temp.Width = pnlImageRect.X + pnlImageRect.Width - temp.X;
                        }
                        else
                        {
                            temp.Width += offset;
                        }

                        offset = p.Y - _MouseDownPosition.Y;
                        if (offset + temp.Height <= 0)
                            offset = Offset - temp.Height;

                        if (temp.Y + temp.Height + offset > pnlImageRect.Y + pnlImageRect.Height)
                        {
                            temp.Height = pnlImageRect.Y + pnlImageRect.Height - temp.Y;
                        }
                        else
                        {
                            temp.Height += offset;
                        }
                        #endregion
                        break;
                }

                // The new frame is drawn before it is stored, so _TempRect always matches what is
                // on screen.
                ControlPaint.DrawReversibleFrame(temp, _LineColor, FrameStyle.Dashed);

                _TempRect = temp;
            }
            else
            {
                // With no button held, hovering only updates the cursor and _Dir for the next
                // press.
                SetDirector(e.Location);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (_IsMouseDown)
            {
                // Erases the last frame before the control is moved.
                ControlPaint.DrawReversibleFrame(_TempRect, _LineColor, FrameStyle.Dashed);

                Point p = new Point();
                p = this.PointToScreen(new Point(0, 0));
                // Subtracting the screen origin returns the frame to client coordinates, which
                // still relate to the unmoved control.
                _TempRect.X -= p.X;
                _TempRect.Y -= p.Y;
                // Undoes the 2-pixel inflation. If the left edge moved by 10, the client frame
                // (12,2,90,50) gives Location.X + 10 and width 94. SetBounds raises SizeChanged
                // only when the size changes.
                this.SetBounds(this.Location.X + _TempRect.X -2,
                    this.Location.Y + _TempRect.Y -2, _TempRect.Width +4, _TempRect.Height+4);

                // After the flag is cleared, Parent.Parent is cast to PhotoFrm; the explicit cast
                // throws if the grandparent is another type.
                _IsMouseDown = false;

                ((PhotoFrm)this.Parent.Parent).SetSelectPicBox();
            }
        }

        #region 设置定向
        /// <summary>
        /// The first matching handle wins, so order matters when handles overlap on a small
        /// control. With height 10, LeftBottom starts at row 3 and Left spans rows 2 to 7, so a
        /// point at (1,4) gives LeftBottom. A miss resets only the cursor.
        /// </summary>
        private void SetDirector(Point f)
        {
            if (_LeftBottomRect.Contains(f))
            {
                _Dir = Director.LeftBottom;
                this.Cursor = Cursors.SizeNESW;
            }
            else if (_LeftRect.Contains(f))
            {
                _Dir = Director.Left;
                this.Cursor = Cursors.SizeWE;
            }
            else if (_LeftTopRect.Contains(f))
            {
                _Dir = Director.LeftTop;
                this.Cursor = Cursors.SizeNWSE;
            }
            else if (_RightBottomRect.Contains(f))
            {
                _Dir = Director.RightBottom;
                this.Cursor = Cursors.SizeNWSE;
            }
            else if (_RightRect.Contains(f))
            {
                _Dir = Director.Right;
                this.Cursor = Cursors.SizeWE;
            }
            else if (_RightTopRect.Contains(f))
            {
                _Dir = Director.RightTop;
                this.Cursor = Cursors.SizeNESW;
            }
            else if (_TopRect.Contains(f))
            {
                _Dir = Director.Top;
                this.Cursor = Cursors.SizeNS;
            }
            else if (_BottomRect.Contains(f))
            {
                _Dir = Director.Bottom;
                this.Cursor = Cursors.SizeNS;
            }
            else
            {
                this.Cursor = Cursors.Default;
            }
        }
        #endregion


        #endregion

        #region 公共方法

        /// <summary>
        /// 是否包含点P 
        /// </summary>
        /// <param name="f">屏幕坐标</param>
        /// <returns></returns>
        public bool IsContain(Point f)
        {
            // Subtracts the control's Location, which is in parent coordinates, so f is read as a
            // point in the parent's client area and tested against the selection inside the
            // margin.
            Point p = new Point(f.X - this.Location.X, f.Y - this.Location.Y);
            return _SelectRect.Contains(p);
        }

        /// <summary>
        /// 选区在屏幕中的位置和大小
        /// </summary>
        /// <returns></returns>
        public Rectangle ParentSelectRect()
        {
            Point p = this.Location;
            // Adds the (2,2) selection offset to Location, giving the selection in the parent's
            // client coordinates; e.g. Location (8,18) gives (10,20,100,50).
            return new Rectangle(new Point(p.X + _SelectRect.X, this.Location.Y + _SelectRect.Y), _SelectRect.Size);
        }

        /// <summary>
        /// 按坐标设置控件位置
        /// </summary>
        /// <param name="p"></param>
        public void SetLocation(Point p)
        {
            // Inverse of ParentSelectRect's location: moves the control so the selection's
            // top-left lands on p.
            Location = new Point(p.X - _SelectRect.X,p.Y - _SelectRect.Y);
        }

        #endregion

        #region InitializeComponent
        /// <summary>
        /// The red BackColor is what shows through the outline and handles that SetRegion keeps.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SelectPanel
            // 
            this.BackColor = System.Drawing.Color.Red;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
            this.Name = "SelectPanel";
            this.ResumeLayout(false);
        }
        #endregion

        private System.ComponentModel.IContainer components = null;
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
