/*
 * Builds MySQL connections from the music_db connection string in the application configuration.
 */
using System.Web;
using MySql.Data.MySqlClient;

namespace MusicCloud.Models
{
    public class DBMySql
    {
        string str = System.Configuration.ConfigurationManager.ConnectionStrings["music_db"].ConnectionString;
        public MySqlConnection ConnectionSql()
        {
            MySqlConnection conn = new MySqlConnection(str);
            try
            {
                // Open throws if the server can't be reached. The finally block then closes the
                // connection before the return completes, so callers get it closed and open it
                // themselves.
                conn.Open();
                return conn;

            }
            finally
            {
                conn.Close();
            }
        }
    }
}
