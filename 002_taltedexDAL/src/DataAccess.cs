using System;
using System.Data;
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

        public static int excuteSql(string sql, params object[] args)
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
