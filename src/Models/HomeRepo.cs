/*
 * Provides album listing and adding to favourites for users.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace MusicCloud.Models
{
    public class HomeRepo:IHomeInterface
    {
        Database1Entities1 db;
        public HomeRepo()
        {
            db = new Database1Entities1();
        }
        public Database1Entities1 GetDb()
        {
            return db;
        }

        public void AddToFav(string name, string uname)
        {
            // First throws InvalidOperationException when no user has this name.
            var u = (from x in db.Users where x.Name.Equals(uname) select x).First();
            if (u.FavSongs == null)
            {
                u.FavSongs = name;
            }
            else
            {
                // Appends with a comma separator. For example, "a" plus "b" becomes "a,b". Nothing
                // checks for repeats, so the same song can be stored twice.
                u.FavSongs = u.FavSongs + "," + name;
            }
                db.SaveChanges();
        }

        public List<Song> ViewAlbum(string name)
        {
            // Matches SingerName exactly, so a name with different casing returns no songs.
            var albumSongs =(from r in db.Songs where r.SingerName.Equals(name) select r);
            return albumSongs.ToList();
        }
    }
}
