namespace taltedex.Model
{
    /// <summary>
    /// A template: its catalog data and its three sections of pages (H, M and E), as XmlPub
    /// writes and reads them.
    /// </summary>
    public class Model
    {
        public int seq;
        public string modelname;
        public int classseq;
        public int xstyleseq;
        public string size;
        public int loop;
        public int movieflag;
        public Page[] hpages;
        public Page[] mpages;
        public Page[] epages;
    }

    /// <summary>
    /// One page of a template: ppage holds the editor's sizes in pixels, opage the printer's in
    /// millimetres with its bleed.
    /// </summary>
    public struct Page
    {
        public string pagename;
        public float zoom;
        public PPage ppage;
        public OPage opage;
    }

    public class PPage
    {
        public int width;
        public int height;
        public Bgimage[] bgimgs;
        public LayOut[] los;
    }

    public class OPage
    {
        public float width;
        public float height;
        public Blood blood;
        public Bgimage[] bgimgs;
        public LayOut[] los;
    }

    public struct Bgimage
    {
        public int seq;
        public float width;
        public float height;
    }

    public struct LayOut
    {
        public int seq;
        public RectDist[] rds;
        public float width;
        public float height;
    }

    /// <summary>
    /// A photo frame of a layout: the rectangle from (startX, startY) to (endX, endY) and its
    /// kind in flag.
    /// </summary>
    public struct RectDist
    {
        public byte flag;
        public float startX;
        public float startY;
        public float endX;
        public float endY;
    }

    /// <summary>
    /// The bleed margins of a page, in millimetres.
    /// </summary>
    public struct Blood
    {
        public float left;
        public float right;
        public float top;
        public float bottom;
    }
}
