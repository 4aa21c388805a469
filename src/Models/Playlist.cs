/*
 * Maps playlist rows to Playlist objects and runs write statements against the same database.
 * getPlaylist executes a caller-built SELECT, fills a DataTable and copies each row into a new
 * Playlist, while setPlaylist executes a caller-built non-query. Both get their connection from
 * DBMySql and open and close it around the single statement.
 */
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Web;

namespace MusicCloud.Models
{
    public class Playlist
    {
        DBMySql data = new DBMySql();
        public int idPlaylist { get; set; }
        public int idUser { get; set; }
        public string tenList { get; set; }
        public string imgList { get; set; }

        public List<Playlist> getPlaylist(string query)
        {
            List<Playlist> playlists = new List<Playlist>();
            MySqlConnection conn = data.ConnectionSql();
            MySqlDataAdapter dat = new MySqlDataAdapter(query, conn);
            System.Data.DataTable table = new System.Data.DataTable();
            conn.Open();
            dat.Fill(table);
            dat.Dispose();
            conn.Close();
            for (int i = 0; i < table.Rows.Count; i++)
            {
                Playlist playlist = new Playlist();
                playlist.idPlaylist = Convert.ToInt32(table.Rows[i]["idPlaylist"].ToString());
                // idUser is parsed as an int here, while User keeps its own idUser as a string; a
                // NULL here throws FormatException.
                playlist.idUser = Convert.ToInt32(table.Rows[i]["idUser"].ToString());
                // Column names differ from property names: tenPlaylist fills tenList and img fills
                // imgList, so the SELECT must return those two column names.
                playlist.tenList = table.Rows[i]["tenPlaylist"].ToString();
                playlist.imgList = table.Rows[i]["img"].ToString();
                playlists.Add(playlist);
            }
            return playlists;
        }

        public void setPlaylist(string query)
        {
            MySqlConnection conn = data.ConnectionSql();
            MySqlCommand command = new MySqlCommand(query, conn);
            command.Connection = conn;
            command.CommandText = query;
            conn.Open();
            // Any SQL error from the statement reaches the caller as an exception.
            command.ExecuteNonQuery();
            command.Dispose();
            conn.Close();
        }
    }
}
