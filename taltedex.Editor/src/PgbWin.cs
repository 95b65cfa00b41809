using System;
using System.Drawing;
using System.Windows.Forms;

namespace taltedex.Editor
{
    /// <summary>
    /// The progress window shown while a work is built or a template is downloaded.
    /// </summary>
    public class PgbWin : Form
    {
        private ProgressBar progressBar;

        public PgbWin()
        {
            this.progressBar = new ProgressBar();
            this.progressBar.Dock = DockStyle.Fill;
            this.Controls.Add(this.progressBar);
            this.ClientSize = new Size(300, 24);
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.TopMost = true;
        }

        /// <summary>
        /// Hides the window, so that the editor can show it again for its next job.
        /// </summary>
        public new void Close()
        {
            Hide();
        }

        public void setmax(int max)
        {
            progressBar.Maximum = max;
        }

        public void add()
        {
            if (progressBar.Value < progressBar.Maximum)
            {
                progressBar.Value++;
            }
        }

        public void setini()
        {
            progressBar.Value = 0;
        }
    }
}
