/*
 * A user control that lets the user browse templates by category, style and size, then create a
 * new work from one or reopen a saved .cpf work. The constructor loads optional skin images, then
 * builds the category list and the style combo. Picking a category expands its subclasses and
 * selects the first one. That calls writemodels, which fills one page of template buttons and
 * rebuilds the paging strip and size combo from the shared curr* fields; paging and the submit
 * button change those fields and call it again. New and open both prepare the work folder beside
 * the .cpf, then hand the file name, template seq and document to the parent MainFrm and switch
 * its page.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using taltedex.Model;
using taltedex.Pub;
using taltedex.Biz;
using System.Threading;
using System.Xml;

namespace taltedex.Editor.BizCtrl
{
    public partial class ProductList : UserControl
    {
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public ProductList()
        {
           // Must run first: the designer creates every control that the image and list setup
           // below writes to.
           InitializeComponent();

           #region 初始化主背景图片
           // The path is relative to the current working directory. Each image is optional, and a
           // missing file leaves the control without that picture.
           string backgroundimagepath = "images/Menu_bg.png";
           if (System.IO.File.Exists(backgroundimagepath))
           {
               MenuPanel.BackgroundImage = Image.FromFile(backgroundimagepath);
           }
           #endregion

           #region 初始化新建文件按钮
           backgroundimagepath = "images/Menu_newfile.png";
           if (System.IO.File.Exists(backgroundimagepath))
           {
               menubtn_newfile.Image = Image.FromFile(backgroundimagepath);
           }
           #endregion

           #region 初始化打开文件按钮
           backgroundimagepath = "images/Menu_openfile.png";
           if (System.IO.File.Exists(backgroundimagepath))
           {
               menubtn_openfile.Image = Image.FromFile(backgroundimagepath);
           }
           #endregion

           #region 初始化更新模板按钮
           backgroundimagepath = "images/Menu_updatemodel.png";
           if (System.IO.File.Exists(backgroundimagepath))
           {
               menubtn_updatemodel.Image = Image.FromFile(backgroundimagepath);
           }
           #endregion

           #region 初始化软件中心按钮
           backgroundimagepath = "images/Menu_website.png";
           if (System.IO.File.Exists(backgroundimagepath))
           {
               menubtn_website.Image = Image.FromFile(backgroundimagepath);
           }
           #endregion

           #region 初始化模板类别背景图片
           backgroundimagepath = "images/ModelClass_bg.png";
           if (System.IO.File.Exists(backgroundimagepath))
           {
               Modelclasspanel.BackgroundImage = Image.FromFile(backgroundimagepath);
           }
           #endregion

           #region 初始化页面信息背景图
           backgroundimagepath = "images/pageinfo_bg.png";
           if (System.IO.File.Exists(backgroundimagepath))
           {
               pageheadpanel.BackgroundImage = Image.FromFile(backgroundimagepath);
           }
           #endregion

           #region 初始化帮助图标背景图
           backgroundimagepath = "images/help.png";
           if (System.IO.File.Exists(backgroundimagepath))
           {
               help_pbx.BackgroundImage = Image.FromFile(backgroundimagepath);
           }
           #endregion

           #region 初始化模板列表背景图
           backgroundimagepath = "images/modelist_bg.png";
           if (System.IO.File.Exists(backgroundimagepath))
           {
               modellistpanel.BackgroundImage = Image.FromFile(backgroundimagepath);
           }
           #endregion

           #region 初始化尺寸选择图
           backgroundimagepath = "images/sizechoice.png";
           if (System.IO.File.Exists(backgroundimagepath))
           {
               sizechoicepic.Image = Image.FromFile(backgroundimagepath);
           }
           #endregion

           #region 初始化风格选择图
           backgroundimagepath = "images/stylechoice.png";
           if (System.IO.File.Exists(backgroundimagepath))
           {
               stylechoicepic.Image = Image.FromFile(backgroundimagepath);
           }
           #endregion

           #region 初始化确认图标底图
           backgroundimagepath = "images/submit.png";
           if (System.IO.File.Exists(backgroundimagepath))
           {
               submitpic.Image = Image.FromFile(backgroundimagepath);
           }
           #endregion
           
           // Field initializers have already run by now, so writemodels, reached through the
           // default category, sees currstyleseq = -1 and an empty size. The style combo is only
           // bound afterwards by writestyleinfo.
           writeModelClassList(); //初始化模板类别列表
           writestyleinfo();//初始化风格列表
        }
        #endregion

        private Pub.Pub pub = new Pub.Pub();
        /// <summary>
        /// Both business objects are built with the editor path and two empty strings.
        /// </summary>
        private ModelBiz mb = new ModelBiz(taltedex.Editor.Program.EditorPath,"","");//模板业务逻辑
        private ModelClassBiz mcb = new ModelClassBiz(taltedex.Editor.Program.EditorPath, "", "");//模板类别业务逻辑
        public const bool _PicName = false;//判断是否显示图片名称
        /// <summary>
        /// Stays -1 until a subclass is chosen; it is then the subclass seq taken from the item's
        /// Tag.
        /// </summary>
        private int currsmallmodelclassseq = -1;//当前加载的显示图片seq
        private string currsmallmodelclassname = "";//当前照片类的名字
        private int currstyleseq = -1;//当前风格的SEQ
        /// <summary>
        /// Passed by ref to ReadModelList, so the value it leaves here is the page shown in the
        /// paging strip.
        /// </summary>
        private int currpagenumber = 1;//当前页面
        private int perpagenumber = 15;//每页记录数
        /// <summary>
        /// Set to the first template of each loaded page, or by modelsnotchose and dbclicknewfile;
        /// newfile stores it as the new work's modelinfo.
        /// </summary>
        private int currmodelseq = -1;//当前模板的seq
        /// <summary>
        /// Empty means no size filter; submitpic turns the "所有尺寸" row into this empty value.
        /// </summary>
        private string currworksize = "";//当前尺寸
        private taltedex.DAL.iniPub inipub = new taltedex.DAL.iniPub();
        private taltedex.DAL.IOPub iopub = new taltedex.DAL.IOPub();
        private taltedex.DAL.XmlPub xmlpub = new taltedex.DAL.XmlPub();

        #region 写入模板类别
        /// <summary>
        /// 写入模板类别
        /// </summary>
        private void writeModelClassList()
        {
            // Only entries 3 and 5 of this fixed array become items. Their array index is kept in
            // Tag and later sent to GetModelClassByBigCSeq as the big-class seq. For example, i =
            // 3 gives "相册制作" with Tag 3, and that item is selected by default.
            string[] an_modelclass=new string[] {"台历系列","挂历系列","海报年历系列","相册制作",
                 "画册系列", "卡片制作", "杯子系列", "创意家居/生活系列"};
            ModelListItem df = null;
            for (int i = 0; i < an_modelclass.Length; i++)
            {
                if (i == 3  || i == 5)
                {

                    ModelListItem lmii = new ModelListItem(an_modelclass[i], false, true);
                    lmii.Tag = i;
                    lmii.Click += new EventHandler(chosebigitem);
                    modelclassflpanel.Controls.Add(lmii);
                    if (i == 3)
                    {
                        df = lmii;
                    }
                    
                }
            }
            if (df != null)
            {
                // Calling the overload directly gives the default item the same select-and-expand
                // path as a click.
                chosebigitem(df);
            }
         }

        /// <summary>
        /// 选择模板大类
        /// </summary>
        /// <param name="sender">类别元素</param>
        /// <param name="e"></param>
        void chosebigitem(object sender,EventArgs e)
        {
            ModelListItem mii = (ModelListItem)sender;
            chosebigitem(mii);
        }

        /// <summary>
        /// 选择模板大类
        /// </summary>
        /// <param name="mii">类目元素</param>
        void chosebigitem(ModelListItem mii)
        {
            // Only big items react. An unselected one is selected and its subclasses are expanded,
            // then any other selected big item is deselected and collapsed. A selected one is
            // deselected and collapsed. Tags are boxed ints, so != acts as an identity test here:
            // each item holds its own box.
            if (mii.ifbig)
            {
                if (!mii.ifchose)
                {//没有被选中
                    mii.changechose();
                    showsmallmodeclass(mii);
                    // Expanding happens before this loop, so the new subclass rows are already in
                    // the panel. The loop skips them because they are not big items.
                    for (int i = 0; i < modelclassflpanel.Controls.Count; i++)
                    {
                        ModelListItem tempmodelli = (ModelListItem)modelclassflpanel.Controls[i];
                        if (tempmodelli.ifbig && tempmodelli.ifchose && tempmodelli.Tag != mii.Tag)
                        {
                            tempmodelli.changechose();
                            hiddensmallmodelclass(tempmodelli);
                        }
                    }
                }
                else
                {
                    mii.changechose();
                    hiddensmallmodelclass(mii);
                }
            }
        }

        /// <summary>
        /// 展开数据类目
        /// </summary>
        void showsmallmodeclass(ModelListItem mii)
        {
            // Each result row supplies its seq in column 0 and its display name in column 1.
            DataTable resultdt = mcb.GetModelClassByBigCSeq((int)mii.Tag); //调用业务接口;
            int numb = resultdt.Rows.Count;
            if (numb > 0)
            {
                ModelListItem tempmodelitemy = null;
                for (int i = 0; i < numb; i++)
                {
                    ModelListItem smii = new ModelListItem(resultdt.Rows[i][1].ToString(), false, false);
                    smii.Tag = int.Parse(resultdt.Rows[i][0].ToString());
                    smii.Click += new EventHandler(chosesmallitem);
                    modelclassflpanel.Controls.Add(smii);
                    // Each subclass is placed just below its parent, in result order. A parent at
                    // index 0 with three rows gives the rows indexes 1, 2 and 3.
                    modelclassflpanel.Controls.SetChildIndex(smii, modelclassflpanel.Controls.GetChildIndex(mii) + i + 1);
                    if (i == 0)
                    {
                        tempmodelitemy = smii;
                    }
                }

                // Auto-selecting the first subclass loads its templates straight away. An empty
                // result adds nothing and leaves the template list as it was.
                if (tempmodelitemy != null)
                {
                    int seqy = modelclassflpanel.Controls.GetChildIndex(tempmodelitemy);
                    ModelListItem tempselectitem = (ModelListItem)modelclassflpanel.Controls[seqy];
                    if (!tempselectitem.ifbig)
                    {
                        chosesmallitem(tempselectitem);
                    }
                }
            }
            resultdt.Dispose();
        }

        /// <summary>
        /// 选择类目类目函数
        /// </summary>
        void chosesmallitem(object sender, EventArgs e)
        {
            ModelListItem mii = (ModelListItem)sender;
            chosesmallitem(mii);
        }

        /// <summary>
        /// 选择小类目
        /// </summary>
        /// <param name="mii">类目</param>
        void chosesmallitem(ModelListItem mii)
        {
            // Unlike big items, clicking a selected subclass keeps it selected. Every other
            // selected subclass in the panel is then cleared, including those under another big
            // item.
            if (!mii.ifchose)
            {
                mii.changechose();
            }
            int se = modelclassflpanel.Controls.GetChildIndex(mii);
            for (int i = 0; i < modelclassflpanel.Controls.Count; i++)
            {
                ModelListItem tempmodelli = (ModelListItem)modelclassflpanel.Controls[i];
                if (!tempmodelli.ifbig && tempmodelli.ifchose && mii.Tag != tempmodelli.Tag)
                {
                    tempmodelli.changechose();
                }
            }
            currsmallmodelclassseq = (int)mii.Tag;
            // Picking a subclass always starts again from page 1 and with all its sizes.
            currpagenumber = 1;
            currworksize = "";
            // Kept for the window title that newfile builds.
            currsmallmodelclassname = mii.text;
            writemodels();
        }
        #endregion

        #region 写入模板
        /// <summary>
        /// 写入模板
        /// </summary>
        private void writemodels()
        {
            // Old buttons are removed before the query, so an empty result leaves an empty list.
            // ReadModelList receives -1, the style seq, the subclass seq, the size filter and the
            // page size. It returns the total page count through pages.
            modellistflpanel.Controls.Clear();
            int pages = 0;
            DataTable dt = mb.ReadModelList(ref currpagenumber, -1,currstyleseq,currsmallmodelclassseq,currworksize, perpagenumber
                , ref pages);
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Uses columns 0 (seq, parsed as int), 3, 4, 5 (parsed as DateTime), 6 and 13
                    // of each row. Only the first button gets true as its first argument, which
                    // matches currmodelseq being taken from row 0.
                    ModelBtn mb = new ModelBtn(i==0,int.Parse(dt.Rows[i][0].ToString()),dt.Rows[i][3].ToString(),0,dt.Rows[i][4].ToString(),DateTime.Parse(dt.Rows[i][5].ToString()),this,dt.Rows[i][6].ToString(),dt.Rows[i][13].ToString()); //产生模块按钮
                    modellistflpanel.Controls.Add(mb);
                }
                // On an empty page currmodelseq keeps its earlier value.
                currmodelseq = int.Parse (dt.Rows[0][0].ToString());
            }
            // Has to follow the button loop, because writepageinfo decides what to show from how
            // many buttons the list now holds.
            writepageinfo(pages);
            dt.Dispose();
            XStyleBiz pb = new XStyleBiz(taltedex.Editor.Program.EditorPath, "", "");
            DataTable dtsize = pb.GetSizeList(currsmallmodelclassseq);
            // The "所有尺寸" row is added only when there are two or more sizes, and it goes into
            // column 0, the bound worksize column. With a single size, the combo just shows that
            // size.
            if (dtsize.Rows.Count > 1)
            {
                DataRow drsize = dtsize.NewRow();
                drsize[0] = "所有尺寸";
                dtsize.Rows.InsertAt(drsize, 0);
            }
            sizecmb.DataSource = dtsize;
            sizecmb.DisplayMember = "worksize";
            sizecmb.ValueMember = "worksize";
            // Rebinding the DataSource replaces the selection. Restoring the submitted size keeps
            // the combo in line with the filter in use. With no filter, the first row stays
            // selected.
            if (currworksize != "")
            {
                sizecmb.SelectedValue = currworksize;
            }
        }

        /// <summary>
        /// 选中其它
        /// </summary>
        /// <param name="seq">选中的序列号</param>
        public void modelsnotchose(int seq)
        {
            // Records seq as current, then clears the first other selected button and stops. At
            // most one button is switched off per call.
            currmodelseq = seq;
            for (int i = 0; i < modellistflpanel.Controls.Count; i++)
            {
                ModelBtn mb = (ModelBtn)modellistflpanel.Controls[i];
                if (mb.ifchose && mb.seq != seq)
                {
                    mb.change();
                    break;
                }
            }
        }
        #endregion

        #region 隐藏模板类目
        /// <summary>
        /// 隐藏模板类目
        /// </summary>
        /// <param name="mii"></param>
        void hiddensmallmodelclass(ModelListItem mii)
        {
            // Removes the run of non-big items directly below mii and stops at the next big item
            // or at the end. For example, [big3, s1, s2, big5] becomes [big3, big5]. The Count
            // checks keep the index inside the collection as items are removed.
            int seq = modelclassflpanel.Controls.GetChildIndex(mii);
            if (modelclassflpanel.Controls.Count > seq + 1)
            {
                ModelListItem mii1 = (ModelListItem)modelclassflpanel.Controls[seq + 1];
                while (!mii1.ifbig && modelclassflpanel.Controls.Count>seq+1)
                {
                    modelclassflpanel.Controls.RemoveAt(seq + 1);
                    if (modelclassflpanel.Controls.Count > seq + 1)
                    {
                        mii1 = (ModelListItem)modelclassflpanel.Controls[seq + 1];
                    }
                }
            }
        }
        #endregion


        #region 最小化按钮
        private void minpictureBox_Click(object sender, EventArgs e)
        {
            // Requires the control's Parent to be a Form.
            Form frm = (Form)this.Parent; //父窗体
            frm.WindowState = FormWindowState.Minimized;
        }
        #endregion

        #region 关闭按钮
        private void exitbutton_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }
        #endregion

        #region 打开旧文档
        /// <summary>
        /// 打开旧文档
        /// </summary>
        /// <param name="filepath"></param>
        public void openolddoc(string filepath) //打开旧文档
        {
            // Unpacks the work first when its folder is missing. After that, filepath names the
            // extracted .cpf that is loaded here.
            checkdoc(filepath); //检查文档是否正常（包括文档解压等）
            MainFrm mf = (MainFrm)this.Parent; //父窗体
            string tempmodelinfo;
            XmlDocument xmldoc = new XmlDocument();
            // With no resolver, DTDs and external entities referenced by the file are not fetched.
            xmldoc.XmlResolver = null;
            bool ifable = false;
            try
            {
                xmldoc.Load(filepath);
                ifable = true;
            }
            catch (XmlException oe)
            {
                mf.showlangmsg("打开文件失败，请查看作品所在位置是否有跟该作品同名的文件夹，如果存在请把它更名或者移到别处！");
                Console.WriteLine(oe.ToString());
                oe = null;
                xmldoc = null;
              }

            // After a load failure the message has been shown and xmldoc cleared, so nothing else
            // happens.
            if (ifable)
            {
                // modelinfo must be numeric. Its template file sits in folder value/100+1, using
                // integer division: "257" gives 257/100 = 2, plus 1 = 3, so the path is
                // data/Models/3/257.xml.
                tempmodelinfo = xmldoc.DocumentElement.GetAttribute("modelinfo");
                if (System.IO.File.Exists(Program.EditorPath + "/data/Models/" + (int.Parse(tempmodelinfo) / 100 + 1) + "/" + tempmodelinfo + ".xml"))
                {
                    // MainFrm receives the template seq, the file path and the parsed document
                    // before LoadPage(2) is called.
                    mf.modelinfo = tempmodelinfo;
                    mf.filename = filepath;
                    mf.xmldoc = xmldoc;
                    mf.LoadPage(2);
                }
                else
                {
                    mf.showlangmsg("您要打开的作品对应的模板在您的软件中不存在，不能打开！");
                    // This undoes what releasedoc set up, when it unpacked an archive. It removes
                    // the unpacked folder and the extracted .cpf, then renames the "z" archive
                    // back to the name the user chose. A work that was already unpacked stays.
                    if (System.IO.File.Exists(filepath + "z"))
                    {
                        iopub.DeleteFolder(filepath.Substring(0, filepath.Length - 4));
                        iopub.deleteFile(filepath);
                        System.IO.File.Move(filepath + "z", filepath);
                    }
                }
            }
        }
        #endregion

        #region 检查旧文档是否正常
        /// <summary>
        /// 检查旧文档目录
        /// </summary>
        /// <param name="wtwfilepath">作品文件路径</param>
        private void checkdoc(string wtwfilepath)
        {
            // The work folder is the .cpf path minus its last four characters. "D:/w/a.cpf" gives
            // "D:/w/a". Unpacking runs only when that folder does not exist.
            string docfilepath = wtwfilepath.Substring(0, wtwfilepath.Length - 4); //文件夹路径
            if (!System.IO.Directory.Exists(docfilepath))
            {
                releasedoc(wtwfilepath);//释放文档
            }
        }
        #endregion

        #region 释放文件
        /// <summary>
        /// 释放 文档
        /// </summary>
        /// <param name="wtwfilepath">作品文件路径</param>
        public void releasedoc(string wtwfilepath)
        {
            // Renames the .cpf to .cpfz and reads the name of the work info file inside it.
            // Because the original name is now free, extraction can bring the .cpf back at
            // wtwfilepath.
            MainFrm mf = (MainFrm)this.Parent; //父窗体
            int seq = wtwfilepath.LastIndexOfAny(new char[] { '\\', '/' });
            System.IO.File.Move(wtwfilepath, wtwfilepath + "z"); //文件名后缀加z
            string orgpath = wtwfilepath.Substring(0, seq + 1); //原始路径
            // For "D:/w/a.cpf" the last separator is at 4, so orgpath is "D:/w/" and tempname is
            // Substring(5, 10-4-5 = 1), which is "a".
            string tempname = wtwfilepath.Substring(seq + 1, wtwfilepath.Length - seq - 5); //文件名，不带后缀名
            string zipworkinfoname = ""; //压缩文档中的作品信息文件名称
            zipworkinfoname = iopub.GetZipWTWName(wtwfilepath + "z");
            // An empty name means the archive yielded no work info. The user gets a message, and
            // the file is renamed back unchanged.
            if (zipworkinfoname.Length > 0)
            {
                zipworkinfoname = zipworkinfoname.Substring(0, zipworkinfoname.Length - 4); //压缩文档中的作品信息文件名称不带后缀名
                // When the inner name matches the file name, the archive is unpacked in place
                // after the folders are made.
                if (zipworkinfoname == tempname)
                {
                    createdirectorys(orgpath, tempname);
                    iopub.UnZip(wtwfilepath + "z", orgpath);//解压文档  
                }
                else
                {
                    // When the user has renamed the file, the archive is unpacked into a GUID
                    // folder. Its .cpf and folder are then moved to the user's name.
                    // Directory.Delete without recursion needs the GUID folder to be empty by
                    // then.
                    string tempdirectory = orgpath + "/" + System.Guid.NewGuid();
                    iopub.UnZip(wtwfilepath + "z", tempdirectory);
                    System.IO.File.Move(tempdirectory + "/" + zipworkinfoname + ".cpf", orgpath + "/" + tempname + ".cpf");
                    System.IO.Directory.Move(tempdirectory + "/" + zipworkinfoname, orgpath + "/" + tempname);
                    System.IO.Directory.Delete(tempdirectory);
                    createdirectorys(orgpath, tempname);
                }
            }
            else
            {
                mf.showlangmsg("严重错误，作品文件破坏！");
                System.IO.File.Move(wtwfilepath + "z", wtwfilepath);
            }
        }

        /// <summary>
        /// 创建目录子目录
        /// </summary>
        /// <param name="objdir">父目录（带/结尾）</param>
        /// <param name="workname">作品目录名</param>
        private void createdirectorys(string objdir, string workname)
        {
            // Makes the work folder, its photo folder and that folder's textpic folder where each
            // is missing, then sets all three to Hidden.
            if (!System.IO.Directory.Exists(objdir + "/" + workname))
            {
                iopub.CreateDir(objdir + "/" + workname);
            }
            if (!System.IO.Directory.Exists(objdir + "/" + workname + "/" + Program.inworkphotodirname))
            {
                iopub.CreateDir(objdir + "/" + workname + "/" + Program.inworkphotodirname);
            }
            if (!System.IO.Directory.Exists(objdir + "/" + workname + "/" + Program.inworkphotodirname + "/textpic"))
            {
                iopub.CreateDir(objdir + "/" + workname + "/" + Program.inworkphotodirname + "/textpic");
            }
            System.IO.File.SetAttributes(objdir + "/" + workname, System.IO.FileAttributes.Hidden);
            System.IO.File.SetAttributes(objdir + "/" + workname + "/" + Program.inworkphotodirname, System.IO.FileAttributes.Hidden);
            System.IO.File.SetAttributes(objdir + "/" + workname + "/" + Program.inworkphotodirname + "/textpic", System.IO.FileAttributes.Hidden);
        }
        #endregion

        #region 创建作品保存目录
        /// <summary>
        /// 创建作品保存目录
        /// </summary>
        private void createsfdir()
        {
            // Used before both file dialogs so that InitialDirectory points at an existing folder.
            if (!System.IO.Directory.Exists(Program.workdir))
            {//如果作品保存目录不存在
                System.IO.Directory.CreateDirectory(Program.workdir);
            }
        }
        #endregion

        #region DoubleClick新建文件
        /// <summary>
        /// DoubleClick新建文件
        /// </summary>
        /// <param name="seq">模板的seq</param>
        public void dbclicknewfile(int seq)
        {
            // Runs the same flow as the menu button, but for the template seq given instead of the
            // current one.
            currmodelseq = seq;
            newfile();
        }
        #endregion

        #region 新建文件按钮
        private void menubtn_newfile_Click(object sender, EventArgs e)
        {
            newfile();
        }
        #endregion

        #region 新建文件
        /// <summary>
        /// 新建文件
        /// </summary>
        private void newfile()
        {
            // The save dialog only picks the .cpf name. No file is written here; the work folder
            // beside it is prepared instead.
            SaveFileDialog sfd = new SaveFileDialog();
            createsfdir();
            sfd.InitialDirectory = Program.workdir;
            sfd.DefaultExt = "cpf";
            sfd.Filter = "cpf文件|*.cpf";
            sfd.RestoreDirectory = true;
            sfd.Title = "新建华彩作品";
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                sfd.Dispose();
                this.Refresh();
                // The control is redrawn, then the code waits half a second before touching the
                // disk.
                System.Threading.Thread.Sleep(500);
                string tempfilename = sfd.FileName;
                try
                {
                    // The work folder is the chosen path minus ".cpf".
                    string soledir = tempfilename.Substring(0, tempfilename.Length - 4);
                    if (System.IO.Directory.Exists(soledir))
                    {
                        System.IO.DirectoryInfo soledirinfo = new System.IO.DirectoryInfo(soledir);
                        // An existing folder is reused only when it holds no files and has either
                        // no subfolders, or just the photo folder with no files in it. Any other
                        // content stops here with a message.
                        if (soledirinfo.GetFiles().Length > 0)
                        {
                            ((MainFrm)this.Parent).showlangmsg("您新建立的文件名字对应的文件夹已经存在，请换个文件名重试！");
                            return;
                        }
                        else
                        {
                            System.IO.DirectoryInfo[] sds = soledirinfo.GetDirectories();
                            if (sds.Length > 1 || (sds.Length == 1 && sds[0].Name != Program.inworkphotodirname)
                                 || (sds.Length == 1 && sds[0].Name == Program.inworkphotodirname && sds[0].GetFiles().Length > 0))
                            {
                                ((MainFrm)this.Parent).showlangmsg("您新建立的文件名字对应的文件夹已经存在，请换个文件名重试！");
                                return;
                            }
                        }
                    }
                    else
                    {
                        // CreateDirectory returns without error on a folder that already exists,
                        // so the steps below also suit a reused folder.
                        System.IO.Directory.CreateDirectory(soledir);
                    }
                    // A new or reused work folder gets the photo subfolder and its textpic
                    // subfolder.
                    System.IO.Directory.CreateDirectory(soledir + "/"+Program.inworkphotodirname);
                    System.IO.Directory.CreateDirectory(soledir + "/" + Program.inworkphotodirname + "/textpic");
                    System.IO.File.SetAttributes(soledir, System.IO.FileAttributes.Hidden);
                    System.IO.File.SetAttributes(soledir + "/"+Program.inworkphotodirname, System.IO.FileAttributes.Hidden);
                    System.IO.File.SetAttributes(soledir + "/" + Program.inworkphotodirname + "/textpic", System.IO.FileAttributes.Hidden);
                    MainFrm mf = (MainFrm)this.Parent; //父窗体
                    mf.filename = tempfilename;
                    // Stores whatever currmodelseq holds; it is -1 if no template has been loaded
                    // yet.
                    mf.modelinfo = currmodelseq.ToString();
                    string temptext = mf.Text;
                    // Anything from " [" onward is cut off before the new " [subclass:path]" is
                    // added. "Editor [A:x.cpf]" becomes "Editor [B:y.cpf]". A " [" at index 0 is
                    // left in place.
                    int seq = mf.Text.IndexOf(" [");
                    if (seq > 0)
                    {
                        temptext = temptext.Substring(0, seq);
                    }
                    temptext = temptext + " [" + currsmallmodelclassname + ":" + tempfilename + "]";
                    mf.Text = temptext;
                    mf.LoadPage(1);
                }
                catch (Exception oe)
                {
                    MainFrm mf = (MainFrm)this.Parent; //父窗体
                    // Any exception during the folder setup ends here, and its text is added to
                    // the message.
                    mf.showlangmsg("新建作品失败，可能磁盘异常，请重试！" + oe.ToString());
                }
            }
        }
        #endregion 

        #region 打开文件按钮
        private void menubtn_openfile_Click(object sender, EventArgs e)
        {
            // Ensures the work folder exists, then starts the open dialog there.
            createsfdir();
            ofd_olddoc.InitialDirectory = Program.workdir;
            DialogResult dret = this.ofd_olddoc.ShowDialog();
            if (dret.Equals(DialogResult.OK))
            {
                this.Refresh();
                System.Threading.Thread.Sleep(500);
                MainFrm mf = (MainFrm)this.Parent; //父窗体
                // The file is opened only when checkFileExist returns false for it.
                if (!mf.checkFileExist(ofd_olddoc.FileName, false))
                {
                    openolddoc(ofd_olddoc.FileName); //打开文件
                }
            }
        }
        #endregion

        #region 更新模板
        private void menubtn_updatemodel_Click(object sender, EventArgs e)
        {
            MainFrm mf = (MainFrm)this.Parent; //父窗体
            // Hands control to MainFrm page 3.
            mf.LoadPage(3);
        }
        #endregion

        #region 软件中心
        private void menubtn_website_Click(object sender, EventArgs e)
        {
            // Opens a fixed web address with the system's default handler.
            System.Diagnostics.Process.Start("http://www.vendor.example/");
        }
        #endregion

        #region 帮助按钮
        private void help_pbx_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.vendor.example/help.htm");
        }
        #endregion

        #region 写入页面信息
        /// <summary>
        /// 写入页面信息
        /// </summary>
        private void writepageinfo(int totalpagecount)
        {
            // An empty template list shows one label asking for a template update. Otherwise it
            // shows "共N页", a back button tagged "0", "第N页", and a forward button tagged "1".
            pageinfoflpanel.Controls.Clear();
            if (modellistflpanel.Controls.Count == 0)
            {
                pageinfoflpanel.Controls.Add(new myLable("暂时没有模板！请更新模板！", 0));
            }
            else
            {
                //写入总页数
                pageinfoflpanel.Controls.Add(new myLable("共" + totalpagecount.ToString() + "页", 0));
                //写入上一页按钮
                addpagebtn("0", "images/lastpage.png");
                //写入当前页面
                pageinfoflpanel.Controls.Add(new myLable("第" + currpagenumber.ToString() + "页", 0));
                addpagebtn("1", "images/nextpage.png");
             }
        }
        
        /// <summary>
        /// The page buttons are rebuilt on every call. Unlike the constructor's images, these files
        /// are loaded without an existence check, so they must be present.
        /// </summary>
        void addpagebtn(string tagn, string imagepath)
        {
            PictureBox pb = new PictureBox();
            pb.Width = 20;
            pb.Height = 20;
            pb.BackColor = Color.Transparent;
            pb.Image = Image.FromFile(imagepath);
            pb.SizeMode = PictureBoxSizeMode.CenterImage;
            pb.Tag = tagn;
            pb.Click += new EventHandler(pagechange);
            pageinfoflpanel.Controls.Add(pb);
        }
        #endregion

        #region 将指定页码的模板写入页面
        /// <summary>
        /// Tag "0" steps back one page, and any other tag steps forward. The new number is passed
        /// by ref to ReadModelList through writemodels, and the value it leaves there is the page
        /// shown.
        /// </summary>
        void pagechange(object sender, EventArgs e)
        {
            PictureBox pb = (PictureBox)sender;
            if (pb.Tag.ToString() == "0")
            {
                currpagenumber--;
            }
            else
            {
                currpagenumber++;
            }
            writemodels();
        }
        #endregion

        #region 写入风格信息
        /// <summary>
        /// 写入风格信息
        /// </summary>
        void writestyleinfo()
        {
             // Styles come with seq in column 0 and name in column 1. An "所有风格" row with seq -1 is
             // added only when two or more styles exist. -1 is the same value currstyleseq starts
             // with.
             XStyleBiz pb=new XStyleBiz(taltedex.Editor.Program.EditorPath,"","");
              DataTable dt = pb.GetStylesList();
              if (dt.Rows.Count > 1)
              {
                  DataRow dr = dt.NewRow();
                  dr[0] = "-1";
                  dr[1] = "所有风格";
                  dt.Rows.InsertAt(dr,0);
              }
            this.stylecmb.DataSource=dt;
            this.stylecmb.DisplayMember="name";
            this.stylecmb.ValueMember = "seq";
         }
        #endregion

        #region 风格或类别改变能需要重新显示模板
        private void submitpic_Click(object sender, EventArgs e)
        {
            // The style value must parse as an int. Convert.ToString gives "" for a null size
            // value, so having no size selected also means no size filter.
            currstyleseq = int.Parse(stylecmb.SelectedValue.ToString());
            currworksize = Convert.ToString(sizecmb.SelectedValue);
            if (currworksize == "所有尺寸")
            {
                currworksize = "";
            }
            // A new filter always restarts at page 1 before the list is reloaded.
            currpagenumber = 1;
            writemodels();
        }
        #endregion
    }
}
