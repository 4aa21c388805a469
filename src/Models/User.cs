/*
 * Loads user rows from a caller-supplied SELECT into User objects, one per row, and runs
 * caller-supplied write statements through setUser. Each method takes a connection from DBMySql
 * and opens and closes it around a single statement. Every column is copied as text, so loading
 * never fails on a value's format.
 */
using MySql.Data.MySqlClient;
using System.Collections.Generic;
using System.Web;

namespace MusicCloud.Models
{
    public partial class User
    {
        DBMySql data = new DBMySql();

        /// <summary>
        /// idUser is read as text and never parsed, so any value, NULL included, loads without
        /// throwing; a NULL becomes an empty string.
        /// </summary>
        public string idUser { get; set; }
        /// <summary>
        /// email and name are public fields, not auto-properties, so code that reflects only over
        /// properties, such as Type.GetProperties, will not see them.
        /// </summary>
        public string email;
        public string name;
        public string acc { get; set; }
        public string pass { get; set; }
        public string avatar { get; set; }

        public List<User> getUser(string query)
        {
            List<User> users = new List<User>();
            MySqlConnection conn = data.ConnectionSql();
            MySqlDataAdapter dat = new MySqlDataAdapter(query, conn);
            System.Data.DataTable table = new System.Data.DataTable();
            conn.Open();
            // The SELECT must return idUser, email, name, acc, pass and avatar; a missing column
            // makes the row indexer throw.
            dat.Fill(table);
            dat.Dispose();
            conn.Close();
            for (int i = 0; i < table.Rows.Count; i++)
            {
                User user = new User();
                user.idUser = table.Rows[i]["idUser"].ToString();
                user.email = table.Rows[i]["email"].ToString();
                user.name = table.Rows[i]["name"].ToString();
                user.acc = table.Rows[i]["acc"].ToString();
                user.pass = table.Rows[i]["pass"].ToString();
                user.avatar = table.Rows[i]["avatar"].ToString();
                users.Add(user);
            }
            return users;
        }

        public void setUser(string query)
        {
            MySqlConnection conn = data.ConnectionSql();
            MySqlCommand command = new MySqlCommand(query, conn);
            command.Connection = conn;
            command.CommandText = query;
            conn.Open();
            // The affected-row count is dropped; a SQL error reaches the caller as an exception.
            command.ExecuteNonQuery();
            command.Dispose();
            conn.Close();
        }
    }
}
