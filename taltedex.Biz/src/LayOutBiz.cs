/*
 * Turns a layout image into stored records. It finds the photo frames in the image and scales
 * their rectangles down to a preview that fits 613 by 370 pixels once the Blood margins are
 * removed. It then writes one PhotoFrames row per frame, copies the image and a thumbnail into a
 * numbered folder, and records a LayerOuts row. Margins are converted from millimetres to pixels
 * by multiplying by dpi/25.4. Every query goes to the manager's data.mdb through the static
 * DataAccess.path, which each method sets again. ReadLayOutList pages through saved layouts, and
 * GetRectDistByLOSeq reads a layout's frames back.
 */
using System;
using System.IO;
using System.Data;
using System.Collections;
using taltedex.Model;
using taltedex.DAL;
using System.Drawing;
using System.Drawing.Imaging;

namespace taltedex.Biz
{
    public class LayOutBiz
    {
        #region const
        private const int widthpreview = 613;
        private const int heightpreview = 370;
        #endregion

        #region var
        private string managerpath;
        /// <summary>
        /// This is the resolution used for every millimetre-to-pixel conversion; a 10 mm margin
        /// becomes 10*300/25.4, truncated to 118 pixels.
        /// </summary>
        private float dpi = 300;
        private ImagesPub imgpub = new ImagesPub();
        #endregion

        #region construct
        public LayOutBiz(string _managerpath)
        {
            managerpath = _managerpath;
        }
        #endregion

        #region method
        public bool SaveToBase(string path, Blood bd)
        {
            RectDist[] rds = this.GetRect(path);

            Size imgsize = imgpub.GetImageSize(path);
            float zoom;
            Size previewsize = GetPreviewSize(imgsize.Width, imgsize.Height, bd, out zoom);

            // This must run before saveframedata. It clamps frames that reach into the margins
            // directly in rds through ref, so the stored full-size coordinates already match the
            // clamped preview ones.
            RectDist[] srds = GetRectDist(zoom, bd, ref rds, imgsize.Width, imgsize.Height, previewsize.Width, previewsize.Height);
            //保存到数据库
            int lyseq = Seq.Getseq(4, managerpath);
            this.saveframedata(rds, srds, lyseq);
            //保存到文件
            this.savefiles(path, lyseq, previewsize.Width, previewsize.Height, bd);
            //保存到layerout
            DataAccess.path = managerpath + "/data/data.mdb";
            // rds.Length is stored as the frame count, and the timestamp is written in the current
            // culture's default format.
            DataAccess.executeSql("insert into LayerOuts values(" + lyseq + "," + rds.Length + "," + bd.top + "," + bd.left + "," + bd.right + "," + bd.bottom + "," + imgsize.Width + "," + imgsize.Height + "," + previewsize.Width + "," + previewsize.Height + ",'" + System.DateTime.Now.ToString() + "')");
            return true;
        }

        private void savefiles(string path, int lyseq, int sw, int sh, Blood bd)
        {
            // Files go into folders of 100 keys each: key 99 lands in folder 1 and key 250 in
            // folder 3.
            string dpath = this.managerpath + @"/data/LayerOuts/" + (lyseq / 100 + 1).ToString();
            if (!Directory.Exists(dpath))
            {
                Directory.CreateDirectory(dpath);
            }
            string destination = dpath + @"/" + lyseq + ".png";
            string destination1 = dpath + @"/" + lyseq + "s.png";
            // The source image is copied unchanged, overwriting any earlier file with the same
            // key.
            File.Copy(path, destination, true);
            //保存略图
            if (File.Exists(destination1))
            {
                File.Delete(destination1);
            }
            // The thumbnail is drawn at the preview size with the margins passed along, then saved
            // as PNG and disposed to release the image.
            Image img = imgpub.ThumbnailImage(path, sw, sh, bd);
            img.Save(destination1, ImageFormat.Png);
            img.Dispose();
        }

        private void saveframedata(RectDist[] rds, RectDist[] srds, int pseq)
        {
            DataAccess.path = managerpath + "/data/data.mdb";
            {
                int fseq;
                for (int i = 0; i < rds.Length; i++)
                {
                    // Each frame gets its own key from counter 3, so frame keys ascend in the
                    // order rds is walked; rds[i] and srds[i] must describe the same frame.
                    fseq = Seq.Getseq(3, managerpath);
                    DataAccess.executeSql("insert into PhotoFrames values(" + fseq + "," + pseq + "," + rds[i].flag + "," + rds[i].startX + "," + rds[i].startY + "," + rds[i].endX + "," + rds[i].endY + "," + srds[i].startX + "," + srds[i].startY + "," + srds[i].endX + "," + srds[i].endY + ")");
                }
            }
        }

