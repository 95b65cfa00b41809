/*
 * Draws its own text as bold 16-pixel 黑体 in one of two colors chosen by ifchose, white when set
 * and orange-red otherwise. Each paint measures the text and resizes the control to fit it.
 * changechose flips the color and asks for a repaint.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace taltedex.Editor.BizCtrl
{
    public class myLable : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // myLable
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "myLable";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.myLable_Paint);
            this.ResumeLayout(false);
        }

        #endregion

        string mytext;
        /// <summary>
        /// Public chosen flag that picks the text color; constructors that don't take it leave it
        /// false.
        /// </summary>
        public bool ifchose;
        bool iffont=true;

        public myLable(string _mytext)
        {
            InitializeComponent();
            this.mytext = _mytext;
        }
        public myLable(string _mytext,bool _ifchose)
        {
            InitializeComponent();
            this.mytext = _mytext;
            ifchose = _ifchose;
        }

        /// <summary>
        /// A flag of 0 clears iffont; any other value leaves it true.
        /// </summary>
        public myLable(string _mytext, int _fontflag)
        {
            InitializeComponent();
            this.mytext = _mytext;
            if (_fontflag == 0)
            {
                iffont = false;
            }
        }
        private void myLable_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
             FontFamily ff=null;
            if (iffont)
            {
                ff = new FontFamily("黑体");
            }
            else
            {
                ff = new FontFamily("黑体");
            }
            float fontSize = 16;
            Font f = new Font(ff,fontSize, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));

            SizeF size = g.MeasureString(mytext, f);

            // The size is taken from the measured text on every paint, with 4 extra pixels of
            // height because the text is drawn 4 pixels down.
            this.Width = (int)size.Width;
            this.Height = (int)size.Height + 4;
            PointF p = new PointF(0, 4);



            Color _c;

            if (ifchose)
            {
                _c = Color.FromArgb(255, 255, 255);
            }
            else
            {
                _c = Color.FromArgb(232, 56, 14);
            }
            
            SolidBrush b = new SolidBrush(_c);
            g.DrawString(mytext, f, b, p);

            try
            {
                g.Dispose();
                ff.Dispose();
            }
            catch { }
        }

        /// <summary>
        /// Invalidate makes the next paint pick up the new color.
        /// </summary>
        public void changechose()
        {
            ifchose = !ifchose;
            this.Invalidate();
        }
    }
}
