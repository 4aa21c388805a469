/*
 * Home-page operations implemented by HomeRepo, including raw context access.
 */
using System.Collections.Generic;
using System.Web;

namespace MusicCloud.Models
{
    public interface IHomeInterface
    {
        Database1Entities1 GetDb();
        void AddToFav(string name, string uname);

        List<Song> ViewAlbum(string name);
    }
}
