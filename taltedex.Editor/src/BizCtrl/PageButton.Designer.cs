namespace taltedex.Editor.BizCtrl
{
    partial class PageButton
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lbl_pagenumber;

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
            this.lbl_pagenumber = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbl_pagenumber
            // 
            this.lbl_pagenumber.BackColor = System.Drawing.Color.White;
            this.lbl_pagenumber.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lbl_pagenumber.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lbl_pagenumber.Location = new System.Drawing.Point(0, 57);
            this.lbl_pagenumber.Name = "lbl_pagenumber";
            this.lbl_pagenumber.Size = new System.Drawing.Size(70, 13);
            this.lbl_pagenumber.TabIndex = 0;
            this.lbl_pagenumber.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lbl_pagenumber.Click += new System.EventHandler(this.lbl_pagenumber_Click);
            // 
            // PageButton
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.lbl_pagenumber);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
            this.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
            this.Name = "PageButton";
            this.Size = new System.Drawing.Size(70, 70);
            this.Click += new System.EventHandler(this.PageButton_Click);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
