/*
 * Saves a Model as two parallel XML files and loads each kind back. SaveToFiles opens an editor
 * writer and a printer writer and writes the model root. For the H, M and E page sections, in that
 * order, it passes both writers to WritePagesInfo, so the two files grow in lockstep.
 * ReadEditorXml and ReadPrinterXml each load one such file and walk it by child position,
 * rebuilding either the ppage or the opage side of each Page. Each call creates its own writers or
 * document, so no state is shared between calls.
 */
using System;
using System.Text;
using System.Xml;
using taltedex.Model;
using ICSharpCode.SharpZipLib.Zip;

namespace taltedex.DAL
{
    /// <summary>
    /// Has no fields, so one instance can serve any number of save and read calls.
    /// </summary>
    public class XmlPub
    {
        public XmlPub()
        {
        }

        /// <summary>
        /// Writes the same model under two directory roots: the editor file under modeldirpath_e
        /// and the printer file under modeldirpath_g. It returns true whenever it reaches the end,
        /// and failures surface as exceptions. For example, XmlTextWriter does not create
        /// directories, so a missing numbered subfolder throws.
        /// </summary>
        public bool SaveToFiles(Model.Model model, string modeldirpath_e, string modeldirpath_g)
        {
            XmlTextWriter xmlWriter_e, xmlWriter_g;
            // Models are grouped a hundred to a folder by seq / 100 + 1 in integer division. So
            // seq 99 goes to folder 1, and seq 250 goes to folder 3, giving
            // .../data/Models/3/250.xml.
            string filename_e = modeldirpath_e + "/data/Models/" + (model.seq / 100 + 1).ToString() + "/" + model.seq + ".xml";
            string filename_g = modeldirpath_g + "/data/Models/" + (model.seq / 100 + 1).ToString() + "/" + model.seq + ".xml";

            xmlWriter_e = new XmlTextWriter(filename_e, Encoding.UTF8);

            xmlWriter_g = new XmlTextWriter(filename_g, Encoding.UTF8);

            xmlWriter_e.Formatting = Formatting.Indented;
            xmlWriter_g.Formatting = Formatting.Indented;

            xmlWriter_e.WriteStartDocument();
            xmlWriter_g.WriteStartDocument();

            xmlWriter_e.WriteStartElement("model");
            xmlWriter_g.WriteStartElement("model");
            // The editor root carries seven attributes, with styleseq taken from xstyleseq.
            // ReadEditorXml restores only modelname, classseq, loop, size and movieflag, so seq
            // and styleseq are not set on reload.
            xmlWriter_e.WriteAttributeString("seq", model.seq.ToString());
            xmlWriter_e.WriteAttributeString("modelname", model.modelname);
            xmlWriter_e.WriteAttributeString("classseq", model.classseq.ToString());
            xmlWriter_e.WriteAttributeString("styleseq", model.xstyleseq.ToString());
            xmlWriter_e.WriteAttributeString("size", model.size);
            xmlWriter_e.WriteAttributeString("loop", model.loop.ToString());
            xmlWriter_e.WriteAttributeString("movieflag", model.movieflag.ToString());

            // The printer root carries only seq, modelname and classseq, and ReadPrinterXml reads
            // back just modelname and classseq.
            xmlWriter_g.WriteAttributeString("seq", model.seq.ToString());
            xmlWriter_g.WriteAttributeString("modelname", model.modelname);
            xmlWriter_g.WriteAttributeString("classseq", model.classseq.ToString());

            // Sections must be written H, M, E, because both readers take the root's children by
            // index 0, 1, 2 and assign them to hpages, mpages and epages in that order. hpages,
            // mpages and epages must be non-null here, since their Length is read. The readers
            // size their arrays from each count.
            xmlWriter_e.WriteStartElement("H");
            xmlWriter_g.WriteStartElement("H");
            xmlWriter_e.WriteAttributeString("count", model.hpages.Length.ToString());
            xmlWriter_g.WriteAttributeString("count", model.hpages.Length.ToString());
            WritePagesInfo(xmlWriter_e, xmlWriter_g, model.hpages);
            xmlWriter_e.WriteEndElement();
            xmlWriter_g.WriteEndElement();

            xmlWriter_e.WriteStartElement("M");
            xmlWriter_g.WriteStartElement("M");
            xmlWriter_e.WriteAttributeString("count", model.mpages.Length.ToString());
            xmlWriter_g.WriteAttributeString("count", model.mpages.Length.ToString());
            WritePagesInfo(xmlWriter_e, xmlWriter_g, model.mpages);
            xmlWriter_e.WriteEndElement();
            xmlWriter_g.WriteEndElement();

            xmlWriter_e.WriteStartElement("E");
            xmlWriter_g.WriteStartElement("E");
            xmlWriter_e.WriteAttributeString("count", model.epages.Length.ToString());
            xmlWriter_g.WriteAttributeString("count", model.epages.Length.ToString());
            WritePagesInfo(xmlWriter_e, xmlWriter_g, model.epages);
            xmlWriter_e.WriteEndElement();
            xmlWriter_g.WriteEndElement();

            // Ends the model root. Close then flushes buffered output and releases each file, so
            // neither file is complete until this point.
            xmlWriter_e.WriteEndElement();
            xmlWriter_g.WriteEndElement();
            xmlWriter_e.Close();
            xmlWriter_g.Close();
            return true;
        }
        /// <summary>
        /// Writes matching page elements into both files side by side. The editor file takes sizes
        /// and frames from ppage, and the printer file takes them from opage along with the four
        /// blood margins.
        /// </summary>
        private void WritePagesInfo(XmlTextWriter xmlWriter_e, XmlTextWriter xmlWriter_g, Page[] pages)
        {
            // Each page needs non-null ppage and opage, each with non-null bgimgs and los arrays,
            // because their Length is read without a check. Only a layout's rds may be null. The
            // page id is its position i, and the readers ignore it in favour of child order.
            for (int i = 0; i < pages.Length; i++)
            {
                xmlWriter_e.WriteStartElement("page");
                xmlWriter_g.WriteStartElement("page");
                xmlWriter_e.WriteAttributeString("id", i.ToString());
                xmlWriter_e.WriteAttributeString("name", pages[i].pagename);
                // Numbers are written with ToString under the current culture, and the readers use
                // float.Parse under the current culture. Saving and loading must therefore agree
                // on the decimal separator; under a comma culture, 1.5 is written as "1,5".
                xmlWriter_e.WriteAttributeString("zoom", pages[i].zoom.ToString());
                xmlWriter_e.WriteAttributeString("width", pages[i].ppage.width.ToString());
                xmlWriter_e.WriteAttributeString("height", pages[i].ppage.height.ToString());
                xmlWriter_g.WriteAttributeString("id", i.ToString());
                xmlWriter_g.WriteAttributeString("name", pages[i].pagename);
                xmlWriter_g.WriteAttributeString("zoom", pages[i].zoom.ToString());
                xmlWriter_g.WriteAttributeString("width", pages[i].opage.width.ToString());
                xmlWriter_g.WriteAttributeString("height", pages[i].opage.height.ToString());
                xmlWriter_g.WriteAttributeString("left", pages[i].opage.blood.left.ToString());
                xmlWriter_g.WriteAttributeString("right", pages[i].opage.blood.right.ToString());
                xmlWriter_g.WriteAttributeString("top", pages[i].opage.blood.top.ToString());
                xmlWriter_g.WriteAttributeString("bottom", pages[i].opage.blood.bottom.ToString());
                //Write Bgimages
                xmlWriter_e.WriteStartElement("Bgimg");
                xmlWriter_g.WriteStartElement("Bgimg");
                xmlWriter_e.WriteAttributeString("count", pages[i].ppage.bgimgs.Length.ToString());
                xmlWriter_g.WriteAttributeString("count", pages[i].opage.bgimgs.Length.ToString());
                // The editor file lists ppage.bgimgs and the printer file opage.bgimgs, each
                // with its own count.
                for (int j = 0; j < pages[i].ppage.bgimgs.Length; j++)
                {
                    xmlWriter_e.WriteStartElement("img");
                    xmlWriter_e.WriteAttributeString("seq", pages[i].ppage.bgimgs[j].seq.ToString());
                    xmlWriter_e.WriteAttributeString("id", j.ToString());
                    xmlWriter_e.WriteEndElement();
                }
                for (int j = 0; j < pages[i].opage.bgimgs.Length; j++)
                {
                    xmlWriter_g.WriteStartElement("img");
                    // The id and seq attributes come in a different order than in the editor file.
                    // Both readers fetch attributes by name, so the order has no effect.
                    xmlWriter_g.WriteAttributeString("id", j.ToString());
                    xmlWriter_g.WriteAttributeString("seq", pages[i].opage.bgimgs[j].seq.ToString());
                    xmlWriter_g.WriteEndElement();
                }
                xmlWriter_e.WriteEndElement();
                xmlWriter_g.WriteEndElement();

                //Write LayOut
                xmlWriter_e.WriteStartElement("Layout");
                xmlWriter_g.WriteStartElement("Layout");
                xmlWriter_e.WriteAttributeString("count", pages[i].ppage.los.Length.ToString());
                xmlWriter_g.WriteAttributeString("count", pages[i].opage.los.Length.ToString());
                // The editor file lists ppage.los and the printer file opage.los, each layout
                // with its own frames and count.
                for (int j = 0; j < pages[i].ppage.los.Length; j++)
                {
                    xmlWriter_e.WriteStartElement("lt");
                    xmlWriter_e.WriteAttributeString("id", j.ToString());
                    xmlWriter_e.WriteAttributeString("seq", pages[i].ppage.los[j].seq.ToString());
                    // A null rds list is written as count 0 with no Frame children. The readers
                    // then leave that layout's rds unassigned.
                    if (pages[i].ppage.los[j].rds == null)
                    {
                        xmlWriter_e.WriteAttributeString("count", "0");
                    }
                    else
                    {
                        xmlWriter_e.WriteAttributeString("count", pages[i].ppage.los[j].rds.Length.ToString());
                    }
                    float width_e, height_e;
                    if (pages[i].ppage.los[j].rds != null)
                    {
                        for (int k = 0; k < pages[i].ppage.los[j].rds.Length; k++)
                        {
                            // Width and height are derived rather than stored: startX 10 and endX
                            // 60 give width 50, and an end before its start gives a negative
                            // value. Neither reader reads these two attributes back; they keep
                            // only the four corners.
                            width_e = pages[i].ppage.los[j].rds[k].endX - pages[i].ppage.los[j].rds[k].startX;
                            height_e = pages[i].ppage.los[j].rds[k].endY - pages[i].ppage.los[j].rds[k].startY;

                            xmlWriter_e.WriteStartElement("Frame");
                            xmlWriter_e.WriteAttributeString("id", k.ToString());
                            xmlWriter_e.WriteAttributeString("x", pages[i].ppage.los[j].rds[k].startX.ToString());
                            xmlWriter_e.WriteAttributeString("y", pages[i].ppage.los[j].rds[k].startY.ToString());
                            xmlWriter_e.WriteAttributeString("x1", pages[i].ppage.los[j].rds[k].endX.ToString());
                            xmlWriter_e.WriteAttributeString("y1", pages[i].ppage.los[j].rds[k].endY.ToString());
                            xmlWriter_e.WriteAttributeString("width", Convert.ToString(width_e));
                            xmlWriter_e.WriteAttributeString("height", Convert.ToString(height_e));
                            // The flag is written unchanged. Only ReadEditorXml later shifts
                            // values below 3 upward.
                            xmlWriter_e.WriteAttributeString("flag", pages[i].ppage.los[j].rds[k].flag.ToString());
                            xmlWriter_e.WriteEndElement();
                        }
                    }
                    xmlWriter_e.WriteEndElement();
                }
                // Printer layouts mirror the editor loop above but draw every value from opage, so
                // the two files can list different layouts and frames for the same page.
                for (int j = 0; j < pages[i].opage.los.Length; j++)
                {
                    xmlWriter_g.WriteStartElement("lt");
                    xmlWriter_g.WriteAttributeString("id", j.ToString());
                    xmlWriter_g.WriteAttributeString("seq", pages[i].opage.los[j].seq.ToString());
                    if (pages[i].opage.los[j].rds == null)
                    {
                        xmlWriter_g.WriteAttributeString("count", "0");
                    }
                    else
                    {
                        xmlWriter_g.WriteAttributeString("count", pages[i].opage.los[j].rds.Length.ToString());
                    }
                    float width_g, height_g;
                    if (pages[i].opage.los[j].rds != null)
                    {
                        for (int k = 0; k < pages[i].opage.los[j].rds.Length; k++)
                        {
                            width_g = pages[i].opage.los[j].rds[k].endX - pages[i].opage.los[j].rds[k].startX;
                            height_g = pages[i].opage.los[j].rds[k].endY - pages[i].opage.los[j].rds[k].startY;

                            xmlWriter_g.WriteStartElement("Frame");
                            xmlWriter_g.WriteAttributeString("id", k.ToString());
                            xmlWriter_g.WriteAttributeString("x", pages[i].opage.los[j].rds[k].startX.ToString());
                            xmlWriter_g.WriteAttributeString("y", pages[i].opage.los[j].rds[k].startY.ToString());
                            xmlWriter_g.WriteAttributeString("x1", pages[i].opage.los[j].rds[k].endX.ToString());
                            xmlWriter_g.WriteAttributeString("y1", pages[i].opage.los[j].rds[k].endY.ToString());
                            xmlWriter_g.WriteAttributeString("width", Convert.ToString(width_g));
                            xmlWriter_g.WriteAttributeString("height", Convert.ToString(height_g));
                            xmlWriter_g.WriteAttributeString("flag", pages[i].opage.los[j].rds[k].flag.ToString());
                            xmlWriter_g.WriteEndElement();
                        }
                    }
                    xmlWriter_g.WriteEndElement();
                }
                // The first pair closes Layout and the second closes page. Dropping either pair
                // would nest the next page inside the previous one in that file.
                xmlWriter_e.WriteEndElement();
                xmlWriter_g.WriteEndElement();
                xmlWriter_e.WriteEndElement();
                xmlWriter_g.WriteEndElement();
            }
        }
        /// <summary>
        /// Rebuilds a Model from an editor file, filling only pagename, zoom and ppage on each
        /// Page. opage, seq and the style sequence are not set here.
        /// </summary>
        public taltedex.Model.Model ReadEditorXml(string filename)
        {
            Model.Model model = new Model.Model();
            XmlDataDocument xmlDoc = new XmlDataDocument();
            // With no resolver, Load does not fetch external DTDs or entities referenced by the
            // file.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(filename);
            XmlElement modelElem = xmlDoc.DocumentElement;
            model.modelname = modelElem.GetAttribute("modelname");
            // GetAttribute returns an empty string for a missing attribute, and Int32.Parse then
            // throws a FormatException. A missing attribute therefore fails the whole load instead
            // of defaulting.
            model.classseq = Int32.Parse(modelElem.GetAttribute("classseq"));
            model.loop = Int32.Parse(modelElem.GetAttribute("loop"));
            model.size = modelElem.GetAttribute("size");
            model.movieflag = Int32.Parse(modelElem.GetAttribute("movieflag"));
            XmlElement kind;
            XmlElement onepage;
            XmlElement datainfo;
            XmlElement layout;
            XmlElement rect;
            int count, count2, count3;
            // Holds three slots for H, M and E. A slot stays null when its section count is 0, so
            // the matching hpages, mpages or epages ends up null rather than an empty array.
            Page[][] pages = new Page[3][];
            for (int i = 0; i < 3; i++)
            {
                // The cast throws an InvalidCastException if the node at this position is not an
                // element, for example a comment placed before the sections.
                kind = (XmlElement)modelElem.ChildNodes[i];
                count = Int32.Parse(kind.GetAttribute("count"));
                if (count > 0)
                {
                    pages[i] = new Page[count];
                    for (int j = 0; j < count; j++)
                    {
                        // Page j is taken as the j-th child. A count larger than the real number
                        // of children makes the indexer return null, which ends in a
                        // NullReferenceException on the next line.
                        onepage = (XmlElement)kind.ChildNodes[j];
                        pages[i][j].pagename = onepage.GetAttribute("name");
                        pages[i][j].zoom = float.Parse(onepage.GetAttribute("zoom"));
                        pages[i][j].ppage = new PPage();
                        // The editor width and height are truncated to int after parsing, so
                        // "210.7" becomes 210.
                        pages[i][j].ppage.width = (int)float.Parse(onepage.GetAttribute("width"));
                        pages[i][j].ppage.height = (int)float.Parse(onepage.GetAttribute("height"));
                        //Read PPage's Bgimages
                        datainfo = (XmlElement)onepage.ChildNodes[0];
                        count2 = Int32.Parse(datainfo.GetAttribute("count"));
                        // With count 0, bgimgs is not assigned here and keeps whatever new PPage()
                        // gave it. The same holds for los below.
                        if (count2 > 0)
                        {
                            pages[i][j].ppage.bgimgs = new Bgimage[count2];
                            for (int k = 0; k < count2; k++)
                            {
                                layout = (XmlElement)datainfo.ChildNodes[k];
                                pages[i][j].ppage.bgimgs[k].seq = Int32.Parse(layout.GetAttribute("seq"));
                                // The file stores only seq for a background image, so each one
                                // takes the page's width and height.
                                pages[i][j].ppage.bgimgs[k].width = pages[i][j].ppage.width;
                                pages[i][j].ppage.bgimgs[k].height = pages[i][j].ppage.height;
                            }
                        }
                        //Read PPage's LayOut
                        datainfo = (XmlElement)onepage.ChildNodes[1];
                        count2 = Int32.Parse(datainfo.GetAttribute("count"));
                        if (count2 > 0)
                        {
                            pages[i][j].ppage.los = new LayOut[count2];
                            for (int k = 0; k < count2; k++)
                            {
                                layout = (XmlElement)datainfo.ChildNodes[k];
                                pages[i][j].ppage.los[k].seq = Int32.Parse(layout.GetAttribute("seq"));
                                count3 = Int32.Parse(layout.GetAttribute("count"));
                                if (count3 > 0)
                                {
                                    pages[i][j].ppage.los[k].rds = new RectDist[count3];
                                    for (int n = 0; n < count3; n++)
                                    {
                                        rect = (XmlElement)layout.ChildNodes[n];
                                        // Byte.Parse throws an OverflowException for values above
                                        // 255.
                                        pages[i][j].ppage.los[k].rds[n].flag = Byte.Parse(rect.GetAttribute("flag"));
                                        // Flags below 3 are shifted up by 3: 0 becomes 3, 1
                                        // becomes 4 and 2 becomes 5, while 3 and above stay as
                                        // read. ReadPrinterXml applies no such shift, so the same
                                        // frame can load with different flags from the two files.
                                        if (pages[i][j].ppage.los[k].rds[n].flag < 3)
                                        {
                                            pages[i][j].ppage.los[k].rds[n].flag += 3;
                                        }
                                        // The coordinates are floats, as SaveToFiles writes them.
                                        pages[i][j].ppage.los[k].rds[n].startX = float.Parse(rect.GetAttribute("x"));
                                        pages[i][j].ppage.los[k].rds[n].startY = float.Parse(rect.GetAttribute("y"));
                                        pages[i][j].ppage.los[k].rds[n].endX = float.Parse(rect.GetAttribute("x1"));
                                        pages[i][j].ppage.los[k].rds[n].endY = float.Parse(rect.GetAttribute("y1"));
                                    }
                                }
                                // Layouts carry no size of their own in the file, so each one
                                // takes the page's width and height.
                                pages[i][j].ppage.los[k].width = pages[i][j].ppage.width;
                                pages[i][j].ppage.los[k].height = pages[i][j].ppage.height;
                            }
                        }
                    }
                }
            }
            // Index 0, 1 and 2 map to hpages, mpages and epages, matching the order in which
            // SaveToFiles wrote the sections.
            model.hpages = pages[0];
            model.mpages = pages[1];
            model.epages = pages[2];
            return model;
        }
        /// <summary>
        /// Rebuilds a Model from a printer file, filling pagename, zoom and opage, including its
        /// blood margins. ppage, seq, loop, size and movieflag are not set here.
        /// </summary>
        public taltedex.Model.Model ReadPrinterXml(string filename)
        {
            Model.Model model = new Model.Model();
            XmlDataDocument xmlDoc = new XmlDataDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(filename);
            XmlElement modelElem = xmlDoc.DocumentElement;

            model.modelname = modelElem.GetAttribute("modelname");
            model.classseq = Int32.Parse(modelElem.GetAttribute("classseq"));

            XmlElement kind;
            XmlElement onepage;
            XmlElement datainfo;
            XmlElement layout;
            XmlElement rect;
            int count, count2, count3;
            Page[][] pages = new Page[3][];
            for (int i = 0; i < 3; i++)
            {
                // Sections are taken by position as in ReadEditorXml, so non-element nodes and
                // counts larger than the children fail the same way.
                kind = (XmlElement)modelElem.ChildNodes[i];
                count = Int32.Parse(kind.GetAttribute("count"));
                if (count > 0)
                {
                    pages[i] = new Page[count];
                    for (int j = 0; j < count; j++)
                    {
                        onepage = (XmlElement)kind.ChildNodes[j];
                        pages[i][j].pagename = onepage.GetAttribute("name");
                        pages[i][j].zoom = float.Parse(onepage.GetAttribute("zoom"));
                        pages[i][j].opage = new OPage();
                        // The printer width and height stay as floats, unlike the int truncation
                        // in ReadEditorXml.
                        pages[i][j].opage.width = float.Parse(onepage.GetAttribute("width"));
                        pages[i][j].opage.height = float.Parse(onepage.GetAttribute("height"));
                        // All four margins are required, since a missing attribute makes
                        // float.Parse throw.
                        pages[i][j].opage.blood.left = float.Parse(onepage.GetAttribute("left"));
                        pages[i][j].opage.blood.right = float.Parse(onepage.GetAttribute("right"));
                        pages[i][j].opage.blood.top = float.Parse(onepage.GetAttribute("top"));
                        pages[i][j].opage.blood.bottom = float.Parse(onepage.GetAttribute("bottom"));
                        //Read OPage's Bgimages
                        datainfo = (XmlElement)onepage.ChildNodes[0];
                        count2 = Int32.Parse(datainfo.GetAttribute("count"));
                        if (count2 > 0)
                        {
                            // With count 0, bgimgs is not assigned here, and the same holds for
                            // los below.
                            pages[i][j].opage.bgimgs = new Bgimage[count2];
                            for (int k = 0; k < count2; k++)
                            {
                                layout = (XmlElement)datainfo.ChildNodes[k];
                                pages[i][j].opage.bgimgs[k].seq = Int32.Parse(layout.GetAttribute("seq"));
                                // Each background image takes the page's float width and height,
                                // as in the editor reader.
                                pages[i][j].opage.bgimgs[k].width = pages[i][j].opage.width;
                                pages[i][j].opage.bgimgs[k].height = pages[i][j].opage.height;
                            }
                        }
                        //Read OPage's LayOut
                        datainfo = (XmlElement)onepage.ChildNodes[1];
                        count2 = Int32.Parse(datainfo.GetAttribute("count"));
                        if (count2 > 0)
                        {
                            pages[i][j].opage.los = new LayOut[count2];
                            for (int k = 0; k < count2; k++)
                            {
                                layout = (XmlElement)datainfo.ChildNodes[k];
                                pages[i][j].opage.los[k].seq = Int32.Parse(layout.GetAttribute("seq"));
                                count3 = Int32.Parse(layout.GetAttribute("count"));
                                if (count3 > 0)
                                {
                                    pages[i][j].opage.los[k].rds = new RectDist[count3];
                                    for (int n = 0; n < count3; n++)
                                    {
                                        rect = (XmlElement)layout.ChildNodes[n];
                                        // The flag is kept exactly as stored, with no shift for
                                        // values below 3.
                                        pages[i][j].opage.los[k].rds[n].flag = Byte.Parse(rect.GetAttribute("flag"));
                                        pages[i][j].opage.los[k].rds[n].startX = float.Parse(rect.GetAttribute("x"));
                                        pages[i][j].opage.los[k].rds[n].startY = float.Parse(rect.GetAttribute("y"));
                                        pages[i][j].opage.los[k].rds[n].endX = float.Parse(rect.GetAttribute("x1"));
                                        pages[i][j].opage.los[k].rds[n].endY = float.Parse(rect.GetAttribute("y1"));
                                    }
                                }
                                // Each layout is sized to its page after its frames are read, so a
                                // layout with no frames still gets the page size.
                                pages[i][j].opage.los[k].width = pages[i][j].opage.width;
                                pages[i][j].opage.los[k].height = pages[i][j].opage.height;
                            }
                        }
                    }
                }
            }
            // A section whose count was 0 leaves its page array null here as well.
            model.hpages = pages[0];
            model.mpages = pages[1];
            model.epages = pages[2];
            return model;
        }
    }
}
