/*
 * Keeps the Style table, holding seq and name, in step between the manager and editor databases.
 * GetStyles counts background images per style from the manager database. The list queries fall
 * back to the editor database when no manager path is given, and GetStylesAll flattens the
 * editor's styles into one string. Update empties both tables and refills them from a DataTable,
 * taking new seqs from counter 2.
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
    /// 背景样式的业务类
    /// </summary>
    public class XStyleBiz
    {
        #region Var
        private String EditorPath;
        private String PrinterPath;
        private String ManagerPath;
        #endregion

        #region 构造函数
        /// <summary>
        /// An empty manager path makes the list queries read from the editor database instead.
        /// </summary>
        public XStyleBiz(String _editorPath, String _printerPath, String _managerPath)
        {
            EditorPath = _editorPath;
            PrinterPath = _printerPath;
            ManagerPath = _managerPath;
        }
        #endregion

        /// <summary>
        /// 获得背景样式数据
        /// </summary>
        /// <returns></returns>
        public DataTable GetStyles()
        {
            DataAccess.path = ManagerPath + "/data/data.mdb";
            // The left join with iif keeps styles without background images, reported with a count
            // of 0.
            return DataAccess.dataTable("SELECT a.seq, a.name, iif(IsNull( b.vcount ), 0, b.vcount )  as vcount FROM Style a LEFT OUTER JOIN (SELECT COUNT(*) AS vcount, styleseq  FROM bgimgs  GROUP BY styleseq) b ON a.seq = b.styleseq ORDER BY a.seq");
        }

        /// <summary>
        /// 获得背景样式数据的列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetStylesList()
        {
            // Only an empty string switches to the editor database. A null ManagerPath takes this
            // branch, and the path becomes "/data/data.mdb".
            if (ManagerPath != "")
            {
                DataAccess.path = ManagerPath + "/data/data.mdb";
            }
            else
            {
                DataAccess.path = EditorPath + "/data/data.mdb";
            }
            return DataAccess.dataTable("SELECT seq, name FROM Style ORDER BY seq");
        }

        public DataTable GetSizeList(int smallclasssmodelseq)
        {
            if (ManagerPath != "")
            {
                DataAccess.path = ManagerPath + "/data/data.mdb";
            }
            else
            {
                DataAccess.path = EditorPath + "/data/data.mdb";
            }
            // Each work size appears once for the models of the given class.
            return DataAccess.dataTable("SELECT distinct worksize FROM models where modelclassseq=" + smallclasssmodelseq);
        }

        /// <summary>
        /// 获得文件中背景样式
        /// </summary>
        /// <returns></returns>
        public String GetStylesAll()
        {
            StringBuilder xstr = new StringBuilder();
            DataAccess.path = EditorPath + "/data/data.mdb";
            DataTable dt = DataAccess.dataTable("SELECT * FROM Style ORDER BY seq");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    // Every column after the first is quoted, for example "3,'Blue'|4,'Red'".
                    // Quotes inside values are left as they are.
                    if (j > 0)
                        xstr.Append(",'" + dt.Rows[i][j].ToString()+"'");
                    else
                        xstr.Append(dt.Rows[i][j].ToString());
                }

                if (i < dt.Rows.Count - 1)
                {
                    xstr.Append("|");
                }
            }
            return xstr.ToString();
        }

        /// <summary>
        /// 更新编辑器与管理工具的数据
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public Boolean Update(DataTable dt)
        {
            // Both tables are emptied before any row is written, so they end up holding exactly
            // the non-deleted rows of dt. A null or empty dt leaves both empty.
            DataAccess.path = EditorPath + "/data/data.mdb";
            DataAccess.executeSql("delete * from style");
            DataAccess.path = ManagerPath + "/data/data.mdb";
            DataAccess.executeSql("delete * from style");
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (!dt.Rows[i].RowState.Equals(DataRowState.Deleted))
                    {
                        if (dt.Rows[i][0].ToString().Length == 0)
                        {
                            // Only columns 0 and 1 are inserted, so setting column 2 changes only
                            // the passed table. A new row therefore needs at least three columns.
                            dt.Rows[i][0] = Seq.Getseq(2, ManagerPath);
                            dt.Rows[i][2] = "0";
                        }
                        DataAccess.path = ManagerPath + "/data/data.mdb";
                        // Quotes in the name are doubled, and a non-numeric seq makes ToNumber
                        // throw.
                        DataAccess.executeSql("insert into style values(" + ToNumber(dt.Rows[i][0]) + ",'" + dt.Rows[i][1].ToString().Replace("'", "''") + "')");
                    }
                }
                // The editor is filled only after the manager pass, so new seqs assigned there are
                // written the same to both databases.
                DataAccess.path = EditorPath + "/data/data.mdb";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (!dt.Rows[i].RowState.Equals(DataRowState.Deleted))
                    {
                        DataAccess.executeSql("insert into style values(" + ToNumber(dt.Rows[i][0]) + ",'" + dt.Rows[i][1].ToString().Replace("'", "''") + "')");
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Accepts a number or numeric text, so "12" and 12 both become "12". Non-numeric text
        /// throws FormatException.
        /// </summary>
        private static string ToNumber(object value)
        {
            // Invariant culture keeps the decimal separator a dot in the SQL, whatever the
            // machine's locale.
            return Convert.ToDecimal(value).ToString(CultureInfo.InvariantCulture);
        }
    }
}
