/*
 * Borderless splash form centered on the screen that uses images/cpblogo.png as its background and
 * size when that file exists. Loading starts a timer, and its tick calls LoadPage(0) on the given
 * MainFrm and closes the form; closing stops the timer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace taltedex.Editor
{
    public class Hello: Form
    {
        MainFrm mypfrm;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Timer timer1;

        public Hello(MainFrm m_mypfrm)
        {
            this.InitializeComponent();
            mypfrm = m_mypfrm;


            // The path is relative, so it resolves against the current working directory; if the
            // file is missing, the designer's 535x274 size stays and no image is shown.
            string fileadd = "images/cpblogo.png";
            if (System.IO.File.Exists(fileadd))
            {
                Image m_image = Image.FromFile(fileadd);
                this.Size = m_image.Size;
                this.BackgroundImage = m_image;
            }
        }

        private void Hello_Load(object sender, EventArgs e)
        {
            timer1.Start();
            // About two seconds pass before the first tick.
            timer1.Interval = 2000;


        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            mypfrm.LoadPage(0);
            // Closing raises FormClosed, which stops the timer, so LoadPage runs once.
            this.Close();
        }

        private void Welcome_FormClosed(object sender, FormClosedEventArgs e)
        {
            timer1.Stop();
        }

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
            this.components = new System.ComponentModel.Container();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // Welcome
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(535, 274);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Welcome";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Welcome";
            this.Load += new System.EventHandler(this.Hello_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Welcome_FormClosed);
            this.ResumeLayout(false);
        }

    }
}
