/*
 * Converts rows of a caller-supplied SELECT into Chude objects, one per row, and runs
 * caller-supplied write statements through setChude. Each method gets its connection from DBMySql
 * and opens and closes it around a single statement.
 */
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Web;

namespace MusicCloud.Models
{
    public class Chude
    {
        DBMySql data = new DBMySql();
        public int idChude { get; set; }
        public string tenChude { get; set; }
        public string imgChude{ get; set; }

        public List<Chude> getChude(string query)
        {
            List<Chude> Chudes = new List<Chude>();
            MySqlConnection conn = data.ConnectionSql();
            MySqlDataAdapter dat = new MySqlDataAdapter(query, conn);
            System.Data.DataTable table = new System.Data.DataTable();
            conn.Open();
            // Fill takes its column names from the result set, so the SELECT must return idChude,
            // imgChude and tenChude, or the row indexer below throws.
            dat.Fill(table);
            dat.Dispose();
            conn.Close();
            for (int i = 0; i < table.Rows.Count; i++)
            {
                Chude chude = new Chude();
                // A NULL or non-numeric idChude throws FormatException once it has passed through
                // ToString.
                chude.idChude = Convert.ToInt32(table.Rows[i]["idChude"].ToString());
                chude.imgChude = table.Rows[i]["imgChude"].ToString();
                chude.tenChude = table.Rows[i]["tenChude"].ToString();
                Chudes.Add(chude);
            }
            return  Chudes;
        }

        public void setChude(string query)
        {
            MySqlConnection conn = data.ConnectionSql();
            MySqlCommand command = new MySqlCommand(query,conn);
            command.Connection = conn;
            command.CommandText = query;
            conn.Open();
            command.ExecuteNonQuery();
            command.Dispose();
            conn.Close();
        }

    }
}
