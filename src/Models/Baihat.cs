/*
 * Reads and writes song rows. getSong turns each row of a caller-supplied SELECT into a Baihat,
 * and setBaihat executes a caller-supplied non-query statement. Each call takes a fresh connection
 * from DBMySql, opens it, runs the SQL and closes it.
 */
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Web;

namespace MusicCloud.Models
{
    public class Baihat
    {
        DBMySql data = new DBMySql();
        public int idSong { get; set; }
        public string tenSong { get; set; }
        public string ngheDanh { get; set; }
        public string link { get; set; }
        public string imgSong { get; set; }
        public int countLike { get; set; }
       
        public List<Baihat> getSong(string query)
        {
            List<Baihat> baihats = new List<Baihat>();
            MySqlConnection conn = data.ConnectionSql();
            MySqlDataAdapter dat = new MySqlDataAdapter(query, conn);
            System.Data.DataTable table = new System.Data.DataTable();
            conn.Open();
            // Opening first means Fill leaves the connection open, so the Close that follows is
            // needed to release it.
            dat.Fill(table);
            dat.Dispose();
            conn.Close();
            for (int i = 0; i < table.Rows.Count; i++)
            {
                Baihat baihat = new Baihat();
                // idSong and countLike must hold integer text. A NULL becomes an empty string and
                // Convert.ToInt32 throws FormatException, which stops the whole load because the
                // loop has no per-row handling.
                baihat.idSong = Convert.ToInt32(table.Rows[i]["idSong"].ToString());
                baihat.tenSong = table.Rows[i]["tenSong"].ToString();
                baihat.ngheDanh = table.Rows[i]["ngheDanh"].ToString();
                // link and the other text columns are copied as they are, and a NULL becomes an
                // empty string.
                baihat.link = table.Rows[i]["link"].ToString();
                baihat.imgSong = table.Rows[i]["imgSong"].ToString();
                baihat.countLike = Convert.ToInt32(table.Rows[i]["countLike"].ToString());
                baihats.Add(baihat);
            }
            return baihats;
        }

        public void setBaihat(string query)
        {
            MySqlConnection conn = data.ConnectionSql();
            MySqlCommand command = new MySqlCommand(query, conn);
            command.Connection = conn;
            command.CommandText = query;
            conn.Open();
            // ExecuteNonQuery's row count is dropped, so callers get no result from an UPDATE or
            // DELETE that matched nothing.
            command.ExecuteNonQuery();
            command.Dispose();
            conn.Close();
        }
    }
}
