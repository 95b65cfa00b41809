/*
 * Reads and rewrites the ModelClass table in the editor database. GetClasses and GetClassList feed
 * lists, GetClassAll flattens every row into one string, and the two GetModelClassByBigCSeq
 * overloads return the sub classes of one parent class. Update replaces the whole table from a
 * DataTable and takes seqs for new rows from counter 0 in the manager database. Every query sets
 * the shared DataAccess.path first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using taltedex.Model;
using taltedex.DAL;

namespace taltedex.Biz
{
    /// <summary>
    /// 模版分类的业务类
    /// </summary>
    public class ModelClassBiz
    {
        #region Var
        private String EditorPath;
        private String PrinterPath;
        private String ManagerPath;
        #endregion

        #region 构造函数
        public ModelClassBiz(String _editorPath, String _printerPath, String _managerPath)
        {
            EditorPath = _editorPath;
            PrinterPath = _printerPath;
            ManagerPath = _managerPath;
        }
        #endregion

        /// <summary>
        /// 获得模版分类数据
        /// </summary>
        /// <returns></returns>
        public DataTable GetClasses()
        {
            DataAccess.path = EditorPath + "/data/data.mdb";
            // The left join with iif reports classes that have no models with a vcount of 0.
            // pclass is returned as text, and rows are ordered by ordernum descending, then by
            // seq.
            return DataAccess.dataTable("SELECT a.seq, a.name, iif(IsNull( b.vcount ), 0, b.vcount )  as vcount,cstr(a.pclass) as pclass,a.ordernum FROM ModelClass a LEFT OUTER JOIN (SELECT COUNT(*) AS vcount, modelclassseq  FROM models  GROUP BY modelclassseq) b ON a.seq = b.modelclassseq ORDER BY a.ordernum desc,a.seq");
        }

        /// <summary>
        /// 获得模版分类数据的列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetClassList()
        {
            DataAccess.path = EditorPath + "/data/data.mdb";
            return DataAccess.dataTable("SELECT seq, name,ordernum FROM ModelClass ORDER BY  ordernum desc, seq asc");
        }


        /// <summary>
        /// 获得全部模版分类
        /// </summary>
        /// <returns></returns>
        public String GetClassAll()
        {
            StringBuilder xstr = new StringBuilder();
            DataAccess.path = EditorPath + "/data/data.mdb";
            DataTable dt = DataAccess.dataTable("SELECT * FROM ModelClass ORDER BY seq");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    // Column 0 is written bare, column 1 quoted, and later columns bare. Rows are
                    // joined by "|", for example "5,'Kids',0,2|6,'Pets',1,2", with no trailing
                    // separator.
                    if (j > 1)
                        xstr.Append("," + dt.Rows[i][j].ToString());
                    else
                        if (j == 0)
                            xstr.Append(dt.Rows[i][j].ToString());
                        else
                            xstr.Append(",'" + dt.Rows[i][j].ToString() + "'");
                }

                if (i < dt.Rows.Count - 1)
                {
                    xstr.Append("|");
                }
            }
            return xstr.ToString();
        }

        /// <summary>
        /// 更新编辑器的数据
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public Boolean Update(DataTable dt)
        {
            // The delete-all statement comes first in the list, so the inserts that follow make up
            // the whole new table.
            List<object> sqls = new List<object>();
            sqls.Add("delete * from ModelClass");
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Rows marked Deleted are not re-inserted, which is how they leave the table.
                    if (!dt.Rows[i].RowState.Equals(DataRowState.Deleted))
                    {
                        // A blank seq marks a new row. It takes the next value from counter 0, and
                        // that value is also written back into the caller's table.
                        if (dt.Rows[i][0].ToString().Length == 0)
                        {
                            dt.Rows[i][0] = Seq.Getseq(0, ManagerPath);
                            // With a table shaped like GetClasses' result (seq, name, vcount,
                            // pclass, ordernum), the insert writes columns 0, 1, 4 and 3 in that
                            // order. Column 2 is never written, so setting it only changes the
                            // passed table.
                            dt.Rows[i][2] = "0";
                            if (dt.Rows[i][4].ToString().Length == 0)
                            {
                                dt.Rows[i][4] = "0";
                            }
                        }
                        // Quotes in the name are doubled, so O'Neil becomes O''Neil. An empty or
                        // non-numeric column 3 or 4 makes ToNumber throw while the list is being
                        // built, before any statement runs.
                        sqls.Add("insert into ModelClass values(" + ToNumber(dt.Rows[i][0]) + ",'" + dt.Rows[i][1].ToString().Replace("'", "''") + "'," + ToNumber(dt.Rows[i][4]) + "," + ToNumber(dt.Rows[i][3]) + ")");
                    }
                }
            }
            // The old classes are deleted in the same transaction as the inserts, so they stay
            // when a row fails.
            DataAccess.path = EditorPath + "/data/data.mdb";
            DataAccess.executeSqls(sqls);
            return true;
        }

        /// <summary>
        /// 按模版大类获得子类
        /// </summary>
        /// <param name="cseq"></param>
        /// <returns></returns>
        public DataTable GetModelClassByBigCSeq(int cseq)
        {
            DataAccess.path = EditorPath + "/data/data.mdb";
            return DataAccess.dataTable("SELECT seq, name FROM Modelclass where pclass=" + cseq+" ORDER BY ordernum desc");
        }

        public DataTable GetModelClassByBigCSeq(int cseq, string expstr)
        {
            DataAccess.path = EditorPath + "/data/data.mdb";
            // The expstr list is reduced to valid integers by ToIdList before it enters the in()
            // clause.
            return DataAccess.dataTable("SELECT seq, name FROM Modelclass where pclass=" + cseq+" and seq in("+ToIdList(expstr)+") ORDER BY ordernum desc");
        }

        private static string ToNumber(object value)
        {
            // Going through decimal accepts numbers or numeric text alike. The invariant culture
            // keeps "2.5" from becoming "2,5". Non-numeric text throws FormatException.
            return Convert.ToDecimal(value).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Keeps only the parts that parse as integers, so "3, x,7" becomes "3,7". For null or no
        /// valid ids it returns an empty string, which leaves "in()" in the query.
        /// </summary>
        private static string ToIdList(string expstr)
        {
            if (expstr == null)
            {
                return "";
            }
            List<string> ids = new List<string>();
            foreach (string part in expstr.Split(','))
            {
                int id;
                // Surrounding spaces are ignored. Decimals and values outside the int range are
                // dropped.
                if (int.TryParse(part.Trim(), out id))
                {
                    // Re-formatting normalises each id, so "007" becomes "7".
                    ids.Add(id.ToString());
                }
            }
            return string.Join(",", ids.ToArray());
        }
    }
}