        private RectDist[] GetRect(string path)
        {
            GetPhotoFrames gpf = new GetPhotoFrames(path, 255);
            // The frame list comes back untyped, and each entry is cast to RectDist, which throws
            // if any entry is of another type.
            ArrayList rls = gpf.MainCourse();
            RectDist[] rds = new RectDist[rls.Count];
            for (int i = 0; i < rls.Count; i++)
            {
                rds[i] = (RectDist)rls[i];
            }
            rls.Clear();
            rls = null;
            return rds;
        }

        /// <summary>
        /// 获得RectDistance的坐标
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="rds"></param>
        /// <returns></returns>
        private RectDist[] GetRectDist(float zoom, Blood bd, ref RectDist[] rds, int pwidth, int pheight, int swidth, int sheight)
        {
            RectDist[] prds = new RectDist[rds.Length];
            for (int i = 0; i < rds.Length; i++)
            {
                prds[i].flag = rds[i].flag;
                // Preview coordinates subtract the left or top margin in pixels and then divide by
                // zoom; with no margins and zoom 10, a startX of 1000 becomes 100. A start that
                // falls inside the margin is set to 0, and the full-size start is moved to the
                // margin edge. An end past the preview size is set to that size, and the full-size
                // end is set to the image size minus the right or bottom margin.
                prds[i].startX = (int)((rds[i].startX - bd.left * dpi / 25.4) / zoom);
                if (prds[i].startX < 0)
                {
                    prds[i].startX = 0;
                    rds[i].startX = (int)(bd.left * dpi / 25.4);
                }
                prds[i].startY = (int)((rds[i].startY - bd.top * dpi / 25.4) / zoom);
                if (prds[i].startY < 0)
                {
                    prds[i].startY = 0;
                    rds[i].startY = (int)(bd.top * dpi / 25.4);
                }
                prds[i].endX = (int)((rds[i].endX - bd.left * dpi / 25.4) / zoom);
                if (prds[i].endX > swidth)
                {
                    prds[i].endX = swidth;
                    rds[i].endX = pwidth - (int)(bd.right * dpi / 25.4);
                }
                prds[i].endY = (int)((rds[i].endY - bd.top * dpi / 25.4) / zoom);
                if (prds[i].endY >= sheight)
                {
                    prds[i].endY = sheight;
                    rds[i].endY = pheight - (int)(bd.bottom * dpi / 25.4);
                }
            }
            return prds;
        }

        /// <summary>
        /// 按长宽比获得预览图的大小
        /// </summary>
        /// <param name="wd">原始图的宽</param>
        /// <param name="ht">原始图的高</param>
        /// <param name="zoom">预览图的缩放</param>
        /// <returns></returns>
        private Size GetPreviewSize(float wd, float ht, Blood bd, out float zoom)
        {
            // Width and height first lose both margins. The larger of the two ratios to 613 and
            // 370 then becomes the zoom, so the preview fits both limits: a 6130 by 2000 image
            // with no margins gives zoom 10 and a 613 by 200 preview.
            wd = Convert.ToSingle(wd - (bd.left + bd.right) * dpi / 25.4);
            ht = Convert.ToSingle(ht - (bd.top + bd.bottom) * dpi / 25.4);
            float zoom1 = wd / widthpreview;
            float zoom2 = ht / heightpreview;
            int pwd, pht;
            if (zoom1 >= zoom2)
            {
                pwd = widthpreview;
                zoom = wd / widthpreview;
                pht = (int)(ht / zoom);
            }
            else
            {
                pht = heightpreview;
                zoom = ht / heightpreview;
                pwd = (int)(wd / zoom);
            }
            return new Size(pwd, pht);
        }

