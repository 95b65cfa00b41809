/*
 * Reads and rewrites element categories in the editor's Access database for the one parent
 * category value held in pclass. Each method first points the static DataAccess.path at
 * EditorPath's data.mdb, because that path is shared and Seq.Getseq repoints it at the manager
 * database. Update replaces the whole category set for pclass and draws new keys from the
 * manager's counter table.
 */
using System;
using System.Data;
using System.Globalization;
using System.Text;
using taltedex.Model;
using taltedex.DAL;

namespace taltedex.Biz
{
    /// <summary>
    /// 元素分类的业务类
    /// </summary>
    public class ElementClassBiz
    {
        #region Var
        private Int32 pclass;//0-icon,1-Frames
        private String EditorPath;
        private String PrinterPath;
        private String ManagerPath;
        #endregion

        #region 构造函数
        public ElementClassBiz(Int32 _pclass, String _editorPath, String _printerPath, String _managerPath)
        {
            pclass = _pclass;
            EditorPath = _editorPath;
            PrinterPath = _printerPath;
            ManagerPath = _managerPath;
        }
        #endregion

        /// <summary>
        /// 获得元素分类数据
        /// </summary>
        /// <returns></returns>
        public DataTable GetClass()
        {
            DataAccess.path = EditorPath + "/data/data.mdb";
            // The left join against per-category element counts keeps categories that have no
            // elements, and iif(IsNull(...)) turns their missing count into 0.
            return DataAccess.dataTable("SELECT a.seq, a.name, iif(IsNull( b.vcount ), 0, b.vcount )  as vcount FROM ElementClass a LEFT OUTER JOIN (SELECT COUNT(*) AS vcount, pseq  FROM elements  GROUP BY pseq) b ON a.seq = b.pseq where a.pseq="+this.pclass+" ORDER BY a.seq");
        }

        /// <summary>
        /// 获得元素分类数据的列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetClassList()
        {
            DataAccess.path = EditorPath + "/data/data.mdb";
            return DataAccess.dataTable("SELECT seq, name FROM ElementClass where pseq="+this.pclass);
        }

        /// <summary>
        /// 获得全部元素分类
        /// </summary>
        /// <returns></returns>
        public String GetElementClassAll()
        {
            StringBuilder xstr = new StringBuilder();
            DataAccess.path = EditorPath + "/data/data.mdb";
            DataTable dt = DataAccess.dataTable("SELECT * FROM ElementClass ORDER BY seq");
            // Builds one string of every category: rows are joined by '|' and fields by ','. The
            // second column is wrapped in single quotes and the others are written raw, so a row
            // (3, Red, 0) becomes 3,'Red',0.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    if (j > 0)
                    {
                        if (j > 1)
                        {
                            xstr.Append("," + dt.Rows[i][j].ToString());
                        }
                        else
                        {
                            xstr.Append(",'" + dt.Rows[i][j].ToString() + "'");
                        }
                    }
                    else
                    {
                        xstr.Append(dt.Rows[i][j].ToString());
                    }
                }

                // There is no separator after the last row, so an empty table yields an empty
                // string.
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
            DataAccess.path = EditorPath + "/data/data.mdb";
            // All categories under pclass are deleted before the rows of dt are inserted again, so
            // any row missing from dt is dropped; the method returns true whatever happens.
            DataAccess.executeSql("delete * from ElementClass where pseq="+this.pclass);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Rows marked Deleted are skipped, because their current values cannot be read
                    // and they must not be inserted again.
                    if (!dt.Rows[i].RowState.Equals(DataRowState.Deleted))
                    {
                        if (dt.Rows[i][0].ToString().Length == 0)
                        {
                            // A row with an empty key gets the next value of counter 6 from the
                            // manager database, and its third column is set to 0.
                            dt.Rows[i][0] = Seq.Getseq(6, ManagerPath);
                            dt.Rows[i][2] = "0";
                        }
                        // Seq.Getseq repoints DataAccess.path at the manager database, so the
                        // editor path is restored before each insert. Single quotes in the name
                        // are doubled for the SQL literal.
                        DataAccess.path = EditorPath + "/data/data.mdb";
                        DataAccess.executeSql("insert into ElementClass values(" + ToNumber(dt.Rows[i][0]) + ",'" + dt.Rows[i][1].ToString().Replace("'", "''") + "'," + this.pclass + ")");
                    }
                }
            }
            return true;
        }

        private static string ToNumber(object value)
        {
            // Invariant culture keeps the decimal separator a period whatever the machine locale,
            // so the number stays a valid SQL literal.
            return Convert.ToDecimal(value).ToString(CultureInfo.InvariantCulture);
        }
    }
}
