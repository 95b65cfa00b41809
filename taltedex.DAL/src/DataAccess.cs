using System;
using System.Collections;
using System.Data;
using System.Text;
using Mono.Data.Sqlite;
using JetEngine;

namespace taltedex.DAL
{
    /// <summary>
    /// Runs the program's SQL against the database file named by path. Each call opens the file,
    /// runs one statement and closes it. Values that a caller passes in args stand for the ?
    /// marks of the SQL, in order.
    /// </summary>
    public static class DataAccess
    {
        public static string path;

        public static int executeSql(string sql, params object[] args)
        {
            using (SqliteConnection conn = Jet.Open(path))
            using (SqliteCommand cmd = CreateCommand(conn, sql, args))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        public static DataTable dataTable(string sql, params object[] args)
        {
            using (SqliteConnection conn = Jet.Open(path))
            using (SqliteCommand cmd = CreateCommand(conn, sql, args))
            using (SqliteDataAdapter da = new SqliteDataAdapter(cmd))
            {
                DataTable dt = new DataTable();
                da.Fill(dt);
                return dt;
            }
        }

        /// <summary>
        /// Runs the statements in one transaction, so that a failing one undoes them all. Each
        /// is the SQL, or an object[] of the SQL and the values of its ? marks.
        /// </summary>
        public static void executeSqls(IList sqls)
        {
            using (SqliteConnection conn = Jet.Open(path))
            using (SqliteTransaction tran = conn.BeginTransaction())
            {
                foreach (object sql in sqls)
                {
                    object[] statement = sql as object[] ?? new object[] { sql };
                    object[] args = new object[statement.Length - 1];
                    Array.Copy(statement, 1, args, 0, args.Length);
                    using (SqliteCommand cmd = CreateCommand(conn, (string)statement[0], args))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
                tran.Commit();
            }
        }

        /// <summary>
        /// The insert into table of a row that the update server gives as the values of an
        /// insert, "1,'a,b',3": the SQL, then each value for its ? mark ('' stands for ').
        /// </summary>
        public static object[] insertRow(string table, string row)
        {
            ArrayList values = new ArrayList();
            StringBuilder cur = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < row.Length; i++)
            {
                char c = row[i];
                if (c == '\'')
                {
                    if (quoted && i + 1 < row.Length && row[i + 1] == '\'')
                    {
                        cur.Append('\'');
                        i++;
                    }
                    else
                    {
                        quoted = !quoted;
                    }
                }
                else if (c == ',' && !quoted)
                {
                    values.Add(cur.ToString().Trim());
                    cur.Length = 0;
                }
                else
                {
                    cur.Append(c);
                }
            }
            values.Add(cur.ToString().Trim());
            values.Insert(0, "insert into " + table + " values(?" + new StringBuilder().Insert(0, ",?", values.Count - 1) + ")");
            return values.ToArray();
        }

        /// <summary>
        /// The first column of the first row as an int (a count or a counter); 0 when there is no
        /// row or the value is null.
        /// </summary>
        public static int dataReader(string sql, bool ifclose)
        {
            using (SqliteConnection conn = Jet.Open(path))
            using (SqliteCommand cmd = CreateCommand(conn, sql, null))
            {
                object value = cmd.ExecuteScalar();
                return value == null || value is DBNull ? 0 : Convert.ToInt32(value);
            }
        }

        private static SqliteCommand CreateCommand(SqliteConnection conn, string sql, object[] args)
        {
            SqliteCommand cmd = new SqliteCommand(Jet.ToSqlite(sql), conn);
            if (args != null)
            {
                foreach (object arg in args)
                {
                    cmd.Parameters.Add(new SqliteParameter { Value = arg });
                }
            }
            return cmd;
        }
    }
}
