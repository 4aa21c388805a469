using Xunit;

namespace MusicCloud.Tests
{
    public class HomeTests
    {
        [Fact]
        public void IndexListsTheSingersAndSongsOfTheDatabase()
        {
            var ngheDanh = Site.Unique("Casi");
            var tenSong = Site.Unique("Baihat");
            int idCasi = Site.Insert("INSERT INTO singer (tenCasi, ngheDanh) VALUES ('Ca sĩ', '" + ngheDanh + "')");
            int idSong = Site.Insert("INSERT INTO baihat (tenSong, idCasi, link) VALUES ('" + tenSong + "', " + idCasi + ", 'x.mp3')");

            var page = new Site().Page("/");

            Assert.Contains(ngheDanh, page);
            Assert.Contains("/Home/Playmusic/" + idSong + "\">" + tenSong, page);
        }
    }
}
