// Stand-in for the Access (Jet) engine, which cannot be had on this machine: it opens the
// database file with SQLite and turns the Jet forms that the program's SQL uses into SQLite.
using System;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace JetEngine
{
    public static class Jet
    {
        static Jet()
        {
            SqliteFunction.RegisterFunction(typeof(IsNullFunction));
            SqliteFunction.RegisterFunction(typeof(CStrFunction));
        }

        /// <summary>
        /// Opens an existing database file; a missing file is an error, not a new database.
        /// </summary>
        public static SqliteConnection Open(string path)
        {
            SqliteConnection conn = new SqliteConnection("Data Source=" + path + ";Version=3;FailIfMissing=True");
            conn.Open();
            return conn;
        }

        /// <summary>
        /// "delete * from" becomes "delete from", IsNull( becomes jet_isnull(, and each
        /// "select top N" loses its top and gets
        /// "limit N" at the end of its own select (before the parenthesis that closes it).
        /// </summary>
        public static string ToSqlite(string sql)
        {
            sql = Regex.Replace(sql, @"\bdelete\s+\*\s+from\b", "delete from", RegexOptions.IgnoreCase);
            // ISNULL is an operator word in SQLite, so the Jet function is called by another name.
            sql = Regex.Replace(sql, @"\bIsNull\s*\(", "jet_isnull(", RegexOptions.IgnoreCase);
            MatchCollection tops = Regex.Matches(sql, @"\bselect\s+top\s+(\d+)\s", RegexOptions.IgnoreCase);
            for (int i = tops.Count - 1; i >= 0; i--)
            {
                Match m = tops[i];
                int end = m.Index + m.Length;
                int depth = 0;
                while (end < sql.Length && !(sql[end] == ')' && depth == 0))
                {
                    if (sql[end] == '(') depth++;
                    if (sql[end] == ')') depth--;
                    end++;
                }
                sql = sql.Substring(0, m.Index) + "select " + sql.Substring(m.Index + m.Length, end - m.Index - m.Length).TrimEnd()
                    + " limit " + m.Groups[1].Value + (end < sql.Length ? " " : "") + sql.Substring(end);
            }
            return sql;
        }

        [SqliteFunction(Name = "jet_isnull", Arguments = 1, FuncType = FunctionType.Scalar)]
        private class IsNullFunction : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                return args[0] == null || args[0] is DBNull ? 1 : 0;
            }
        }

        [SqliteFunction(Name = "CStr", Arguments = 1, FuncType = FunctionType.Scalar)]
        private class CStrFunction : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                return Convert.ToString(args[0], System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }
}
