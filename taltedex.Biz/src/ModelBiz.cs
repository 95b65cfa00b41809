using System;
using System.Collections;
using System.Data;
using System.Text;
using taltedex.Model;
using taltedex.DAL;

namespace taltedex.Biz
{
    /// <summary>
    /// 模版的业务类: the downloaded templates in the editor database's models table.
    /// </summary>
    public class ModelBiz
    {
        #region Var
        private String EditorPath;
        private String PrinterPath;
        private String ManagerPath;
        #endregion

        #region 构造函数
        public ModelBiz(String _editorPath, String _printerPath, String _managerPath)
        {
            EditorPath = _editorPath;
            PrinterPath = _printerPath;
            ManagerPath = _managerPath;
        }
        #endregion

        /// <summary>
        /// One page of templates, newest first, filtered by the values that are not -1 or "". Like
        /// ElementBiz.ReadElementImgList it counts, clamps the page, and gives 0 pages and no rows
        /// when nothing matches.
        /// </summary>
        public DataTable ReadModelList(ref int pgn, int seq, int styleseq, int classseq, string worksize, int perpagecount, ref int maxpagenumber)
        {
            string where = " from models where 1=1";
            ArrayList args = new ArrayList();
            if (seq != -1)
            {
                where += " and seq=?";
                args.Add(seq);
            }
            if (styleseq != -1)
            {
                where += " and styleseq=?";
                args.Add(styleseq);
            }
            if (classseq != -1)
            {
                where += " and modelclassseq=?";
                args.Add(classseq);
            }
            if (worksize != null && worksize != "")
            {
                where += " and worksize=?";
                args.Add(worksize);
            }
            DataAccess.path = EditorPath + "/data/data.mdb";
            int num = Convert.ToInt32(DataAccess.dataTable("select count(*)" + where, args.ToArray()).Rows[0][0]);
            if (num == 0)
            {
                pgn = 1;
                maxpagenumber = 0;
                return DataAccess.dataTable("select * from models where 1=0");
            }
            maxpagenumber = num / perpagecount;
            if (num % perpagecount > 0)
            {
                maxpagenumber = maxpagenumber + 1;
            }
            if (pgn > maxpagenumber)
            {
                pgn = maxpagenumber;
            }
            if (pgn < 1)
            {
                pgn = 1;
            }
            if (pgn == 1)
            {
                return DataAccess.dataTable("select top " + perpagecount + " *" + where + " order by seq desc", args.ToArray());
            }
            ArrayList twice = new ArrayList(args);
            twice.AddRange(args);
            return DataAccess.dataTable("select top " + perpagecount + " *" + where + " and seq<(select min(seq) from (select top " + ((pgn - 1) * perpagecount) + " seq" + where + " order by seq desc) t) order by seq desc", twice.ToArray());
        }

        /// <summary>
        /// The local templates as the server's f=2 list gives them: "modelseq-classseq,...".
        /// </summary>
        public string GetAllModelIds()
        {
            DataAccess.path = EditorPath + "/data/data.mdb";
            DataTable dt = DataAccess.dataTable("select seq, modelclassseq from models order by seq");
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(",");
                }
                sb.Append(dt.Rows[i][0] + "-" + dt.Rows[i][1]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Stores the server's f=6 row of a downloaded template (the values of a models row, text
        /// in single quotes), replacing any old row of that seq.
        /// </summary>
        public void savemodel(string row, int seq)
        {
            DataAccess.path = EditorPath + "/data/data.mdb";
            DataAccess.executeSqls(new object[] { new object[] { "delete from models where seq=?", seq }, DataAccess.insertRow("models", row) });
        }

        /// <summary>
        /// The two movie numbers of the preview: [0] the page cut (mf), [1] the page (movieindex).
        /// </summary>
        public int[] GetModelMovieFlagsBySeq(int seq)
        {
            DataAccess.path = EditorPath + "/data/data.mdb";
            DataTable dt = DataAccess.dataTable("select mf, movieindex from models where seq=?", seq);
            int[] flags = new int[2];
            if (dt.Rows.Count > 0)
            {
                flags[0] = Convert.ToInt32(dt.Rows[0][0]);
                flags[1] = Convert.ToInt32(dt.Rows[0][1]);
            }
            return flags;
        }
    }
}
