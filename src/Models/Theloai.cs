/*
 * Converts rows of a caller-supplied SELECT into Theloai objects, one per row, and runs
 * caller-supplied write statements through setTheloai. Each method takes a connection from
 * DBMySql, opens it for one statement and closes it afterwards.
 */
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Web;

namespace MusicCloud.Models
{
    public class Theloai
    {
        DBMySql data = new DBMySql();

        public int idTheloai { get; set; }
        public string tenLoai { get; set; }
        public string imgLoai { get; set; }

        public List<Theloai> getTheloai(string query)
        {
            List<Theloai> theloais = new List<Theloai>();
            MySqlConnection conn = data.ConnectionSql();
            MySqlDataAdapter dat = new MySqlDataAdapter(query, conn);
            System.Data.DataTable table = new System.Data.DataTable();
            conn.Open();
            // Because the connection is already open, Fill leaves it open, and the Close below is
            // what releases it.
            dat.Fill(table);
            dat.Dispose();
            conn.Close();
            for (int i = 0; i < table.Rows.Count; i++)
            {
                Theloai theloai = new Theloai();
                // idTheloai must be integer text: "3" gives 3, while a NULL becomes an empty
                // string and throws FormatException.
                theloai.idTheloai = Convert.ToInt32(table.Rows[i]["idTheloai"].ToString());
                // The SELECT must return imgLoai and tenLoai under those names, or the row indexer
                // throws.
                theloai.imgLoai = table.Rows[i]["imgLoai"].ToString();
                theloai.tenLoai = table.Rows[i]["tenLoai"].ToString();
                theloais.Add(theloai);
            }
            return theloais;
        }

        public void setTheloai(string query)
        {
            MySqlConnection conn = data.ConnectionSql();
            MySqlCommand command = new MySqlCommand(query, conn);
            command.Connection = conn;
            command.CommandText = query;
            conn.Open();
            command.ExecuteNonQuery();
            command.Dispose();
            conn.Close();
        }
    }
}
