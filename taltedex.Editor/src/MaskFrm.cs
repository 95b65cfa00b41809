using System.Drawing;
using System.Windows.Forms;

namespace taltedex.Editor
{
    /// <summary>
    /// The see-through dark cover that PhotoFrm lays over the main window while it is open.
    /// </summary>
    public class MaskFrm : Form
    {
        public MaskFrm()
        {
            this.BackColor = Color.Black;
            this.Opacity = 0.5;
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
        }

        /// <summary>
        /// Closes the cover. PhotoFrm closes it while its own dialog is still open, and Mono keeps
        /// every other window disabled then and does not close a disabled one; so it is enabled
        /// first.
        /// </summary>
        public new void Close()
        {
            Enabled = true;
            base.Close();
        }
    }
}
