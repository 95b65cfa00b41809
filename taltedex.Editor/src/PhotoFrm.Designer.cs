namespace taltedex.Editor
{
    partial class PhotoFrm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panel1 = new System.Windows.Forms.Panel();
            this.redeyescomboBox = new System.Windows.Forms.ComboBox();
            this.MirrorcomboBox = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.ConvexcomboBox = new System.Windows.Forms.ComboBox();
            this.RotatecomboBox = new System.Windows.Forms.ComboBox();
            this.ConcavecomboBox = new System.Windows.Forms.ComboBox();
            this.cancelbutton = new System.Windows.Forms.PictureBox();
            this.Finishbutton = new System.Windows.Forms.PictureBox();
            this.Resetbutton = new System.Windows.Forms.PictureBox();
            this.Cutbutton = new System.Windows.Forms.PictureBox();
            this.Rotatebutton = new System.Windows.Forms.PictureBox();
            this.Reliefbutton = new System.Windows.Forms.PictureBox();
            this.mirrorbutton = new System.Windows.Forms.PictureBox();
            this.ConcaveBtn = new System.Windows.Forms.PictureBox();
            this.RedEyesBtn = new System.Windows.Forms.PictureBox();
            this.ConvexBtn = new System.Windows.Forms.PictureBox();
            this.OldBtn = new System.Windows.Forms.PictureBox();
            this.RedoBtn = new System.Windows.Forms.PictureBox();
            this.UndoBtn = new System.Windows.Forms.PictureBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.button3 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cancelbutton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Finishbutton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Resetbutton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Cutbutton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Rotatebutton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Reliefbutton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mirrorbutton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ConcaveBtn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RedEyesBtn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ConvexBtn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.OldBtn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RedoBtn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UndoBtn)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Location = new System.Drawing.Point(3, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(680, 570);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.ShowImageMargin = false;
            this.contextMenuStrip1.Size = new System.Drawing.Size(89, 26);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(88, 22);
            this.deleteToolStripMenuItem.Text = "Delete";
            // 
            // panel1
            // 
            this.panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.panel1.Controls.Add(this.redeyescomboBox);
            this.panel1.Controls.Add(this.MirrorcomboBox);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.ConvexcomboBox);
            this.panel1.Controls.Add(this.RotatecomboBox);
            this.panel1.Controls.Add(this.ConcavecomboBox);
            this.panel1.Location = new System.Drawing.Point(0, 705);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(686, 50);
            this.panel1.TabIndex = 17;
            // 
            // redeyescomboBox
            // 
            this.redeyescomboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.redeyescomboBox.FormattingEnabled = true;
            this.redeyescomboBox.Location = new System.Drawing.Point(96, 5);
            this.redeyescomboBox.Name = "redeyescomboBox";
            this.redeyescomboBox.Size = new System.Drawing.Size(117, 23);
            this.redeyescomboBox.TabIndex = 1;
            this.redeyescomboBox.Visible = false;
            // 
            // MirrorcomboBox
            // 
            this.MirrorcomboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.MirrorcomboBox.FormattingEnabled = true;
            this.MirrorcomboBox.Location = new System.Drawing.Point(245, 5);
            this.MirrorcomboBox.Name = "MirrorcomboBox";
            this.MirrorcomboBox.Size = new System.Drawing.Size(127, 23);
            this.MirrorcomboBox.TabIndex = 1;
            this.MirrorcomboBox.Visible = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(530, 33);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(0, 13);
            this.label2.TabIndex = 4;
            this.label2.Visible = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(224, 35);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0, 13);
            this.label1.TabIndex = 4;
            this.label1.Visible = false;
            // 
            // ConvexcomboBox
            // 
            this.ConvexcomboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.ConvexcomboBox.FormattingEnabled = true;
            this.ConvexcomboBox.Location = new System.Drawing.Point(491, 3);
            this.ConvexcomboBox.Name = "ConvexcomboBox";
            this.ConvexcomboBox.Size = new System.Drawing.Size(117, 23);
            this.ConvexcomboBox.TabIndex = 3;
            this.ConvexcomboBox.Visible = false;
            // 
            // RotatecomboBox
            // 
            this.RotatecomboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.RotatecomboBox.FormattingEnabled = true;
            this.RotatecomboBox.Location = new System.Drawing.Point(14, 5);
            this.RotatecomboBox.Name = "RotatecomboBox";
            this.RotatecomboBox.Size = new System.Drawing.Size(89, 23);
            this.RotatecomboBox.TabIndex = 3;
            this.RotatecomboBox.Visible = false;
            // 
            // ConcavecomboBox
            // 
            this.ConcavecomboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.ConcavecomboBox.FormattingEnabled = true;
            this.ConcavecomboBox.Location = new System.Drawing.Point(566, 3);
            this.ConcavecomboBox.Name = "ConcavecomboBox";
            this.ConcavecomboBox.Size = new System.Drawing.Size(117, 23);
            this.ConcavecomboBox.TabIndex = 3;
            this.ConcavecomboBox.Visible = false;
            // 
            // cancelbutton
            // 
            this.cancelbutton.BackColor = System.Drawing.Color.Transparent;
            this.cancelbutton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.cancelbutton.Location = new System.Drawing.Point(11, 606);
            this.cancelbutton.Name = "cancelbutton";
            this.cancelbutton.Size = new System.Drawing.Size(179, 56);
            this.cancelbutton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.cancelbutton.TabIndex = 16;
            this.cancelbutton.TabStop = false;
            this.cancelbutton.Click += new System.EventHandler(this.cancelbutton_Click);
            // 
            // Finishbutton
            // 
            this.Finishbutton.BackColor = System.Drawing.Color.Transparent;
            this.Finishbutton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Finishbutton.Location = new System.Drawing.Point(496, 606);
            this.Finishbutton.Name = "Finishbutton";
            this.Finishbutton.Size = new System.Drawing.Size(179, 56);
            this.Finishbutton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.Finishbutton.TabIndex = 12;
            this.Finishbutton.TabStop = false;
            this.Finishbutton.Click += new System.EventHandler(this.Finishbutton_Click);
            // 
            // Resetbutton
            // 
            this.Resetbutton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Resetbutton.Location = new System.Drawing.Point(382, 621);
            this.Resetbutton.Name = "Resetbutton";
            this.Resetbutton.Size = new System.Drawing.Size(77, 26);
            this.Resetbutton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.Resetbutton.TabIndex = 15;
            this.Resetbutton.TabStop = false;
            this.Resetbutton.Click += new System.EventHandler(this.Resetbutton_Click);
            // 
            // Cutbutton
            // 
            this.Cutbutton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Cutbutton.Location = new System.Drawing.Point(185, 670);
            this.Cutbutton.Name = "Cutbutton";
            this.Cutbutton.Size = new System.Drawing.Size(77, 26);
            this.Cutbutton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.Cutbutton.TabIndex = 14;
            this.Cutbutton.TabStop = false;
            this.Cutbutton.Click += new System.EventHandler(this.Cutbutton_Click);
            // 
            // Rotatebutton
            // 
            this.Rotatebutton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Rotatebutton.Location = new System.Drawing.Point(25, 670);
            this.Rotatebutton.Name = "Rotatebutton";
            this.Rotatebutton.Size = new System.Drawing.Size(77, 26);
            this.Rotatebutton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.Rotatebutton.TabIndex = 13;
            this.Rotatebutton.TabStop = false;
            this.Rotatebutton.Click += new System.EventHandler(this.Rotatebutton_Click);
            // 
            // Reliefbutton
            // 
            this.Reliefbutton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Reliefbutton.Location = new System.Drawing.Point(425, 670);
            this.Reliefbutton.Name = "Reliefbutton";
            this.Reliefbutton.Size = new System.Drawing.Size(77, 26);
            this.Reliefbutton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.Reliefbutton.TabIndex = 10;
            this.Reliefbutton.TabStop = false;
            this.Reliefbutton.Click += new System.EventHandler(this.Reliefbutton_Click);
            // 
            // mirrorbutton
            // 
            this.mirrorbutton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mirrorbutton.Location = new System.Drawing.Point(265, 670);
            this.mirrorbutton.Name = "mirrorbutton";
            this.mirrorbutton.Size = new System.Drawing.Size(77, 26);
            this.mirrorbutton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.mirrorbutton.TabIndex = 8;
            this.mirrorbutton.TabStop = false;
            this.mirrorbutton.Click += new System.EventHandler(this.mirrorbutton_Click);
            // 
            // ConcaveBtn
            // 
            this.ConcaveBtn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ConcaveBtn.Location = new System.Drawing.Point(585, 670);
            this.ConcaveBtn.Name = "ConcaveBtn";
            this.ConcaveBtn.Size = new System.Drawing.Size(77, 26);
            this.ConcaveBtn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.ConcaveBtn.TabIndex = 10;
            this.ConcaveBtn.TabStop = false;
            this.ConcaveBtn.Click += new System.EventHandler(this.ConcaveBtn_Click);
            // 
            // RedEyesBtn
            // 
            this.RedEyesBtn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.RedEyesBtn.Location = new System.Drawing.Point(105, 670);
            this.RedEyesBtn.Name = "RedEyesBtn";
            this.RedEyesBtn.Size = new System.Drawing.Size(77, 26);
            this.RedEyesBtn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.RedEyesBtn.TabIndex = 10;
            this.RedEyesBtn.TabStop = false;
            this.RedEyesBtn.Click += new System.EventHandler(this.RedEyesBtn_Click);
            // 
            // ConvexBtn
            // 
            this.ConvexBtn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ConvexBtn.Location = new System.Drawing.Point(505, 670);
            this.ConvexBtn.Name = "ConvexBtn";
            this.ConvexBtn.Size = new System.Drawing.Size(77, 26);
            this.ConvexBtn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.ConvexBtn.TabIndex = 10;
            this.ConvexBtn.TabStop = false;
            this.ConvexBtn.Click += new System.EventHandler(this.ConvexBtn_Click);
            // 
            // OldBtn
            // 
            this.OldBtn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.OldBtn.Location = new System.Drawing.Point(345, 670);
            this.OldBtn.Name = "OldBtn";
            this.OldBtn.Size = new System.Drawing.Size(77, 26);
            this.OldBtn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.OldBtn.TabIndex = 9;
            this.OldBtn.TabStop = false;
            this.OldBtn.Click += new System.EventHandler(this.OldBtn_Click);
            // 
            // RedoBtn
            // 
            this.RedoBtn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.RedoBtn.Location = new System.Drawing.Point(304, 621);
            this.RedoBtn.Name = "RedoBtn";
            this.RedoBtn.Size = new System.Drawing.Size(77, 26);
            this.RedoBtn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.RedoBtn.TabIndex = 15;
            this.RedoBtn.TabStop = false;
            this.RedoBtn.Click += new System.EventHandler(this.RedoBtn_Click);
            // 
            // UndoBtn
            // 
            this.UndoBtn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.UndoBtn.Location = new System.Drawing.Point(226, 621);
            this.UndoBtn.Name = "UndoBtn";
            this.UndoBtn.Size = new System.Drawing.Size(77, 26);
            this.UndoBtn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.UndoBtn.TabIndex = 15;
            this.UndoBtn.TabStop = false;
            this.UndoBtn.Click += new System.EventHandler(this.UndoBtn_Click);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(195, 575);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 18;
            this.button1.Text = "确 定";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(399, 575);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 19;
            this.button2.Text = "返 回";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.Red;
            this.label3.Location = new System.Drawing.Point(12, 576);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(177, 13);
            this.label3.TabIndex = 20;
            this.label3.Text = "注：请直接在图片上拖拽选取裁切区域";
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(297, 575);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(75, 23);
            this.button3.TabIndex = 21;
            this.button3.Text = "取消裁剪";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // PhotoFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(686, 599);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.Cutbutton);
            this.Controls.Add(this.Resetbutton);
            this.Controls.Add(this.RedoBtn);
            this.Controls.Add(this.UndoBtn);
            this.Controls.Add(this.Rotatebutton);
            this.Controls.Add(this.cancelbutton);
            this.Controls.Add(this.mirrorbutton);
            this.Controls.Add(this.Finishbutton);
            this.Controls.Add(this.Reliefbutton);
            this.Controls.Add(this.ConvexBtn);
            this.Controls.Add(this.OldBtn);
            this.Controls.Add(this.RedEyesBtn);
            this.Controls.Add(this.ConcaveBtn);
            this.Controls.Add(this.pictureBox1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "PhotoFrm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "PhotoFrm";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cancelbutton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Finishbutton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Resetbutton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Cutbutton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Rotatebutton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Reliefbutton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mirrorbutton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ConcaveBtn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RedEyesBtn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ConvexBtn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.OldBtn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RedoBtn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UndoBtn)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ComboBox MirrorcomboBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox cancelbutton;
        private System.Windows.Forms.PictureBox Finishbutton;
        private System.Windows.Forms.PictureBox Resetbutton;
        private System.Windows.Forms.PictureBox Cutbutton;
        private System.Windows.Forms.PictureBox Rotatebutton;
        private System.Windows.Forms.PictureBox Reliefbutton;
        private System.Windows.Forms.PictureBox mirrorbutton;
        private System.Windows.Forms.ComboBox redeyescomboBox;
        private System.Windows.Forms.ComboBox ConvexcomboBox;
        private System.Windows.Forms.ComboBox ConcavecomboBox;
        private System.Windows.Forms.PictureBox ConcaveBtn;
        private System.Windows.Forms.PictureBox RedEyesBtn;
        private System.Windows.Forms.PictureBox ConvexBtn;
        private System.Windows.Forms.PictureBox OldBtn;
        private System.Windows.Forms.ComboBox RotatecomboBox;
        private System.Windows.Forms.PictureBox RedoBtn;
        private System.Windows.Forms.PictureBox UndoBtn;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button button3;
    }
}
