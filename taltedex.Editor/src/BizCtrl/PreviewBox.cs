/*
 * Shows an image and, when a new one is assigned through ShowImage, plays a short sequence of
 * in-between frames on a timer before settling on the new image. The first assignment just
 * displays the image. Later assignments store the target in _backImage and place it in the last
 * array slot. When its size differs, both the old and the new image are first padded onto
 * control-sized canvases. The in-between slots are filled with copies of slot 0, and then
 * changeImage resets the counter, builds the frames and starts the timer. Each 50 ms tick shows
 * the next slot. The final tick shows _backImage, which also becomes slot 0 for the next change.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Timers;
using System.ComponentModel;

namespace taltedex.Editor.BizCtrl
{
    public partial class PreviewBox : PictureBox
    {
        /// <summary>
        /// 创建切换过程图的次数
        /// </summary>
        const int PROCOUNT = 10;

        #region private variables
        /// <summary>
        /// 当前播放到处理图的第几步了
        /// </summary>
        private int _playcount = 0;
        /// <summary>
        /// 切换过程图片构成的位图数组
        /// </summary>
        private Image[] _processImage = new Image[PROCOUNT + 1];
        /// <summary>
        /// 用来切换的图片
        /// </summary>
        private Image _backImage;
        /// <summary>
        /// 切换过程图的计时器
        /// </summary>
        private System.Timers.Timer _timer = new System.Timers.Timer();
        /// <summary>
        /// Decides whether initializeProImages pads both images onto control-sized canvases before
        /// the frames are built.
        /// </summary>
        private bool _isSizeSame = true;//这两个保存图片的大小是不是一样的
        #endregion

        /// <summary>
        /// False while a transition is playing. An assignment made then still rebuilds the frames
        /// and _backImage, but the running timer is not restarted.
        /// </summary>
        public bool ChangeEnabled
        {
            get { return !_timer.Enabled; }
        }

        public Image ShowImage
        {
            // During a transition this still returns the previous image, possibly padded, until
            // the last tick replaces slot 0.
            get { return _processImage[0]; }
            set
            {
                if (value == null)
                {
                    return;
                }
                if (_processImage[0] == null)
                {
                    _processImage[0] = value;
                    this.Image = _processImage[0];//赋值到前景图
                    return;//首次赋值要进行这种流程
                }
                _isSizeSame = _processImage[0].Size == value.Size;//先比较一下图片大小是否一样
                initializeProImages(value);
                changeImage();
            }
        }
        public PreviewBox()
        {
            InitializeComponent();
            this.SizeMode = PictureBoxSizeMode.Zoom;
            // AutoReset is on, but the tick handler stops the timer and restarts it itself, so
            // ticks never overlap.
            _timer.AutoReset = true;
            _timer.Interval = 50;
            _timer.Stop();
            _timer.Elapsed += new ElapsedEventHandler(_timer_Elapsed);
            // Each tick sets the control's Image, so it runs on the control's thread.
            _timer.SynchronizingObject = this;
            _timer.Enabled = false;
            this.Disposed += new EventHandler(PreviewBox_Disposed);
        }

        private void PreviewBox_Disposed(object sender, EventArgs e)
        {
            _timer.Stop();
            _timer.Dispose();
            // Releases the cloned in-between frames and the last target image.
            for (int i = 1; i < PROCOUNT; i++)
            {
                if (_processImage[i] !=null)
                {
                    _processImage[i].Dispose();
                }
            }
            if (_backImage != null)
            {
                _backImage.Dispose();
            }
        }

        #region initial function

        private void initializeProImages(Image image)
        {
            _backImage = image;
            if (!_isSizeSame)
            {
                // Both images are letterboxed onto the control's size in the back color, so every
                // frame built from them has the same dimensions.
                SolidBrush whiteBrush = new SolidBrush(this.BackColor);
                Bitmap tmpBitmap = new Bitmap(this.Width, this.Height);
                Graphics grap1 = Graphics.FromImage(tmpBitmap);
                grap1.FillRectangle(whiteBrush, new Rectangle(0, 0, this.Width, this.Height));
                grap1.DrawImage(_processImage[0], GetRectangle(_processImage[0].Size), new Rectangle(0, 0, _processImage[0].Width, _processImage[0].Height), GraphicsUnit.Pixel);
                _processImage[0] = (Bitmap)tmpBitmap.Clone();
                // One canvas is reused: slot 0 already holds a clone, so refilling it clears the
                // old drawing before the new image goes in.
                grap1.FillRectangle(whiteBrush, new Rectangle(0, 0, this.Width, this.Height));
                grap1.DrawImage(image, GetRectangle(image.Size), new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
                _processImage[PROCOUNT] = tmpBitmap;
                grap1.Dispose();
            }
            else
            {
                _processImage[PROCOUNT] = image;
            }
            for (int i = 1; i < PROCOUNT; i++)
            {
                // The frame on show during a transition stays until the next tick replaces it.
                if (_processImage[i] != null && _processImage[i] != this.Image)
                {
                    _processImage[i].Dispose();
                }
                // Each in-between slot starts as a copy of the current image.
                _processImage[i] = (Bitmap)_processImage[0].Clone();
            }
        }
        /// <summary>
        /// Fits the size into the control while keeping its aspect ratio, choosing the axis from
        /// the image's longer side. For a 678x568 control and an 800x400 image: width 678, height
        /// 678*400/800 = 339, Y = (568-339)/2 = 114. A square image takes the second branch.
        /// </summary>
        private Rectangle GetRectangle(Size s)
        {
            Rectangle rectangle = new Rectangle();
            if (s.Width > s.Height)
            {
                rectangle.X = 0;
                rectangle.Width = this.Width;
                rectangle.Height = rectangle.Width * s.Height / s.Width;
                rectangle.Y = (this.Height - rectangle.Height) / 2;
            }
            else
            {
                rectangle.Y = 0;
                rectangle.Height = this.Height;
                rectangle.Width = rectangle.Height * s.Width / s.Height;
                rectangle.X = (this.Width - rectangle.Width) / 2;
            }
            return rectangle;
        }
        #endregion
        #region timer event

        private void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _timer.Stop();
            _playcount++;
            // With PROCOUNT 10, ticks 1 to 9 show slots 1 to 9, and the tenth tick ends the
            // transition.
            if (_playcount < PROCOUNT)
            {
                this.Image = _processImage[_playcount];
                _timer.Start();
            }
            else
            {
                // The unpadded target becomes slot 0, so the next change starts from it.
                this.Image = _processImage[0] = _backImage;
                _timer.Enabled = false;
            }
        }
        #endregion

        #region private functions
        private void changeImage()//起动切换过程图
        {
            // While a transition runs, no new one starts; the frames rebuilt by the setter are
            // played only through the tick that is already running.
            if (!_timer.Enabled)
            {
                _playcount = 0;
                createProImages();
                _timer.Start();
            }
        }
        #endregion
    }
}
