using System.Windows.Forms;
namespace taltedex.Editor.BizCtrl
{
    partial class Update
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.OpenFileDialog ofd_olddoc;
        private System.Windows.Forms.Timer timer1;
        private Panel MenuPanel;
        private PictureBox menubtn_website;
        private PictureBox menubtn_updatemodel;
        private Panel Modelclasspanel;
        private FlowLayoutPanel modelclassflpanel;
        private Timer timer2;
        private Panel pageheadpanel;
        private FlowLayoutPanel pageinfoflpanel;
        private Panel modellistpanel;
        private Label pgblbl;
        private Label label1;
        private FlowLayoutPanel modellistflpanel;
        private ComboBox stylecmb;
        private ComboBox sizecmb;
        private PictureBox submitpic;
        private PictureBox stylechoicepic;
        private PictureBox sizechoicepic;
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
            this.components = new System.ComponentModel.Container();
            this.ofd_olddoc = new System.Windows.Forms.OpenFileDialog();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            this.MenuPanel = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.pgblbl = new System.Windows.Forms.Label();
            this.menubtn_website = new System.Windows.Forms.PictureBox();
            this.menubtn_updatemodel = new System.Windows.Forms.PictureBox();
            this.Modelclasspanel = new System.Windows.Forms.Panel();
            this.modelclassflpanel = new System.Windows.Forms.FlowLayoutPanel();
            this.pageheadpanel = new System.Windows.Forms.Panel();
            this.stylecmb = new System.Windows.Forms.ComboBox();
            this.sizecmb = new System.Windows.Forms.ComboBox();
            this.submitpic = new System.Windows.Forms.PictureBox();
            this.stylechoicepic = new System.Windows.Forms.PictureBox();
            this.sizechoicepic = new System.Windows.Forms.PictureBox();
            this.pageinfoflpanel = new System.Windows.Forms.FlowLayoutPanel();
            this.modellistpanel = new System.Windows.Forms.Panel();
            this.modellistflpanel = new System.Windows.Forms.FlowLayoutPanel();
            this.MenuPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.menubtn_website)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.menubtn_updatemodel)).BeginInit();
            this.Modelclasspanel.SuspendLayout();
            this.pageheadpanel.SuspendLayout();
            this.modellistpanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.submitpic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.stylechoicepic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sizechoicepic)).BeginInit();
            this.SuspendLayout();
            // 
            // ofd_olddoc
            // 
            this.ofd_olddoc.Filter = "cpf文件|*.cpf";
            this.ofd_olddoc.RestoreDirectory = true;
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 1000;
            // 
            // MenuPanel
            // 
            this.MenuPanel.Controls.Add(this.label1);
            this.MenuPanel.Controls.Add(this.pgblbl);
            this.MenuPanel.Controls.Add(this.menubtn_website);
            this.MenuPanel.Controls.Add(this.menubtn_updatemodel);
            this.MenuPanel.Location = new System.Drawing.Point(0, -1);
            this.MenuPanel.Name = "MenuPanel";
            this.MenuPanel.Size = new System.Drawing.Size(1000, 37);
            this.MenuPanel.TabIndex = 11;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("SimHei", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(56)))), ((int)(((byte)(13)))));
            this.label1.Location = new System.Drawing.Point(15, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(317, 12);
            this.label1.TabIndex = 5;
            this.label1.Text = "说明：点击左边模板类别，选择喜欢的模板点“下载”";
            // 
            // pgblbl
            // 
            this.pgblbl.AutoSize = true;
            this.pgblbl.BackColor = System.Drawing.Color.Transparent;
            this.pgblbl.Location = new System.Drawing.Point(594, 15);
            this.pgblbl.Name = "pgblbl";
            this.pgblbl.Size = new System.Drawing.Size(19, 13);
            this.pgblbl.TabIndex = 4;
            this.pgblbl.Text = "……";
            // 
            // menubtn_website
            // 
            this.menubtn_website.BackColor = System.Drawing.Color.Transparent;
            this.menubtn_website.Location = new System.Drawing.Point(462, 5);
            this.menubtn_website.Name = "menubtn_website";
            this.menubtn_website.Size = new System.Drawing.Size(100, 32);
            this.menubtn_website.TabIndex = 3;
            this.menubtn_website.TabStop = false;
            this.menubtn_website.Click += new System.EventHandler(this.menubtn_website_Click);
            // 
            // menubtn_updatemodel
            // 
            this.menubtn_updatemodel.BackColor = System.Drawing.Color.Transparent;
            this.menubtn_updatemodel.Location = new System.Drawing.Point(334, 9);
            this.menubtn_updatemodel.Name = "menubtn_updatemodel";
            this.menubtn_updatemodel.Size = new System.Drawing.Size(99, 27);
            this.menubtn_updatemodel.TabIndex = 2;
            this.menubtn_updatemodel.TabStop = false;
            this.menubtn_updatemodel.Click += new System.EventHandler(this.menubtn_updatemodel_Click);
            // 
            // Modelclasspanel
            // 
            this.Modelclasspanel.BackColor = System.Drawing.Color.Transparent;
            this.Modelclasspanel.Controls.Add(this.modelclassflpanel);
            this.Modelclasspanel.Location = new System.Drawing.Point(0, 36);
            this.Modelclasspanel.Name = "Modelclasspanel";
            this.Modelclasspanel.Size = new System.Drawing.Size(245, 489);
            this.Modelclasspanel.TabIndex = 12;
            // 
            // modelclassflpanel
            // 
            this.modelclassflpanel.BackColor = System.Drawing.Color.White;
            this.modelclassflpanel.Location = new System.Drawing.Point(18, 11);
            this.modelclassflpanel.Margin = new System.Windows.Forms.Padding(0);
            this.modelclassflpanel.Name = "modelclassflpanel";
            this.modelclassflpanel.Size = new System.Drawing.Size(212, 462);
            this.modelclassflpanel.TabIndex = 2;
            // 
            // pageheadpanel
            // 
            this.pageheadpanel.Controls.Add(this.stylecmb);
            this.pageheadpanel.Controls.Add(this.sizecmb);
            this.pageheadpanel.Controls.Add(this.submitpic);
            this.pageheadpanel.Controls.Add(this.stylechoicepic);
            this.pageheadpanel.Controls.Add(this.sizechoicepic);
            this.pageheadpanel.Controls.Add(this.pageinfoflpanel);
            this.pageheadpanel.Location = new System.Drawing.Point(245, 36);
            this.pageheadpanel.Name = "pageheadpanel";
            this.pageheadpanel.Size = new System.Drawing.Size(755, 39);
            this.pageheadpanel.TabIndex = 13;
            // 
            // stylecmb
            // 
            this.stylecmb.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.stylecmb.FormattingEnabled = true;
            this.stylecmb.Location = new System.Drawing.Point(315, 8);
            this.stylecmb.Name = "stylecmb";
            this.stylecmb.Size = new System.Drawing.Size(81, 23);
            this.stylecmb.TabIndex = 10;
            // 
            // sizecmb
            // 
            this.sizecmb.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sizecmb.FormattingEnabled = true;
            this.sizecmb.Location = new System.Drawing.Point(86, 8);
            this.sizecmb.Name = "sizecmb";
            this.sizecmb.Size = new System.Drawing.Size(141, 23);
            this.sizecmb.TabIndex = 9;
            // 
            // submitpic
            // 
            this.submitpic.Location = new System.Drawing.Point(407, 5);
            this.submitpic.Name = "submitpic";
            this.submitpic.Size = new System.Drawing.Size(76, 30);
            this.submitpic.TabIndex = 8;
            this.submitpic.TabStop = false;
            this.submitpic.Click += new System.EventHandler(this.submitpic_Click);
            // 
            // stylechoicepic
            // 
            this.stylechoicepic.Location = new System.Drawing.Point(233, 6);
            this.stylechoicepic.Name = "stylechoicepic";
            this.stylechoicepic.Size = new System.Drawing.Size(77, 30);
            this.stylechoicepic.TabIndex = 7;
            this.stylechoicepic.TabStop = false;
            // 
            // sizechoicepic
            // 
            this.sizechoicepic.Location = new System.Drawing.Point(4, 6);
            this.sizechoicepic.Name = "sizechoicepic";
            this.sizechoicepic.Size = new System.Drawing.Size(76, 30);
            this.sizechoicepic.TabIndex = 6;
            this.sizechoicepic.TabStop = false;
            // 
            // pageinfoflpanel
            // 
            this.pageinfoflpanel.BackColor = System.Drawing.Color.Transparent;
            this.pageinfoflpanel.Location = new System.Drawing.Point(501, 10);
            this.pageinfoflpanel.Margin = new System.Windows.Forms.Padding(0);
            this.pageinfoflpanel.Name = "pageinfoflpanel";
            this.pageinfoflpanel.Size = new System.Drawing.Size(243, 27);
            this.pageinfoflpanel.TabIndex = 1;
            // 
            // modellistpanel
            // 
            this.modellistpanel.BackColor = System.Drawing.Color.Transparent;
            this.modellistpanel.Controls.Add(this.modellistflpanel);
            this.modellistpanel.Location = new System.Drawing.Point(245, 75);
            this.modellistpanel.Name = "modellistpanel";
            this.modellistpanel.Size = new System.Drawing.Size(755, 450);
            this.modellistpanel.TabIndex = 14;
            // 
            // modellistflpanel
            // 
            this.modellistflpanel.Location = new System.Drawing.Point(3, 3);
            this.modellistflpanel.Margin = new System.Windows.Forms.Padding(0);
            this.modellistflpanel.Name = "modellistflpanel";
            this.modellistflpanel.Size = new System.Drawing.Size(741, 431);
            this.modellistflpanel.TabIndex = 3;
            // 
            // Update
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.modellistpanel);
            this.Controls.Add(this.pageheadpanel);
            this.Controls.Add(this.Modelclasspanel);
            this.Controls.Add(this.MenuPanel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "Update";
            this.Size = new System.Drawing.Size(1000, 525);
            this.MenuPanel.ResumeLayout(false);
            this.MenuPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.menubtn_website)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.menubtn_updatemodel)).EndInit();
            this.Modelclasspanel.ResumeLayout(false);
            this.pageheadpanel.ResumeLayout(false);
            this.modellistpanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.submitpic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.stylechoicepic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sizechoicepic)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

    }
}
