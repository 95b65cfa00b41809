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
    }
}
