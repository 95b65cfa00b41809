namespace taltedex.Editor.BizCtrl
{
    partial class ModelBtnNew
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel mypanel;
        private System.Windows.Forms.Panel textpanel;
        private System.Windows.Forms.PictureBox modelimgpic;
        private System.Windows.Forms.Label dnlbl;
        private System.Windows.Forms.Label label1;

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
            this.mypanel = new System.Windows.Forms.Panel();
            this.dnlbl = new System.Windows.Forms.Label();
            this.textpanel = new System.Windows.Forms.Panel();
            this.modelimgpic = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.mypanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.modelimgpic)).BeginInit();
            this.SuspendLayout();
            // 
            // mypanel
            // 
            this.mypanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(241)))), ((int)(((byte)(249)))));
            this.mypanel.Controls.Add(this.label1);
            this.mypanel.Controls.Add(this.dnlbl);
            this.mypanel.Controls.Add(this.textpanel);
            this.mypanel.Controls.Add(this.modelimgpic);
            this.mypanel.Location = new System.Drawing.Point(1, 1);
            this.mypanel.Name = "mypanel";
            this.mypanel.Size = new System.Drawing.Size(140, 145);
            this.mypanel.TabIndex = 0;
            this.mypanel.DoubleClick += new System.EventHandler(this.mypanel_DoubleClick);
            this.mypanel.Click += new System.EventHandler(this.mypanel_Click);
            // 
            // dnlbl
            // 
            this.dnlbl.AutoSize = true;
            this.dnlbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.dnlbl.ForeColor = System.Drawing.Color.ForestGreen;
            this.dnlbl.Location = new System.Drawing.Point(97, 121);
            this.dnlbl.Name = "dnlbl";
            this.dnlbl.Size = new System.Drawing.Size(33, 15);
            this.dnlbl.TabIndex = 2;
            this.dnlbl.Text = "下载";
            this.dnlbl.Click += new System.EventHandler(this.dnlbl_Click);
            // 
            // textpanel
            // 
            this.textpanel.Location = new System.Drawing.Point(2, 119);
            this.textpanel.Margin = new System.Windows.Forms.Padding(1);
            this.textpanel.Name = "textpanel";
            this.textpanel.Size = new System.Drawing.Size(99, 24);
            this.textpanel.TabIndex = 1;
            this.textpanel.DoubleClick += new System.EventHandler(this.textpanel_DoubleClick);
            this.textpanel.Paint += new System.Windows.Forms.PaintEventHandler(this.textpanel_Paint);
            this.textpanel.Click += new System.EventHandler(this.textpanel_Click);
            // 
            // modelimgpic
            // 
            this.modelimgpic.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.modelimgpic.Location = new System.Drawing.Point(10, 3);
            this.modelimgpic.Name = "modelimgpic";
            this.modelimgpic.Size = new System.Drawing.Size(118, 112);
            this.modelimgpic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.modelimgpic.TabIndex = 0;
            this.modelimgpic.TabStop = false;
            this.modelimgpic.DoubleClick += new System.EventHandler(this.modelimgpic_DoubleClick);
            this.modelimgpic.Click += new System.EventHandler(this.modelimgpic_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
            this.label1.Location = new System.Drawing.Point(40, 91);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(59, 15);
            this.label1.TabIndex = 3;
            this.label1.Text = "预览动画";
            this.label1.Click += new System.EventHandler(this.label1_Click);
            // 
            // ModelBtnNew
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(184)))), ((int)(((byte)(203)))), ((int)(((byte)(209)))));
            this.Controls.Add(this.mypanel);
            this.Margin = new System.Windows.Forms.Padding(3, 3, 3, 5);
            this.Name = "ModelBtnNew";
            this.Size = new System.Drawing.Size(142, 147);
            this.mypanel.ResumeLayout(false);
            this.mypanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.modelimgpic)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
