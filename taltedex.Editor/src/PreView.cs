using System;
using System.Drawing;
using System.Windows.Forms;

namespace taltedex.Editor
{
    /// <summary>
    /// Shows a page in a browser: the template preview of a tile, or the play page that the
    /// editor's preview writes. OK keeps what was previewed.
    /// </summary>
    public class PreView : Form
    {
        private WebBrowser webBrowser;
        private Button okbtn;
        private Button cancelbtn;

        public PreView(string url)
        {
            this.webBrowser = new WebBrowser();
            this.okbtn = new Button();
            this.cancelbtn = new Button();
            this.webBrowser.Location = new Point(0, 0);
            this.webBrowser.Size = new Size(800, 560);
            this.okbtn.Text = "确定";
            this.okbtn.Location = new Point(610, 568);
            this.okbtn.DialogResult = DialogResult.OK;
            this.cancelbtn.Text = "关闭";
            this.cancelbtn.Location = new Point(700, 568);
            this.cancelbtn.DialogResult = DialogResult.Cancel;
            this.Controls.Add(this.webBrowser);
            this.Controls.Add(this.okbtn);
            this.Controls.Add(this.cancelbtn);
            this.AcceptButton = this.okbtn;
            this.CancelButton = this.cancelbtn;
            this.ClientSize = new Size(800, 600);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "预览";
            this.webBrowser.Navigate(url);
        }
    }
}
