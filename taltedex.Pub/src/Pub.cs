using System;

namespace taltedex.Pub
{
    public class Pub
    {

        public  string PathCreateEditoer(int seq, int f, string rootdir)
        {
            string path="";
            string path1 = "";
            string path2 = "";
            switch (f)
            {
                // The editor names for f 0 and 2 add an "s" before the extension. The printer
                // names do not.
                case 0:
                    path1 = "BgImgs/";
                    path2 = "s.jpg";
                    break;
                case 1:
                    path1 = "Elements/";
                    path2 = ".png";
                    break;
                case 2:
                    path1 = "LayerOuts/";
                    path2 = "s.png";
                    break;
                case 3:
                    path1 = "Models/";
                    path2 = ".png";
                    break;
                case 4:
                    path1 = "Models/";
                    path2 = ".xml";
                    break;

            }
            // The folder holds a hundred items. Seq 0–99 goes to folder 1 and seq 250 to folder 3.
            // If f is not 0–4, no subfolder or extension is added.
            path = rootdir + "/data/" + path1 + ((seq/100+1)) + "/" + seq.ToString() + path2;
            return path;
        }

        public string PathCreatePrinter(int seq, int f, string rootdir)
        {
            string path = "";
            string path1 = "";
            string path2 = "";
            switch (f)
            {
                case 0:
                    path1 = "BgImgs/";
                    path2 = ".jpg";
                    break;
                case 1:
                    path1 = "Elements/";
                    path2 = ".png";
                    break;
                case 2:
                    path1 = "LayerOuts/";
                    path2 = ".png";
                    break;
                case 3:
                    path1 = "Models/";
                    path2 = ".png";
                    break;
                case 4:
                    path1 = "Models/";
                    path2 = ".xml";
                    break;

            }
            path = rootdir + "/data/" + path1 + ((seq / 100 + 1)) + "/" + seq.ToString() + path2;
            return path;
        }

        public int GetseqbyPath(string path)
        {
            int path3;
            // With no separator this is -1, and the whole string is treated as the file name.
            int lastl = path.LastIndexOfAny(new char[] { '\\', '/' });
            string path1 = path.Substring(lastl + 1);
            int length = path1.Length;
            // Drops the last four characters, so only names with a four-character extension parse.
            // "250.png" yields 250, but an editor name such as "250s.jpg" leaves "250s" and
            // int.Parse throws.
            path3 = int.Parse(path1.Substring(0, length - 4));
            return path3;
        }
    }
}
