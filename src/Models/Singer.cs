/*
 * Converts rows of a caller-supplied SELECT into Singer objects, one per row, and runs
 * caller-supplied write statements through setSinger. Both methods take a connection from DBMySql,
 * open it for one statement and close it afterwards.
 */
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Web;

namespace MusicCloud.Models
{
    public class Singer
    {
        DBMySql data = new DBMySql();

        public int idCasi { get; set; }
        public string tenCasi { get; set; }
        public string ngheDanh { get; set; }
        public string imgCasi { get; set; }
        public string tieuSu { get; set; }
        public string birthday { get; set; }
        public string gioiTinh { get; set; }
        public string quocGia { get; set; }

        public List<Singer> getSinger(string query)
        {
            List<Singer> singers = new List<Singer>();
            MySqlConnection conn = data.ConnectionSql();
            MySqlDataAdapter dat = new MySqlDataAdapter(query, conn);
            System.Data.DataTable table = new System.Data.DataTable();
            conn.Open();
            // The connection was opened explicitly, so Fill leaves it open and the Close below
            // releases it. The SELECT must return all eight columns read in the loop.
            dat.Fill(table);
            dat.Dispose();
            conn.Close();
            for (int i = 0; i < table.Rows.Count; i++)
            {
                Singer singer = new Singer();
                // Only idCasi is parsed. A NULL or non-numeric value throws FormatException and
                // stops the whole load.
                singer.idCasi = Convert.ToInt32(table.Rows[i]["idCasi"].ToString());
                // The remaining columns are copied as text, and a NULL becomes an empty string.
                singer.tenCasi = table.Rows[i]["tenCasi"].ToString();
                singer.ngheDanh = table.Rows[i]["ngheDanh"].ToString();
                singer.imgCasi = table.Rows[i]["imgCasi"].ToString();
                singer.tieuSu = table.Rows[i]["tieuSu"].ToString();
                // birthday is kept as text. Whatever type the column has, ToString turns its value
                // into a string, so a date column comes out in the server's current culture
                // format.
                singer.birthday = table.Rows[i]["birthday"].ToString();
                singer.gioiTinh = table.Rows[i]["gioiTinh"].ToString();
                singer.quocGia = table.Rows[i]["quocGia"].ToString();

                singers.Add(singer);
            }
            return singers;
        }

        public void setSinger(string query)
        {
            MySqlConnection conn = data.ConnectionSql();
            MySqlCommand command = new MySqlCommand(query, conn);
            command.Connection = conn;
            command.CommandText = query;
            // ExecuteNonQuery's row count is dropped; a failing statement reaches the caller as an
            // exception.
            conn.Open();
            command.ExecuteNonQuery();
            command.Dispose();
            conn.Close();
        }
    }
}
