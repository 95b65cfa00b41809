using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using taltedex.Editor.BizCtrl;

namespace taltedex.Editor
{
    /// <summary>
    /// The main window. It shows the splash first, then one page at a time: 0 the product list,
    /// 1 a new work, 2 an opened work, 3 the template update, 4 the order.
    /// </summary>
    public partial class MainFrm : Form
    {
        /// <summary>
        /// The order that the editor hands to page 4: "template seq|work file".
        /// </summary>
        public string orderinfo = "";
        /// <summary>
        /// The template seq of the work that page 1 or 2 opens.
        /// </summary>
        public string modelinfo = "";
        /// <summary>
        /// The work file (.cpf) that page 1 or 2 opens.
        /// </summary>
        public string filename = "";
        /// <summary>
        /// A work file given on the command line, opened once the product list is shown.
        /// </summary>
        public string DefaultPath = "";
        /// <summary>
        /// The opened work's XML, for page 2.
        /// </summary>
        public XmlDocument xmldoc = null;
        private Control currpage = null;

        public MainFrm()
        {
            InitializeComponent();
        }

        private void MainFrm_Shown(object sender, EventArgs e)
        {
            Hello hello = new Hello(this);
            hello.Show(this);
        }

        public void LoadPage(int pagenum)
        {
            Control page;
            switch (pagenum)
            {
                case 0:
                    page = new ProductList();
                    break;
                case 1:
                    page = new EditorMainPan(modelinfo, filename, this);
                    break;
                case 2:
                    page = new EditorMainPan(filename, xmldoc, modelinfo, this, true);
                    break;
                case 3:
                    page = new Update();
                    break;
                case 4:
                    showlangmsg("订单提交结果：" + Ordering.OrderService.Submit(orderinfo) + "（" + orderinfo + "）");
                    LoadPage(0);
                    return;
                default:
                    return;
            }
            Control old = currpage;
            currpage = page;
            page.Location = new Point(0, 0);
            this.Controls.Add(page);
            if (old != null)
            {
                this.Controls.Remove(old);
                // The old page may be the one whose click led here, so it goes once that click
                // is over.
                this.BeginInvoke(new MethodInvoker(old.Dispose));
            }
            if (pagenum == 3)
            {
                ((Update)page).Load();
            }
            if (pagenum == 0 && DefaultPath != "")
            {
                string path = DefaultPath;
                DefaultPath = "";
                if (!checkFileExist(path, false))
                {
                    ((ProductList)page).openolddoc(path);
                }
            }
        }

        public void showlangmsg(string msg)
        {
            MessageBox.Show(this, msg, "城市快相");
        }

        /// <summary>
        /// Whether something stands in the way of opening the work file: the file is gone, or
        /// the archive that opening it makes (the file name with "z" added) is already there.
        /// Unless quiet, the user is told.
        /// </summary>
        public bool checkFileExist(string path, bool quiet)
        {
            string msg = null;
            if (!File.Exists(path))
            {
                msg = "作品文件不存在！";
            }
            else if (File.Exists(path + "z"))
            {
                msg = "作品所在位置已有文件" + Path.GetFileName(path) + "z，请把它更名或者移到别处！";
            }
            if (msg != null && !quiet)
            {
                showlangmsg(msg);
            }
            return msg != null;
        }

        /// <summary>
        /// The outline of a window of the given size: a rectangle with rounded corners.
        /// </summary>
        public Region getRegion(Size size)
        {
            int r = 16;
            GraphicsPath gp = new GraphicsPath();
            gp.AddArc(0, 0, r, r, 180, 90);
            gp.AddArc(size.Width - r, 0, r, r, 270, 90);
            gp.AddArc(size.Width - r, size.Height - r, r, r, 0, 90);
            gp.AddArc(0, size.Height - r, r, r, 90, 90);
            gp.CloseFigure();
            return new Region(gp);
        }
    }
}