        /// <summary>
        /// 获得layouts内的PNG列表
        /// </summary>
        /// <returns></returns>
        public DataTable ReadLayOutList(ref int pgn, int seq, int photosnumber, int pw, int ph, Blood bd, int perpagecount, out int maxpagenumber)
        {
            // Each filter argument of -1, or a margin below 0, leaves that column unfiltered. The
            // same clause serves the count and, once count(*) is replaced, the page queries.
            string where = "select count(*) from layerouts where 1=1 ";//分页计算公式PageCount = IIF((RecordCount mod PageSize)=0,(RecordCount/PageSize),(RecordCount\PageSize+1))
            if (seq != -1)
            {
                where += " and seq=" + seq;
            }
            if (photosnumber != -1)
            {
                where += " and photoscount=" + photosnumber;
            }
            if (pw != -1)
            {
                where += " and w=" + pw;
            }
            if (ph != -1)
            {
                where += " and h=" + ph;
            }
            if (bd.top > -1)
            {
                where += " and bt=" + bd.top;
            }
            if (bd.left > -1)
            {
                where += " and bl=" + bd.left;
            }
            if (bd.right > -1)
            {
                where += " and br=" + bd.right;
            }
            if (bd.bottom > -1)
            {
                where += " and bb=" + bd.bottom;
            }
            DataAccess.path = this.managerpath + "/data/data.mdb";
            int num = DataAccess.dataReader(where, false);
            int pagenumber;
            if (num > 0)
            {
                // The page count rounds up, and pgn is clamped into 1 to that count and passed
                // back; 25 rows at 10 per page give 3 pages, so a request for page 5 returns page
                // 3.
                pagenumber = num / perpagecount;
                if (num % perpagecount > 0)
                {
                    pagenumber = pagenumber + 1;
                }
                maxpagenumber = pagenumber;
                if (pgn > pagenumber)
                {
                    pgn = pagenumber;
                }
                if (pgn < 1)
                {
                    pgn = 1;
                }
                string sql0 = where;
                where = where.Replace("count(*)", "seq");
                sql0 = sql0.Replace("count(*)", "seq,photoscount,bt,bl,br,bb,CStr(w),CStr(h),sw,sh,dtime");
                string sql;
                if (pgn > 1)
                {
                    // Pages run newest first by seq. For page 2 at 10 per page, the inner query
                    // takes the 10 highest keys, and the page is the next 10 keys below their
                    // minimum.
                    sql = "select top " + perpagecount + " * from (" + sql0 + ") a where seq<(select min(seq) from (select top " + ((pgn - 1) * perpagecount).ToString() + " * from (" + where + ") b order by seq desc ) t ) order by seq desc";
                }
                else
                {
                    sql = "select top " + perpagecount + " * from (" + sql0 + ") a  order by seq desc";
                }
                return DataAccess.dataTable(sql);
            }
            else
            {
                // With no matches the caller gets page 1 of 0 and an empty table that still has
                // the layerouts columns.
                pgn = 1;
                maxpagenumber = 0;
                return DataAccess.dataTable("select * from layerouts where 1=0");
            }
        }

        /// <summary>
        /// 获得layers的记录通过layerout的seq
        /// </summary>
        /// <param name="lyseq"></param>
        /// <param name="brds"></param>
        /// <param name="srds"></param>
        public void GetRectDistByLOSeq(int lyseq, out RectDist[] brds, out RectDist[] srds)
        {
            DataAccess.path = managerpath + "/data/data.mdb";
            // Ordering by seq returns frames in the order saveframedata inserted them, since each
            // frame key came from the incrementing counter.
            DataTable dt = DataAccess.dataTable("select * from PhotoFrames where layoutseq=" + lyseq + " order by seq asc");
            if (dt.Rows.Count > 0)
            {
                brds = new RectDist[dt.Rows.Count];
                srds = new RectDist[dt.Rows.Count];
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    brds[i] = new RectDist();
                    // Columns x, y, x1 and y1 hold the full-size rectangle and the s-prefixed
                    // columns hold the preview one, matching the two coordinate sets that
                    // saveframedata writes.
                    brds[i].flag = byte.Parse(dt.Rows[i]["flag"].ToString());
                    brds[i].startX = int.Parse(dt.Rows[i]["x"].ToString());
                    brds[i].startY = int.Parse(dt.Rows[i]["y"].ToString());
                    brds[i].endX = int.Parse(dt.Rows[i]["x1"].ToString());
                    brds[i].endY = int.Parse(dt.Rows[i]["y1"].ToString());

                    srds[i] = new RectDist();
                    srds[i].flag = byte.Parse(dt.Rows[i]["flag"].ToString());
                    srds[i].startX = int.Parse(dt.Rows[i]["sx"].ToString());
                    srds[i].startY = int.Parse(dt.Rows[i]["sy"].ToString());
                    srds[i].endX = int.Parse(dt.Rows[i]["sx1"].ToString());
                    srds[i].endY = int.Parse(dt.Rows[i]["sy1"].ToString());
                }
            }
            else
            {
                // Both outputs are null, not empty arrays, when the layout has no frames.
                brds = null;
                srds = null;
            }
        }
        #endregion
    }
}
