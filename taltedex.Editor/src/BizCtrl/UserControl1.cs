/*
 * Builds a fixed layout: a group box holding a progress bar and two labels.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace taltedex.Editor.BizCtrl
{
    public partial class UserControl1 : UserControl
    {
        public UserControl1()
        {
            InitializeComponent();
        }
    }
}
