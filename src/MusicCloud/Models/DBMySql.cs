using System.Web;
using MySql.Data.MySqlClient;

namespace MusicCloud.Models
{
    public class DBMySql
    {
        string str = "server=203.0.113.10; uid=app_user; pwd=YOUR_DB_PASSWORD; database=music_db";
        public MySqlConnection ConnectionSql()
        {
            MySqlConnection conn = new MySqlConnection(str);
            try
            {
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
