/*
 * Runs parameterised SQL against the SQLite connection string named "Guestbook" and returns either
 * a filled DataTable or an affected-row count.
 */
using System.Configuration;
using System.Data;
using Mono.Data.Sqlite;

namespace EvreTix.Common
{
    public static class DBHelper
    {
        private static SqliteCommand Command(string sql, object[] args)
        {
            SqliteConnection conn = new SqliteConnection(ConfigurationManager.ConnectionStrings["Guestbook"].ConnectionString);
            SqliteCommand cmd = new SqliteCommand(sql, conn);
            for (int i = 0; i < args.Length; i++)
            {
                // Arguments bind by position to @p0, @p1 and so on, so the SQL must use those
                // names in argument order.
                cmd.Parameters.AddWithValue("@p" + i, args[i]);
            }
            // The connection is returned already open, and callers must dispose it as well as the
            // command.
            conn.Open();
            return cmd;
        }

        public static DataTable ExecuteTable(string sql, params object[] args)
        {
            DataTable dt = new DataTable();
            // Disposing the connection after the command closes it once the query has run.
            using (SqliteCommand cmd = Command(sql, args))
            using (cmd.Connection)
            {
                new SqliteDataAdapter(cmd).Fill(dt);
            }
            return dt;
        }

        public static int ExecuteNonQuery(string sql, params object[] args)
        {
            using (SqliteCommand cmd = Command(sql, args))
            using (cmd.Connection)
            {
                return cmd.ExecuteNonQuery();
            }
        }
    }
}
