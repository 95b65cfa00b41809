/*
 * Builds file paths under a root's data folder from a sequence number and a kind code, and reads
 * the number back from such a path. Files are grouped into numbered subfolders of 100 each, and
 * editor and printer paths differ only in some file suffixes.
 */
using System;

namespace taltedex.Pub
{
    public class Pub
    {

        /// <summary>
        /// Any f outside 0 to 4 leaves folder and suffix empty, giving a path straight into the
        /// bucket folder.
        /// </summary>
        public  string PathCreateEditor(int seq, int f, string rootdir)
        {
            string folder = "";
            string suffix = "";
            switch (f)
            {
                case 0:
                    folder = "BgImgs/";
                    suffix = "s.jpg";
                    break;
                case 1:
                    folder = "Elements/";
                    suffix = ".png";
                    break;
                case 2:
                    folder = "LayerOuts/";
                    suffix = "s.png";
                    break;
                case 3:
                    folder = "Models/";
                    suffix = ".png";
                    break;
                case 4:
                    folder = "Models/";
                    suffix = ".xml";
                    break;

            }
            // Integer division picks the bucket: seq 0 to 99 go to folder 1, so seq 250 with f 0
            // and root "r" gives "r/data/BgImgs/3/250s.jpg".
            return rootdir + "/data/" + folder + (seq / 100 + 1) + "/" + seq.ToString() + suffix;
        }

        /// <summary>
        /// Kinds 0 and 2 have no "s" before the extension, so seq 250 with f 0 ends in
        /// "BgImgs/3/250.jpg".
        /// </summary>
        public string PathCreatePrinter(int seq, int f, string rootdir)
        {
            string folder = "";
            string suffix = "";
            switch (f)
            {
                case 0:
                    folder = "BgImgs/";
                    suffix = ".jpg";
                    break;
                case 1:
                    folder = "Elements/";
                    suffix = ".png";
                    break;
                case 2:
                    folder = "LayerOuts/";
                    suffix = ".png";
                    break;
                case 3:
                    folder = "Models/";
                    suffix = ".png";
                    break;
                case 4:
                    folder = "Models/";
                    suffix = ".xml";
                    break;

            }
            return rootdir + "/data/" + folder + (seq / 100 + 1) + "/" + seq.ToString() + suffix;
        }

        public int GetseqbyPath(string path)
        {
            // With no separator this is -1, and the whole string is treated as the file name.
            int lastl = path.LastIndexOfAny(new char[] { '\\', '/' });
            string filename = path.Substring(lastl + 1);
            // Drops the last four characters, so "250.png" yields 250; the rest of the name must
            // parse as an integer.
            return int.Parse(filename.Substring(0, filename.Length - 4));
        }
    }
}
