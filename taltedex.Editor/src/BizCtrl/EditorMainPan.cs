/*
 * Edits one album work built from a page model and keeps it in an XML work file, where a work
 * element holds h, m and e groups of page elements, each with photos, texts and smallimages
 * children in that order. One constructor creates a new work by writing that skeleton with an
 * XmlTextWriter and loading it back; the other takes a document already loaded and rebuilds the
 * photo list, the thumbnails and the first page from it. The page on screen exists as child
 * controls of px_main, and SaveCurrPageToXml writes them back into its page element before a page
 * change, a preview or a save. Saving zips the temporary folder beside the work file, removes that
 * folder and moves the archive into the work file's place. Preview renders every page to a bitmap
 * and slices the bitmaps into numbered JPEG files plus a Pages.xml.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using taltedex.Biz;
using taltedex.Editor.Biz;
using taltedex.DAL;
using taltedex.Model;
using taltedex.Pub;

namespace taltedex.Editor.BizCtrl
{
    public class EditorMainPan : UserControl
    {
        #region control area
        #region variable area
        /// <summary>
        /// Prefix for the element-update queries: label1_Click appends "1" to fetch the remote id
        /// list, and downloadElement appends "4&amp;id=" plus an id to fetch the data for one
        /// database row.
        /// </summary>
        const string urlpath = "http://updates.example/albums/softwareinner/getnewmodels.aspx?f=";
        /// <summary>
        /// Remote root passed to PathCreateEditor in place of the local editor path, so a
        /// downloaded element is addressed the same way as its local copy.
        /// </summary>
        const string urldatapath = "http://updates.example/albums";
        Pub.Pub pub = new Pub.Pub();
        ImagesPub imgpub = new ImagesPub();
        IOPub iopub = new IOPub();
        XmlPub xp = new XmlPub();
        /// <summary>
        /// One downloader serves the id list, the element files and the row data in label1_Click
        /// and downloadElement.
        /// </summary>
        Download dl = new Download();

        /// <summary>
        /// Progress window for the constructors and for label1_Click: setmax is given the number of
        /// steps, and add is called once after each step.
        /// </summary>
        PgbWin pgbw = new PgbWin();
        void pgbwshow() { pgbw.Show(); }

        /// <summary>
        /// Drag ghost for a list item. showmovepicbutton creates it, setposformovepicbutton adds it
        /// to this control on the first move, and movepicbtnmain reads its position, path and
        /// pictype on drop before hiddenmovepicbutton removes and disposes it.
        /// </summary>
        PicItem picbuttonformove = null;

        /// <summary>
        /// Page model read by GetModelInfo. Any of its hpages, mpages and epages arrays may be
        /// null, and most code checks each one before use.
        /// </summary>
        Model.Model model = null;
        /// <summary>
        /// 1-based number of the page on screen, matching the pagenumber attribute of its page
        /// element; set by pageinfovar.
        /// </summary>
        int CurrPageNumber = 1;
        private string workfilename = "";
        private string modelinfo = "";
        /// <summary>
        /// Temporary folder for the work: the work file path minus its last four characters, so
        /// "D:/w/a.abc" gives "D:/w/a". It holds the photo folder and the per-page preview PNG
        /// files.
        /// </summary>
        public string tmpdir = "";
        private string workphotopath = "";
        /// <summary>
        /// Used only by the first constructor to write the new work skeleton; once it is closed,
        /// all reads and writes go through xmlDoc.
        /// </summary>
        XmlTextWriter xmlWriter = null;
        /// <summary>
        /// Live work document. GetPageByPagenumber looks pages up in it, and SaveCurrPageToXml
        /// saves it to workfilename after each page is written back.
        /// </summary>
        XmlDocument xmlDoc = null;
        MainFrm form1 = null;
        /// <summary>
        /// Total number of pages. It is taken from the model on a new work and from the count of
        /// page elements on a reopened one, and it sizes pgbs and the preview bitmap array.
        /// </summary>
        int pagecount = 0;
        /// <summary>
        /// Largest zoom over all model pages, recomputed by GetModelMaxZoom on every GetModelInfo.
        /// </summary>
        float maxzoom = 0;

        /// <summary>
        /// Which list the right panel shows: 1 layouts, 2 backgrounds, 3 and 4 the two element
        /// classes loaded by ElementListShow. smallclasselementchange derives the element class
        /// from it as the value minus 2.
        /// </summary>
        int currrightpaneltype = 1;
        public Control CurrSelectCtl = null;

        /// <summary>
        /// Number of repetitions of the middle section: model.loop on a new work, or derived from
        /// the page count on reopen.
        /// </summary>
        int LoopCount = 0;
        /// <summary>
        /// One PageButton per page, where index i holds page i+1. At most 12 of them sit in
        /// flp_thpreview at once, and pgbsf and pgbse mark which ones.
        /// </summary>
        PageButton[] pgbs = null;
        /// <summary>
        /// Index given to the next new TextButton. writeworkpageinfo moves it past the largest
        /// index read from the restored text images so a new text does not reuse one.
        /// </summary>
        int textbuttonindex = 0;


        /// <summary>
        /// Model page of the current page, which supplies the layouts and backgrounds offered in
        /// the right panel and drawn in px_main.
        /// </summary>
        PPage CurrPage = null;

        /// <summary>
        /// Zoom of the current model page, passed to PhotoFrame, SmallImage and RtfMaster when they
        /// are created.
        /// </summary>
        float zoom;
        /// <summary>
        /// Zero-based index into the model section array of the current page, read from its
        /// sectionpgmodelnumber attribute minus one.
        /// </summary>
        int CurrPageModelPnumber = 0;
        Image losimage = null;
        /// <summary>
        /// losindex and bgindex choose the layout and the background among CurrPage's alternatives.
        /// SaveCurrPageToXml stores them as the lyimgid and bgimgid attributes, so both must stay
        /// in range for CurrPage.
        /// </summary>
        int losindex = 0;
        Image bgimage;
        int bgindex = 0;

        /// <summary>
        /// When true, the next SelectedIndexChanged of smalltypecmb is ignored and the flag is
        /// cleared. fbbtn and qpbtn set it because assigning DataSource raises that event while
        /// ElementListShow loads the first class itself.
        /// </summary>
        bool ifclicket = true;

        PageButton currpg = null;
        /// <summary>
        /// Photo slot rectangles of the layout last drawn by ShowImageFrame.
        /// </summary>
        RectDist[] rds = null;

        /// <summary>
        /// pgbscount counts buttons added to the strip while a new work is built. pgbsf and pgbse
        /// are the first and last pgbs indexes visible: with 20 pages the window starts at 0..11,
        /// and one click on pagenextpic makes it 1..12.
        /// </summary>
        int pgbscount = 0;
        int pgbsf = 0;
        int pgbse = 0;

        /// <summary>
        /// Element list type last chosen, 3 or 4, so label1_Click can reload the same list after an
        /// update.
        /// </summary>
        int ef = 3;

        /// <summary>
        /// Text button grabbed in px_main_MouseDown; MouseMove and MouseUp forward to it until the
        /// next MouseDown misses every text button.
        /// </summary>
        private TextButton chosedtb = null;
        #endregion

        #region IniMySelf
        /// <summary>
        /// Creates a new work. inimyself must run first because it builds the controls and sets
        /// workfilename and tmpdir. ModelInfoWrite then writes the h, m and e groups inside the
        /// work element, and the file is loaded back so that later lookups by page number work on
        /// an XmlDocument.
        /// </summary>
        public EditorMainPan(string m_modelinfo, string m_workfilename, MainFrm m_form)
        {

            pgbw.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            // Five add calls follow, one after each construction step.
            pgbw.setmax(5);
            // Shown from this thread, which owns it and closes it when the work is built.
            pgbwshow();

            inimyself(m_modelinfo, m_workfilename, m_form);

            pgbw.add();

            // Creates or overwrites the work file in UTF-8; the modelinfo attribute on the root
            // later lets the work be reopened against the same model.
            xmlWriter = new XmlTextWriter(workfilename, System.Text.Encoding.UTF8);
            xmlWriter.Formatting = Formatting.Indented;
            xmlWriter.WriteStartDocument();
            xmlWriter.WriteStartElement("work");
            xmlWriter.WriteAttributeString("modelinfo", modelinfo);

            pgbw.add();
         
            ModelInfoWrite();

            pgbw.add();
            xmlWriter.WriteEndElement();
            // Closing flushes the writer and releases the file, which must happen before Load
            // reads the same path.
            xmlWriter.Close();

            xmlDoc = new XmlDocument();
            // With no resolver, loading does not fetch any external resource the file might refer
            // to.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(workfilename);

            pgbw.add();
           
            writepageinfo();

            pgbw.add();

            pgbw.Close();
        }


        /// <summary>
        /// Reopens a work whose document is already loaded. The order matters: writepiclist needs
        /// xmlDoc to mark used photos, GetModelInfo must precede the thumbnails because they read
        /// section lengths, pageinfovar(1) sets CurrPage, zoom and the layout and background
        /// indexes before the page is drawn, and writeworkpageinfo needs the photo frames drawn
        /// first.
        /// </summary>
        public EditorMainPan(string m_workfilename,XmlDocument m_xmlDoc, string m_modelinfo, MainFrm m_form,bool f)
        {

            pgbw.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            // Six add calls follow for the reopen steps.
            pgbw.setmax(6);
            // Shown from this thread, which owns it and closes it when the work is built.
            pgbwshow();

            xmlDoc = m_xmlDoc;

            pgbw.add();

            inimyself(m_modelinfo, m_workfilename, m_form);

            writepiclist();
            pgbw.add();
           
            GetModelInfo();

            pgbw.add();
            WriteThumbnailPreviewList();
            pgbw.add();
            
            // currpg must be set before the first ChangePage, because GetPreviewThm writes the
            // outgoing page's screenshot into it.
            currpg = pgbs[0];
            XmlElement currpageinfo = pageinfovar(1);
          
            WriteScreenForPage();

            writeworkpageinfo(currpageinfo);

            pgbw.add();

            writepageinfo();

            pgbw.add();

            pgbw.Close();
        }


        /// <summary>
        /// Lists the top-level files of the work's photo folder as PicItems. Only names ending in
        /// .jpg, tested in lower case, are taken, and each is marked used when its lower-cased file
        /// name appears among the photo imagepath attributes of the document.
        /// </summary>
        private void writepiclist()
        {
            ArrayList usedphotolist = GetUsedPicList();

            string[] files = Directory.GetFiles(tmpdir + "/" + Program.inworkphotodirname, "*.*", System.IO.SearchOption.TopDirectoryOnly);

            for (int i = 0; i < files.Length; i++)
            {
                string file = files[i].ToLower();
                if (file.EndsWith(".jpg"))
                {
                    // LastIndexOfAny returns -1 when there is no separator, so m becomes 0 and the
                    // whole name is kept; "c:\w\photos\ab.jpg" gives "ab.jpg".
                    int m = file.LastIndexOfAny(new char[] { '\\', '/' }) + 1;
                    file = file.Substring(m);

                    PicItem pi = new PicItem(files[i], 0);
                    pi.ifused = usedphotolist.Contains(file);
                    pi.changeused();
                    photoflpanel.Controls.Add(pi);
                }
            }


        }
        /// <summary>
        /// Rebuilds the page buttons of a reopened work from its page elements, taking each page's
        /// thumbnail from a saved PNG or rendering it from the document when that file cannot be
        /// loaded.
        /// </summary>
        private void WriteThumbnailPreviewList()
        {
            XmlElement root = xmlDoc.DocumentElement;
            // "//page" returns the pages in document order, h then m then e, which is also the
            // order in which pagenumber was assigned, so index i stands for page i+1.
            XmlNodeList pnl = root.SelectNodes("//page");

            if (pnl.Count > 0)
            {
                pagecount = pnl.Count;

                // At most 12 buttons show at once, so the last visible index is 11, or the last
                // page when there are fewer pages.
                if (pagecount > 12)
                {
                    pgbse = 11;
                }
                else
                {
                    pgbse = pagecount - 1;
                }
               
                // LoopCount is derived only when the model has middle pages, to avoid dividing by
                // zero.
                if (model.mpages != null && model.mpages.Length > 0)
                {
                    int hc = 0; int oc = 0; int ec = 0;
                    if (model.hpages != null && model.hpages.Length > 0) { hc = model.hpages.Length; }
                    if (model.epages != null && model.epages.Length > 0) { ec = model.epages.Length; }
                    oc = model.mpages.Length;
                    // Integer division: 2 header pages, 1 end page, 3 middle model pages and 20
                    // pages in all give (20-2-1)/3 = 5.
                    LoopCount = (pnl.Count - hc - ec) / oc;
                }

                pgbs = new PageButton[pnl.Count];

                Bitmap btpreview;

                byte flag = 0;             

                for (int i = 0; i < pnl.Count; i++)
                {
                    try
                    {
                        // The thumbnail file is named by page number inside tmpdir; any load
                        // failure falls back to rendering the page.
                        btpreview = new Bitmap(tmpdir + "/" + (i + 1).ToString() + ".png");
                    }
                    catch
                    {

                        btpreview = CreatePageButtonImageByNum(i+1,true);
                    }
                    // The section flag given to the button: 0 for h, 1 for m, 2 for e. Any other
                    // parent name keeps the previous page's flag.
                    switch (pnl[i].ParentNode.Name)
                    {
                        case "h":
                            {
                                flag = 0;
                            }                            
                            break;
                        case "m":
                            {
                                flag = 1;
                               
                            }
                            break;
                        case "e":
                            {
                                flag = 2;
                            }
                            break;
                    }
                    XmlElement el = GetPageByPagenumber(i+1);
                    // byte.Parse throws on a missing attribute or on a value above 255.
                    byte sectionPageMNumber =byte.Parse( el.GetAttribute("sectionpgmodelnumber"));
                    string pagename = el.GetAttribute("name");
                    pgbs[i] = new PageButton(btpreview, flag, 1, sectionPageMNumber, i + 1, this,pagename);

                    // Only the first 12 buttons go into the strip; the rest are added as the strip
                    // scrolls.
                    if (i < 12)
                    {
                        flp_thpreview.Controls.Add(pgbs[i]);
                    }
                }
            }

        }

        /// <summary>
        /// Builds the page buttons and writes the h, m and e elements of a new work in that order;
        /// each element is written even when its section is empty. vcount is shared across the
        /// three calls, so page numbers run on from one section to the next.
        /// </summary>
        private void WriteThumbnailPreviewListAndInitWorkFile()
        {

            pgbs = new PageButton[pagecount];

            int vcount = 0;

            xmlWriter.WriteStartElement("h");
            if (model.hpages != null)
            {
                addpagegroup(model.hpages, 1, ref vcount, 0);
            }
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement("m");
            if (model.mpages != null)
            {
                // Only the middle section is repeated, model.loop times; the header and end
                // sections are written once each.
                addpagegroup(model.mpages, model.loop, ref vcount, 1);
                LoopCount = model.loop;
            }
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement("e");
            if (model.epages != null)
            {
                addpagegroup(model.epages, 1, ref vcount, 2);
            }
            xmlWriter.WriteEndElement();

            // Selects the first thumbnail, so the model is expected to produce at least one page.
            currpg = (PageButton)flp_thpreview.Controls[0];

            currpg.doselect();
        }
        /// <summary>
        /// Picks the first page of the model to show: the first header page, else the first middle
        /// page, else the first end page without a further check, together with that page's zoom.
        /// It then sets pagecount, draws that page and writes the work skeleton.
        /// </summary>
        private void ModelInfoWrite()
        {
            GetModelInfo();

            PPage myfirstpage = null;
            if (model.hpages != null && model.hpages.Length > 0)
            {
                myfirstpage = model.hpages[0].ppage;
                zoom = model.hpages[0].zoom;
            }
            else if (model.mpages != null && model.mpages.Length > 0)
            {
                myfirstpage = model.mpages[0].ppage;
                zoom = model.mpages[0].zoom;
            }
            else
            {
                myfirstpage = model.epages[0].ppage;
                zoom = model.epages[0].zoom;
            }

            CurrPage = myfirstpage;
            int currpages = 0;
            try
            {
                currpages = myfirstpage.los[0].rds.Length;
            }
            catch
            {
            }

            // pagecount must be set before WriteThumbnailPreviewListAndInitWorkFile, which sizes
            // pgbs from it.
            pagecount = getDefaultpagecount();

            WriteScreenForPage();

            WriteThumbnailPreviewListAndInitWorkFile();

        }

        /// <summary>
        /// Refills the right list only for layouts (1) and backgrounds (2); for types 3 and 4 the
        /// element list stays as it is. It then draws CurrPage with losindex and bgindex, which
        /// must be valid for it.
        /// </summary>
        private void WriteScreenForPage()
        {
            switch (currrightpaneltype)
            {
                case 1:
                    WriteLayOut(CurrPage.los);
                    break;
                case 2:
                    WriteBgImage(CurrPage.bgimgs);
                    break;
            }            
            WriteMainPanel(CurrPage.los[losindex], CurrPage.bgimgs[bgindex]);
        }
        /// <summary>
        /// Shows the background alternatives of the current page. If the class combo box is present
        /// it is removed and the list goes back to the position and height that ElementListShow had
        /// shifted down to make room.
        /// </summary>
        private void WriteBgImage(Bgimage[] mybgimg)
        {
            elementflpanel.Controls.Clear();
            if (MainPicBox.Controls.Contains(smalltypecmb))
            {
                MainPicBox.Controls.Remove(smalltypecmb);
                elementflpanel.Location = new Point(6, 74);
                elementflpanel.Height = 314;
            }
            for (int i = 0; i < mybgimg.Length; i++)
            {
                // Kind 0 addresses background files. In this class kind 1 addresses element files,
                // kind 2 layout files and kind 4 the model file.
                string p = pub.PathCreateEditor(mybgimg[i].seq, 0, Program.EditorPath);
                // Item type 2 marks a background, which movepicbtnmain sends to movepic_pagebg on
                // drop.
                PicItem pi = new PicItem(p, 2);
                elementflpanel.Controls.Add(pi);
            }

        }
        /// <summary>
        /// Shows the layout alternatives of the current page, restoring the list geometry the same
        /// way as WriteBgImage.
        /// </summary>
        private void WriteLayOut(LayOut[] los)
        {
            elementflpanel.Controls.Clear();
            if (MainPicBox.Controls.Contains(smalltypecmb))
            {
                MainPicBox.Controls.Remove(smalltypecmb);
                elementflpanel.Location = new Point(6, 74);
                elementflpanel.Height = 314;
            }
            for (int i = 0; i < los.Length; i++)
            {
                string p = pub.PathCreateEditor(los[i].seq, 2, Program.EditorPath);
                // Item type 1 marks a layout, which movepicbtnmain sends to movepic_pagelayout on
                // drop.
                PicItem pi = new PicItem(p, 1);
                elementflpanel.Controls.Add(pi);
            }

        }

        /// <summary>
        /// Draws the background, then the photo frames, the latter only when the layout defines
        /// slot rectangles.
        /// </summary>
        private void WriteMainPanel(LayOut los, Bgimage mbg)
        {
            ShowBGImage(mbg);
            if (los.rds != null)
            {
                ShowImageFrame(los);
            }
        }


        private void ShowBGImage(Bgimage mbg)
        {
            // A 32-bit copy: under Mono, a page shown from the 24-bit JPEG keeps the photos of the
            // see-through frames on it from being drawn.
            bgimage = new Bitmap(Image.FromFile(pub.PathCreateEditor(mbg.seq, 0, Program.EditorPath)));
            // bgimage is also the image whose size gives the centering offsets used elsewhere.
            px_main.Image = bgimage;
        }

        /// <summary>
        /// Removes plain PictureBoxes and PhotoFrames from px_main, matched by type-name suffix,
        /// while TextButtons and SmallImages stay. The matches are collected first because removing
        /// during the index loop would shift later controls and skip some of them.
        /// </summary>
        private void ClearPXMain()
        {
            ArrayList removepic = new ArrayList();
            for (int i = 0; i < px_main.Controls.Count; i++)
            {
                string t = px_main.Controls[i].GetType().ToString();
                if (t.EndsWith("PictureBox") || t.EndsWith("PhotoFrame"))
                {
                    removepic.Add(px_main.Controls[i]);
                }
            }
            for (int i = 0; i < removepic.Count; i++)
            {
                px_main.Controls.Remove((Control)removepic[i]);
            }
        }
        /// <summary>
        /// Puts one PhotoFrame on px_main per slot rectangle of the layout, each with a copy of the
        /// layout image. Since px_main centers its image, a frame's position is its slot start plus
        /// the centering offset: a box 613 wide with a 500 wide image adds (613-500)/2 = 56.
        /// Negative starts are clamped to 0.
        /// </summary>
        private void ShowImageFrame(LayOut los)
        {
            rds = los.rds;
            losimage = Image.FromFile(pub.PathCreateEditor(los.seq, 2, Program.EditorPath));
            Bitmap img = new Bitmap(losimage);

            ClearPXMain();

            if (rds != null)
            {
                for (byte i = 0; i < rds.Length; i++)
                {
                    // The loop index becomes the frame's index, which is the value later stored as
                    // the photo element's id.
                    PhotoFrame pf = new PhotoFrame(rds[i], img, i, zoom);
                    pf.BackColor = Color.Transparent;
                    pf.Left = (rds[i].startX < 0 ? 0 : (int)rds[i].startX) + (px_main.Width - px_main.Image.Width) / 2;
                    pf.Top = (rds[i].startY < 0 ? 0 : (int)rds[i].startY) + (px_main.Height - px_main.Image.Height) / 2;
                    px_main.Controls.Add(pf);
                }
            }
        }
        /// <summary>
        /// Page count of a new work: header pages plus loop times middle pages plus end pages. With
        /// 2, 3 repeated 4 times and 1 this is 2+12+1 = 15.
        /// </summary>
        private int getDefaultpagecount()
        {
            int pagec = 0;
            if (model.hpages != null)
            {
                pagec += model.hpages.Length;
            }
            if (model.mpages != null)
            {
                pagec += model.loop * model.mpages.Length;
            }
            if (model.epages != null)
            {
                pagec += model.epages.Length;
            }
            return pagec;
        }

        /// <summary>
        /// modelinfo holds the model's sequence number as text; it is parsed and turned into the
        /// path of the model file, which is then read into model.
        /// </summary>
        private void GetModelInfo()
        {
            string file = pub.PathCreateEditor(int.Parse(modelinfo), 4, Program.EditorPath);

            model = xp.ReadEditorXml(file);

            GetModelMaxZoom();

        }

        /// <summary>
        /// Scans the three sections and keeps the largest page zoom, skipping null sections.
        /// </summary>
        private float GetModelMaxZoom()
        {
            maxzoom = 0;
            if (model.hpages != null)
            {
                for (int i = 0; i < model.hpages.Length; i++)
                {
                    if (model.hpages[i].zoom > maxzoom)
                    {
                        maxzoom = model.hpages[i].zoom;
                    }
                }
            }
            if (model.mpages != null)
            {
                for (int i = 0; i < model.mpages.Length; i++)
                {
                    if (model.mpages[i].zoom > maxzoom)
                    {
                        maxzoom = model.mpages[i].zoom;
                    }
                }
            }
            if (model.epages != null)
            {
                for (int i = 0; i < model.epages.Length; i++)
                {
                    if (model.epages[i].zoom > maxzoom)
                    {
                        maxzoom = model.epages[i].zoom;
                    }
                }
            }
            return maxzoom;
        }
        /// <summary>
        /// Adds the buttons and writes the page elements for one section, repeated loop times.
        /// Background and layout alternatives are chosen by repetition modulo their count, so
        /// repetitions cycle through them: with 3 backgrounds, repetition 4 uses background 4 mod 3
        /// = 1.
        /// </summary>
        private void addpagegroup(Model.Page[] pages, int loop, ref int vcount, byte m_flag)
        {

            int bgimgid = 0, lyimgid = 0;
            for (int h = 0; h < loop; h++)
            {
                for (int i = 0; i < pages.Length; i++)
                {
                    bgimgid = h % pages[i].ppage.bgimgs.Length;
                    lyimgid = h % pages[i].ppage.los.Length;
                    // The thumbnail is the background with the layout's marks painted onto it by
                    // GetBGLoyImage.
                    Bitmap bmp = GetBGLoyImage(new Bitmap(pub.PathCreateEditor(pages[i].ppage.los[lyimgid].seq, 2, Program.EditorPath)), new Bitmap(pub.PathCreateEditor(pages[i].ppage.bgimgs[bgimgid].seq, 0, Program.EditorPath)));

                    // The button gets the section flag, the 1-based repetition, the 1-based model
                    // page within the section and the page number.
                    pgbs[vcount] = new PageButton(bmp, m_flag,(byte)( h + 1), (byte)(i + 1), vcount + 1, this,pages[i].pagename);

                    if (pgbscount < 12)
                    {
                        flp_thpreview.Controls.Add(pgbs[vcount]);
                        pgbse = pgbscount;
                        pgbscount++;
                    }
                    // Each page element gets empty photos, texts and smallimages children in this
                    // fixed order; the rest of the class reads them by position as ChildNodes[0],
                    // [1] and [2], so the order must be kept.
                    xmlWriter.WriteStartElement("page");
                    xmlWriter.WriteAttributeString("name", pages[i].pagename);
                    xmlWriter.WriteAttributeString("sectionpgmodelnumber", (i + 1).ToString());
                    xmlWriter.WriteAttributeString("pagenumber", (vcount + 1).ToString());
                    xmlWriter.WriteAttributeString("bgimgid", bgimgid.ToString());
                    xmlWriter.WriteAttributeString("lyimgid", lyimgid.ToString());
                    xmlWriter.WriteStartElement("photos");
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteStartElement("texts");
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteStartElement("smallimages");
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();
                    vcount++;

                }
            }
        }

        /// <summary>
        /// Paints the layout's marks onto the background in place and returns the background
        /// bitmap. Where any of a layout pixel's first three bytes exceeds 64, the matching
        /// background pixel is set to a fixed opaque color. Both locks use the background's size,
        /// so the layout must be at least that large.
        /// </summary>
        private unsafe Bitmap GetBGLoyImage(Bitmap btlos, Bitmap btbg)
        {
            int width = btbg.Width;
            int height = btbg.Height;

            System.Drawing.Imaging.BitmapData srcBmpData = btlos.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            System.Drawing.Imaging.BitmapData disBmpData = btbg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

            //  指向位图数据的指针         
            byte* srcPtr = (byte*)(srcBmpData.Scan0.ToPointer());
            byte* disPtr = (byte*)(disBmpData.Scan0.ToPointer());
            byte pixelvalue = 64;
            for (int y = 0; y < height; y++)
            {
                //逐个像素处理
                for (int x = 0; x < width; x++)
                {
                    // In Format32bppArgb memory the first three bytes of a pixel are blue, green
                    // and red, so this tests the color channels and not alpha.
                    if (*srcPtr > pixelvalue || *(srcPtr + 1) > pixelvalue || *(srcPtr + 2) > pixelvalue)
                    {
                        *disPtr = 239;
                        *(disPtr + 1) = 203;
                        *(disPtr + 2) = 184;
                        *(disPtr + 3) = 255;
                    }
                    //计算位置          
                    srcPtr += 4;
                    disPtr += 4;
                }
                //位置回到第一列            
                srcPtr += srcBmpData.Stride - width * 4;
                disPtr += disBmpData.Stride - width * 4;
            }
            //位图解锁         
            btlos.UnlockBits(srcBmpData);
            btbg.UnlockBits(disBmpData);
            return btbg;
        }
        /// <summary>
        /// Returns the page element whose pagenumber attribute equals the number, or null when
        /// there is no match or more than one.
        /// </summary>
        private XmlElement GetPageByPagenumber(int pagenumber)
        {
            XmlElement root = xmlDoc.DocumentElement;
            XmlNodeList pnl = root.SelectNodes("//page[@pagenumber=" + pagenumber + "]");
            XmlElement pn = null;
            if (pnl.Count == 1)
            {
                pn = (XmlElement)pnl[0];
            }
            return pn;
        }

        /// <summary>
        /// Renders one page from the document: its background, then each photo with an image drawn
        /// into its slot, then the text images, then the small images, so later layers cover
        /// earlier ones. The background and layout come from the page's section, its model page
        /// number minus one, and its bgimgid and lyimgid.
        /// </summary>
        private Bitmap CreatePageButtonImageByNum(int pagenum,bool ispreview)
        {
            float currzoom = 1.0f;


            Bitmap newbitmap;
            Bgimage currpageBgimg = new Bgimage();
            LayOut currpageLo = new LayOut();
            XmlElement currpage = GetPageByPagenumber(pagenum);

            switch (currpage.ParentNode.Name)
            {
                case "h":
                    {
                        currpageBgimg = model.hpages[int.Parse(currpage.GetAttribute("sectionpgmodelnumber")) - 1].ppage.bgimgs[int.Parse(currpage.GetAttribute("bgimgid"))];
                        currpageLo = model.hpages[int.Parse(currpage.GetAttribute("sectionpgmodelnumber")) - 1].ppage.los[int.Parse(currpage.GetAttribute("lyimgid"))]; 
                        currzoom = model.hpages[int.Parse(currpage.GetAttribute("sectionpgmodelnumber")) - 1].zoom;
                    }
                    break;
                case "m":
                    {
                        currpageBgimg = model.mpages[int.Parse(currpage.GetAttribute("sectionpgmodelnumber")) - 1].ppage.bgimgs[int.Parse(currpage.GetAttribute("bgimgid"))];
                        currpageLo = model.mpages[int.Parse(currpage.GetAttribute("sectionpgmodelnumber")) - 1].ppage.los[int.Parse(currpage.GetAttribute("lyimgid"))];
                        currzoom = model.mpages[int.Parse(currpage.GetAttribute("sectionpgmodelnumber")) - 1].zoom;
                    }
                    break;
                case "e":
                    {
                        currpageBgimg = model.epages[int.Parse(currpage.GetAttribute("sectionpgmodelnumber")) - 1].ppage.bgimgs[int.Parse(currpage.GetAttribute("bgimgid"))];
                        currpageLo = model.epages[int.Parse(currpage.GetAttribute("sectionpgmodelnumber")) - 1].ppage.los[int.Parse(currpage.GetAttribute("lyimgid"))];
                        currzoom = model.epages[int.Parse(currpage.GetAttribute("sectionpgmodelnumber")) - 1].zoom;
                    }
                    break;
            }

            // All drawing goes onto the bitmap returned by CopyImage, which becomes the result.
            newbitmap = imgpub.CopyImage(new Bitmap(pub.PathCreateEditor(currpageBgimg.seq, 0, Program.EditorPath)));

            // ChildNodes[0] is the photos element; a photo whose imagepath is empty is skipped.
            for (int i = 0; i < currpage.ChildNodes[0].ChildNodes.Count; i++)
            {
                XmlElement photoxe = (XmlElement)currpage.ChildNodes[0].ChildNodes[i];

                int rdIndex = int.Parse(photoxe.GetAttribute("id"));
                RectDist rd = currpageLo.rds[rdIndex];
                string imgpath = photoxe.GetAttribute("imagepath");

                if (imgpath.Length > 0)
                {
                    int moveX = int.Parse(photoxe.GetAttribute("x"));
                    int moveY = int.Parse(photoxe.GetAttribute("y"));
                    string seq = photoxe.GetAttribute("seq");

                    // A non-empty seq is an element number, turned into that element's file path
                    // for the photo's border; otherwise an empty string is passed.
                    if (seq.Length > 0)
                    {
                        seq = pub.PathCreateEditor(int.Parse(seq), 1, Program.EditorPath);
                    }

                    drawPhoto(tmpdir + "/"+Program.inworkphotodirname+"/" + imgpath, photoxe,currzoom, newbitmap,rd, pub.PathCreateEditor(currpageLo.seq, 2, Program.EditorPath), seq,ispreview);
                }
            }


            // ChildNodes[1] holds the texts; each text image is drawn at its stored x, y, w and h.
            for (int i = 0; i < currpage.ChildNodes[1].ChildNodes.Count; i++)
            {
                XmlElement textxe = (XmlElement)currpage.ChildNodes[1].ChildNodes[i];

                string textpath = tmpdir + "/"+Program.inworkphotodirname+"/" + textxe.GetAttribute("textimg");

                int width = int.Parse(textxe.GetAttribute("w"));
                int height = int.Parse(textxe.GetAttribute("h"));

                int moveX = int.Parse(textxe.GetAttribute("x"));
                int moveY = int.Parse(textxe.GetAttribute("y"));


                imgpub.DrawImage(textpath, new Rectangle(moveX, moveY, width, height), newbitmap);
            }


            // ChildNodes[2] holds the small images, drawn from their element files at the stored
            // rectangle.
            for (int i = 0; i < currpage.ChildNodes[2].ChildNodes.Count; i++)
            {
                XmlElement sixe = (XmlElement)currpage.ChildNodes[2].ChildNodes[i];
                string simgpath = pub.PathCreateEditor(int.Parse(sixe.GetAttribute("seq")), 1, Program.EditorPath);

                int width = int.Parse(sixe.GetAttribute("w"));
                int height = int.Parse(sixe.GetAttribute("h"));

                int moveX = int.Parse(sixe.GetAttribute("x"));
                int moveY = int.Parse(sixe.GetAttribute("y"));

                imgpub.DrawImage(simgpath, new Rectangle(moveX, moveY, width, height), newbitmap);
            }

            return newbitmap;
        }


        private void drawPhoto(string path, int zoomx, int zoomy,float srczoom, Bitmap backimage, RectDist rd, string lospath,string flowerborder, bool ispreview)
        {

            Image img = Image.FromFile(path);

            Size basebmpsize = new Size(backimage.Width, backimage.Height);
            Rectangle srcrect = new Rectangle(0,0,img.Width,img.Height);
            Size srcsize = new Size((int)(img.Width/srczoom),(int)(img.Height/srczoom));

            if (!ispreview)
            {
                if (zoomx >= 0)
                {
                    if (rd.startX < 0)
                    {
                        srcsize.Width += (int)rd.startX;
                        srcrect.X-= (int)(rd.startX * srczoom);
                    }
                    if (rd.endX > basebmpsize.Width)
                    {
                        srcsize.Width -= (int)(rd.endX - basebmpsize.Width);
                    }
                }
                if (zoomy >= 0)
                {
                    if (rd.startY < 0)
                    {
                        srcsize.Height += (int)(rd.startY);
                        srcrect.Y -=(int)(rd.startY * srczoom);
                    }
                    if (rd.endY > basebmpsize.Height)
                    {
                        srcsize.Height -= (int)(rd.endY - basebmpsize.Height);
                    }
                }
            }
            srcrect.Width = (int)(srcsize.Width * srczoom);
            srcrect.Height =(int)( srcsize.Height * srczoom);
            if (srcsize.Width > 0 && srcsize.Height > 0)
            {
                img = imgpub.GetBitmapByRectangle(img, srcsize, srcrect);
                Point movepo = new Point((int)(rd.startX - 2 < 0 ? -zoomx : rd.startX - 2 - zoomx), (int)(rd.startY - 2 < 0 ? -zoomy : rd.startY - 2 - zoomy));
                backimage = imgpub.DrawPhotoInImage(backimage, (Bitmap)img, movepo, rd, lospath, flowerborder);
            }
        }


        /// <summary>
        /// Crops a stored photo to what its frame shows and draws it into the page. The crop is
        /// objRect scaled by j and shifted by srcRect's origin, then clamped to the image. With an
        /// even picshowmode, j is the smaller of the width and height ratios of srcRect to objRect;
        /// with an odd mode, j is the page zoom.
        /// </summary>
        private void drawPhoto(string path, XmlElement myphotoxe,float srczoom, Bitmap backimage, RectDist rd, string lospath, string flowerborder,bool ispreview)
        {

            Image img = Image.FromFile(path);


            Size basebmpsize = new Size(backimage.Width, backimage.Height);

            Rectangle srcrect = GetRectByString(myphotoxe.GetAttribute("srcRect"));
            Rectangle objrect = GetRectByString(myphotoxe.GetAttribute("objRect"));
            byte picshowmode = byte.Parse(myphotoxe.GetAttribute("picshowmode"));

            Size srcsize = new Size();
            srcsize.Width = (int)(rd.endX - rd.startX);
            srcsize.Height = (int)(rd.endY - rd.startY);

            Rectangle myrect = new Rectangle();
          
            float j;
            if (picshowmode % 2 == 0)
            {
                // With srcRect 0|0|800|600 and objRect 10|20|400|400 the ratios are 2 and 1.5;
                // since 2 > 1.5, j = 1.5, giving the crop (15,30,600,600) before clamping.
                if (srcrect.Width * 1.0 / objrect.Width > srcrect.Height * 1.0 / objrect.Height)
                {
                    j = (float)(srcrect.Height * 1.0 / objrect.Height);
                }
                else
                {
                    j = (float)(srcrect.Width * 1.0 / objrect.Width);
                }
            }
            else
            {
                j = srczoom;
            }
            Rectangle move2rect = new Rectangle((int)(objrect.X * j), (int)(objrect.Y * j), (int)(objrect.Width * j), (int)(objrect.Height * j));
            move2rect.X += srcrect.X;
            move2rect.Y += srcrect.Y;
            // Clamping to the image: for an 800x600 photo the crop above has 30+600 > 600, so its
            // height becomes 570.
            if (move2rect.X + move2rect.Width > img.Width)
            {
                move2rect.Width = img.Width - move2rect.X;
            }
            if (move2rect.Y + move2rect.Height > img.Height)
            {
                move2rect.Height = img.Height - move2rect.Y;
            }
            myrect = move2rect;

            // In odd modes the output keeps the crop's size; in even modes it is stretched to the
            // slot's width and height.
            if (picshowmode % 2 != 0)
            {
                srcsize.Width = myrect.Width;
                srcsize.Height = myrect.Height;
            }

            if (srcsize.Width > 0 && srcsize.Height > 0)
            {
               
                img = imgpub.GetBitmapByRectangle(img, srcsize, myrect);
                // The photo is drawn 2 pixels up and left of its slot start, clamped at 0.
                Point movepo = new Point((int)(rd.startX - 2 < 0 ? 0 : rd.startX - 2), (int)(rd.startY - 2 < 0 ? 0 : rd.startY - 2));
                backimage = imgpub.DrawPhotoInImage(backimage, (Bitmap)img, movepo, rd, lospath, flowerborder);
            }
        }
        #endregion

        private void writepageinfo()
        {
        }

        #region IFrame

        /// <summary>
        /// Shared setup of both constructors. It turns off WinForms' cross-thread access check for
        /// the whole process, builds the designer controls and derives tmpdir and the photo folder
        /// from the work file path. Each skin image is loaded from a path relative to the current
        /// directory; a missing file leaves that control's default look.
        /// </summary>
        private void inimyself(string m_modelinfo, string m_workfilename, MainFrm m_form)
        {
            Control.CheckForIllegalCrossThreadCalls = false;

            InitializeComponent();
            modelinfo = m_modelinfo;
            workfilename = m_workfilename;
           
            form1 = m_form;
            // Drops a four-character extension, for example ".abc", to name the temporary folder
            // after the work file.
            tmpdir = workfilename.Substring(0, workfilename.Length - 4);

            workphotopath = tmpdir + "/"+Program.inworkphotodirname+"/";

            string imgp;
            imgp = "images/Menu_bg.png";
            if (System.IO.File.Exists(imgp))
            {
                MenuPanel.BackgroundImage = Image.FromFile(imgp);
            }
            imgp = "images/menu_impphoto.png";
            if (System.IO.File.Exists(imgp))
            {
                menubtn_impphoto.BackgroundImage = Image.FromFile(imgp);
            }
            imgp = "images/Menu_addtext.png";
            if (System.IO.File.Exists(imgp))
            {
                menubtn_addtext.BackgroundImage = Image.FromFile(imgp);
            }
            imgp = "images/Menu_preview.png";
            if (System.IO.File.Exists(imgp))
            {
                menubtn_preview.BackgroundImage = Image.FromFile(imgp);
            }
            imgp = "images/Menu_savework.png";
            if (System.IO.File.Exists(imgp))
            {
                menubtn_savework.BackgroundImage = Image.FromFile(imgp);
            }
            imgp = "images/Menu_order.png";
            if (System.IO.File.Exists(imgp))
            {
                menubtn_order.BackgroundImage = Image.FromFile(imgp);
            }
            imgp = "images/Menu_back.png";
            if (System.IO.File.Exists(imgp))
            {
                menubtn_back.BackgroundImage = Image.FromFile(imgp);
            }
            imgp = "images/Menu_help.png";
            if (System.IO.File.Exists(imgp))
            {
                Menubtn_help.BackgroundImage = Image.FromFile(imgp);
            }

            // One image object is shared by the three corner boxes of the same position.
            imgp = "images/angle_lt.png";
            if (System.IO.File.Exists(imgp))
            {
                Image img1 = Image.FromFile(imgp);
                pic_angle_lt.BackgroundImage = img1;
                pic_angle_lt1.BackgroundImage = img1;
                pic_angle_lt2.BackgroundImage = img1;
            }
            imgp = "images/angle_rt.png";
            if (System.IO.File.Exists(imgp))
            {
                Image img1 = Image.FromFile(imgp);
                pic_angle_rt.BackgroundImage = img1;
                pic_angle_rt1.BackgroundImage = img1;
                pic_angle_rt2.BackgroundImage = img1;
            }
            imgp = "images/angle_lb.png";
            if (System.IO.File.Exists(imgp))
            {
                Image img1 = Image.FromFile(imgp);
                pic_angle_lb.BackgroundImage = img1;
                pic_angle_lb1.BackgroundImage = img1;
                pic_angle_lb2.BackgroundImage = img1;
            }
            imgp = "images/angle_rb.png";
            if (System.IO.File.Exists(imgp))
            {
                Image img1 = Image.FromFile(imgp);
                pic_angle_rb.BackgroundImage = img1;
                pic_angle_rb1.BackgroundImage = img1;
                pic_angle_rb2.BackgroundImage = img1;
            }

            imgp = "images/pagelast.png";
            if (System.IO.File.Exists(imgp))
            {
                pagelastpic.BackgroundImage = Image.FromFile(imgp);
            }
            imgp = "images/pagenext.png";
            if (System.IO.File.Exists(imgp))
            {
                pagenextpic.BackgroundImage = Image.FromFile(imgp);
            }

            imgp = "images/lobtn.png";
            if (System.IO.File.Exists(imgp))
            {
                this.lobtn.BackgroundImage = Image.FromFile(imgp);
            }
            imgp = "images/bgobtn.png";
            if (System.IO.File.Exists(imgp))
            {
                this.bgbtn.BackgroundImage = Image.FromFile(imgp);
            }
            imgp = "images/fbobtn.png";
            if (System.IO.File.Exists(imgp))
            {
                this.fbbtn.BackgroundImage = Image.FromFile(imgp);
            }
            imgp = "images/qpobtn.png";
            if (System.IO.File.Exists(imgp))
            {
                this.qpbtn.BackgroundImage = Image.FromFile(imgp);
            }

            imgp = "images/editorpagebg.png";
            if (System.IO.File.Exists(imgp))
            {
                this.BackgroundImage = Image.FromFile(imgp);
            }

        }



        /// <summary>
        /// Records the right-panel type and swaps the four tab images: the chosen tab gets its file
        /// without the extra "o" (lobtn, bgbtn, fbbtn, qpbtn) and the others the variant with it.
        /// The download label shows only for types 3 and 4. Any other value changes the type but no
        /// image.
        /// </summary>
        private void changechoserighttype(int f)
        {
            currrightpaneltype = f;
            string imgp;

            switch (f)
            {
                case 1:
                    imgp = "images/lobtn.png";
                    if (System.IO.File.Exists(imgp))
                    {
                        this.lobtn.BackgroundImage = Image.FromFile(imgp);
                    }
                    imgp = "images/bgobtn.png";
                    if (System.IO.File.Exists(imgp))
                    {
                        this.bgbtn.BackgroundImage = Image.FromFile(imgp);
                    }
                    imgp = "images/fbobtn.png";
                    if (System.IO.File.Exists(imgp))
                    {
                        this.fbbtn.BackgroundImage = Image.FromFile(imgp);
                    }
                    imgp = "images/qpobtn.png";
                    if (System.IO.File.Exists(imgp))
                    {
                        this.qpbtn.BackgroundImage = Image.FromFile(imgp);
                    }
                    lbl_element.Visible = false;
                    break;
                case 2:
                    imgp = "images/loobtn.png";
                    if (System.IO.File.Exists(imgp))
                    {
                        this.lobtn.BackgroundImage = Image.FromFile(imgp);
                    }
                    imgp = "images/bgbtn.png";
                    if (System.IO.File.Exists(imgp))
                    {
                        this.bgbtn.BackgroundImage = Image.FromFile(imgp);
                    }
                    imgp = "images/fbobtn.png";
                    if (System.IO.File.Exists(imgp))
                    {
                        this.fbbtn.BackgroundImage = Image.FromFile(imgp);
                    }
                    imgp = "images/qpobtn.png";
                    if (System.IO.File.Exists(imgp))
                    {
                        this.qpbtn.BackgroundImage = Image.FromFile(imgp);
                    }
                    lbl_element.Visible = false;
                    break;
                case 3:
                    imgp = "images/loobtn.png";
                    if (System.IO.File.Exists(imgp))
                    {
                        this.lobtn.BackgroundImage = Image.FromFile(imgp);
                    }
                    imgp = "images/bgobtn.png";
                    if (System.IO.File.Exists(imgp))
                    {
                        this.bgbtn.BackgroundImage = Image.FromFile(imgp);
                    }
                    imgp = "images/fbbtn.png";
                    if (System.IO.File.Exists(imgp))
                    {
                        this.fbbtn.BackgroundImage = Image.FromFile(imgp);
                    }
                    imgp = "images/qpobtn.png";
                    if (System.IO.File.Exists(imgp))
                    {
                        this.qpbtn.BackgroundImage = Image.FromFile(imgp);
                    }
                    lbl_element.Visible = true;
                    break;
                case 4:
                    imgp = "images/loobtn.png";
                    if (System.IO.File.Exists(imgp))
                    {
                        this.lobtn.BackgroundImage = Image.FromFile(imgp);
                    }
                    imgp = "images/bgobtn.png";
                    if (System.IO.File.Exists(imgp))
                    {
                        this.bgbtn.BackgroundImage = Image.FromFile(imgp);
                    }
                    imgp = "images/fbobtn.png";
                    if (System.IO.File.Exists(imgp))
                    {
                        this.fbbtn.BackgroundImage = Image.FromFile(imgp);
                    }
                    imgp = "images/qpbtn.png";
                    if (System.IO.File.Exists(imgp))
                    {
                        this.qpbtn.BackgroundImage = Image.FromFile(imgp);
                    }
                    lbl_element.Visible = true;
                    break;
                default:
                    break;
            }

        }

        #endregion

        #region class event
        /// <summary>
        /// Imports photos chosen in the dialog. Each file is redrawn at full size into a new bitmap
        /// and saved as JPEG in the work's photo folder under a GUID name, so imported TIFFs become
        /// JPEGs and importing the same file twice gives two separate files.
        /// </summary>
        private void menubtn_impphoto_Click(object sender, EventArgs e)
        {
            string[] files = null;
            ofd_openpic.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            ofd_openpic.RestoreDirectory = false;
            if (ofd_openpic.ShowDialog().Equals(DialogResult.OK) == true)
            {
                this.Refresh();
                files = ofd_openpic.FileNames;
                // Disposed after the first import; the dialog object is still used for later
                // imports.
                ofd_openpic.Dispose();
       
            }
            if (files != null)
            {
                int fileslen = files.Length;
                if (fileslen > 0)
                {
                    for (int i = 0; i < fileslen; i++)
                    {
                        string newimagepath = workphotopath + Guid.NewGuid().ToString() + ".jpg";
                        #region save imported photo as jpg
                        System.Drawing.Image origImg = System.Drawing.Image.FromFile(files[i]);
                        System.Drawing.Bitmap s = new System.Drawing.Bitmap(origImg.Width, origImg.Height);
                        Graphics g = Graphics.FromImage(s);
                        g.Clear(Color.Transparent);                      
                        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        g.SmoothingMode = SmoothingMode.HighQuality;
                        g.DrawImage(origImg, new Rectangle(0, 0, s.Width, s.Height), new Rectangle(0, 0, origImg.Width, origImg.Height), GraphicsUnit.Pixel);
                        origImg.Dispose();
                        g.Dispose();
                        s.Save(newimagepath, ImageFormat.Jpeg);
                        s.Dispose();
                        #endregion

                        PicItem pi = new PicItem(newimagepath, 0);
                        photoflpanel.Controls.Add(pi);
                    }
                }
            }
            // With RestoreDirectory false the dialog may leave the current directory changed, and
            // the relative "images/..." paths in this class depend on it, so it is reset to the
            // editor folder.
            Environment.CurrentDirectory = Program.EditorPath;
        }

        /// <summary>
        /// Checks the first TextButton whose bounds contain p. A button whose pb is set is checked
        /// only while pb is not among px_main's controls. The search stops at the first hit.
        /// </summary>
        public void selecttextbtn(Point p)
        {
            for (int i = 0; i < px_main.Controls.Count; i++)
            {
                Control ctl = px_main.Controls[i];
                System.Console.WriteLine(ctl.GetType().ToString());
                if (ctl.GetType().ToString().EndsWith("TextButton"))
                {
                    TextButton myt = (TextButton)ctl;
                    Rectangle rct = new Rectangle(myt.Left, myt.Top, myt.Width, myt.Height);
                    if (rct.Contains(p))
                    {
                        if (myt.pb != null)
                        {
                            if (!px_main.Contains(myt.pb))
                            {
                                myt.CheckedMyself();
                            }
                        }
                        else
                        {
                            myt.CheckedMyself();
                        }

                        return;
                    }
                }
            }


        }
        /// <summary>
        /// Slides the thumbnail window one page forward, only with more than 12 pages: the first
        /// visible button is removed and the next page appended. With 15 pages, three clicks move
        /// 0..11 to 3..14.
        /// </summary>
        private void pagenextpic_Click(object sender, EventArgs e)
        {
            if (pgbs.Length> 12 && pgbse < pgbs.Length-1)
            {
                flp_thpreview.Controls.RemoveAt(0);

                flp_thpreview.Controls.Add(pgbs[pgbse + 1]);
                pgbse += 1;
                pgbsf += 1;
            }
        }

        /// <summary>
        /// Slides the window back: the button at position 11 is removed and the previous page is
        /// inserted at position 0.
        /// </summary>
        private void pagelastpic_Click(object sender, EventArgs e)
        {
            if (pgbs.Length > 12 && pgbsf > 0)
            {               

                flp_thpreview.Controls.RemoveAt(11);
                flp_thpreview.Controls.Add(pgbs[pgbsf - 1]);
                flp_thpreview.Controls.SetChildIndex(pgbs[pgbsf - 1], 0);

                pgbse -= 1;
                pgbsf -= 1;
            }
        }

        /// <summary>
        /// Layouts and backgrounds are reloaded directly; the element types go through
        /// ElementListShow instead.
        /// </summary>
        private void lobtn_Click(object sender, EventArgs e)
        {
            changechoserighttype(1);
            WriteLayOut(CurrPage.los);
        }

        private void bgbtn_Click(object sender, EventArgs e)
        {
            changechoserighttype(2);
            WriteBgImage(CurrPage.bgimgs);
        }

        private void fbbtn_Click(object sender, EventArgs e)
        {
            // Set before ElementListShow so the SelectedIndexChanged raised by assigning
            // DataSource is ignored.
            ifclicket = true;
            ef = 3;
            ElementListShow(ef);
        }

        private void qpbtn_Click(object sender, EventArgs e)
        {
            ifclicket = true;
            ef = 4;
            ElementListShow(ef);
        }

        /// <summary>
        /// Shows an element type, 3 or 4, with its class combo box: the list is moved down to make
        /// room for the box. The class table comes from ElementClassBiz with type f-2, so 3 gives 1
        /// and 4 gives 2, and the first class is loaded directly from column 0 of its first row.
        /// </summary>
        private void ElementListShow(int f)
        {

            changechoserighttype(f);
            elementflpanel.Controls.Clear();
            if (!MainPicBox.Controls.Contains(smalltypecmb))
            {
                MainPicBox.Controls.Add(smalltypecmb);

                elementflpanel.Location = new Point(6, 103);
                elementflpanel.Height = 285;
            }

            ElementClassBiz ecb_small = new ElementClassBiz(f - 2, Program.EditorPath, "", "");
            DataTable dt = ecb_small.GetClassList();
            if (dt.Rows.Count > 0)
            {
                smalltypecmb.DataSource = dt;
                smalltypecmb.ValueMember = "seq";
                smalltypecmb.DisplayMember = "name";
                smallclasselementchange(int.Parse(dt.Rows[0][0].ToString()));
            }

        }
        /// <summary>
        /// Loads the elements of one class for the current element type; each item carries the type
        /// both as its pictype and as its Tag string.
        /// </summary>
        private void smallclasselementchange(int pseq)
        {
            int f = currrightpaneltype;
            elementflpanel.Controls.Clear();
            ElementBiz elebiz = new ElementBiz(f - 2, Program.EditorPath, "", "");
            DataTable dt = elebiz.GetByPSeq(pseq);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string p = pub.PathCreateEditor(int.Parse(dt.Rows[i][0].ToString()), 1, Program.EditorPath);
                PicItem pi = new PicItem(p, f);
                pi.Tag = f.ToString();
                elementflpanel.Controls.Add(pi);
            }

        }

        /// <summary>
        /// A selected value that does not parse stays 0, and nothing is loaded.
        /// </summary>
        private void smalltypecmb_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!ifclicket)
            {
                int pseq = 0;
                try
                {
                    pseq = int.Parse(smalltypecmb.SelectedValue.ToString());
                }
                catch
                {
                }
                if (pseq > 0)
                {
                    smallclasselementchange(pseq);
                }
            }
            else
            {
                ifclicket = false;
            }
        }
        /// <summary>
        /// Creates the drag ghost once per drag from the source item's path and type; later calls
        /// only move it. It is not yet a child control here.
        /// </summary>
        public void showmovepicbutton(PicItem sender, Point mypt) 
        {
            PicItem pi = sender;
            if (picbuttonformove == null)
            {
                picbuttonformove = new PicItem(pi.imgpath, pi.pictype);
                picbuttonformove.BackColor = Color.Transparent;
            }
            picbuttonformove.Top = mypt.Y;
            picbuttonformove.Left = mypt.X;
        }
        /// <summary>
        /// The drop must be handled before the ghost is disposed, because movepicbtnmain reads the
        /// ghost's position, path and type.
        /// </summary>
        public void hiddenmovepicbutton(int i,bool flag) 
        {
            movepicbtnmain(i,flag);
            if (picbuttonformove != null)
            {
                this.Controls.Remove(picbuttonformove);
                picbuttonformove.Dispose();
                picbuttonformove = null;
            }
        }

        /// <summary>
        /// The ghost is added to this control on the first move and brought to the front so it
        /// draws over the other panels.
        /// </summary>
        public void setposformovepicbutton(Point movept) 
        {
            if (picbuttonformove != null)
            {
                if (!this.Controls.Contains(picbuttonformove))
                {
                    this.Controls.Add(picbuttonformove);
                    picbuttonformove.BringToFront();
                }
                picbuttonformove.Top = movept.Y;
                picbuttonformove.Left = movept.X;
            }

        }
        public void Disposepicbuttonformove()
        {
            if (picbuttonformove != null)
            {
                if (this.Controls.Contains(picbuttonformove))
                {
                    this.Controls.Remove(picbuttonformove);
                }
                picbuttonformove.Dispose();
                picbuttonformove = null;
            }
        }

        /// <summary>
        /// Applies a dropped list item according to its pictype. When ff is false the drop point is
        /// the ghost's center, accepted only inside the page image and then shifted by px_main's
        /// offsets. When ff is true, layouts and backgrounds apply anyway, and other types target
        /// the center of the first plain PictureBox in px_main, doing nothing if there is none. myi
        /// indexes the source list.
        /// </summary>
        public void movepicbtnmain(int myi,bool ff)
        {
            byte pictype = (byte)picbuttonformove.pictype;
            Point cpt = new Point();
            
            bool ifmovein=true;
            if (!ff)
            {
                int movey = picbuttonformove.Top + picbuttonformove.Height / 2;
                int movex = picbuttonformove.Left + picbuttonformove.Width / 2;
                cpt = new Point(movex, movey);
                ifmovein = pointin(cpt);
                cpt.X -= (px_main.Left + px_main.Parent.Left);
                cpt.Y -= (px_main.Top + px_main.Parent.Top);
            }
            else
            {

                if ((pictype == 1) || (pictype == 2))
                {
                    ifmovein = true;
                }
                else
                {
                    PictureBox chosepf=null;                
                    ifmovein = GetChosePhotoFrame(out chosepf);
                    if (chosepf != null)
                    {
                        int movey = chosepf.Top + chosepf.Height / 2;
                        int movex = chosepf.Left + chosepf.Width / 2;
                        cpt = new Point(movex, movey);
                    }
                }

            }
            if (ifmovein)
            {
                // 0 is a user photo, 1 a layout, 2 a background, and 3 and 4 the two element
                // types, handled as a frame border and a small image.
                switch (pictype)
                {
                    case 0:
                        movepic_userpic(cpt,myi);
                        break;
                    case 1:
                        movepic_pagelayout(myi);
                        break;
                    case 2:
                        movepic_pagebg(myi);
                        break;
                    case 3:
                        movepic_flowerborder(cpt, myi);
                        break;
                    case 4:
                        movepic_smallimage(cpt);
                        break;
                }
            }
        }
        /// <summary>
        /// Returns the first child of px_main whose type name is exactly
        /// System.Windows.Forms.PictureBox, so derived control types do not count.
        /// </summary>
        bool GetChosePhotoFrame(out PictureBox chosepb)
        {
            chosepb = null;        
            for (int i = 0; i < px_main.Controls.Count;i++ )
            {
                if (px_main.Controls[i].GetType().ToString() == "System.Windows.Forms.PictureBox")
                {
                    chosepb = (PictureBox)px_main.Controls[i];
                    break;
                }
            }
            if (chosepb != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Puts a photo from the photo list into a frame. The first pass needs the drop point
        /// inside a frame's region. The second pass, run only when that misses, accepts a frame
        /// whose region contains any of four points 40 pixels diagonally from the drop point. The
        /// item is linked to the frame and marked used once.
        /// </summary>
        private void movepic_userpic(Point cpt,int myi)
        {



            PicItem pi = null;
            // Stops without action when the item at myi is not a PicItem or its file no longer
            // exists.
            if (!photoflpanel.Controls[myi].GetType().ToString().EndsWith("PicItem"))
            {
                return;
            }
            pi = (PicItem)photoflpanel.Controls[myi];
            if (!System.IO.File.Exists(pi.imgpath))
            {
                return;
            }

            Point p;
            bool ifin = false;
            for (int i = 0; i < px_main.Controls.Count; i++)
            {
                if (px_main.Controls[i].GetType().ToString().EndsWith("PhotoFrame"))
                {
                    p = new Point(cpt.X - px_main.Controls[i].Left, cpt.Y - px_main.Controls[i].Top);

                    // Region.IsVisible expects the point in the frame's own coordinates, hence the
                    // subtraction of the frame's position.
                    if (px_main.Controls[i].Region.IsVisible(p))
                    {
                        PhotoFrame pf = (PhotoFrame)px_main.Controls[i];

                        insertpictoframe(picbuttonformove.imgpath, pf);

                        PicItem pi2 = (PicItem)photoflpanel.Controls[myi];

                        pf.picbtn = pi2;

                        ifin = true;

                        if (pi2.ifused)
                        {
                            break;
                        }
                        pi2.ifused = true;                       
                        pi2.changeused();
                        break;
                    }
                }
            }
            if (!ifin)
            {
                for (int i = 0; i < px_main.Controls.Count; i++)
                {
                    if (px_main.Controls[i].GetType().ToString().EndsWith("PhotoFrame"))
                    {
                        p = new Point(cpt.X - px_main.Controls[i].Left, cpt.Y - px_main.Controls[i].Top);

                        Point[] ptar = new Point[4];
                        ptar[0] = new Point(p.X - 40, p.Y - 40);
                        ptar[1] = new Point(p.X + 40, p.Y + 40);
                        ptar[2] = new Point(p.X - 40, p.Y + 40);
                        ptar[3] = new Point(p.X + 40, p.Y - 40);

                        if (px_main.Controls[i].Region.IsVisible(ptar[0])
                            || px_main.Controls[i].Region.IsVisible(ptar[1])
                            || px_main.Controls[i].Region.IsVisible(ptar[2])
                            || px_main.Controls[i].Region.IsVisible(ptar[3]))
                        {
                            PhotoFrame pf = (PhotoFrame)px_main.Controls[i];

                            insertpictoframe(picbuttonformove.imgpath, pf);


                            PicItem pi2 = (PicItem)photoflpanel.Controls[myi];

                            pf.picbtn = pi2;

                            ifin = true;

                            if (pi2.ifused)
                            {
                                break;
                            }
                            pi2.ifused = true;                          
                            pi2.changeused();
                            return;
                        }
                    }
                }
            }
        }

        private void insertpictoframe(string imagepath, PhotoFrame mypf)
        {
            this.Cursor = Cursors.WaitCursor;
            mypf.setimage(imagepath, true);
            this.Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// Tells whether p lies on the page image, in the coordinates of px_main's parent. Adding
        /// 0.5 before truncating rounds the centering offset half up: (613-500)/2.0 = 56.5 becomes
        /// 57.
        /// </summary>
        private bool pointin(Point p)
        {
            bool myb = false;
            Rectangle bgrect;
            Point cpx = px_main.Location;
            bgrect = new Rectangle((int)(cpx.X + (px_main.Width - px_main.Image.Width) / 2.0 + 0.5),
                (int)(px_main.Location.Y + (px_main.Height - px_main.Image.Height) / 2.0 + 0.5), px_main.Image.Width, px_main.Image.Height);
            if (bgrect.Contains(p))
            {
                myb = true;
            }
            return myb;

        }
        /// <summary>
        /// Switches the current page's layout. The page's photos element is cleared because photo
        /// ids refer to slots of the previous layout.
        /// </summary>
        private void movepic_pagelayout(int myi)
        {
            ShowImageFrame(CurrPage.los[myi]);
            losindex = myi;
            XmlElement p = GetPageByPagenumber(CurrPageNumber);
            if (p != null)
            {
                p.SetAttribute("lyimgid", myi.ToString());
                p.ChildNodes[0].RemoveAll();
            }
        }
        /// <summary>
        /// Only bgindex changes here; SaveCurrPageToXml writes it to the page on the next save.
        /// </summary>
        private void movepic_pagebg(int myi)
        {
            ShowBGImage(CurrPage.bgimgs[myi]);
            bgindex = myi;
        }
        private void movepic_smallimage(Point cpt)
        {
            ShowSmallImage(picbuttonformove.imgpath, cpt);

        }

        /// <summary>
        /// Adds a small image centered on pt and kept inside the page image with a 10 pixel margin.
        /// With the page at x 57 and 500 wide and an image 80 wide, a center of 580 gives 540, then
        /// 540 &gt; 57+500-10-80 = 467, so x becomes 467.
        /// </summary>
        private void ShowSmallImage(string imagepath,Point pt)
        {
            SmallImage si = new SmallImage(imagepath, px_main,zoom);
            pt.X -= si.Width / 2;
            pt.Y -= si.Height / 2;
            Rectangle porect = new Rectangle((int)((px_main.Width - px_main.Image.Width) / 2.0 + 0.5),
                (int)((px_main.Height - px_main.Image.Height) / 2.0 + 0.5), px_main.Image.Width, px_main.Image.Height);
            if (pt.X < porect.X + 10) { pt.X = porect.X + 10; }
            if (pt.X + si.Width > porect.X + porect.Width - 10) { pt.X = porect.X + porect.Width - 10 - si.Width; }
            if (pt.Y < porect.Y + 10) { pt.Y = porect.Y + 10; }
            if (pt.Y + si.Height > porect.Y + porect.Height - 10) { pt.Y = porect.Y + porect.Height - 10 - si.Height; }

            si.ToBgPosition = pt;
            px_main.Controls.Add(si);
            si.BringToFront();
        }


        /// <summary>
        /// Restores a small image at its stored size; no margin clamp is applied.
        /// </summary>
        private void ShowSmallImage(string imagepath, Point pt, int w, int h)
        {
            SmallImage si = new SmallImage(imagepath, px_main,zoom, w, h);
            pt.X -= si.Width / 2;
            pt.Y -= si.Height / 2;
            si.ToBgPosition = pt;
            px_main.Controls.Add(si);
            si.BringToFront();
        }

        /// <summary>
        /// Applies a border element to the first frame whose region contains the drop point
        /// exactly.
        /// </summary>
        private void movepic_flowerborder(Point cpt,int myi)
        {
            for (int i = 0; i < px_main.Controls.Count; i++)
            {
                if (px_main.Controls[i].GetType().ToString().EndsWith("PhotoFrame"))
                {

                    Point p = new Point(cpt.X - px_main.Controls[i].Left, cpt.Y - px_main.Controls[i].Top);
                    if (px_main.Controls[i].Region.IsVisible(p))
                    {
                        insertpictoframeflowerborder(picbuttonformove.imgpath, (PhotoFrame)px_main.Controls[i]);
                        break;
                    }
                }
            }

        }

        private void insertpictoframeflowerborder(string fb_path, PhotoFrame mypf)
        {
            this.Cursor = Cursors.WaitCursor;
            mypf.setflowerborder(fb_path);
            this.Cursor = Cursors.Arrow;
        }

        private void menubtn_addtext_Click(object sender, EventArgs e)
        {
            // A new text starts 10 pixels in from the page image's top left corner, 120 by 120.
            ShowTextEditor("", new Rectangle((px_main.Width -px_main.Image.Width) /2+10, (px_main.Height - px_main.Image.Height) /2+10, 120, 120));
        }

        private void btn_text_Click(object sender, EventArgs e)
        {
            ShowTextEditor("", new Rectangle((px_main.Width - px_main.Image.Width) / 2 + 10, (px_main.Height - px_main.Image.Height) / 2 + 10, 120, 120));
        }

        private TextFrm mytf = null;
        /// <summary>
        /// The text dialog is created once and reused. On OK the text becomes a new TextButton with
        /// the next free index.
        /// </summary>
        private bool ShowTextEditor(string oldrtfstring, Rectangle rct)
        {
            if (mytf == null)
            {
                mytf = new TextFrm();
            }
            mytf.setRtf(oldrtfstring);
            mytf.ShowDialog();
            if (mytf.DialogResult == DialogResult.OK)
            {
                showtextimage(mytf.richTextBox, rct, true, textbuttonindex, 0, rct.Width, rct.Height);
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Same as the overload above, but the new button keeps the given index, so an edited text
        /// reuses its previous index.
        /// </summary>
        private bool ShowTextEditor(string oldrtfstring, Rectangle rct, int mindex)
        {
            if (mytf == null)
            {
                mytf = new TextFrm();
            }
            mytf.setRtf(oldrtfstring);
            mytf.ShowDialog();
            if (mytf.DialogResult == DialogResult.OK)
            {
                showtextimage(mytf.richTextBox, rct, true, mindex, 0, rct.Width, rct.Height);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Renders the rich text through RtfMaster at the page zoom into a TextButton for the
        /// current page, puts it on top of px_main and checks it. textbuttonindex is advanced on
        /// every call, whatever index was passed.
        /// </summary>
        private void showtextimage(RichTextBox rtb, Rectangle rct, bool ifchange, int txtbtnindex, int angle, int w1, int h1)
        {
            RtfMaster rtbm = new RtfMaster(rtb, zoom);

            TextButton tb = new TextButton(px_main, rtbm,rct.Width, rct.Height, CurrPageNumber, txtbtnindex, tmpdir, ifchange, angle, w1, h1);
            tb.ToBgPosition = rct.Location;
            tb.Left = rct.Left;
            tb.Top = rct.Top;
            px_main.Controls.Add(tb);
            px_main.Controls.SetChildIndex(tb, 0);
            tb.BringToFront();
            tb.CheckedMyself();
            textbuttonindex++;
        }

        /// <summary>
        /// Opens the editor on a text's RTF; the old button is removed only when the dialog returns
        /// OK, after the replacement has been added.
        /// </summary>
        public void doedit(TextButton mytb)
        {
            Rectangle rct = new Rectangle(mytb.Left, mytb.Top, mytb.Width, mytb.Height);
            string rtf = mytb.RtfString;
            int txtbtnindex = mytb.mindex;
            if (ShowTextEditor(rtf, rct, txtbtnindex))
            {
                mytb.RemoveFrame();
                px_main.Controls.Remove(mytb);
            }
        }
        /// <summary>
        /// Opens the photo dialog for a frame that holds a photo, centered on the main form for a
        /// dialog of 686 by 727.
        /// </summary>
        public void EditImage(PhotoFrame mypf)
        {
            if (!mypf.PicturePath.EndsWith("nopic.png"))
            {
                Point p;
                p = new Point();
                p.X = form1.Location.X + (form1.Width - 686) / 2;
                p.Y = form1.Location.Y + (form1.Height - 727) / 2;
                PhotoFrm pf = new PhotoFrm(mypf, p, form1);
                pf.ShowDialog();
            }
        }


        /// <summary>
        /// Saves with the unused-photo question, then asks whether to go on to ordering; on Yes the
        /// main form gets "modelinfo|workfilename" and loads page 4.
        /// </summary>
        private void menubtn_savework_Click(object sender, EventArgs e)
        {
            SaveFile(false);
           

            if (System.Windows.Forms.DialogResult.Yes.Equals(System.Windows.Forms.MessageBox.Show("文件保存完毕，您需要下单购买这个属于您自己的印刷品吗", "影集工坊", System.Windows.Forms.MessageBoxButtons.YesNo)))
            {
                string msg = modelinfo + "|" + workfilename;
                form1.orderinfo = msg;
                form1.LoadPage(4);
            }
        }
     


        #endregion

        #region  write logic
        /// <summary>
        /// Switches pages. The outgoing page is written to the document and its screenshot taken
        /// for the old currpg before anything changes; then the new page's model page, zoom and
        /// indexes are set, px_main is emptied and redrawn, and its saved content restored.
        /// </summary>
        public void ChangePage(int newpagenumber, PageButton m_pgb)
        {
            #region save current page info to xml;           
            SaveCurrPageToXml();
            GetPreviewThm();
            currpg = m_pgb;  
            #endregion

            CurrSelectCtl = null;
            XmlElement currpageinfo = pageinfovar(newpagenumber);
            px_main.Controls.Clear();

            WriteScreenForPage();

            writeworkpageinfo(currpageinfo);

        }
        /// <summary>
        /// Collects the distinct imagepath values of all photo elements in the document, over every
        /// page. The values are bare file names.
        /// </summary>
        private ArrayList GetUsedPicList()
        {
            ArrayList myal = new ArrayList();
            XmlElement root = xmlDoc.DocumentElement;
            XmlNodeList listp = root.SelectNodes("//photo");
            XmlElement ecp;
            string imgp;
            for (int i = 0; i < listp.Count; i++)
            {
                ecp = (XmlElement)(listp[i]);
                imgp = ecp.GetAttribute("imagepath");
                if (!myal.Contains(imgp))
                {
                    myal.Add(imgp);
                }
            }
            return myal;
        }
        /// <summary>
        /// Updates each photo list item's used mark to match the document, comparing the file name
        /// part of its path.
        /// </summary>
        private void resortpic()
        {
            if (photoflpanel.Controls.Count == 0)
            {
                return;
            }
            ArrayList myal = GetUsedPicList();

            for (int i = 0; i < photoflpanel.Controls.Count; i++)
            {
                PicItem pi = (PicItem)photoflpanel.Controls[i];
                bool ifused = false;              
                int n = pi.imgpath.LastIndexOfAny(new char[] { '\\', '/' });
                string justpath = pi.imgpath.Substring(n+1);
                ifused = myal.Contains(justpath);
                if (pi.ifused != ifused)
                {
                    pi.ifused = ifused;
                    pi.changeused();
                }
            }

        }
        /// <summary>
        /// Parses "x|y|w|h", for example "10|20|400|300", into a Rectangle; fewer than four parts
        /// or a non-number throws.
        /// </summary>
        private Rectangle GetRectByString(string ssrcRect)
        {
            Rectangle rct;
            rct = default(System.Drawing.Rectangle);
            string srcRect = ssrcRect;
            string[] arr;
            char[] splitstr = new char[1];
            splitstr[0] = '|';
            arr = srcRect.Split(splitstr);
            rct.X = int.Parse(arr[0]);
            rct.Y = int.Parse(arr[1]);
            rct.Width = int.Parse(arr[2]);
            rct.Height = int.Parse(arr[3]);
            return rct;
        }
        /// <summary>
        /// Restores a page's saved content onto px_main: photos into their frames, then small
        /// images, then texts, so text buttons are added last. A photo whose file is missing leaves
        /// its frame empty, though the glow setting and border are still applied.
        /// </summary>
        private void writeworkpageinfo(XmlElement thecpage)
        {
            resortpic();
            if (thecpage != null)
            {
                XmlElement xe = null;

                int maxindex = 0;
                #region write photo
                for (int i = 0; i < thecpage.ChildNodes[0].ChildNodes.Count; i++)
                {
                    string flowerborder = "";
                    string imgpath = "";
                    xe = (XmlElement)thecpage.ChildNodes[0].ChildNodes[i];
                    // The id is the slot index the frame got from ShowImageFrame.
                    int myindex = int.Parse(xe.GetAttribute("id"));
                    PhotoFrame pf = GetMyPhotoFrameByIndex(myindex);

                    imgpath = xe.GetAttribute("imagepath");
                    pf.showglow = xe.GetAttribute("glow").ToString() == "1";

                    if (imgpath.Length > 0)
                    {
                        imgpath = tmpdir + "/"+Program.inworkphotodirname+"/" + imgpath;
                        if (System.IO.File.Exists(imgpath))
                        {
                            byte picshowmode = byte.Parse(xe.GetAttribute("picshowmode"));
                            Rectangle srcRect = GetRectByString(xe.GetAttribute("srcRect"));
                            Rectangle objRect = GetRectByString(xe.GetAttribute("objRect"));
                            pf.setimage(srcRect, picshowmode, objRect, imgpath);
                        }
                    }
                    flowerborder = xe.GetAttribute("fborderseq");
                    if (flowerborder.Length > 0)
                    {
                        flowerborder = pub.PathCreateEditor(int.Parse(flowerborder), 1, Program.EditorPath);
                        insertpictoframeflowerborder(flowerborder, pf);
                    }
                }
                #endregion

                for (int i = 0; i < thecpage.ChildNodes[2].ChildNodes.Count; i++)
                {
                    xe = (XmlElement)thecpage.ChildNodes[2].ChildNodes[i];
                    string imgpath = pub.PathCreateEditor(int.Parse(xe.GetAttribute("seq")), 1, Program.EditorPath);

                    int width = int.Parse(xe.GetAttribute("w"));
                    int height = int.Parse(xe.GetAttribute("h"));
                    // Stored x and y are the top-left corner relative to the page image, while
                    // ShowSmallImage takes a center point in px_main coordinates and subtracts
                    // half the size again, so half the size and the centering offset are added
                    // here.
                    int moveX = int.Parse(xe.GetAttribute("x")) + width / 2 + (px_main.Width - px_main.Image.Width) / 2;
                    int moveY = int.Parse(xe.GetAttribute("y")) + height / 2 + (px_main.Height - px_main.Image.Height) / 2;

                    ShowSmallImage(imgpath, new Point(moveX, moveY), width, height);
                }



                for (int i = 0; i < thecpage.ChildNodes[1].ChildNodes.Count; i++)
                {
                    xe = (XmlElement)thecpage.ChildNodes[1].ChildNodes[i];
                    string rtfstring = xe.GetAttribute("rtfstring");

                    int width = int.Parse(xe.GetAttribute("w"));
                    int height = int.Parse(xe.GetAttribute("h"));
                    int width1 = int.Parse(xe.GetAttribute("w1"));
                    int height1 = int.Parse(xe.GetAttribute("h1"));

                    int moveX = int.Parse(xe.GetAttribute("x")) + (px_main.Width - px_main.Image.Width) / 2;
                    int moveY = int.Parse(xe.GetAttribute("y")) + (px_main.Height - px_main.Image.Height) / 2;
                    int angle = int.Parse(xe.GetAttribute("angle"));
                    RichTextBox rtb = new RichTextBox();
                    rtb.Rtf = rtfstring;
                    string txt = xe.GetAttribute("textimg");
                    // The index is read from the text image name: the text after the last "-"
                    // minus a four-character extension, so "p-7.png" gives 7.
                    txt = txt.Substring(txt.LastIndexOf("-") + 1);
                    txt = txt.Substring(0, txt.Length - 4);
                    textbuttonindex = int.Parse(txt);

                    showtextimage(rtb, new Rectangle(moveX, moveY, width, height), false, textbuttonindex, angle, width1, height1);


                    // Keeps the next free index one past the largest restored index: for indexes 7
                    // then 3, maxindex becomes 8 and stays 8, and textbuttonindex ends at 8.
                    if (maxindex < textbuttonindex)
                    {
                        maxindex = textbuttonindex + 1;
                    }
                    textbuttonindex = maxindex;
                }
            }



        }

        /// <summary>
        /// Scans px_main's children for the PhotoFrame whose Index equals k.
        /// </summary>
        private PhotoFrame GetMyPhotoFrameByIndex(int k)
        {
            PhotoFrame currRpf = null;
            for (int i = 0; i < px_main.Controls.Count; i++)
            {
                if (px_main.Controls[i].GetType().ToString().EndsWith("PhotoFrame"))
                {
                    currRpf = (PhotoFrame)px_main.Controls[i];
                    if (currRpf.Index == k)
                    {
                        break;
                    }
                }
            }
            return currRpf;
        }
        /// <summary>
        /// Makes a page current: sets CurrPageNumber, the layout and background indexes, the model
        /// page number, CurrPage and zoom from the page element and its section. Returns the
        /// element, or null when the number matches no single page, in which case only
        /// CurrPageNumber changes.
        /// </summary>
        private XmlElement pageinfovar(int newpagenumber)
        {
            CurrPageNumber = newpagenumber;
            XmlElement cp = GetPageByPagenumber(CurrPageNumber);
            if (cp != null)
            {
                losindex = int.Parse(cp.GetAttribute("lyimgid"));
                bgindex = int.Parse(cp.GetAttribute("bgimgid"));
                CurrPageModelPnumber = int.Parse(cp.GetAttribute("sectionpgmodelnumber")) - 1;
                switch (cp.ParentNode.Name)
                {
                    case "h":
                        CurrPage = model.hpages[CurrPageModelPnumber].ppage;
                        zoom = model.hpages[CurrPageModelPnumber].zoom;
                        break;
                    case "m":
                        CurrPage = model.mpages[CurrPageModelPnumber].ppage;
                        zoom = model.mpages[CurrPageModelPnumber].zoom;
                        break;
                    case "e":
                        CurrPage = model.epages[CurrPageModelPnumber].ppage;
                        zoom = model.epages[CurrPageModelPnumber].zoom;
                        break;
                }
            }
            return cp;
        }

        /// <summary>
        /// Writes the controls now on px_main back into the current page element and saves the
        /// document to the work file. The text image files the page listed are deleted first, the
        /// three child lists are emptied, and each control is then serialized by its full type
        /// name. Always returns true.
        /// </summary>
        private bool SaveCurrPageToXml()
        {
            XmlElement cp = GetPageByPagenumber(CurrPageNumber);
            if (cp != null)
            {
                cp.SetAttribute("bgimgid", bgindex.ToString());
                cp.SetAttribute("lyimgid", losindex.ToString());

                for (int i = 0; i < cp.ChildNodes[1].ChildNodes.Count; i++)
                {
                    XmlElement textxe = (XmlElement)cp.ChildNodes[1].ChildNodes[i];

                    string textpath = tmpdir + "/"+Program.inworkphotodirname+"/" + textxe.GetAttribute("textimg");
                    
                    if (System.IO.File.Exists(textpath))
                    {
                        System.IO.File.Delete(textpath);
                    }
                }

                for (int i = 0; i < 3; i++)
                {
                    // Removes every child of photos, texts and smallimages, so the page ends up
                    // holding exactly what is on screen.
                    cp.ChildNodes[i].RemoveAll();
                }

                for (int i = 0; i < px_main.Controls.Count; i++)
                {
                    XmlNode nds = null;
                    switch (px_main.Controls[i].GetType().ToString())
                    {
                        case "taltedex.Editor.BizCtrl.PhotoFrame":
                            {
                                PhotoFrame pf = (PhotoFrame)px_main.Controls[i];
                                // Frames still showing the placeholder image are not saved; a
                                // photo file that has gone missing is reported to the user and
                                // skipped.
                                if (pf.PicturePath.EndsWith("nopic.png"))
                                {
                                    continue;
                                }
                                else if(System.IO.File.Exists(pf.PicturePath))
                                {
                                    XmlElement myphotoxelist = (XmlElement)cp.ChildNodes[0];
                                    nds = GetPhotoFrameNode(pf);
                                    if (nds != null)
                                    {
                                        myphotoxelist.AppendChild(nds);
                                    }
                                    continue;
                                }
                                else
                                {
                                    form1.showlangmsg(pf.PicturePath + "图片丢失");
                                    continue;
                                }
                            }
                        case "taltedex.Editor.BizCtrl.TextButton":
                            {
                                TextButton tb = (TextButton)px_main.Controls[i];
                                XmlElement mytextxelist = (XmlElement)cp.ChildNodes[1];
                                nds = GetTextButtonNode(tb);
                                if (nds != null)
                                {
                                    mytextxelist.AppendChild(nds);
                                }
                                continue;
                            }
                        case "taltedex.Editor.BizCtrl.SmallImage":
                            {
                                SmallImage si = (SmallImage)px_main.Controls[i];
                                XmlElement mytextxelist = (XmlElement)cp.ChildNodes[2];
                                nds = GetSmallImageNode(si);
                                if (nds != null)
                                {
                                    mytextxelist.AppendChild(nds);
                                }
                                break;
                            }
                        default:
                            {
                                continue;
                            }
                    }

                }
                xmlDoc.Save(workfilename);
            }
            return true;
        }
        /// <summary>
        /// Serializes a frame: its slot id, the photo's file name, glow as "1" or "0", the border's
        /// element number (empty when there is none), the show mode, and the two rectangles in the
        /// "x|y|w|h" form that GetRectByString reads back.
        /// </summary>
        private XmlElement GetPhotoFrameNode(PhotoFrame thepf)
        {
            XmlElement nds = xmlDoc.CreateElement("photo");
            string imgpath = null;
            nds.SetAttribute("id", thepf.Index.ToString());
            int n = thepf.PicturePath.LastIndexOfAny(new char[] { '\\', '/' });
            imgpath = thepf.PicturePath.Substring(n + 1);
            nds.SetAttribute("imagepath", imgpath);
            nds.SetAttribute("glow", thepf.showglow ? "1" : "0");
            imgpath = thepf.FlowerFramePath;
            if (imgpath != null)
            {
                nds.SetAttribute("fborderseq", pub.GetseqbyPath(imgpath).ToString());
            }
            else
            {
                nds.SetAttribute("fborderseq", "");
            }

            nds.SetAttribute("picshowmode", thepf.PictureShowMode.ToString());
            nds.SetAttribute("srcRect", thepf.PicSrcRectangle.X.ToString() + "|" + thepf.PicSrcRectangle.Y.ToString() + "|" + thepf.PicSrcRectangle.Width.ToString() + "|" + thepf.PicSrcRectangle.Height.ToString());
            nds.SetAttribute("objRect", thepf.PicSrcZoomedinRectangle.X.ToString() + "|" + thepf.PicSrcZoomedinRectangle.Y.ToString() + "|" + thepf.PicSrcZoomedinRectangle.Width.ToString() + "|" + thepf.PicSrcZoomedinRectangle.Height.ToString());
            return nds;
        }

        /// <summary>
        /// Serializes a text. GetOutPutImage produces the text image, and the first
        /// tmpdir.Length+11 characters of its path are cut; GetPreViewPageBmp rebuilds the full
        /// path by putting tmpdir + "/photos/tex", also 11 characters after tmpdir, back in front.
        /// </summary>
        private XmlElement GetTextButtonNode(TextButton thetb)
        {

            string imgpath = thetb.GetOutPutImage();

            imgpath = imgpath.Substring(tmpdir.Length + 11);

            XmlElement nds = xmlDoc.CreateElement("text");

            nds.SetAttribute("rtfstring", thetb.RtfString);
            nds.SetAttribute("x", thetb.ToBgPosition.X.ToString());
            nds.SetAttribute("y", thetb.ToBgPosition.Y.ToString());
            nds.SetAttribute("w", thetb.sz.Width.ToString());
            nds.SetAttribute("h", thetb.sz.Height.ToString());
            // w and h are the text's own size, while w1 and h1 are the control's size, which
            // GetPreViewPageBmp uses as the drawn size.
            nds.SetAttribute("w1", thetb.Width.ToString());
            nds.SetAttribute("h1", thetb.Height.ToString());
            nds.SetAttribute("angle", thetb.angle.ToString());
            nds.SetAttribute("textimg", imgpath);

            return nds;
        }
        /// <summary>
        /// Serializes a small image as its element number plus position and control size.
        /// </summary>
        private XmlElement GetSmallImageNode(SmallImage thesi)
        {
            XmlElement nds = xmlDoc.CreateElement("smallimage");
            string pth = thesi.ImagePath;

            nds.SetAttribute("seq", pub.GetseqbyPath(pth).ToString());
            nds.SetAttribute("x", thesi.ToBgPosition.X.ToString());
            nds.SetAttribute("y", thesi.ToBgPosition.Y.ToString());
            nds.SetAttribute("w", thesi.Width.ToString());
            nds.SetAttribute("h", thesi.Height.ToString());
            return nds;
        }
        /// <summary>
        /// Takes the page's thumbnail by copying its area from the screen. The screen point is
        /// px_main's offset plus the image centering offset, this control's position, the form's
        /// position, and for y the difference between the form's outer and client height. The page
        /// must be visible and not covered when this runs.
        /// </summary>
        private void GetPreviewThm()
        {
            int x, y;

            int w = px_main.Image.Width;
            int h = px_main.Image.Height;

            x = px_main.Left + (px_main.Width - px_main.Image.Width) / 2 + this.Left + form1.Left;
            y = px_main.Top + (px_main.Height - px_main.Image.Height) / 2 + this.Top + form1.Top + (form1.Height - form1.ClientSize.Height);

            Bitmap myth = new Bitmap(w, h);
            Graphics g = Graphics.FromImage(myth);
           
            g.CopyFromScreen(x, y, 0, 0, new Size(w, h));

            currpg.changimage(myth);
        }
        #endregion
        #endregion

        private void menubtn_order_Click(object sender, EventArgs e)
        {
            SaveFile(true);

            string msg = modelinfo + "|" + workfilename;
            form1.orderinfo = msg;
            form1.LoadPage(4);

        }
        #region save file logic
        /// <summary>
        /// Saves and closes the work. The current page is written back, its thumbnail taken, unused
        /// photos optionally removed, and tmpdir zipped into workfilename+"x". Then the controls
        /// are disposed, tmpdir and the work file deleted, any "z" backup removed, the archive
        /// renamed to the work file, and the main menu shown.
        /// </summary>
        private void SaveFile(bool f)
        {
            SaveCurrPageToXml();
            GetPreviewThm();
            clearphotos(f);
            iopub.ZipFileCreate2(workfilename + "x", tmpdir, true,modelinfo);

            #region clear picitem and Controls
            // No increment: each removal moves the next item to index 0.
            for (int i = 0; i < photoflpanel.Controls.Count; )
            {
                PicItem pi = (PicItem)photoflpanel.Controls[i];
                photoflpanel.Controls.Remove(pi);
                pi.BackgroundImage.Dispose();
                pi.Dispose();
            }
            PhotoFrame myphoto = null;
            while (px_main.Controls.Count > 1)
            {
                px_main.Controls.RemoveAt(0);
                if (px_main.Controls[0].GetType().ToString().EndsWith("PhotoFrame"))
                {
                    myphoto = (PhotoFrame)px_main.Controls[0];
                    if (myphoto.BackgroundImage != null)
                    {
                        myphoto.BackgroundImage.Dispose();
                    }
                    if (myphoto.Image != null)
                    {
                        myphoto.Image.Dispose();
                    }
                    myphoto.Dispose();
                }
                else
                {
                    if (px_main.Controls[0].BackgroundImage != null)
                    {
                        px_main.Controls[0].BackgroundImage.Dispose();
                    }
                    px_main.Controls[0].Dispose();
                }
            }
            // Drag ghosts still on this control are disposed with their images before all
            // remaining controls are cleared.
            ArrayList deletepi = new ArrayList();
            for (int i = 0; i < this.Controls.Count; i++)
            {
                if (this.Controls[i].GetType().ToString().EndsWith("PicItem"))
                {
                    deletepi.Add(this.Controls[i]);
                }
            }
            for (int i = 0; i < deletepi.Count; i++)
            {
                this.Controls.Remove((Control)deletepi[i]);
                PicItem pi = (PicItem)deletepi[i];
                if (pi.BackgroundImage != null)
                {
                    pi.BackgroundImage.Dispose();
                }
                pi.Dispose();
            }
            this.Controls.Clear();
            #endregion
            iopub.DeleteFolder(tmpdir);
            iopub.deleteFile(workfilename);
            if (System.IO.File.Exists(workfilename + "z"))
            {
                System.IO.File.Delete(workfilename + "z");
            }

            // If the rename fails the archive stays under its "x" name, and the message tells the
            // user to rename it by hand.
            try
            {
                System.IO.File.Move(workfilename + "x", workfilename);
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("错误，请重命名文件(" + workfilename + "x" + ") 为(" + workfilename + ")");
            }
            xmlDoc = null;

            gomenupage();
        }
        /// <summary>
        /// Drops the " [..." part of the main form's title and shows page 0.
        /// </summary>
        private void gomenupage()
        {
            string titstr = form1.Text;
            int n = titstr.IndexOf(" [");
            if (n > 0)
            {
                titstr = titstr.Substring(0,n);
            }
            form1.Text = titstr;
            form1.LoadPage(0);

        }
        /// <summary>
        /// Removes photo list items whose file names the document does not use, and deletes their
        /// files. It runs only when fewer names are used than items are listed. With f true it
        /// proceeds without asking; otherwise the user is asked first.
        /// </summary>
        private void clearphotos(bool f)
        {
            ArrayList usedlist = GetUsedPicList();
            ArrayList notusedlist = new ArrayList();
            if (usedlist.Count < photoflpanel.Controls.Count)
            {
                bool makesure = true;
                if (!f)
                {
                    DialogResult dr = System.Windows.Forms.MessageBox.Show("没有使用的图片需要清理吗？", "影集工坊",
                              System.Windows.Forms.MessageBoxButtons.YesNo);
                    makesure = System.Windows.Forms.DialogResult.Yes.Equals(dr);
                }
                if (makesure)
                {
                    for (int i = 0; i < photoflpanel.Controls.Count; i++)
                    {
                        string s = ((PicItem)photoflpanel.Controls[i]).imgpath;
                        int n = s.LastIndexOfAny(new char[] { '\\', '/' });
                        string jstr = s.Substring(n + 1);
                        if (!usedlist.Contains(jstr))
                        {
                            notusedlist.Add(photoflpanel.Controls[i]);


                        }
                    }
                    PicItem pi = null;
                    for (int i = 0; i < notusedlist.Count; i++)
                    {
                        pi = (PicItem)notusedlist[i];
                        string s = pi.imgpath;
                        photoflpanel.Controls.Remove((Control)notusedlist[i]);
                        pi.BackgroundImage.Dispose();
                        pi.Dispose();
                        if (System.IO.File.Exists(s))
                        {
                            System.IO.File.Delete(s);
                        }

                    }
                }
            }


        }
        #endregion

        /// <summary>
        /// Discards the session: deletes tmpdir and the work file and moves the "z" backup into the
        /// work file's place, then shows the main menu.
        /// </summary>
        private void deletefile()
        {
            try
            {
                iopub.DeleteFolder(tmpdir);
                iopub.deleteFile(workfilename);
                if (System.IO.File.Exists(workfilename + "z"))
                {
                    System.IO.File.Move(workfilename + "z", workfilename);
                }
                xmlDoc = null;

            }
            catch
            {
                // The saved work stays in the backup beside it.
                System.Windows.Forms.MessageBox.Show("错误，请重命名文件(" + workfilename + "z" + ") 为(" + workfilename + ")");
            }
           
            gomenupage();

        }

        private void menubtn_back_Click(object sender, EventArgs e)
        {
            returnmenu();
        }

        /// <summary>
        /// Yes saves, No discards through deletefile, and Cancel leaves the editor open.
        /// </summary>
        public void returnmenu()
        {
            #region ask to save
            string caption = "影集工坊";
            string msg = "您要保存当前文件吗？";
            System.Windows.Forms.DialogResult dr = System.Windows.Forms.MessageBox.Show(msg, caption, System.Windows.Forms.MessageBoxButtons.YesNoCancel);
            if (System.Windows.Forms.DialogResult.Yes.Equals(dr))
            {
                SaveFile(false);
            }
            else if (System.Windows.Forms.DialogResult.No.Equals(dr))
            {
                deletefile();
            }
            #endregion

        }

        #region text drag
        /// <summary>
        /// Starts a drag on the first text button under the pointer; a click elsewhere clears
        /// chosedtb so later moves do nothing.
        /// </summary>
        private void px_main_MouseDown(object sender, MouseEventArgs e)
        {
            TextButton tb = chosetextbtn(e.Location);
            if (tb != null)
            {
                tb.CheckedMyself();
                chosedtb = tb;
                tb.movestart(e.Location);
            }
            else
            {
                chosedtb = null;
            }
        }

        /// <summary>
        /// Returns the first TextButton in px_main whose bounds contain the point, in px_main
        /// coordinates, or null.
        /// </summary>
        public TextButton chosetextbtn(Point mp)
        {
            bool found = false;
            TextButton tb = null;
            for (int i = 0; i < px_main.Controls.Count; i++)
            {
                if (px_main.Controls[i].GetType().ToString().EndsWith("TextButton"))
                {
                    tb = (TextButton)px_main.Controls[i];
                    if (tb.Bounds.Contains(mp))
                    {
                        found = true;
                        break;
                    }
                }
            }
            if (!found)
            {
                tb = null;
            }
            return tb;
        }

        private void px_main_MouseMove(object sender, MouseEventArgs e)
        {
            TextButton tb = chosedtb;
            if (tb != null)
            {
                tb.moving(e.Location);
            }
        }

        /// <summary>
        /// chosedtb is not cleared here; the next MouseDown replaces it.
        /// </summary>
        private void px_main_MouseUp(object sender, MouseEventArgs e)
        {
            TextButton tb = chosedtb;
            if (tb != null)
            {
                tb.movefinish();
            }
        }
        #endregion

        #region PreViewMe
        /// <summary>
        /// Builds and shows the animated preview. The model's movie flags choose the slicing, where
        /// flag 0 plus 1 becomes picmovieflag, and the template: flag 1 equal to 5 selects
        /// play1.html, and flag 1 also replaces [MovieIndex]. The slices go to a folder under the
        /// local application data, or beside the model file when ifswfsave is set. After OK the
        /// folder is deleted unless it is being kept.
        /// </summary>
        private void menubtn_preview_Click(object sender, EventArgs e)
        {
            SaveCurrPageToXml();
            GetPreviewThm();

            ModelBiz mb = new ModelBiz(Program.EditorPath, "","");
            int[] m_moviearr = mb.GetModelMovieFlagsBySeq(int.Parse(this.modelinfo));
            Bitmap[] m_bitmaps = GetPreViewPageBmp();
            string m_tempfolder = "";
            if (!Program.ifswfsave)
            {
                m_tempfolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + "/cp";
            }
            else
            {
                m_tempfolder = pub.PathCreateEditor(int.Parse(this.modelinfo), 4, Program.EditorPath);
                // Drops the model file's four-character extension to get a folder named after the
                // model, under which "swf" is used.
                m_tempfolder = m_tempfolder.Substring(0, m_tempfolder.Length - 4);
                if (!Directory.Exists(m_tempfolder))
                {
                    System.IO.Directory.CreateDirectory(m_tempfolder);
                }
                m_tempfolder += "/swf";
            }
            // The folder is deleted and recreated so no slices from an earlier preview remain.
            if (System.IO.Directory.Exists(m_tempfolder))
            {
                iopub.DeleteFolder(m_tempfolder);
            }
            if (!System.IO.Directory.Exists(m_tempfolder))
            {
                System.IO.Directory.CreateDirectory(m_tempfolder);
            }
            this.picmoviedeal(m_bitmaps, m_tempfolder, (m_moviearr[0] + 1).ToString());
            StreamReader sr;
            if (m_moviearr[1] == 5)
            {
                sr = new StreamReader(Program.EditorPath + "/images/play1.html");
            }
            else
            {
                sr = new StreamReader(Program.EditorPath + "/images/play.html");
            }
            string source = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();
            // The template receives the slice folder with forward slashes.
            source = source.Replace("[xmlpath]", m_tempfolder.Replace('\\', '/'));
            source = source.Replace("[MovieIndex]", m_moviearr[1].ToString());
            StreamWriter fs = new StreamWriter(Program.EditorPath + "/images/play.htm", false);
            fs.Write(source);
            fs.Close();
            fs.Dispose();

            PreView mpre = new PreView(Program.EditorPath + "/images/play.htm");
            DialogResult dr = mpre.ShowDialog();
            if (dr.Equals(DialogResult.OK))
            {
                if (!Program.ifswfsave)
                {
                    iopub.DeleteFolder(m_tempfolder);
                }
            }
        }
        #endregion

        #region GetPreViewPageBmp
        /// <summary>
        /// Renders every page at full size from the document: background, then each photo from
        /// GetPhotoImage drawn at its slot start, then small images, then text images rotated by
        /// their angle and stretched to w1 by h1. Small images go under the texts here, unlike in
        /// CreatePageButtonImageByNum.
        /// </summary>
        private Bitmap[] GetPreViewPageBmp()
        {
            float currzoom = 1.0f;


            Bitmap[] newbitmaps = new Bitmap[pagecount];
            Bgimage[] currpageBgimg = new Bgimage[pagecount];
            LayOut[] currpageLo = new LayOut[pagecount];
            XmlElement currpage = null;
            for (int j = 0; j < pagecount; j++)
            {
                currpage = GetPageByPagenumber(j + 1);

                switch (currpage.ParentNode.Name)
                {
                    case "h":
                        {
                            currpageBgimg[j] = model.hpages[int.Parse(currpage.GetAttribute("sectionpgmodelnumber")) - 1].ppage.bgimgs[int.Parse(currpage.GetAttribute("bgimgid"))];
                            currpageLo[j] = model.hpages[int.Parse(currpage.GetAttribute("sectionpgmodelnumber")) - 1].ppage.los[int.Parse(currpage.GetAttribute("lyimgid"))];
                            
                            currzoom = model.hpages[int.Parse(currpage.GetAttribute("sectionpgmodelnumber")) - 1].zoom;
                        }
                        break;
                    case "m":
                        {
                            currpageBgimg[j] = model.mpages[int.Parse(currpage.GetAttribute("sectionpgmodelnumber")) - 1].ppage.bgimgs[int.Parse(currpage.GetAttribute("bgimgid"))];
                            currpageLo[j] = model.mpages[int.Parse(currpage.GetAttribute("sectionpgmodelnumber")) - 1].ppage.los[int.Parse(currpage.GetAttribute("lyimgid"))];
                            currzoom = model.mpages[int.Parse(currpage.GetAttribute("sectionpgmodelnumber")) - 1].zoom;
                        }
                        break;
                    case "e":
                        {
                            currpageBgimg[j] = model.epages[int.Parse(currpage.GetAttribute("sectionpgmodelnumber")) - 1].ppage.bgimgs[int.Parse(currpage.GetAttribute("bgimgid"))];
                            currpageLo[j] = model.epages[int.Parse(currpage.GetAttribute("sectionpgmodelnumber")) - 1].ppage.los[int.Parse(currpage.GetAttribute("lyimgid"))];
                            currzoom = model.epages[int.Parse(currpage.GetAttribute("sectionpgmodelnumber")) - 1].zoom;
                        }
                        break;
                }
                newbitmaps[j] = new Bitmap(pub.PathCreateEditor(currpageBgimg[j].seq, 0, Program.EditorPath));
                for (int i = 0; i < currpage.ChildNodes[0].ChildNodes.Count; i++)
                {
                    XmlElement photoxe = (XmlElement)currpage.ChildNodes[0].ChildNodes[i];

                    int rIndex = int.Parse(photoxe.GetAttribute("id"));
                    RectDist myrd = currpageLo[j].rds[rIndex];

                    Image bt = GetPhotoImage(new Bitmap(pub.PathCreateEditor(currpageLo[j].seq, 2, Program.EditorPath)),
                        photoxe, myrd, tmpdir + "/photos/",currzoom);
                    Graphics g = Graphics.FromImage(newbitmaps[j]);
                    g.DrawImage(bt, myrd.startX, myrd.startY);
                    bt.Dispose();
                    g.Dispose();
                }


                for (int i = 0; i < currpage.ChildNodes[2].ChildNodes.Count; i++)
                {
                    XmlElement sixe = (XmlElement)currpage.ChildNodes[2].ChildNodes[i];
                    string simgpath = pub.PathCreateEditor(int.Parse(sixe.GetAttribute("seq")), 1, Program.EditorPath);

                    int width = int.Parse(sixe.GetAttribute("w"));
                    int height = int.Parse(sixe.GetAttribute("h"));

                    int moveX = int.Parse(sixe.GetAttribute("x"));
                    int moveY = int.Parse(sixe.GetAttribute("y"));
                    imgpub.DrawImage(simgpath, new Rectangle(moveX, moveY, width, height), newbitmaps[j]);
                }
                for (int i = 0; i < currpage.ChildNodes[1].ChildNodes.Count; i++)
                {
                    XmlElement textxe = (XmlElement)currpage.ChildNodes[1].ChildNodes[i];

                    // The rebuilt path matches the 11 characters that GetTextButtonNode cut from
                    // the text image path.
                    Image bt = Image.FromFile(tmpdir + "/photos/tex" + textxe.GetAttribute("textimg"));

                    int width = int.Parse(textxe.GetAttribute("w"));
                    int height = int.Parse(textxe.GetAttribute("h"));

                    int moveX = int.Parse(textxe.GetAttribute("x"));
                    int moveY = int.Parse(textxe.GetAttribute("y"));

                    int angle = int.Parse(textxe.GetAttribute("angle"));

                    int w1 = int.Parse(textxe.GetAttribute("w1"));
                    int h1 = int.Parse(textxe.GetAttribute("h1"));
                    // Only positive angles are rotated; 0 draws the image as saved.
                    if (angle > 0)
                    {
                        bt = imgpub.Rotate(new Bitmap(bt), angle);
                    }
                    Graphics g = Graphics.FromImage(newbitmaps[j]);
                    g.DrawImage(bt, new Rectangle(new Point(moveX, moveY), new Size(w1, h1)), new Rectangle(0, 0, bt.Width, bt.Height), GraphicsUnit.Pixel);
                    bt.Dispose();
                    g.Dispose();
                }
            }
            return newbitmaps;
        }
        /// <summary>
        /// Produces a photo as its slot will show it: the same crop as drawPhoto, then
        /// ThumbnailImageGen at the slot's size. Layout flags above 2 mask the photo to the layout
        /// region. With glow on, the glow is built from the layout area, and a border is masked and
        /// laid over it.
        /// </summary>
        private Image GetPhotoImage(Bitmap btlos, XmlElement myphotoxe, RectDist myRectDist, string sdir,float zoom)
        {
            string path = sdir + myphotoxe.GetAttribute("imagepath");
            Bitmap img = new Bitmap(path);
            // At 96 dpi, DrawImage at a point draws the result at its pixel size.
            img.SetResolution(96, 96);

            Rectangle srcrect = GetRectByString(myphotoxe.GetAttribute("srcRect"));
            Rectangle objrect = GetRectByString(myphotoxe.GetAttribute("objRect"));
            byte picshowmode = byte.Parse(myphotoxe.GetAttribute("picshowmode"));
            Rectangle currrect = new Rectangle();

            currrect.X = (int)myRectDist.startX;
            currrect.Y = (int)myRectDist.startY;

            currrect.Width = (int)(myRectDist.endX - myRectDist.startX);
            currrect.Height = (int)(myRectDist.endY - myRectDist.startY);

            Rectangle move2rect = new Rectangle();

            float j;
            if (picshowmode % 2 == 0)
            {
                if (srcrect.Width * 1.0 / objrect.Width > srcrect.Height * 1.0 / objrect.Height)
                {
                    j = (float)(srcrect.Height * 1.0 / objrect.Height);
                }
                else
                {
                    j = (float)(srcrect.Width * 1.0 / objrect.Width);
                }
            }
            else
            {
                j = zoom;
            }
            move2rect = new Rectangle((int)(objrect.X * j), (int)(objrect.Y * j), (int)(objrect.Width * j), (int)(objrect.Height * j));
            move2rect.X += srcrect.X;
            move2rect.Y += srcrect.Y;
            if (move2rect.X + move2rect.Width > img.Width)
            {
                move2rect.Width = img.Width - move2rect.X;
            }
            if (move2rect.Y + move2rect.Height > img.Height)
            {
                move2rect.Height = img.Height - move2rect.Y;
            }

            srcrect = move2rect;

            // From here srcrect and currrect describe the output: origin 0 and the slot's width
            // and height.
            currrect.X = 0;
            currrect.Y = 0;

            srcrect.X = 0;
            srcrect.Y = 0;

            srcrect.Width = currrect.Width;
            srcrect.Height = currrect.Height;
            if (picshowmode % 2 != 0)
            {
                currrect.Width = move2rect.Width;
                currrect.Height = move2rect.Height;
            }

            string flowerborder = "";
            if (myphotoxe.GetAttribute("fborderseq").Length > 0)
            {
                flowerborder = pub.PathCreatePrinter(int.Parse(myphotoxe.GetAttribute("fborderseq")), 1, Program.EditorPath);
            }

            bool ifglow = false;
            try
            {
                ifglow = myphotoxe.GetAttribute("glow") == "1";
            }
            catch
            {
            }
            if (!ifglow)
            {
                img = imgpub.ThumbnailImageGen(img, move2rect, flowerborder, srcrect, srcrect);
                System.GC.Collect();
                if (myRectDist.flag > 2)
                {
                    GetRegionImg(btlos, ref img, myRectDist);
                }

            }
            else
            {
                img = imgpub.ThumbnailImageGen(img, move2rect, "", srcrect, srcrect);
                Bitmap mybt = new Bitmap(img.Width, img.Height, PixelFormat.Format32bppArgb);

                Graphics g = Graphics.FromImage(mybt);
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.SmoothingMode = SmoothingMode.HighQuality; 

                g.Clear(Color.Transparent);

                g.DrawImage(btlos, new Rectangle(0,0,img.Width,img.Height),new Rectangle((int)myRectDist.startX,(int)myRectDist.startY,img.Width,img.Height),GraphicsUnit.Pixel);
                g.Dispose();

                // The layout flag minus 3 when above 2, else the flag itself, selects the channel
                // GetRegionImg also tests, 0 to 2.
                imgpub.GetGlowPhoto(mybt, new Rectangle(0, 0, mybt.Width, mybt.Height), ref img, myRectDist.flag > 2 ? myRectDist.flag - 3 : myRectDist.flag, 20);
                if (flowerborder.Length > 0 && System.IO.File.Exists(flowerborder))
                {
                    Bitmap fbimg = new Bitmap(img.Width, img.Height, PixelFormat.Format32bppArgb);
                    g = Graphics.FromImage(fbimg);
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.SmoothingMode = SmoothingMode.HighQuality; 

                    g.Clear(Color.Transparent);

                    Image fbimgbt = Image.FromFile(flowerborder);

                    g.DrawImage(fbimgbt, new Rectangle(0, 0, img.Width, img.Height), new Rectangle(0, 0, fbimgbt.Width, fbimgbt.Height), GraphicsUnit.Pixel);
                    g.Dispose();
                    fbimgbt.Dispose();

                    GetRegionImg(btlos, ref fbimg, myRectDist);

                    g = Graphics.FromImage(img);
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.SmoothingMode = SmoothingMode.HighQuality; 

                    g.DrawImage(fbimg, new Rectangle(0, 0, img.Width, img.Height), new Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);
                    g.Dispose();
                    fbimg.Dispose();
                }
            }
            return img;
        }
        /// <summary>
        /// Makes transparent every pixel of mybt whose layout pixel at the same place, offset by
        /// the slot start, has the chosen channel below 64. Channel 0, 1 or 2 is blue, green or red
        /// in Format32bppArgb memory order. The locked layout area must lie inside btlos.
        /// </summary>
        private unsafe void GetRegionImg(Bitmap btlos, ref Bitmap mybt, RectDist myRectDist)
        {
            #region get only the region
            Rectangle srcRect = new Rectangle((int)myRectDist.startX, (int)myRectDist.startY, mybt.Width,
                mybt.Height);
            BitmapData srcBmpData = btlos.LockBits(srcRect,
                System.Drawing.Imaging.ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            BitmapData disBmpData = mybt.LockBits(new Rectangle(0, 0, mybt.Width, mybt.Height),
                System.Drawing.Imaging.ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

            //  指向位图数据的指针         
            byte* srcPtr = (byte*)(srcBmpData.Scan0.ToPointer());
            byte* disPtr = (byte*)(disBmpData.Scan0.ToPointer());

            int pixelvalue = myRectDist.flag > 2 ? myRectDist.flag - 3 : myRectDist.flag;


            for (int y = 0; y < mybt.Height; y++)
            {
                //逐个像素处理
                for (int x = 0; x < mybt.Width; x++)
                {
                    if (*(srcPtr + pixelvalue) < 64)
                    {
                        *disPtr = 255;
                        *(disPtr + 1) = 255;
                        *(disPtr + 2) = 255;
                        *(disPtr + 3) = 0;
                    }
                    //计算位置          
                    srcPtr += 4;
                    disPtr += 4;
                }
                //位置回到第一列            
                srcPtr += srcBmpData.Stride - mybt.Width * 4;
                disPtr += disBmpData.Stride - mybt.Width * 4;
            }
            btlos.UnlockBits(srcBmpData);
            mybt.UnlockBits(disBmpData);
            #endregion

        }

        /// <summary>
        /// Writes the preview slides: 1.jpg, 2.jpg and so on in fdir, plus Pages.xml with
        /// TotalPages and fixed playback settings. A single page is saved at half size. Otherwise
        /// the target size is half the second page's size, and the movie flag decides how pages are
        /// cut, rotated and ordered. The flag cases below treat bmps[0] as the first page.
        /// </summary>
        private void picmoviedeal(Bitmap[] bmps, string fdir, string picmovieflag)
        {
            if (bmps == null || bmps.Length == 0)
            {
                return;
            }
            XmlDocument xmlFile = new XmlDocument();

            XmlDeclaration xmldecl;
            xmldecl = xmlFile.CreateXmlDeclaration("1.0", "utf-8", null);
            xmlFile.InsertBefore(xmldecl, xmlFile.DocumentElement);

            XmlElement xmlElem2 = xmlFile.CreateElement("value");

            string tmpdir = fdir + "/";
            //根据用户所选的模板,视频,计算每张图片的大小,  然后裁切出 图片的大小  分别 保存到 视频文件中

            if (bmps.Length <= 1)
            {
                Size sz = new Size(bmps[0].Width / 2, bmps[0].Height / 2);
                bmps[0] = imgpub.GetBitmapByRectangle(bmps[0], sz, new Rectangle(0, 0, bmps[0].Width, bmps[0].Height));
                bmps[0].Save(tmpdir + "1.jpg", ImageFormat.Jpeg);
                bmps[0].Dispose();
                xmlElem2.SetAttribute("TotalPages", "1");
            }
            else
            {

                ArrayList bmparr = new ArrayList();

                Size sz = new Size(bmps[1].Width / 2, bmps[1].Height / 2);

                bool f = true;

                #region
                switch (picmovieflag)
                {
                    case "2":
                        {
                            bmparr.AddRange(bmps);
                            bmparr.RemoveAt(0);

                            int w;

                            // The width of a first-page strip as wide as a page at the first
                            // page's height: pages 1000x500 and a first page 2000x400 give w =
                            // 800, so the first slide is x 1200..2000 of the first page and the
                            // last slide x 0..800.
                            w = (int)(bmps[1].Width * 1.0 * bmps[0].Height / bmps[1].Height);
                            Bitmap duibifirst = (Bitmap)bmps[0].Clone();
                            bmparr.Insert(0, imgpub.GetBitmapByRectangle(bmps[0], sz,
                                   new Rectangle(bmps[0].Width - w, 0, w, bmps[0].Height)));
                            bmparr.Add(imgpub.GetBitmapByRectangle(duibifirst, sz,
                                   new Rectangle(0, 0, w, duibifirst.Height)));

                            break;
                        }
                    // Splits each page after the first into left and right halves; the doubled
                    // height makes the slide size half a page wide and a page high. These slices
                    // are saved without the final resize.
                    case "3":
                        {
                            f = false;
                            sz.Height = sz.Height * 2;
                            int qw_h = (int)(sz.Width * 1.0 * bmps[0].Height / sz.Height);
                            for (int j = 1; j < bmps.Length; )
                            {
                                Bitmap bmpsz = (Bitmap)bmps[j].Clone();
                                bmparr.Add(imgpub.GetBitmapByRectangle(bmps[j], sz,
                                    new Rectangle(0, 0, bmps[j].Width / 2, bmps[j].Height)));
                                bmparr.Add(imgpub.GetBitmapByRectangle(bmpsz, sz,
                                                       new Rectangle(bmpsz.Width / 2, 0, bmpsz.Width / 2, bmpsz.Height)));
                                j += 1;
                            }

                            Bitmap duibi4biao = (Bitmap)bmps[0].Clone();
                            bmparr.Insert(0, imgpub.GetBitmapByRectangle(bmps[0], sz,
                                   new Rectangle(bmps[0].Width - qw_h, 0, qw_h, bmps[0].Height)));
                            bmparr.Add(imgpub.GetBitmapByRectangle(duibi4biao, sz,
                                   new Rectangle(0, 0, qw_h, duibi4biao.Height)));

                            break;
                        }
                    // Rotates every page after the first and adds strips from the bottom and the
                    // top of the first page, rotated the same way. The size is swapped to match
                    // the rotated slides.
                    case "5":
                        {
                            for (int j = 1; j < bmps.Length; )
                            {
                                Bitmap obj = bmps[j];
                                bmps[j] = imgpub.Rotation(bmps[j], 3);
                                obj.Dispose();                        
                                bmparr.Add(bmps[j]);

                                j += 1;
                            }
                            int mh_h = (int)(bmps[1].Height * 1.0 * bmps[0].Width / bmps[1].Width);
                            Bitmap duibibiao6 = (Bitmap)bmps[0].Clone();
                            Bitmap mm = imgpub.GetBitmapByRectangle(bmps[0], sz,
                            new Rectangle(0, bmps[0].Height - mh_h, bmps[0].Width, mh_h));
                            Bitmap mmm = imgpub.GetBitmapByRectangle(duibibiao6, sz,
                                   new Rectangle(0, 0, duibibiao6.Width, mh_h));
                            bmparr.Insert(0, imgpub.Rotation(mm, 3));
                            bmparr.Add(imgpub.Rotation(mmm, 3));
                            sz = new Size(sz.Height, sz.Width);

                            break;
                        }
                    // Splits each page after the first into top and bottom halves, rotates both,
                    // and saves them without the final resize.
                    case "6":
                        {
                            f = false;
                            sz.Width = sz.Width * 2;
                            int h_w = (int)(sz.Height * 1.0 * bmps[0].Width / sz.Width);
                            for (int j = 1; j < bmps.Length; )
                            {
                                Bitmap bmpsz = (Bitmap)bmps[j].Clone();
                                Bitmap bm1 = imgpub.GetBitmapByRectangle(bmps[j], sz,
                                    new Rectangle(0, 0, bmps[j].Width, bmps[j].Height / 2));
                                Bitmap bm2 = imgpub.GetBitmapByRectangle(bmpsz, sz,
                                                       new Rectangle(0, bmpsz.Height / 2, bmpsz.Width, bmpsz.Height / 2));

                                bmparr.Add(imgpub.Rotation(bm1, 3));
                                bmparr.Add(imgpub.Rotation(bm2, 3));

                                j += 1;
                            }

                            Bitmap duzibi4biao = (Bitmap)bmps[0].Clone();
                            Bitmap bmp3 = imgpub.GetBitmapByRectangle(bmps[0], sz,
                                   new Rectangle(0, bmps[0].Height - h_w, bmps[0].Width, h_w));
                            Bitmap bmp5 = imgpub.GetBitmapByRectangle(duzibi4biao, sz,
                                   new Rectangle(0, 0, duzibi4biao.Width, h_w));
                            bmparr.Insert(0, imgpub.Rotation(bmp3, 3));
                            bmparr.Add(imgpub.Rotation(bmp5, 3));
                            sz = new Size(sz.Height, sz.Width);
                            break;
                        }
                    // Rotates even-indexed pages one way and odd-indexed pages the other,
                    // including the first page.
                    case "7":
                        {
                            for (int j = 0; j < bmps.Length; )
                            {
                                Bitmap bm = bmps[j];
                                if (j % 2 == 0)
                                {
                                    bmps[j] = imgpub.Rotation(bmps[j], 3);
                                }
                                else
                                {
                                    bmps[j] = imgpub.Rotation(bmps[j], 1);
                                }
                                bm.Dispose();
                                j += 1;

                            }
                            bmparr.AddRange(bmps);
                            sz = new Size(sz.Height, sz.Width);
                            break;
                        }
                    case "4":
                        {
                            for (int j = 0; j < bmps.Length; )
                            {
                                Bitmap bm = bmps[j];
                                bmps[j] = imgpub.Rotation(bmps[j], 3);
                                bm.Dispose();
                                j += 1;

                            }
                            bmparr.AddRange(bmps);
                            sz = new Size(sz.Height, sz.Width);
                            break;
                        }
                    // Follows each page except the last with a copy of the last page: 4 pages give
                    // p0, L, p1, L, p2, L, six slides.
                    case "8":
                        {
                            for (int j = 0; j < bmps.Length - 1; )
                            {
                                Bitmap duibi4biao = (Bitmap)bmps[bmps.Length - 1].Clone();
                                bmparr.Add(bmps[j]);
                                bmparr.Add(duibi4biao);
                                j += 1;
                            }
                            break;
                        }
                    // Like case "8" for the pages between the first and the last, with first-page
                    // strips at both ends as in case "2".
                    case "9":
                        {
                            for (int j = 1; j < bmps.Length - 1; )
                            {
                                Bitmap duibi4biao = (Bitmap)bmps[bmps.Length - 1].Clone();
                                bmparr.Add(bmps[j]);
                                bmparr.Add(duibi4biao);
                                j += 1;
                            }

                            int w1;
                            w1 = (int)(bmps[1].Width * 1.0 * bmps[0].Height / bmps[1].Height);
                            Bitmap duibifirst = (Bitmap)bmps[0].Clone();
                            bmparr.Insert(0, imgpub.GetBitmapByRectangle(bmps[0], sz,
                                   new Rectangle(bmps[0].Width - w1, 0, w1, bmps[0].Height)));
                            bmparr.Add(imgpub.GetBitmapByRectangle(duibifirst, sz,
                                   new Rectangle(0, 0, w1, duibifirst.Height)));

                            break;
                        }
                    default:
                        {
                            bmparr.AddRange(bmps);
                            break;
                        }
                }

                #endregion

                // Slides are numbered from 1 in list order, and each is disposed once saved.
                int n = 1;
                xmlElem2.SetAttribute("TotalPages", bmparr.Count.ToString());
                while (bmparr.Count > 0)
                {
                    Image im = (Image)bmparr[0];
                    bmparr.RemoveAt(0);
                    // When f holds, each slide is resized to sz before saving.
                    if (f)
                    {
                        im = imgpub.GetBitmapByRectangle(im, sz, new Rectangle(0, 0, im.Width, im.Height));
                    }
                    im.Save(tmpdir + n.ToString() + ".jpg", ImageFormat.Jpeg);
                    im.Dispose();
                    n++;

                }
            }

            xmlElem2.SetAttribute("PageSelect", "0");
            xmlElem2.SetAttribute("MouseArea", "150");
            xmlElem2.SetAttribute("Sense", "80");
            xmlElem2.SetAttribute("SlideTime", "2");
            xmlElem2.SetAttribute("Speed", "4");
            xmlElem2.SetAttribute("Dspeed", "4");
            xmlElem2.SetAttribute("Cspeed", "4");

            xmlFile.AppendChild(xmlElem2);
            xmlFile.Save(tmpdir + "Pages.xml");
        }

        #endregion

        #region elementupdate
        /// <summary>
        /// Updates the element library from the remote list. An id string that is not longer than
        /// the local one counts as up to date without comparing ids; otherwise each remote id
        /// missing locally is downloaded and recorded, and the element list is reloaded.
        /// </summary>
        private void label1_Click(object sender, EventArgs e)
        {
            string uids = dl.GetPage(urlpath + "1");

            ElementBiz ebiz = new ElementBiz(0, Program.EditorPath, "", "");
            string dids = ebiz.GetAllElementIds();
         
            if (uids.Length > dids.Length)
            {

                pgblbl.Text = "花框与Q图更新中……";
                int[] newpids = GetNewEids(uids, dids);
                if (newpids.Length > 0)
                {
                    pgbw.setmax(newpids.Length);
                    pgbw.Show();
                    pgblbl.Text = "更新中……";
                    for (int i = 0; i < newpids.Length; i++)
                    {
                        downloadElement(newpids[i]);
                        pgbw.add();
                    }
                }
                pgbw.Close();
                pgblbl.Text = "花边和Q图更新完毕！";
                this.ElementListShow(ef);                
            }
            else
            {
                pgblbl.Text = "花边和Q图已经为最新！";
            }
        }

        /// <summary>
        /// Returns the remote ids that do not appear in the local list, compared as exact strings
        /// and then parsed: "1,2,5" against "1,2" gives [5].
        /// </summary>
        private int[] GetNewEids(string uids,string dids) 
        {
            ArrayList al = new ArrayList();
            string[] putarr = uids.Split(new char[] { ',' });
            string[] dutarr = dids.Split(new char[] { ',' });
            bool f = false;
            for (int i = 0; i < putarr.Length; i++)
            {
                f = false;
                for (int j = 0; j < dutarr.Length; j++)
                {
                    if (putarr[i] == dutarr[j])
                    {
                        f = true;
                    }
                }
                if (!f)
                {
                    al.Add(putarr[i]);
                }
            }
            int[] arr = new int[al.Count];
            for (int i = 0; i < al.Count;i++ )
            {
                arr[i] = int.Parse(al[i].ToString());
            }

            return arr;
        }

        /// <summary>
        /// Downloads one element file into its local place; files are grouped in folders of 100 by
        /// id, so id 250 goes to folder 3. Only after a successful download is the remote row
        /// inserted into the local data.mdb; setting the DataAccess path changes it for every
        /// caller.
        /// </summary>
        private void downloadElement(int id) 
        {
            string desc;
            string srcFile = pub.PathCreateEditor(id,1,Program.EditorPath);
            desc = pub.PathCreateEditor(id, 1, urldatapath);
            if (!System.IO.Directory.Exists(Program.EditorPath + "/data/Elements/" + (id / 100 + 1)))
            {
                System.IO.Directory.CreateDirectory(Program.EditorPath + "/data/Elements/" + (id / 100 + 1));
            }

            if (dl.downloadimage(desc, srcFile))
            {
                taltedex.DAL.DataAccess.path = Program.EditorPath + "/data/data.mdb";
                taltedex.DAL.DataAccess.executeSqls(new object[] { taltedex.DAL.DataAccess.insertRow("Elements", dl.GetPage(urlpath + "4&id=" + id)) });                
            }
        }
        #endregion

        #region Component Designer generated code
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel MenuPanel;
        private System.Windows.Forms.PictureBox menubtn_order;
        private System.Windows.Forms.PictureBox menubtn_savework;
        private System.Windows.Forms.PictureBox menubtn_addtext;
        private System.Windows.Forms.PictureBox menubtn_impphoto;
        private System.Windows.Forms.PictureBox menubtn_back;
        private System.Windows.Forms.Panel piclistpanel;
        private System.Windows.Forms.PictureBox pic_angle_lt;
        private System.Windows.Forms.PictureBox pic_angle_rt;
        private System.Windows.Forms.PictureBox pic_angle_rb;
        private System.Windows.Forms.PictureBox pic_angle_lb;
        private System.Windows.Forms.Panel MainPicBox;
        private System.Windows.Forms.PictureBox pic_angle_rb1;
        private System.Windows.Forms.PictureBox pic_angle_lb1;
        private System.Windows.Forms.PictureBox pic_angle_rt1;
        private System.Windows.Forms.PictureBox pic_angle_lt1;
        /// <summary>
        /// Page surface: it shows the background centered, and its children are the frames, texts
        /// and small images of the current page.
        /// </summary>
        private System.Windows.Forms.PictureBox px_main;
        private System.Windows.Forms.PictureBox pic_angle_lt2;
        private System.Windows.Forms.PictureBox pic_angle_lb2;
        private System.Windows.Forms.PictureBox pic_angle_rb2;
        private System.Windows.Forms.PictureBox pic_angle_rt2;
        private System.Windows.Forms.FlowLayoutPanel photoflpanel;
        private System.Windows.Forms.OpenFileDialog ofd_openpic;
        private System.Windows.Forms.Panel PageListPanel;
        private System.Windows.Forms.FlowLayoutPanel flp_thpreview;
        private System.Windows.Forms.PictureBox pagenextpic;
        private System.Windows.Forms.PictureBox pagelastpic;
        private System.Windows.Forms.PictureBox lobtn;
        private System.Windows.Forms.PictureBox bgbtn;
        private System.Windows.Forms.PictureBox qpbtn;
        private System.Windows.Forms.PictureBox fbbtn;
        /// <summary>
        /// Element class chooser: added to and removed from MainPicBox at run time by
        /// ElementListShow and the layout and background lists.
        /// </summary>
        private System.Windows.Forms.ComboBox smalltypecmb;
        private System.Windows.Forms.FlowLayoutPanel elementflpanel;
        private System.Windows.Forms.ContextMenuStrip cms_qp;
        private System.Windows.Forms.ToolStripMenuItem 删除ToolStripMenuItem;
        private System.Windows.Forms.PictureBox menubtn_preview;
        private System.Windows.Forms.Label lbl_element;
        private System.Windows.Forms.Label pgblbl;
        private System.Windows.Forms.PictureBox Menubtn_help;

        /// <summary>
        /// components is disposed only when disposing and not null; the child controls are left to
        /// the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the fixed 1000 by 525 panel. px_main uses CenterImage, which is why page
        /// positions elsewhere add half the difference between box and image size. smalltypecmb
        /// starts at the same spot as the top of elementflpanel, which is why the list is moved
        /// down while the box is shown.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.MenuPanel = new System.Windows.Forms.Panel();
            this.Menubtn_help = new System.Windows.Forms.PictureBox();
            this.pgblbl = new System.Windows.Forms.Label();
            this.menubtn_preview = new System.Windows.Forms.PictureBox();
            this.menubtn_back = new System.Windows.Forms.PictureBox();
            this.menubtn_order = new System.Windows.Forms.PictureBox();
            this.menubtn_savework = new System.Windows.Forms.PictureBox();
            this.menubtn_addtext = new System.Windows.Forms.PictureBox();
            this.menubtn_impphoto = new System.Windows.Forms.PictureBox();
            this.piclistpanel = new System.Windows.Forms.Panel();
            this.photoflpanel = new System.Windows.Forms.FlowLayoutPanel();
            this.pic_angle_rb = new System.Windows.Forms.PictureBox();
            this.pic_angle_lb = new System.Windows.Forms.PictureBox();
            this.pic_angle_rt = new System.Windows.Forms.PictureBox();
            this.pic_angle_lt = new System.Windows.Forms.PictureBox();
            this.MainPicBox = new System.Windows.Forms.Panel();
            this.lbl_element = new System.Windows.Forms.Label();
            this.qpbtn = new System.Windows.Forms.PictureBox();
            this.elementflpanel = new System.Windows.Forms.FlowLayoutPanel();
            this.smalltypecmb = new System.Windows.Forms.ComboBox();
            this.fbbtn = new System.Windows.Forms.PictureBox();
            this.bgbtn = new System.Windows.Forms.PictureBox();
            this.lobtn = new System.Windows.Forms.PictureBox();
            this.pic_angle_rb1 = new System.Windows.Forms.PictureBox();
            this.pic_angle_lb1 = new System.Windows.Forms.PictureBox();
            this.pic_angle_rt1 = new System.Windows.Forms.PictureBox();
            this.pic_angle_lt1 = new System.Windows.Forms.PictureBox();
            this.px_main = new System.Windows.Forms.PictureBox();
            this.pic_angle_lt2 = new System.Windows.Forms.PictureBox();
            this.pic_angle_lb2 = new System.Windows.Forms.PictureBox();
            this.pic_angle_rb2 = new System.Windows.Forms.PictureBox();
            this.pic_angle_rt2 = new System.Windows.Forms.PictureBox();
            this.ofd_openpic = new System.Windows.Forms.OpenFileDialog();
            this.PageListPanel = new System.Windows.Forms.Panel();
            this.pagenextpic = new System.Windows.Forms.PictureBox();
            this.pagelastpic = new System.Windows.Forms.PictureBox();
            this.flp_thpreview = new System.Windows.Forms.FlowLayoutPanel();
            this.cms_qp = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.删除ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Menubtn_help)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.menubtn_preview)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.menubtn_back)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.menubtn_order)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.menubtn_savework)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.menubtn_addtext)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.menubtn_impphoto)).BeginInit();
            this.piclistpanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pic_angle_rb)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_angle_lb)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_angle_rt)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_angle_lt)).BeginInit();
            this.MainPicBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.qpbtn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fbbtn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bgbtn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lobtn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_angle_rb1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_angle_lb1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_angle_rt1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_angle_lt1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.px_main)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_angle_lt2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_angle_lb2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_angle_rb2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_angle_rt2)).BeginInit();
            this.PageListPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pagenextpic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pagelastpic)).BeginInit();
            this.cms_qp.SuspendLayout();
            this.SuspendLayout();
            // 
            // MenuPanel
            // 
            this.MenuPanel.Controls.Add(this.Menubtn_help);
            this.MenuPanel.Controls.Add(this.pgblbl);
            this.MenuPanel.Controls.Add(this.menubtn_preview);
            this.MenuPanel.Controls.Add(this.menubtn_back);
            this.MenuPanel.Controls.Add(this.menubtn_order);
            this.MenuPanel.Controls.Add(this.menubtn_savework);
            this.MenuPanel.Controls.Add(this.menubtn_addtext);
            this.MenuPanel.Controls.Add(this.menubtn_impphoto);
            this.MenuPanel.Location = new System.Drawing.Point(0, 0);
            this.MenuPanel.Name = "MenuPanel";
            this.MenuPanel.Size = new System.Drawing.Size(1000, 37);
            this.MenuPanel.TabIndex = 12;
            // 
            // Menubtn_help
            // 
            this.Menubtn_help.BackColor = System.Drawing.Color.Transparent;
            this.Menubtn_help.Location = new System.Drawing.Point(716, 5);
            this.Menubtn_help.Name = "Menubtn_help";
            this.Menubtn_help.Size = new System.Drawing.Size(99, 27);
            this.Menubtn_help.TabIndex = 24;
            this.Menubtn_help.TabStop = false;
            // 
            // pgblbl
            // 
            this.pgblbl.AutoSize = true;
            this.pgblbl.BackColor = System.Drawing.Color.Transparent;
            this.pgblbl.Location = new System.Drawing.Point(828, 16);
            this.pgblbl.Name = "pgblbl";
            this.pgblbl.Size = new System.Drawing.Size(19, 13);
            this.pgblbl.TabIndex = 23;
            this.pgblbl.Text = "……";
            // 
            // menubtn_preview
            // 
            this.menubtn_preview.BackColor = System.Drawing.Color.Transparent;
            this.menubtn_preview.Location = new System.Drawing.Point(264, 5);
            this.menubtn_preview.Name = "menubtn_preview";
            this.menubtn_preview.Size = new System.Drawing.Size(99, 27);
            this.menubtn_preview.TabIndex = 6;
            this.menubtn_preview.TabStop = false;
            this.menubtn_preview.Click += new System.EventHandler(this.menubtn_preview_Click);
            // 
            // menubtn_back
            // 
            this.menubtn_back.BackColor = System.Drawing.Color.Transparent;
            this.menubtn_back.Location = new System.Drawing.Point(603, 5);
            this.menubtn_back.Name = "menubtn_back";
            this.menubtn_back.Size = new System.Drawing.Size(99, 27);
            this.menubtn_back.TabIndex = 5;
            this.menubtn_back.TabStop = false;
            this.menubtn_back.Click += new System.EventHandler(this.menubtn_back_Click);
            // 
            // menubtn_order
            // 
            this.menubtn_order.BackColor = System.Drawing.Color.Transparent;
            this.menubtn_order.Location = new System.Drawing.Point(490, 5);
            this.menubtn_order.Name = "menubtn_order";
            this.menubtn_order.Size = new System.Drawing.Size(99, 27);
            this.menubtn_order.TabIndex = 3;
            this.menubtn_order.TabStop = false;
            this.menubtn_order.Click += new System.EventHandler(this.menubtn_order_Click);
            // 
            // menubtn_savework
            // 
            this.menubtn_savework.BackColor = System.Drawing.Color.Transparent;
            this.menubtn_savework.Location = new System.Drawing.Point(377, 5);
            this.menubtn_savework.Name = "menubtn_savework";
            this.menubtn_savework.Size = new System.Drawing.Size(99, 27);
            this.menubtn_savework.TabIndex = 2;
            this.menubtn_savework.TabStop = false;
            this.menubtn_savework.Click += new System.EventHandler(this.menubtn_savework_Click);
            // 
            // menubtn_addtext
            // 
            this.menubtn_addtext.BackColor = System.Drawing.Color.Transparent;
            this.menubtn_addtext.Location = new System.Drawing.Point(151, 5);
            this.menubtn_addtext.Name = "menubtn_addtext";
            this.menubtn_addtext.Size = new System.Drawing.Size(99, 27);
            this.menubtn_addtext.TabIndex = 1;
            this.menubtn_addtext.TabStop = false;
            this.menubtn_addtext.Click += new System.EventHandler(this.menubtn_addtext_Click);
            // 
            // menubtn_impphoto
            // 
            this.menubtn_impphoto.BackColor = System.Drawing.Color.Transparent;
            this.menubtn_impphoto.Location = new System.Drawing.Point(38, 5);
            this.menubtn_impphoto.Name = "menubtn_impphoto";
            this.menubtn_impphoto.Size = new System.Drawing.Size(99, 27);
            this.menubtn_impphoto.TabIndex = 0;
            this.menubtn_impphoto.TabStop = false;
            this.menubtn_impphoto.Click += new System.EventHandler(this.menubtn_impphoto_Click);
            // 
            // piclistpanel
            // 
            this.piclistpanel.BackColor = System.Drawing.Color.White;
            this.piclistpanel.Controls.Add(this.photoflpanel);
            this.piclistpanel.Controls.Add(this.pic_angle_rb);
            this.piclistpanel.Controls.Add(this.pic_angle_lb);
            this.piclistpanel.Controls.Add(this.pic_angle_rt);
            this.piclistpanel.Controls.Add(this.pic_angle_lt);
            this.piclistpanel.Location = new System.Drawing.Point(8, 42);
            this.piclistpanel.Name = "piclistpanel";
            this.piclistpanel.Size = new System.Drawing.Size(180, 395);
            this.piclistpanel.TabIndex = 13;
            // 
            // photoflpanel
            // 
            this.photoflpanel.AutoScroll = true;
            this.photoflpanel.Location = new System.Drawing.Point(6, 7);
            this.photoflpanel.Margin = new System.Windows.Forms.Padding(0);
            this.photoflpanel.Name = "photoflpanel";
            this.photoflpanel.Size = new System.Drawing.Size(168, 381);
            this.photoflpanel.TabIndex = 18;
            // 
            // pic_angle_rb
            // 
            this.pic_angle_rb.Location = new System.Drawing.Point(173, 388);
            this.pic_angle_rb.Margin = new System.Windows.Forms.Padding(0);
            this.pic_angle_rb.Name = "pic_angle_rb";
            this.pic_angle_rb.Size = new System.Drawing.Size(7, 7);
            this.pic_angle_rb.TabIndex = 17;
            this.pic_angle_rb.TabStop = false;
            // 
            // pic_angle_lb
            // 
            this.pic_angle_lb.Location = new System.Drawing.Point(0, 388);
            this.pic_angle_lb.Margin = new System.Windows.Forms.Padding(0);
            this.pic_angle_lb.Name = "pic_angle_lb";
            this.pic_angle_lb.Size = new System.Drawing.Size(7, 7);
            this.pic_angle_lb.TabIndex = 16;
            this.pic_angle_lb.TabStop = false;
            // 
            // pic_angle_rt
            // 
            this.pic_angle_rt.Location = new System.Drawing.Point(173, 0);
            this.pic_angle_rt.Margin = new System.Windows.Forms.Padding(0);
            this.pic_angle_rt.Name = "pic_angle_rt";
            this.pic_angle_rt.Size = new System.Drawing.Size(7, 7);
            this.pic_angle_rt.TabIndex = 15;
            this.pic_angle_rt.TabStop = false;
            // 
            // pic_angle_lt
            // 
            this.pic_angle_lt.Location = new System.Drawing.Point(0, 0);
            this.pic_angle_lt.Margin = new System.Windows.Forms.Padding(0);
            this.pic_angle_lt.Name = "pic_angle_lt";
            this.pic_angle_lt.Size = new System.Drawing.Size(7, 7);
            this.pic_angle_lt.TabIndex = 14;
            this.pic_angle_lt.TabStop = false;
            // 
            // MainPicBox
            // 
            this.MainPicBox.BackColor = System.Drawing.Color.White;
            this.MainPicBox.Controls.Add(this.lbl_element);
            this.MainPicBox.Controls.Add(this.qpbtn);
            this.MainPicBox.Controls.Add(this.elementflpanel);
            this.MainPicBox.Controls.Add(this.smalltypecmb);
            this.MainPicBox.Controls.Add(this.fbbtn);
            this.MainPicBox.Controls.Add(this.bgbtn);
            this.MainPicBox.Controls.Add(this.lobtn);
            this.MainPicBox.Controls.Add(this.pic_angle_rb1);
            this.MainPicBox.Controls.Add(this.pic_angle_lb1);
            this.MainPicBox.Controls.Add(this.pic_angle_rt1);
            this.MainPicBox.Controls.Add(this.pic_angle_lt1);
            this.MainPicBox.Location = new System.Drawing.Point(813, 42);
            this.MainPicBox.Name = "MainPicBox";
            this.MainPicBox.Size = new System.Drawing.Size(180, 395);
            this.MainPicBox.TabIndex = 18;
            // 
            // lbl_element
            // 
            this.lbl_element.AutoSize = true;
            this.lbl_element.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Bold);
            this.lbl_element.ForeColor = System.Drawing.Color.Blue;
            this.lbl_element.Location = new System.Drawing.Point(103, 78);
            this.lbl_element.Name = "lbl_element";
            this.lbl_element.Size = new System.Drawing.Size(71, 13);
            this.lbl_element.TabIndex = 22;
            this.lbl_element.Text = "下载Q图花边";
            this.lbl_element.Visible = false;
            this.lbl_element.Click += new System.EventHandler(this.label1_Click);
            // 
            // qpbtn
            // 
            this.qpbtn.BackColor = System.Drawing.Color.White;
            this.qpbtn.Location = new System.Drawing.Point(108, 38);
            this.qpbtn.Name = "qpbtn";
            this.qpbtn.Size = new System.Drawing.Size(62, 30);
            this.qpbtn.TabIndex = 21;
            this.qpbtn.TabStop = false;
            this.qpbtn.Click += new System.EventHandler(this.qpbtn_Click);
            // 
            // elementflpanel
            // 
            this.elementflpanel.AutoScroll = true;
            this.elementflpanel.Location = new System.Drawing.Point(6, 74);
            this.elementflpanel.Name = "elementflpanel";
            this.elementflpanel.Size = new System.Drawing.Size(168, 314);
            this.elementflpanel.TabIndex = 21;
            // 
            // smalltypecmb
            // 
            this.smalltypecmb.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.smalltypecmb.FormattingEnabled = true;
            this.smalltypecmb.Location = new System.Drawing.Point(6, 74);
            this.smalltypecmb.Name = "smalltypecmb";
            this.smalltypecmb.Size = new System.Drawing.Size(92, 23);
            this.smalltypecmb.TabIndex = 20;
            this.smalltypecmb.SelectedIndexChanged += new System.EventHandler(this.smalltypecmb_SelectedIndexChanged);
            // 
            // fbbtn
            // 
            this.fbbtn.BackColor = System.Drawing.Color.White;
            this.fbbtn.Location = new System.Drawing.Point(31, 38);
            this.fbbtn.Name = "fbbtn";
            this.fbbtn.Size = new System.Drawing.Size(61, 30);
            this.fbbtn.TabIndex = 20;
            this.fbbtn.TabStop = false;
            this.fbbtn.Click += new System.EventHandler(this.fbbtn_Click);
            // 
            // bgbtn
            // 
            this.bgbtn.Location = new System.Drawing.Point(91, 3);
            this.bgbtn.Name = "bgbtn";
            this.bgbtn.Size = new System.Drawing.Size(60, 30);
            this.bgbtn.TabIndex = 19;
            this.bgbtn.TabStop = false;
            this.bgbtn.Click += new System.EventHandler(this.bgbtn_Click);
            // 
            // lobtn
            // 
            this.lobtn.Location = new System.Drawing.Point(14, 3);
            this.lobtn.Name = "lobtn";
            this.lobtn.Size = new System.Drawing.Size(61, 30);
            this.lobtn.TabIndex = 18;
            this.lobtn.TabStop = false;
            this.lobtn.Click += new System.EventHandler(this.lobtn_Click);
            // 
            // pic_angle_rb1
            // 
            this.pic_angle_rb1.Location = new System.Drawing.Point(173, 388);
            this.pic_angle_rb1.Margin = new System.Windows.Forms.Padding(0);
            this.pic_angle_rb1.Name = "pic_angle_rb1";
            this.pic_angle_rb1.Size = new System.Drawing.Size(7, 7);
            this.pic_angle_rb1.TabIndex = 17;
            this.pic_angle_rb1.TabStop = false;
            // 
            // pic_angle_lb1
            // 
            this.pic_angle_lb1.Location = new System.Drawing.Point(0, 388);
            this.pic_angle_lb1.Margin = new System.Windows.Forms.Padding(0);
            this.pic_angle_lb1.Name = "pic_angle_lb1";
            this.pic_angle_lb1.Size = new System.Drawing.Size(7, 7);
            this.pic_angle_lb1.TabIndex = 16;
            this.pic_angle_lb1.TabStop = false;
            // 
            // pic_angle_rt1
            // 
            this.pic_angle_rt1.Location = new System.Drawing.Point(173, 0);
            this.pic_angle_rt1.Margin = new System.Windows.Forms.Padding(0);
            this.pic_angle_rt1.Name = "pic_angle_rt1";
            this.pic_angle_rt1.Size = new System.Drawing.Size(7, 7);
            this.pic_angle_rt1.TabIndex = 15;
            this.pic_angle_rt1.TabStop = false;
            // 
            // pic_angle_lt1
            // 
            this.pic_angle_lt1.Location = new System.Drawing.Point(0, 0);
            this.pic_angle_lt1.Margin = new System.Windows.Forms.Padding(0);
            this.pic_angle_lt1.Name = "pic_angle_lt1";
            this.pic_angle_lt1.Size = new System.Drawing.Size(7, 7);
            this.pic_angle_lt1.TabIndex = 14;
            this.pic_angle_lt1.TabStop = false;
            // 
            // px_main
            // 
            this.px_main.BackColor = System.Drawing.Color.White;
            this.px_main.Location = new System.Drawing.Point(194, 52);
            this.px_main.Margin = new System.Windows.Forms.Padding(0);
            this.px_main.Name = "px_main";
            this.px_main.Size = new System.Drawing.Size(613, 370);
            this.px_main.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.px_main.TabIndex = 19;
            this.px_main.TabStop = false;
            this.px_main.MouseMove += new System.Windows.Forms.MouseEventHandler(this.px_main_MouseMove);
            this.px_main.MouseDown += new System.Windows.Forms.MouseEventHandler(this.px_main_MouseDown);
            this.px_main.MouseUp += new System.Windows.Forms.MouseEventHandler(this.px_main_MouseUp);
            // 
            // pic_angle_lt2
            // 
            this.pic_angle_lt2.Location = new System.Drawing.Point(8, 443);
            this.pic_angle_lt2.Margin = new System.Windows.Forms.Padding(0);
            this.pic_angle_lt2.Name = "pic_angle_lt2";
            this.pic_angle_lt2.Size = new System.Drawing.Size(7, 7);
            this.pic_angle_lt2.TabIndex = 18;
            this.pic_angle_lt2.TabStop = false;
            // 
            // pic_angle_lb2
            // 
            this.pic_angle_lb2.Location = new System.Drawing.Point(8, 511);
            this.pic_angle_lb2.Margin = new System.Windows.Forms.Padding(0);
            this.pic_angle_lb2.Name = "pic_angle_lb2";
            this.pic_angle_lb2.Size = new System.Drawing.Size(7, 7);
            this.pic_angle_lb2.TabIndex = 18;
            this.pic_angle_lb2.TabStop = false;
            // 
            // pic_angle_rb2
            // 
            this.pic_angle_rb2.Location = new System.Drawing.Point(986, 511);
            this.pic_angle_rb2.Margin = new System.Windows.Forms.Padding(0);
            this.pic_angle_rb2.Name = "pic_angle_rb2";
            this.pic_angle_rb2.Size = new System.Drawing.Size(7, 7);
            this.pic_angle_rb2.TabIndex = 18;
            this.pic_angle_rb2.TabStop = false;
            // 
            // pic_angle_rt2
            // 
            this.pic_angle_rt2.Location = new System.Drawing.Point(986, 443);
            this.pic_angle_rt2.Margin = new System.Windows.Forms.Padding(0);
            this.pic_angle_rt2.Name = "pic_angle_rt2";
            this.pic_angle_rt2.Size = new System.Drawing.Size(7, 7);
            this.pic_angle_rt2.TabIndex = 18;
            this.pic_angle_rt2.TabStop = false;
            // 
            // ofd_openpic
            // 
            this.ofd_openpic.Filter = "jpg文件|*.jpg|Tiff文件|*.tif";
            this.ofd_openpic.Multiselect = true;
            // 
            // PageListPanel
            // 
            this.PageListPanel.BackColor = System.Drawing.Color.White;
            this.PageListPanel.Controls.Add(this.pagenextpic);
            this.PageListPanel.Controls.Add(this.pagelastpic);
            this.PageListPanel.Controls.Add(this.flp_thpreview);
            this.PageListPanel.Location = new System.Drawing.Point(8, 443);
            this.PageListPanel.Name = "PageListPanel";
            this.PageListPanel.Size = new System.Drawing.Size(985, 75);
            this.PageListPanel.TabIndex = 20;
            // 
            // pagenextpic
            // 
            this.pagenextpic.BackColor = System.Drawing.Color.Gainsboro;
            this.pagenextpic.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pagenextpic.Location = new System.Drawing.Point(955, 3);
            this.pagenextpic.Name = "pagenextpic";
            this.pagenextpic.Size = new System.Drawing.Size(22, 70);
            this.pagenextpic.TabIndex = 23;
            this.pagenextpic.TabStop = false;
            this.pagenextpic.Click += new System.EventHandler(this.pagenextpic_Click);
            // 
            // pagelastpic
            // 
            this.pagelastpic.BackColor = System.Drawing.Color.Gainsboro;
            this.pagelastpic.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pagelastpic.Location = new System.Drawing.Point(9, 3);
            this.pagelastpic.Name = "pagelastpic";
            this.pagelastpic.Size = new System.Drawing.Size(22, 70);
            this.pagelastpic.TabIndex = 22;
            this.pagelastpic.TabStop = false;
            this.pagelastpic.Click += new System.EventHandler(this.pagelastpic_Click);
            // 
            // flp_thpreview
            // 
            this.flp_thpreview.BackColor = System.Drawing.Color.White;
            this.flp_thpreview.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flp_thpreview.Location = new System.Drawing.Point(37, 0);
            this.flp_thpreview.Name = "flp_thpreview";
            this.flp_thpreview.Size = new System.Drawing.Size(911, 75);
            this.flp_thpreview.TabIndex = 21;
            // 
            // cms_qp
            // 
            this.cms_qp.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.删除ToolStripMenuItem});
            this.cms_qp.Name = "cms_qp";
            this.cms_qp.Size = new System.Drawing.Size(101, 26);
            // 
            // 删除ToolStripMenuItem
            // 
            this.删除ToolStripMenuItem.Name = "删除ToolStripMenuItem";
            this.删除ToolStripMenuItem.Size = new System.Drawing.Size(100, 22);
            this.删除ToolStripMenuItem.Text = "删除";
            // 
            // EditorMainPan
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.pic_angle_rt2);
            this.Controls.Add(this.pic_angle_rb2);
            this.Controls.Add(this.pic_angle_lb2);
            this.Controls.Add(this.pic_angle_lt2);
            this.Controls.Add(this.px_main);
            this.Controls.Add(this.MainPicBox);
            this.Controls.Add(this.piclistpanel);
            this.Controls.Add(this.MenuPanel);
            this.Controls.Add(this.PageListPanel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Name = "EditorMainPan";
            this.Size = new System.Drawing.Size(1000, 525);
            this.MenuPanel.ResumeLayout(false);
            this.MenuPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Menubtn_help)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.menubtn_preview)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.menubtn_back)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.menubtn_order)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.menubtn_savework)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.menubtn_addtext)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.menubtn_impphoto)).EndInit();
            this.piclistpanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pic_angle_rb)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_angle_lb)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_angle_rt)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_angle_lt)).EndInit();
            this.MainPicBox.ResumeLayout(false);
            this.MainPicBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.qpbtn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fbbtn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bgbtn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lobtn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_angle_rb1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_angle_lb1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_angle_rt1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_angle_lt1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.px_main)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_angle_lt2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_angle_lb2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_angle_rb2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_angle_rt2)).EndInit();
            this.PageListPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pagenextpic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pagelastpic)).EndInit();
            this.cms_qp.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
