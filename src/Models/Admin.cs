/*
 * Loads admin rows from MySQL by running a caller-supplied SELECT and copying each row's user and
 * pass columns into a new Admin object.
 */
using MySql.Data.MySqlClient;
using System.Collections.Generic;
using System.Web;

namespace MusicCloud.Models
{
    public partial class Admin
    {
        DBMySql data = new DBMySql();

        public string user { get; set; }

        public string pass { get; set; }

        public List<Admin> getAdmin(string query)
        {
            List<Admin> admins = new List<Admin>();
            MySqlConnection conn = data.ConnectionSql();
            MySqlDataAdapter dat = new MySqlDataAdapter(query, conn);
            System.Data.DataTable table = new System.Data.DataTable();
            // The connection is opened before Fill, so Fill leaves it open and the explicit Close
            // below is what releases it.
            conn.Open();
            dat.Fill(table);
            dat.Dispose();
            conn.Close();
            // An empty result gives an empty list; a result without a user or pass column throws
            // from the row indexer.
            for (int i = 0; i < table.Rows.Count; i++)
            {
                Admin admin = new Admin();
                admin.user = table.Rows[i]["user"].ToString();
                admin.pass = table.Rows[i]["pass"].ToString();
                admins.Add(admin);
            }
            return admins;
        }

    }
}
