namespace taltedex.Editor.BizCtrl
{
    partial class UserControl1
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
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.jindulbl = new System.Windows.Forms.Label();
            this.jinduzhilbl = new System.Windows.Forms.Label();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.jinduzhilbl);
            this.groupBox3.Controls.Add(this.jindulbl);
            this.groupBox3.Controls.Add(this.progressBar1);
            this.groupBox3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.groupBox3.Location = new System.Drawing.Point(44, 43);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(500, 277);
            this.groupBox3.TabIndex = 1;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "第三步：文件上传";
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(60, 114);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(374, 23);
            this.progressBar1.TabIndex = 0;
            // 
            // jindulbl
            // 
            this.jindulbl.AutoSize = true;
            this.jindulbl.Location = new System.Drawing.Point(61, 85);
            this.jindulbl.Name = "jindulbl";
            this.jindulbl.Size = new System.Drawing.Size(91, 15);
            this.jindulbl.TabIndex = 1;
            this.jindulbl.Text = "文件上传进度：";
            // 
            // jinduzhilbl
            // 
            this.jinduzhilbl.AutoSize = true;
            this.jinduzhilbl.Location = new System.Drawing.Point(158, 85);
            this.jinduzhilbl.Name = "jinduzhilbl";
            this.jinduzhilbl.Size = new System.Drawing.Size(32, 15);
            this.jinduzhilbl.TabIndex = 2;
            this.jinduzhilbl.Text = "40%";
            // 
            // UserControl1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox3);
            this.Name = "UserControl1";
            this.Size = new System.Drawing.Size(589, 362);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label jinduzhilbl;
        private System.Windows.Forms.Label jindulbl;
        private System.Windows.Forms.ProgressBar progressBar1;
    }
}
