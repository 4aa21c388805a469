/*
 * Maps album rows to Album objects. getAlbum runs whatever SELECT text it is given and builds one
 * Album per returned row, while setAlbum runs a non-query statement such as INSERT, UPDATE or
 * DELETE. Each method gets a connection from the DBMySql instance this object holds, opens it for
 * one statement and closes it afterwards.
 */
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Web;

namespace MusicCloud.Models
{
    public class Album
    {
        DBMySql data = new DBMySql();
        public int idAlbum { get; set; }
        public string tenAlbum { get; set; }
        public string tenCasi { get; set; }
        public string imgAlbum { get; set; }

        public List<Album> getAlbum(string query)
        {
            List<Album> albums = new List<Album>();
            MySqlConnection conn = data.ConnectionSql();
            MySqlDataAdapter dat = new MySqlDataAdapter(query, conn);
            System.Data.DataTable table = new System.Data.DataTable();
            conn.Open();
            // Fill builds the DataTable's columns from the result set, so the SELECT must return
            // idAlbum, tenAlbum, tenCasi and imgAlbum under those exact names.
            dat.Fill(table);
            dat.Dispose();
            conn.Close();
            for (int i = 0; i < table.Rows.Count; i++)
            {
                Album album = new Album();
                // Going through ToString means a NULL idAlbum becomes an empty string, and
                // Convert.ToInt32 then throws FormatException; the text "12" becomes 12.
                album.idAlbum = Convert.ToInt32(table.Rows[i]["idAlbum"].ToString());
                album.tenAlbum = table.Rows[i]["tenAlbum"].ToString();
                album.tenCasi = table.Rows[i]["tenCasi"].ToString();
                album.imgAlbum = table.Rows[i]["imgAlbum"].ToString();
                albums.Add(album);
            }
            return albums;
        }

        public void setAlbum(string query)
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
