/*
 * Stores element images and reads them back. SaveToBase takes the next seq from the counter in the
 * manager database, copies the file into the editor and printer trees, and only then inserts the
 * Elements row into the editor database. ReadElementImgList pages through the rows, and GetByPSeq
 * and GetAllElementIds return plain seq lists. Each query first points the static DataAccess.path
 * at the editor database, because Seq.Getseq leaves it pointing at the manager database.
 */
using System;
using System.IO;
using System.Data;
using System.Text;
using taltedex.Model;
using taltedex.DAL;

namespace taltedex.Biz
{
    /// <summary>
    /// Stores element images such as icons or frames: numbers them from counter 7, copies each file
    /// to both the editor and printer folders and records it in the editor database.
    /// </summary>
    public class ElementBiz
    {
        #region var
        private Int32 pclass;//0-icon,1-Frames
        private string editorpath;
        private string printerpath;
        /// <summary>
        /// The manager path is used here only to reach the seq counter in SaveToBase.
        /// </summary>
        private string managerpath;
        #endregion

        #region construct
        public ElementBiz(Int32 _pclass, string _editorpath, string _printerpath,string _managerpath)
        {
            pclass = _pclass;
            editorpath = _editorpath;
            printerpath = _printerpath;
            managerpath = _managerpath;
        }
        #endregion

        #region method
        /// <summary>
        /// The pclass argument, not the field set by the constructor, is what is written as the
        /// flag column.
        /// </summary>
        public bool SaveToBase(string path, int pseq, int pclass)
        {
            int lyseq = Seq.Getseq(7, this.managerpath);
            this.savefiles(path, lyseq);
            // Seq.Getseq has just switched DataAccess.path to the manager database, so it must be
            // set back to the editor database before the insert.
            DataAccess.path = editorpath + "/data/data.mdb";
            // Columns are seq, parent class seq, the current time as text in the machine's
            // culture, and the flag.
            DataAccess.executeSql("insert into Elements values(" + lyseq + "," + pseq + ",'" + System.DateTime.Now.ToString() + "'," + pclass + ")");
            return true;
        }

        /// <summary>
        /// The files share one folder number in both trees, for example seq 250 gives folder
        /// 250/100+1 = 3 and file 3/250.png. Existing files of the same seq are overwritten. If
        /// either copy throws, SaveToBase stops before the insert, so no row is written.
        /// </summary>
        private void savefiles(string path, int lyseq)
        {
            //保存原片
            string dpath = this.editorpath + @"/data/Elements/" + (lyseq / 100 + 1).ToString();
            // File.Copy needs the target folder to exist, so it is created first in both trees.
            if (!Directory.Exists(dpath))
            {
                Directory.CreateDirectory(dpath);
            }
            string destination = dpath + @"/" + lyseq + ".png";
            //复制到打印工具
            string dpath1 = this.printerpath + @"/data/Elements/" + (lyseq / 100 + 1).ToString();
            if (!Directory.Exists(dpath1))
            {
                Directory.CreateDirectory(dpath1);
            }
            string destination1 = dpath1 + @"/" + lyseq + ".png";
            File.Copy(path, destination,true);
            File.Copy(path, destination1, true);
        }

        /// <summary>
        /// 获得Elements内的PNG列表
        /// </summary>
        /// <returns></returns>
        public DataTable ReadElementImgList(ref int pgn, int seq, int ppclass, int pclass, int perpagecount, out int maxpagenumber)
        {
            // The count query filters on the pclass argument, and a seq or ppclass of -1 leaves
            // that filter out.
            string where = "select count(*) from Elements where flag= " + pclass;//分页计算公式PageCount = IIF((RecordCount mod PageSize)=0,(RecordCount/PageSize),(RecordCount\PageSize+1))
            if (seq != -1)
            {
                where += " and seq=" + seq;
            }
            if (ppclass != -1)
            {
                where += " and pseq=" + ppclass;
            }
            DataAccess.path = editorpath + "/data/data.mdb";
            int num = DataAccess.dataReader(where, false);
            int pagenumber;
            if (num > 0)
            {
                // The page count rounds up. For example, 40 rows at 20 per page gives 2 pages, and
                // 41 gives 3. A perpagecount of 0 throws DivideByZeroException once any row
                // matches.
                pagenumber = num / perpagecount;
                if (num % perpagecount > 0)
                {
                    pagenumber = pagenumber + 1;
                }
                maxpagenumber = pagenumber;
                // pgn is clamped to the range 1..pagenumber and written back through ref, so the
                // caller sees the page actually returned.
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
                // sql0 now selects the listed columns, while where selects only seq for the cutoff
                // subquery.
                sql0 = sql0.Replace("count(*)", "seq,pseq,dtime");
                string sql;
                if (pgn > 1)
                {
                    // For example, page 3 at 20 per page takes the 40 highest seqs, finds their
                    // minimum, and returns the 20 highest seqs below it.
                    sql = "select top " + perpagecount + " * from (" + sql0 + ") a where seq<(select min(seq) from (select top " + ((pgn - 1) * perpagecount).ToString() + " * from (" + where + ") b order by seq desc ) t ) order by seq desc";
                }
                else
                {
                    sql = "select top " + perpagecount + " * from (" + sql0 + ") a  order by seq desc";
                }
                // The inner join with elementclass drops elements whose class row is missing, so a
                // page can hold fewer rows than perpagecount.
                sql = "select x.seq,y.name,x.dtime from (" + sql + ") x,elementclass y where x.pseq=y.seq order by x.seq desc";
                return DataAccess.dataTable(sql);
            }
            else
            {
                pgn = 1;
                maxpagenumber = 0;
                // The empty result has the columns of Elements, not the seq, name, dtime columns
                // of a filled page.
                return DataAccess.dataTable("select * from Elements where 1=0");
            }
        }

        /// <summary>
        /// 按父类的SEQ获得子类的SEQ
        /// </summary>
        /// <param name="pseq"></param>
        /// <returns></returns>
        public DataTable GetByPSeq(Int32 pseq)
        {
            DataAccess.path = editorpath + "/data/data.mdb";
            // Seqs come back highest first.
            return DataAccess.dataTable("select seq from Elements where pseq=" + pseq + " order by seq desc");
        }

        /// <summary>
        /// Returns all element seqs as one comma-separated string, or an empty string when there
        /// are none.
        /// </summary>
        public String GetAllElementIds()
        {
            StringBuilder sb = new StringBuilder();
            String str;
            DataAccess.path = editorpath + "/data/data.mdb";
            DataTable dt = DataAccess.dataTable("SELECT seq FROM Elements");
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // A comma goes before every value except the first, so seqs 3, 5 and 9 give
                    // "3,5,9".
                    if (i > 0)
                        str = "," + dt.Rows[i][0].ToString();
                    else
                        str = dt.Rows[i][0].ToString();
                    sb.Append(str);
                }
            }
            dt.Dispose();
            return sb.ToString();
        }
        #endregion
    }
}
