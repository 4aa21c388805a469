/*
 * Song record from the Songs set. Delete matches Name, and ViewAlbum matches SingerName.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace MusicCloud.Models
{
    public partial class Song
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string SingerName { get; set; }
        public string SongFileName { get; set; }

    }
}
