using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace taltedex.Editor
{
    /// <summary>
    /// The progress window shown while a work is built or a template is downloaded.
    /// </summary>
    public class PgbWin : Form
    {
        private ProgressBar progressBar;
        private readonly Thread owner = Thread.CurrentThread;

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
        /// Shows the window. Called from a thread with no message loop (EditorMainPan shows it so
        /// while it builds a work), it shows nothing: such a window would only live as long as
        /// that thread.
        /// </summary>
        public new void Show()
        {
            if (Thread.CurrentThread == owner)
            {
                base.Show();
            }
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
