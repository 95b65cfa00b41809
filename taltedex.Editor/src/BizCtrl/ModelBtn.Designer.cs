namespace taltedex.Editor.BizCtrl
{
    partial class ModelBtn
    {
        private System.Windows.Forms.Panel mypanel;
        private System.Windows.Forms.Panel textpanel;
        private System.Windows.Forms.PictureBox modelimgpic;
        private System.Windows.Forms.Label previewlbl;

        private void InitializeComponent()
        {
            this.mypanel = new System.Windows.Forms.Panel();
            this.textpanel = new System.Windows.Forms.Panel();
            this.modelimgpic = new System.Windows.Forms.PictureBox();
            this.previewlbl = new System.Windows.Forms.Label();
            this.mypanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.modelimgpic)).BeginInit();
            this.SuspendLayout();
            // 
            // mypanel
            // 
            this.mypanel.Controls.Add(this.previewlbl);
            this.mypanel.Controls.Add(this.textpanel);
            this.mypanel.Controls.Add(this.modelimgpic);
            this.mypanel.Location = new System.Drawing.Point(1, 1);
            this.mypanel.Name = "mypanel";
            this.mypanel.Size = new System.Drawing.Size(140, 145);
            this.mypanel.Click += new System.EventHandler(this.changeall);
            this.mypanel.DoubleClick += new System.EventHandler(this.newfile);
            // 
            // textpanel
            // 
            this.textpanel.Location = new System.Drawing.Point(2, 119);
            this.textpanel.Name = "textpanel";
            this.textpanel.Size = new System.Drawing.Size(136, 24);
            this.textpanel.Paint += new System.Windows.Forms.PaintEventHandler(this.textpanel_Paint);
            this.textpanel.Click += new System.EventHandler(this.changeall);
            this.textpanel.DoubleClick += new System.EventHandler(this.newfile);
            // 
            // modelimgpic
            // 
            this.modelimgpic.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.modelimgpic.Location = new System.Drawing.Point(10, 3);
            this.modelimgpic.Name = "modelimgpic";
            this.modelimgpic.Size = new System.Drawing.Size(118, 112);
            this.modelimgpic.Click += new System.EventHandler(this.changeall);
            this.modelimgpic.DoubleClick += new System.EventHandler(this.newfile);
            // 
            // previewlbl
            // 
            this.previewlbl.AutoSize = true;
            this.previewlbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
            this.previewlbl.ForeColor = System.Drawing.Color.FromArgb(255, 128, 0);
            this.previewlbl.Location = new System.Drawing.Point(40, 91);
            this.previewlbl.Name = "previewlbl";
            this.previewlbl.Text = "预览动画";
            this.previewlbl.Click += new System.EventHandler(this.previewlbl_Click);
            // 
            // ModelBtn
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(184, 203, 209);
            this.Controls.Add(this.mypanel);
            this.Margin = new System.Windows.Forms.Padding(3, 3, 3, 5);
            this.Name = "ModelBtn";
            this.Size = new System.Drawing.Size(142, 147);
            this.mypanel.ResumeLayout(false);
            this.mypanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.modelimgpic)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
