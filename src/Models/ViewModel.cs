/*
 * Bundles one sequence per model type into a single object, so one view can receive several lists
 * at once; any list left unset stays null.
 */
using System.Collections.Generic;

namespace MusicCloud.Models
{
    public class ViewModel
    {
        public IEnumerable<Album> Albums { get; set; }
        public IEnumerable<Baihat> Baihats { get; set; }
        public IEnumerable<Chude> Chudes { get; set; }
        public IEnumerable<Playlist> Playlists { get; set; }
        public IEnumerable<Singer> Singers { get; set; }
        public IEnumerable<Theloai> Theloais { get; set; }
        public IEnumerable<User> Users { get; set; }
    }
}
