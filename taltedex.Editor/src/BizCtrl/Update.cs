/*
 * A Windows Forms control that lists templates the update server offers but the local install
 * lacks, and downloads a chosen one with the images it references. Load refreshes local lookup
 * tables and builds the category list, and selecting a category's first sub-class fetches the
 * new-template ids, then writemodels pages through the server's list, filtered by style and work
 * size. Fields such as currsmallmodelclassseq, currstyleseq, currworksize, currpagenumber and
 * mynmids carry the current filter between these handlers. Other methods create a new .cpf work
 * with its hidden folders, or open an existing one and restore its folder from the file when
 * missing. Most paths cast Parent to MainFrm, so the control must be hosted there before Load or
 * any handler runs.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using taltedex.Pub;
using taltedex.Model;
using taltedex.DAL;
using taltedex.Biz;
using System.IO;

namespace taltedex.Editor.BizCtrl
{
    public partial class Update : UserControl
    {
        /// <summary>
        /// Shared downloader; every server call and file download in this control goes through it.
        /// </summary>
        Download dl = new Download();
        /// <summary>
        /// Server queries append a numeric code, and sometimes more query pairs, to this prefix,
        /// for example "5&amp;pgn=..." in GetNewModels.
        /// </summary>
        const string urlpath = "http://www.updates.example/cityphotobook/softwareinner/getnewmodels.aspx?f=";
        /// <summary>
        /// Base handed to PathCreateEditor to build remote file locations, mirroring the local
        /// Program.EditorPath layout.
        /// </summary>
        const string urldatapath = "http://www.updates.example/cityphotobook";
        public const bool _PicName = false;
        taltedex.Pub.Pub pub = new taltedex.Pub.Pub();
        ModelBiz mb = new ModelBiz(Program.EditorPath, "", "");
        ModelClassBiz mcb = new ModelClassBiz(Program.EditorPath, "", "");
        /// <summary>
        /// Sub-class seq of the selected category item; -1 until chosesmallitem runs, and sent as
        /// classseq and ssmseq.
        /// </summary>
        int currsmallmodelclassseq = -1;
        string currsmallmodelclassname = "";
        /// <summary>
        /// -1 matches the "所有风格" row added in writestyleinfo, so the first query is unfiltered by
        /// style.
        /// </summary>
        int currstyleseq = -1;
        /// <summary>
        /// One-based page, overwritten by the page number the server echoes back in GetNewModels.
        /// </summary>
        int currpagenumber = 1;
        int perpagenumber = 15;
        int currmodelseq = -1;
        /// <summary>
        /// Empty string means no size filter; submitpic_Click maps "所有尺寸" back to this.
        /// </summary>
        string currworksize = "";
        PgbWin pgbw = new PgbWin();
        iniPub inipub = new iniPub();
        IOPub iopub = new IOPub();
        XmlPub xmlpub = new XmlPub();
        /// <summary>
        /// Comma-joined id prefixes of templates not yet downloaded, filled by getmodelclassids and
        /// sent as inseqs when listing templates.
        /// </summary>
        string mynmids = "";
        public Update()
        {
            InitializeComponent();
            // Turns off the WinForms cross-thread check for all controls, so touching a control
            // from a non-UI thread raises no exception.
            Control.CheckForIllegalCrossThreadCalls = false;// //设置当需要跨线程访问控件时。不引发异常.  
            // Each skin image is loaded only when its file exists, otherwise the control keeps its
            // designer look; paths are relative to the process working directory.
            string ifp = "images/Menu_bg.png";
            if (System.IO.File.Exists(ifp))
            {
                MenuPanel.BackgroundImage = Image.FromFile(ifp);
            }
            ifp = "images/Menu_back.png";
            if (System.IO.File.Exists(ifp))
            {
                menubtn_updatemodel.Image = Image.FromFile(ifp);
            }
            ifp = "images/Menu_website.png";
            if (System.IO.File.Exists(ifp))
            {
                menubtn_website.Image = Image.FromFile(ifp);
            }
            ifp = "images/ModelClass_bg.png";
            if (System.IO.File.Exists(ifp))
            {
                Modelclasspanel.BackgroundImage = Image.FromFile(ifp);
            }
            ifp = "images/pageinfo_bg.png";
            if (System.IO.File.Exists(ifp))
            {
                pageheadpanel.BackgroundImage = Image.FromFile(ifp);
            }
            ifp = "images/modelist_bg.png";
            if (System.IO.File.Exists(ifp))
            {
                modellistpanel.BackgroundImage = Image.FromFile(ifp);
            }
            ifp = "images/sizechoice.png";
            if (System.IO.File.Exists(ifp))
            {
                sizechoicepic.Image = Image.FromFile(ifp);
            }
            ifp = "images/stylechoice.png";
            if (System.IO.File.Exists(ifp))
            {
                stylechoicepic.Image = Image.FromFile(ifp);
            }
            ifp = "images/submit.png";
            if (System.IO.File.Exists(ifp))
            {
                submitpic.Image = Image.FromFile(ifp);
            }
        }
        /// <summary>
        /// 下载样式属性信息
        /// </summary>
        private void BasicUpdate()
        {
            // Code 0 answers with three '-' separated parts, each a '|' separated list of rows for
            // Style, ModelClass and ElementClass.
            string rtn = dl.GetPage(urlpath + "0");
            if (rtn.Length>0)
            {
                string[] rtnstr = rtn.Split('-');
                // Any other part count, including one caused by a '-' inside the data, writes
                // nothing and shows no message.
                if (rtnstr.Length == 3)
                {
                    System.Collections.ArrayList al = new System.Collections.ArrayList();
                    string[] styleinfos = rtnstr[0].Split('|');
                    // Each table is emptied before its rows are inserted, so the batch replaces
                    // the local table with the server's rows.
                    al.Add("delete * from Style");
                    for (int i = 0; i < styleinfos.Length; i++)
                    {
                        al.Add(taltedex.DAL.DataAccess.insertRow("style", styleinfos[i]));
                    }
                    string[] ModelClassinfos = rtnstr[1].Split('|');
                    al.Add("delete * from ModelClass");
                    for (int i = 0; i < ModelClassinfos.Length; i++)
                    {
                        al.Add(taltedex.DAL.DataAccess.insertRow("ModelClass", ModelClassinfos[i]));
                    }

                    string[] ElementClassinfos = rtnstr[2].Split('|');
                    al.Add("delete * from ElementClass");
                    for (int i = 0; i < ElementClassinfos.Length; i++)
                    {
                        al.Add(taltedex.DAL.DataAccess.insertRow("ElementClass", ElementClassinfos[i]));
                    }

                    // DataAccess keeps a static database path, so it is set right before the batch
                    // runs.
                    taltedex.DAL.DataAccess.path = Program.EditorPath + "/data/data.mdb";
                    taltedex.DAL.DataAccess.executeSqls(al);
 
                }
            }
            else// 连接不到网络
            {
                // An empty answer is taken as no connection; after the message the parent is
                // switched to page 0, though Load still goes on with the remaining steps.
                MessageBox.Show("获得信息失败，不能更新信息!", "城市快相");
                ((MainFrm)Parent).LoadPage(0);
            }
        }
        /// <summary>
        /// 写入元素数据
        /// </summary>
        private void ElementUpdate()
        {
            string rtn = dl.GetPage(urlpath + "1");
            ElementBiz ec = new ElementBiz(0, Program.EditorPath, "", "");
            string ids = ec.GetAllElementIds();
            int nl = rtn.Length;
            int ol = ids.Length;
        }
        private void downloadElement(int id)
        {
            // Local and remote paths use kind 1 for the same id; the bucket folder below must
            // exist before the file is saved.
            string savefile = pub.PathCreateEditor(id, 1,Program.EditorPath);//元素类型只有一种格式 1
            string file = pub.PathCreateEditor(id, 1, urldatapath);//元素类型只有一种格式 1
            // Files are bucketed by id / 100 + 1, so id 250 goes in folder 3 and id 99 in folder
            // 1.
            if (!Directory.Exists(Program.EditorPath + "/data/Elements/" + (id / 100 + 1).ToString()))
            {
                Directory.CreateDirectory(Program.EditorPath + "/data/Elements/" + (id / 100 + 1).ToString());
            }
            // The row is inserted only when the download returns true, so a failed download adds
            // no Elements row.
            if (dl.downloadimage(file, savefile))
            {
                taltedex.DAL.DataAccess.path = Program.EditorPath + "/data/data.mdb";
                taltedex.DAL.DataAccess.executeSqls(new object[] { taltedex.DAL.DataAccess.insertRow("Elements", dl.GetPage(urlpath + "4&id=" + id.ToString())) });
            }
        }
        /// <summary>
        /// Returns the ids in uids that are absent from dids, compared as exact strings after
        /// splitting on commas; "1,2,3" against "2" gives {1, 3}.
        /// </summary>
        private int[] GetNewEids(string uids, string dids)
        {
            System.Collections.ArrayList al = new System.Collections.ArrayList();
            string[] uid = uids.Split(',');
            string[] did = dids.Split(',');
            bool ifsame = false;
            for (int i = 0; i < uid.Length; i++)
            {
                ifsame = false;
                for (int j = 0; j < did.Length; j++)
                {
                    if (uid[i] == did[j])
                    {
                        ifsame = true;
                    }
                }
                if (!ifsame)
                {
                    al.Add(uid[i]);
                }
            }
            int[] newids = new int[al.Count];
            for (int i = 0; i < al.Count; i++)
            {
                // Entries are parsed only after the comparison, so any non-numeric id raises here.
                newids[i] = int.Parse((string)al[i]);
            }
            return newids;
        }
        private void writepageinfo(int totalpagecount)
        {
            // Rebuilt on every listing; it must run after the model buttons are added because it
            // checks their count.
            pageinfoflpanel.Controls.Clear();
            if (modellistflpanel.Controls.Count == 0)
            {
                // No buttons means no page count or navigation links are shown.
                pageinfoflpanel.Controls.Add(new myLable("暂时没有需要更新的模板！", 0));
                return;
            }
            pageinfoflpanel.Controls.Add(new myLable("共" + totalpagecount
                + "页 当前第" + currpagenumber + "页", 0));
            myLable gprelb = new myLable("上一页", 0);
            // Tag "0" marks the previous-page link and "1" the next-page link, read by pagechange.
            gprelb.Tag = "0";
            gprelb.Click += new EventHandler(pagechange);
            myLable gnextlb = new myLable("下一页", 0);
            gnextlb.Tag = "1";
            gnextlb.Click += new EventHandler(pagechange);

            pageinfoflpanel.Controls.Add(gprelb);
            pageinfoflpanel.Controls.Add(gnextlb);
        }
        private void pagechange(object sender, EventArgs e)
        {
            myLable tps = (myLable)sender;
            int pdo = 1;
            // Only "0" steps back; any other tag steps forward.
            if (tps.Tag.ToString() == "0")
                pdo = -1;
            // No bounds are checked here; the page number the server echoes back in GetNewModels
            // replaces this value.
            currpagenumber = currpagenumber + pdo;
            writemodels();
        }
        private void writestyleinfo()
        {
            XStyleBiz owsb = new XStyleBiz(Program.EditorPath, "", "");
            DataTable dt1 = owsb.GetStylesList();
            // The "所有风格" row with seq -1 is added only when there are at least two styles; with
            // one style that style is the only choice.
            if (dt1.Rows.Count > 1)
            {
                DataRow ndr = dt1.NewRow();
                // Columns are set by position, so the table's first two columns are taken to be
                // the ones bound below as seq and name.
                ndr[0] = "-1";
                ndr[1] = "所有风格";
                dt1.Rows.InsertAt(ndr, 0);
            }
            stylecmb.DataSource = dt1;
            stylecmb.DisplayMember = "name";
            stylecmb.ValueMember = "seq";
        }
        private void writeModelClassList()
        {
            // The index of each name is its big-class seq, stored in Tag and later passed to
            // GetModelClassByBigCSeq.
            string[] strbcs = new string[] { "台历系列", "挂历系列", "海报年历系列", "相册制作", "画册系列", "卡片制作", "杯子系列", "创意家居/生活系列" };
            ModelListItem firstlmii = null;
            for (int i = 0; i < strbcs.Length; i++)
            {
                // Only indexes 3 and 5 become list items; the other names are never shown.
                if (i == 3 || i == 5)
                {
                    ModelListItem lmii = new ModelListItem(strbcs[i], false, true);
                    lmii.Tag = i;
                    lmii.Click += new EventHandler(chosebigitem);
                    modelclassflpanel.Controls.Add(lmii);
                    //xiangce
                    if (i == 3)
                    {
                        firstlmii = lmii;
                    }
                }
            }
            // Auto-selecting the first item expands its sub-classes, which in turn loads the first
            // template page.
            if (firstlmii != null)
            {
                chosebigitem(firstlmii);
            }
        }
        private void chosebigitem(object sender, EventArgs e)
        {
            ModelListItem mii = (ModelListItem)sender;
            chosebigitem(mii);
        }
        private void chosebigitem(ModelListItem mii)
        {
            // Small sub-class items are ignored here; they are handled by chosesmallitem.
            if (mii.ifbig)
            {
                // Selecting expands this item and collapses every other expanded big item;
                // clicking a selected item collapses it.
                if (!mii.ifchose)
                {
                    mii.changechose();
                    showsmallmodeclass(mii);
                    for (int i = 0; i < modelclassflpanel.Controls.Count; i++)
                    {
                        ModelListItem wmii = (ModelListItem)modelclassflpanel.Controls[i];
                        if (wmii.ifbig && wmii.ifchose && !wmii.Tag.Equals(mii.Tag))
                        {
                            wmii.changechose();
                            hiddensmallmodelclass(wmii);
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
        /// Code 2 returns the server's full id list, compared entry by entry with the locally known
        /// ids.
        /// </summary>
        private string getmodelclassids()//获得页面显示对应的模板id
        {
            string ids = "";
            string rtn = dl.GetPage(urlpath + "2");
            ModelBiz dbmb = new ModelBiz(Program.EditorPath, "", "");
            string rrs = dbmb.GetAllModelIds();//判断之前已经下载的元素
            // No answer (no network) is no new template.
            if (rtn == rrs || rtn.Length == 0)
                return "";
            string[] mids = rtn.Split(',');
            string[] exmids = rrs.Split(',');
            mynmids = "";
            for (int i = 0; i < mids.Length; i++)
            {
                bool eqs = false;
                for (int j = 0; j < exmids.Length; j++)
                {
                    if (mids[i] == exmids[j])
                    {
                        eqs = true;
                    }
                }
                // Each missing entry is split at its last '-': "12-3" puts "3" into the returned
                // ids and "12" into mynmids.
                if (!eqs)
                {
                    string smid = mids[i];
                    int lid = mids[i].LastIndexOf("-");
                    string xxid = smid.Substring(0, lid);
                    smid = smid.Substring(lid + 1);
                    if (ids != "")
                    {
                        ids = ids + "," + smid;
                        mynmids = mynmids + "," + xxid;
                    }
                    else
                    {
                        ids = smid;
                        mynmids = mynmids + xxid;
                    }
                }
            }
            return ids;
        }
        private void showsmallmodeclass(ModelListItem mii)//显示小类别
        {
            // The class query is limited to classes holding new templates; when none are new
            // nothing is added under the item, although it is already marked chosen.
            string ids = getmodelclassids();
            if (ids.Length == 0)
            {
                MessageBox.Show("您的模板不需要更新", "城市快相");
                return;
            }
            DataTable dt = mcb.GetModelClassByBigCSeq((int)mii.Tag, ids);
            int dtc = dt.Rows.Count;
            if (dtc > 0)
            {
                ModelListItem firstmii = null;
                for (int i = 0; i < dtc; i++)
                {
                    ModelListItem smii = new ModelListItem(dt.Rows[i][1].ToString(), false, false);
                    smii.Tag = int.Parse(dt.Rows[i][0].ToString());
                    smii.Click += new EventHandler(chosesmallitem);
                    modelclassflpanel.Controls.Add(smii);
                    // Each sub-item is moved to sit right after the big item, in table order, so
                    // hiddensmallmodelclass can later remove the run that follows it.
                    modelclassflpanel.Controls.SetChildIndex(smii, modelclassflpanel.Controls.GetChildIndex(mii) + i + 1);
                    if (i == 0)
                    {
                        firstmii = smii;
                    }
                }
                // The first sub-class is picked again by its child index and, being a small item,
                // is auto-selected to list its templates.
                int smiic = modelclassflpanel.Controls.GetChildIndex(firstmii);
                ModelListItem msmii = (ModelListItem)modelclassflpanel.Controls[smiic];
                if (!msmii.ifbig)
                {
                    chosesmallitem(msmii);
                }
            }
            dt.Dispose();
        }
        private void chosesmallitem(object sender, EventArgs e)
        {
            ModelListItem mii = (ModelListItem)sender;
            chosesmallitem(mii);
        }
        private void chosesmallitem(ModelListItem mii)
        {
            // Selection is one-way here; clicking a chosen sub-class keeps it chosen and reloads
            // its list.
            if (!mii.ifchose)
            {
                mii.changechose();
            }
            for (int i = 0; i < modelclassflpanel.Controls.Count; i++)
            {
                ModelListItem tmii = (ModelListItem)modelclassflpanel.Controls[i];
                // Every other chosen sub-class, under any big item, is deselected.
                if (!tmii.ifbig && tmii.ifchose && !mii.Tag.Equals(tmii.Tag))
                {
                    tmii.changechose();
                }
            }
            currsmallmodelclassseq = (int)mii.Tag;
            // A new sub-class always starts from page 1 with the current style and size filters.
            currpagenumber = 1;
            currsmallmodelclassname = mii.text;
            writemodels();
        }
        private void writemodels()
        {
            modellistflpanel.Controls.Clear();
            int mpn;
            // currpagenumber is passed by ref, so it takes the page number the server reports.
            DataTable dam = GetNewModels(ref currpagenumber,mynmids, currstyleseq, currsmallmodelclassseq, currworksize, perpagenumber,out mpn);
            if (dam.Rows.Count > 0)
            {
                for (int i = 0; i < dam.Rows.Count; i++)
                {
                    // Columns are read by position: 0 seq, 6 mf, 3 name, 4 wsize, 5 mdate; only
                    // the first button is created with true.
                    ModelBtnNew tbn = new ModelBtnNew(i == 0, int.Parse(dam.Rows[i][0].ToString()), int.Parse(dam.Rows[i][6].ToString()), dam.Rows[i][3].ToString(), 0, dam.Rows[i][4].ToString(), DateTime.Parse(dam.Rows[i][5].ToString()), this);
                    modellistflpanel.Controls.Add(tbn);
                }
                // The first listed template becomes the current one until a button reports
                // another.
                currmodelseq = int.Parse(dam.Rows[0][0].ToString());
            }
            // When the server returned nothing, mpn is 0 and the empty list shows the no-update
            // message.
            writepageinfo(mpn);
            dam.Dispose();

            //更新面面显示条件
            string url = urlpath + "9&ssmseq=" + currsmallmodelclassseq;
            string rtn = dl.GetPage(url);
            // String.Split always returns at least one element, so this block always runs; an
            // empty answer gives one empty size entry.
            string[] wsizess = rtn.Split(',');
            if (wsizess.Length > 0)
            {
                DataTable dtcb = new DataTable();
                dtcb.Columns.Add("wsize");
                // "所有尺寸" is offered only when there are two or more sizes, and is placed first.
                if (wsizess.Length > 1)
                {
                    DataRow ndr = dtcb.NewRow();
                    ndr[0] = "所有尺寸";
                    dtcb.Rows.Add(ndr);
                }
                for (int i = 0; i < wsizess.Length; i++)
                {
                    DataRow dr = dtcb.NewRow();
                    dr[0] = wsizess[i];
                    dtcb.Rows.Add(dr);
                }
                sizecmb.DataSource = dtcb;
                sizecmb.DisplayMember = "wsize";
                sizecmb.ValueMember = "wsize";
                // A remembered size is reselected after rebinding; otherwise the first row is
                // selected.
                if (currworksize != "")
                {
                    sizecmb.SelectedValue = currworksize;
                }
                else
                {
                    sizecmb.SelectedIndex = 0;
                }
            }
        }
        private DataTable GetNewModels(ref int pgn,string inseqs, int xstyle, int classseq, string worksize, int perpagecount, out int maxpagenumber)
        {
            DataTable dt = new DataTable();
            // The work size is URL-encoded since it is free text; maxpagenumber=-1 is always sent
            // as is.
            string murl = urlpath + "5&pgn=" + pgn + "&inseqs=" + inseqs + "&xstyle=" + xstyle + "&classseq=" + classseq + "&worksize=" + System.Web.HttpUtility.UrlEncode(worksize) + "&perpagecount=" + perpagecount + "&maxpagenumber=-1";

            string rtn = dl.GetPage(murl);
            // Answer layout: page|maxpage|row|row..., each row holding seven comma-separated
            // fields; "2|5|r1|r2" yields page 2 of 5 with two rows.
            string[] rtns = rtn.Split('|');
            int page;
            // Fewer than two parts or a non-numeric page or max page leaves pgn unchanged and
            // returns a table with no columns.
            if (rtns.Length < 2 || !int.TryParse(rtns[0], out page) || !int.TryParse(rtns[1], out maxpagenumber))
            {
                // An empty or broken answer (no network) lists no templates.
                maxpagenumber = 0;
                return dt;
            }
            pgn = page;
            // With a max page of 0 the returned table has no columns or rows.
            if (maxpagenumber > 0)
            {
                dt.Columns.Add("seq");
                dt.Columns.Add("cname");
                dt.Columns.Add("stylename");
                dt.Columns.Add("name");
                dt.Columns.Add("wsize");
                dt.Columns.Add("mdate");
                dt.Columns.Add("mf");
                for (int i = 2; i < rtns.Length; i++)
                {
                    string[] dts = rtns[i].Split(',');
                    DataRow ndr = dt.NewRow();
                    ndr[0] = dts[0];
                    ndr[1] = dts[1];
                    ndr[2] = dts[2];
                    ndr[3] = dts[3];
                    ndr[4] = dts[4];
                    ndr[5] = dts[5];
                    ndr[6] = dts[6];
                    dt.Rows.Add(ndr);
                    // Files go in bucket id / 100 + 1, so seq 1234 lands in Models/13.
                    if (!Directory.Exists(Program.EditorPath + "/data/Models/" + (int.Parse(dts[0]) / 100 + 1).ToString()))
                    {
                        Directory.CreateDirectory(Program.EditorPath + "/data/Models/" + (int.Parse(dts[0]) / 100 + 1).ToString());
                    }
                    // The kind 3 file of each listed template is downloaded while the page is
                    // built, one request per row.
                    dl.downloadimage(pub.PathCreateEditor(int.Parse(dts[0]), 3, urldatapath), pub.PathCreateEditor(int.Parse(dts[0]), 3, Program.EditorPath));
                }
            }
            return dt;
        }
        /// <summary>
        /// Records the given seq as current and deselects the first other chosen button; the loop
        /// stops after that one.
        /// </summary>
        public void modelsnotchose(int seq)
        {
            currmodelseq = seq;
            for (int i = 0; i < modellistflpanel.Controls.Count; i++)
            {
                ModelBtnNew wmdli = (ModelBtnNew)modellistflpanel.Controls[i];
                if (wmdli.ifchose && wmdli.seq != seq)
                {
                    wmdli.change();
                    break;
                }
            }
        }
        private void hiddensmallmodelclass(ModelListItem mii)
        {
            // Removes the run of small items that directly follows mii, stopping at the next big
            // item or the end.
            int mic = modelclassflpanel.Controls.GetChildIndex(mii);
            if (modelclassflpanel.Controls.Count > mic + 1)
            {
                ModelListItem tmii = (ModelListItem)modelclassflpanel.Controls[mic + 1];
                while (!tmii.ifbig && modelclassflpanel.Controls.Count > mic + 1)
                {
                    // RemoveAt shifts the next item into slot mic + 1, so the same index is
                    // checked again.
                    modelclassflpanel.Controls.RemoveAt(mic + 1);
                    if (modelclassflpanel.Controls.Count > mic + 1)
                    {
                        tmii = (ModelListItem)modelclassflpanel.Controls[mic + 1];
                    }
                }
            }
        }
        private void minpictureBox_Click(object sender, EventArgs e)
        {
            ((Form)Parent).WindowState = FormWindowState.Minimized;
        }

        private void exitbutton_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }
        public void openolddoc(string filepath)
        {
            // A work whose folder is missing is first restored from its file by releasedoc.
            checkdoc(filepath);//判断是否在工作
            MainFrm mf = (MainFrm)Parent;
            string modelinfo;
            System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched.
            xmldoc.XmlResolver = null;
            bool ifable = false;
            try
            {
                xmldoc.Load(filepath);
                ifable = true;
            }
            catch (System.Xml.XmlException e)
            {
                mf.showlangmsg("打开文件失败，请查看作品所在位置是否有跟该作品同名的文件夹，如果存在请把它更名或者移到别处！");
                Console.WriteLine(e.ToString());
            }
            if (ifable)
            {
                // The root's modelinfo attribute is the template seq, found at Models/(seq / 100 +
                // 1)/seq.xml.
                modelinfo = xmldoc.DocumentElement.GetAttribute("modelinfo");
                //判断模板是否存在
                if (File.Exists(Program.EditorPath + "/data/Models/" + (int.Parse(modelinfo) / 100 + 1).ToString() + "/" + modelinfo + ".xml"))
                {
                    // MainFrm receives the loaded document, the path and the template before
                    // switching to page 2.
                    mf.modelinfo = modelinfo;
                    mf.filename = filepath;
                    mf.xmldoc = xmldoc;
                    mf.LoadPage(2);
                }
                else
                {
                    mf.showlangmsg("您要打开的作品对应的模板在您的软件中不存在，不能打开！");
                    // A "z" copy exists only if releasedoc renamed the file this time; the folder
                    // it made and the file are removed and the copy is renamed back.
                    if (File.Exists(filepath + "z"))
                    {
                        iopub.DeleteFolder(filepath.Substring(0, filepath.Length - 4));
                        iopub.deleteFile(filepath);//删除.wtw和文件夹
                        //将wtwz还原
                        File.Move(filepath + "z", filepath);
                    }
                }
            }
        }
        private void checkdoc(string wtwfilepath)
        {
            // The work folder is the path minus its four-character extension: "D:/w/a.cpf" gives
            // "D:/w/a".
            string dirpath = wtwfilepath.Substring(0, wtwfilepath.Length - 4);
            if (!Directory.Exists(dirpath))
            {
                releasedoc(wtwfilepath);
            }
        }
        private void releasedoc(string wtwfilepath)
        {
            MainFrm mf = (MainFrm)Parent;
            // Finds the last '\\' or '/', so both separator styles are accepted.
            int flid = wtwfilepath.LastIndexOfAny(new char[] { '\\', '/' });
            //先将文件命名为.wtwz
            File.Move(wtwfilepath, wtwfilepath + "z");
            string objdir = wtwfilepath.Substring(0, flid + 1);
            // For "D:/w/trip.cpf" objdir is "D:/w/" and workname is "trip".
            string workname = wtwfilepath.Substring(flid + 1, wtwfilepath.Length - flid - 5);
            // The renamed file is read as a zip archive; an empty name from it is treated as a
            // damaged file.
            string zipworkname = iopub.GetZipWTWName(wtwfilepath + "z");
            if (zipworkname.Length > 0)
            {
                // Drops the last four characters of the archive entry name, giving the bare work
                // name.
                zipworkname = zipworkname.Substring(0, zipworkname.Length - 4);
                if (zipworkname == workname)
                {
                    // Names match, so the folders are created and the archive is unpacked straight
                    // into the work's own directory.
                    createdirectorys(objdir, workname);//创建文件夹，还原作品
                    iopub.UnZip(wtwfilepath + "z", objdir);
                }
                else
                {
                    // Names differ, so the archive is unpacked into a new GUID folder, its .cpf
                    // and folder are moved to the work's name, and the temporary folder is
                    // deleted.
                    string newsd = objdir + "/" + Guid.NewGuid().ToString();
                    iopub.UnZip(wtwfilepath + "z", newsd);
                    File.Move(newsd + "/" + zipworkname + ".cpf", objdir + "/" + workname + ".cpf");
                    Directory.Move(newsd + "/" + zipworkname, objdir + "/" + workname);
                    Directory.Delete(newsd);
                    // Created after the move, because Directory.Move fails when the target folder
                    // already exists.
                    createdirectorys(objdir, workname);//创建文件夹，还原作品
                }
            }
            else
            {
                mf.showlangmsg("严重错误，作品文件破坏！");
                // The file gets its original name back so nothing is lost after the message.
                File.Move(wtwfilepath + "z", wtwfilepath);
            }
        }
        private void createdirectorys(string objdir, string workname)
        {
            if (!Directory.Exists(objdir + "/" + workname))
                iopub.CreateDir(objdir + "/" + workname);
            if (!Directory.Exists(objdir + "/" + workname + "/" + Program.inworkphotodirname))
                iopub.CreateDir(objdir + "/" + workname + "/" + Program.inworkphotodirname);
            if (!Directory.Exists(objdir + "/" + workname + "/" + Program.inworkphotodirname + "/textpic"))
                iopub.CreateDir(objdir + "/" + workname + "/" + Program.inworkphotodirname + "/textpic");
            // SetAttributes replaces all attributes, so each folder ends up with Hidden as its
            // only attribute.
            File.SetAttributes(objdir + "/" + workname, System.IO.FileAttributes.Hidden);
            File.SetAttributes(objdir + "/" + workname + "/" + Program.inworkphotodirname, System.IO.FileAttributes.Hidden);
            File.SetAttributes(objdir + "/" + workname + "/" + Program.inworkphotodirname + "/textpic", System.IO.FileAttributes.Hidden);
        }
       
        private void createsfdir()
        {
            if (!Directory.Exists(Program.workdir))
            {
                Directory.CreateDirectory(Program.workdir);
            }
        }
        public void dbclicknewfile(int seq)
        {
            // Uses the given template seq instead of the one currently selected in the list.
            currmodelseq = seq;
            newfile();
        }
        private void menubtn_newfile_Click(object sender, EventArgs e)
        {
            newfile();
        }
        private void newfile()
        {
            SaveFileDialog sfd = new SaveFileDialog();
            createsfdir();
            sfd.InitialDirectory = Program.workdir;
            sfd.DefaultExt = "cpf";
            sfd.Filter = "cpf文件|*.cpf";
            sfd.RestoreDirectory = true;
            sfd.Title = "新建城市快相作品";
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                sfd.Dispose();//回收
                this.Refresh();
                System.Threading.Thread.Sleep(500);
                string filepath = sfd.FileName;
                // The work folder shares the file's name without its four-character extension.
                string filedirpath = filepath.Substring(0, filepath.Length - 4);
                if (Directory.Exists(filedirpath))
                {
                    DirectoryInfo mdir = new DirectoryInfo(filedirpath);
                    // An existing folder is accepted only if it holds no files and at most one
                    // subfolder, which must be the empty photo folder.
                    if (mdir.GetFiles().Length > 0)
                    {
                        ((MainFrm)Parent).showlangmsg("您新建立的文件名字对应的文件夹已经存在，请换个文件名重试！");
                        return;
                    }
                    DirectoryInfo[] mdirs = mdir.GetDirectories();
                    if (mdirs.Length > 1 || (mdirs.Length == 1 && mdirs[0].Name != Program.inworkphotodirname) ||
                        (mdirs.Length == 1 && mdirs[0].Name == Program.inworkphotodirname && mdirs[0].GetFiles().Length>0))
                    {
                        ((MainFrm)Parent).showlangmsg("您新建立的文件名字对应的文件夹已经存在，请换个文件名重试！");
                        return;
                    }
                }
                else
                    Directory.CreateDirectory(filedirpath);
                // CreateDirectory does nothing when a folder exists, so reusing an accepted empty
                // folder is fine.
                Directory.CreateDirectory(filedirpath + "/" + Program.inworkphotodirname);
                Directory.CreateDirectory(filedirpath + "/" + Program.inworkphotodirname + "/textpic");
                File.SetAttributes(filedirpath, System.IO.FileAttributes.Hidden);
                File.SetAttributes(filedirpath + "/" + Program.inworkphotodirname, System.IO.FileAttributes.Hidden);
                File.SetAttributes(filedirpath + "/" + Program.inworkphotodirname + "/textpic", System.IO.FileAttributes.Hidden);
                ((MainFrm)Parent).filename = filepath;
                ((MainFrm)Parent).modelinfo = currmodelseq.ToString();
                //修改标题
                string ctitle = ((MainFrm)Parent).Text;
                // Anything from " [" onward is dropped before the new suffix is added, so "Title
                // [A:x]" becomes "Title [Cards:D:/w/a.cpf]".
                int flid = ctitle.IndexOf(" [");
                if (flid > 0)
                    ctitle = ctitle.Substring(0, flid);
                 ctitle =ctitle+ " [" + currsmallmodelclassname + ":" + filepath + "]";
                ((MainFrm)Parent).Text = ctitle;
                ((MainFrm)Parent).LoadPage(1);
            }
        }

        private void menubtn_openfile_Click(object sender, EventArgs e)
        {
            createsfdir();
            ofd_olddoc.InitialDirectory = Program.workdir;
            System.Windows.Forms.DialogResult dr = ofd_olddoc.ShowDialog();
            if (dr.Equals(DialogResult.OK))
            {
                this.Refresh();
                System.Threading.Thread.Sleep(500);

                // The file is opened only when MainFrm.checkFileExist returns false for it.
                if (!((MainFrm)Parent).checkFileExist(ofd_olddoc.FileName, false))
                    openolddoc(ofd_olddoc.FileName);
            }
        }
        private void menubtn_updatemodel_Click(object sender, EventArgs e)
        {
            ((MainFrm)Parent).LoadPage(0);
        }
        /// <summary>
        /// Order matters: BasicUpdate rewrites the local Style and ModelClass tables that the
        /// category list and style combo read afterwards.
        /// </summary>
        public void Load()
        {
            BasicUpdate();//包含模板属性
            pgbw.Location = GetScreenLocation(pgblbl);
            ElementUpdate();//元素属性
            writeModelClassList();//写入2级产品分类
            writestyleinfo();
        }
        /// <summary>
        /// 得到屏幕坐标
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        private Point GetScreenLocation(Control c)
        {
            // Adds the Left and Top of the control and each ancestor, including the top-level
            // form, with no allowance for borders or title bar, then shifts 100 pixels right.
            Point lx;
            lx = new Point();
            lx = c.Location;
            for (Control c1 = c.Parent; c1 != null; c1 = c1.Parent)
            {
                lx.X = lx.X + c1.Left;
                lx.Y = lx.Y + c1.Top;
            }
            // Example: label at (594, 15), panel at (0, -1), this control at (0, 0), form at (200,
            // 100) gives (794, 114), then (894, 114).
            lx.X = lx.X + 100;
            return lx;
        }

        public void downloadmodel(ModelBtnNew mn)
        {
            int seq = mn.seq;
            //下载文件
            string rtn = dl.GetPage(pub.PathCreateEditor(seq, 4, urldatapath));
            System.Xml.XmlDataDocument xdoc = new System.Xml.XmlDataDocument();
            xdoc.XmlResolver = null;
            xdoc.LoadXml(rtn);
            System.Xml.XmlElement root = xdoc.DocumentElement;
            System.Xml.XmlNodeList same = root.SelectNodes("//img");
            System.Xml.XmlElement tx;
            int txseq;
            System.Collections.ArrayList glids = new System.Collections.ArrayList();
            for (int i = 0; i < same.Count; i++)
            {
                tx = (System.Xml.XmlElement)same[i];
                txseq = int.Parse(tx.GetAttribute("seq"));
                // Only distinct seq values are kept, so an image used twice is downloaded once.
                if (!glids.Contains(txseq))
                    glids.Add(txseq);
            }
            same = root.SelectNodes("//lt");
            System.Collections.ArrayList qrlids = new System.Collections.ArrayList();
            for (int i = 0; i < same.Count; i++)
            {
                tx = (System.Xml.XmlElement)same[i];
                txseq = int.Parse(tx.GetAttribute("seq"));
                if (!qrlids.Contains(txseq))
                    qrlids.Add(txseq);
            }
            // A fresh progress window is created each time, as the previous one is closed at the
            // end of this method.
            pgbw = new PgbWin();
            pgbw.Location = GetScreenLocation(pgblbl);
            // The maximum counts one step per image plus three for saving the XML, fetching the
            // row and saving it; 4 img and 2 lt seqs give 9.
            pgbw.setmax(glids.Count + qrlids.Count + 3);
            pgbw.setini();
            pgbw.Show();
            //m*.基础组件-0
            for (int i = 0; i < glids.Count; i++)
            {
                if (!Directory.Exists(Program.EditorPath + "/data/BgImgs/" + ((int)glids[i] / 100 + 1).ToString()))
                {
                    Directory.CreateDirectory(Program.EditorPath + "/data/BgImgs/" + ((int)glids[i] / 100 + 1).ToString());
                }
                dl.downloadimage(pub.PathCreateEditor((int)glids[i], 0, urldatapath), pub.PathCreateEditor((int)glids[i], 0, Program.EditorPath));
                pgbw.add();
            }
            //m*.镂空图片-2
            for (int i = 0; i < qrlids.Count; i++)
            {
                if (!Directory.Exists(Program.EditorPath + "/data/LayerOuts/" + ((int)qrlids[i] / 100 + 1).ToString()))
                {
                    Directory.CreateDirectory(Program.EditorPath + "/data/LayerOuts/" + ((int)qrlids[i] / 100 + 1).ToString());
                }
                dl.downloadimage(pub.PathCreateEditor((int)qrlids[i], 2, urldatapath), pub.PathCreateEditor((int)qrlids[i], 2, Program.EditorPath));
                pgbw.add();
            }
            if (!Directory.Exists(Program.EditorPath + "/data/Models/" + (seq / 100 + 1).ToString()))
            {
                Directory.CreateDirectory(Program.EditorPath + "/data/Models/" + (seq / 100 + 1).ToString());
            }
            // The template XML is saved last among the files, once its images are in place.
            xdoc.Save(pub.PathCreateEditor(seq, 4, Program.EditorPath));//m*.xml
            pgbw.add();
            // Code 6 returns the template's data row, which savemodel writes to the local
            // database.
            rtn = dl.GetPage(urlpath + "6&id=" + mn.seq.ToString());//将模板写入模板数据库
            pgbw.add();
            ModelBiz mb = new ModelBiz(Program.EditorPath, "", "");
            mb.savemodel(rtn, mn.seq);//m*jpg
            pgbw.add();
            pgblbl.Text = "模板下载更新完成！";
            mn.settext();
            pgbw.Close();
        }
        private void menubtn_website_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.updates.example/");
        }

        private void submitpic_Click(object sender, EventArgs e)
        {
            // The style value is -1 when "所有风格" is chosen, sent as xstyle.
            currstyleseq = int.Parse(stylecmb.SelectedValue.ToString());
            currworksize = sizecmb.SelectedValue.ToString();
            if (currworksize == "所有尺寸")
                currworksize = "";
            // Any filter change returns to the first page before listing again.
            currpagenumber = 1;
            writemodels();
        }
    }
}
