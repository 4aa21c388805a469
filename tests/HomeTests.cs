/*
 * Tests the public pages through Site requests against the music database. Fixtures insert singer,
 * baihat, album, chude and theloai rows with raw SQL through Site.Insert. SignUp registers a user
 * on a given Site, so that Site's later requests carry that session. Tests compare Sites that are
 * signed in, fresh, or signed in as another user, to show which pages and posts follow the session
 * user. Page checks look for links and labels in the returned HTML, and data checks read rows back
 * with Site.Scalar.
 */
using System;
using System.Net.Http;
using Xunit;

namespace MusicCloud.Tests
{
    public class HomeTests
    {
        // A singer with one song in music_db: { idCasi, idSong }, named by ngheDanh and tenSong.
        static int[] SingerWithSong(string ngheDanh, string tenSong)
        {
            // The song link ends in Music/<tenSong>.mp3, which the audio-tag assertion in
            // PlaymusicPlaysTheSongBesideTheList expects to see unchanged.
            int idCasi = Site.Insert("INSERT INTO singer (tenCasi, ngheDanh, imgCasi) VALUES ('Ca sĩ', '" + ngheDanh + "', 'c.png')");
            int idSong = Site.Insert("INSERT INTO baihat (tenSong, idCasi, link, imgSong) VALUES ('" + tenSong + "', " + idCasi + ", 'http://127.0.0.1:8081/Music/" + tenSong + ".mp3', 'b.png')");
            return new[] { idCasi, idSong };
        }

        // Signs a new user up on the index page: the site is logged in as that user; gives its idUser.
        static int SignUp(Site site, string name)
        {
            // Both password fields match, so the sign-up is accepted. The "Đăng xuất" text in the
            // returned page is taken as the sign that the Site is now logged in.
            var page = Site.Text(site.Post("/Home/Sign", "name", name, "email", "e@x.vn", "nhappass", "pw1", "nhaplaipass", "pw1"));
            Assert.Contains("Đăng xuất", page);
            // The sign-up name is stored in acc, so the new idUser is read back by that column.
            return System.Convert.ToInt32(Site.Scalar("SELECT idUser FROM user WHERE acc = '" + name + "'"));
        }

        [Fact]
        public void IndexListsTheSingersAndSongsOfTheDatabase()
        {
            var ngheDanh = Site.Unique("Casi");
            var tenSong = Site.Unique("Baihat");
            int idSong = SingerWithSong(ngheDanh, tenSong)[1];

            var page = new Site().Page("/");

            Assert.Contains(ngheDanh, page);
            // The anchor to Playmusic for idSong must be labelled tenSong, tying the link to the
            // right song.
            Assert.Contains("/Home/Playmusic/" + idSong + "\">" + tenSong, page);
        }

        [Fact]
        public void SignRegistersAUserOnlyWhenBothPasswordsMatch()
        {
            var name = Site.Unique("u");

            // Passwords pw1 and pw2 differ, so the mismatch message shows and no user row is
            // written.
            var mismatch = Site.Text(new Site().Post("/Home/Sign", "name", name, "email", "e@x.vn", "nhappass", "pw1", "nhaplaipass", "pw2"));
            Assert.Contains("Mật khẩu không trùng khớp !!!", mismatch);
            Assert.Equal(0L, Site.Scalar("SELECT count(*) FROM user WHERE acc = '" + name + "'"));

            SignUp(new Site(), name);
            // A successful sign-up stores the posted email with the account.
            Assert.Equal("e@x.vn", Site.Scalar("SELECT email FROM user WHERE acc = '" + name + "'"));
        }

        [Fact]
        public void LoginChecksTheMd5OfThePassword()
        {
            var name = Site.Unique("u");
            SignUp(new Site(), name);

            var wrong = new Site().Post("/Home/Login", "name", name, "nhappass", "bad");
            var right = Site.Text(new Site().Post("/Home/Login", "name", name, "nhappass", "pw1"));

            // A wrong password ends back on the root without the signed-in text. The right one
            // shows that text along with the user name.
            Assert.Equal(Site.Url + "/", wrong.RequestMessage.RequestUri.ToString());
            Assert.DoesNotContain("Đăng xuất", Site.Text(wrong));
            Assert.Contains("Đăng xuất", right);
            Assert.Contains(name, right);
        }

        [Fact]
        public void LoginFbMakesThePostedProfileTheSessionUser()
        {
            // LoginFb takes the posted profile as it is: the posted name appears, and the Playlist
            // link uses the posted idFb 4242 as the user id.
            var page = Site.Text(new Site().Post("/Home/LoginFb", "idFb", "4242", "tenFb", "Người dùng Fb", "emailFb", "fb@x.vn", "imgFb", "http://x/fb.png"));

            Assert.Contains("Người dùng Fb", page);
            Assert.Contains("/Home/Playlist/4242", page);
        }

        [Fact]
        public void QuantamFollowsASingerThatQtamThenShows()
        {
            var ngheDanh = Site.Unique("Casi");
            int idCasi = SingerWithSong(ngheDanh, Site.Unique("Baihat"))[0];
            var site = new Site();
            int idUser = SignUp(site, Site.Unique("u"));

            // A follow posted without a session redirects to the root and records nothing, as the
            // next line checks.
            var withoutLogin = new Site().Post("/Home/Quantam/" + idUser, "idCasi", idCasi.ToString());
            Assert.DoesNotContain(ngheDanh, site.Page("/Home/Qtam/" + idUser));

            // The route id here is idUser + 1, yet the followed singer shows up for idUser, so the
            // follow lands on the signed-in user.
            site.Post("/Home/Quantam/" + (idUser + 1), "idCasi", idCasi.ToString());
            Assert.Contains(ngheDanh, site.Page("/Home/Qtam/" + idUser));
            // Qtam without a session redirects to the root.
            Assert.Equal(Site.Url + "/", new Site().Get("/Home/Qtam/" + idUser).RequestMessage.RequestUri.ToString());
            Assert.Equal(Site.Url + "/", withoutLogin.RequestMessage.RequestUri.ToString());
        }

        [Fact]
        public void PlaymusicPlaysTheSongBesideTheList()
        {
            var tenSong = Site.Unique("Baihat");
            int idSong = SingerWithSong(Site.Unique("Casi"), tenSong)[1];

            var page = new Site().Page("/Home/Playmusic/" + idSong);

            // The audio tag plays the stored link of the chosen song and starts on its own.
            Assert.Contains("<audio controls autoplay src=\"http://127.0.0.1:8081/Music/" + tenSong + ".mp3\">", page);
        }

        [Fact]
        public void ASongAddedToAPlaylistIsListedByList()
        {
            var tenSong = Site.Unique("Baihat");
            int idSong = SingerWithSong(Site.Unique("Casi"), tenSong)[1];
            var site = new Site();
            int idUser = SignUp(site, Site.Unique("u"));
            var tenList = Site.Unique("List");
            // A playlist created with only a name, no image part, is found again by that name.
            site.Post("/Home/Playlist/" + idUser, new MultipartFormDataContent { { new StringContent(tenList), "ten" } });
            int idPlaylist = System.Convert.ToInt32(Site.Scalar("SELECT idPlaylist FROM myplaylist WHERE tenPlaylist = '" + tenList + "'"));
            Assert.Contains("<option value=\"" + idPlaylist + "\">" + tenList, site.Page("/Home/Baihat/" + idUser));
            // Only the owner's Site sees the playlist as a choice on the Baihat page.
            Assert.DoesNotContain("<option value=\"" + idPlaylist + "\">", new Site().Page("/Home/Baihat/" + idUser));

            site.Post("/Home/Baihat", "idlist", idPlaylist.ToString(), "idsong", idSong.ToString(), "iduser", idUser.ToString());
            var again = site.Post("/Home/Baihat", "idlist", idPlaylist.ToString(), "idsong", idSong.ToString(), "iduser", idUser.ToString());
            var page = site.Page("/Home/_list/" + idPlaylist + "?user=" + idUser);

            // Adding the same song a second time still ends on that user's Baihat page.
            Assert.Equal(Site.Url + "/Home/Baihat/" + idUser, again.RequestMessage.RequestUri.ToString());
            Assert.Contains("/Home/_list/" + idPlaylist + "?user=" + idUser + "\">" + tenList, page);
            Assert.Contains(">" + tenSong + "</a>", page);

            var other = new Site();
            var otherName = Site.Unique("u");
            int idOther = SignUp(other, otherName);
            int idSong2 = SingerWithSong(Site.Unique("Casi"), Site.Unique("Baihat"))[1];
            // Adding to another user's playlist, whether without a session or as a different
            // signed-in user, leaves no playlist row for the song.
            new Site().Post("/Home/Baihat", "idlist", idPlaylist.ToString(), "idsong", idSong2.ToString(), "iduser", idUser.ToString());
            other.Post("/Home/Baihat", "idlist", idPlaylist.ToString(), "idsong", idSong2.ToString(), "iduser", idOther.ToString());
            Assert.Equal(0L, Site.Scalar("SELECT count(*) FROM playlist WHERE idSong = " + idSong2));
            // Visiting the playlist with either user value, and signing in again afterwards, must
            // not put the owner's song on the other user's Playlist page.
            other.Get("/Home/_list/" + idPlaylist + "?user=" + idOther);
            Assert.DoesNotContain(tenSong, other.Page("/Home/Playlist/" + idOther));
            other.Get("/Home/_list/" + idPlaylist + "?user=" + idUser);
            other.Post("/Home/Login", "name", otherName, "nhappass", "pw1");
            Assert.DoesNotContain(tenSong, other.Page("/Home/Playlist/" + idOther));
        }

        [Fact]
        public void PlaylistNeedsTheLoginAndSendsItsImageOverFtp()
        {
            var site = new Site();
            int idUser = SignUp(site, Site.Unique("u"));
            var other = new Site();
            SignUp(other, Site.Unique("u"));
            // Both a Site without a session and a Site signed in as someone else are sent to the
            // root.
            Assert.Equal(Site.Url + "/", new Site().Get("/Home/Playlist/" + idUser).RequestMessage.RequestUri.ToString());
            Assert.Equal(Site.Url + "/", other.Get("/Home/Playlist/" + idUser).RequestMessage.RequestUri.ToString());
            // Builds a playlist form that carries three image bytes under the given file name.
            Func<string, MultipartFormDataContent> form = image => new MultipartFormDataContent { { new StringContent("Có ảnh"), "ten" }, { new ByteArrayContent(new byte[] { 1, 2, 3 }), "file", image } };

            // Of the four posts, only the two .png posts from the owner's Site are expected to
            // store a playlist.
            new Site().Post("/Home/Playlist/" + idUser, form("cover.png"));
            site.Post("/Home/Playlist/" + idUser, form("cover.aspx"));
            site.Post("/Home/Playlist/" + idUser, form("cover.png"));
            site.Post("/Home/Playlist/" + idUser, form("cover.png"));

            // group_concat joins the img values with commas, so the two stored playlists give two
            // links. The links must differ, so each upload is kept under its own name.
            var links = Site.Scalar("SELECT group_concat(img) FROM myplaylist WHERE idUser = " + idUser).ToString().Split(',');
            Assert.Equal(2, links.Length);
            Assert.NotEqual(links[0], links[1]);
            Assert.Contains("<img src=\"" + links[0] + "\"", site.Page("/Home/Playlist/" + idUser));
            // The first link serves back the exact bytes that were uploaded.
            Assert.Equal(new byte[] { 1, 2, 3 }, new HttpClient().GetByteArrayAsync(links[0]).Result);
        }

        [Fact]
        public void NghesiLeadsToTheSongsOfASingerByStageNameOrId()
        {
            var ngheDanh = Site.Unique("Casi");
            var tenSong = Site.Unique("Baihat");
            int idCasi = SingerWithSong(ngheDanh, tenSong)[0];
            var site = new Site();

            // The Nghesi list links each singer by stage name. Details work by stage name, and
            // ListSinger works by id.
            Assert.Contains("/Home/DetailsNghesi/" + ngheDanh, site.Page("/Home/Nghesi"));
            Assert.Contains(tenSong, site.Page("/Home/DetailsNghesi/" + ngheDanh));
            Assert.Contains(tenSong, site.Page("/Home/ListSinger/" + idCasi));
            // An unknown stage name redirects back to the Nghesi list.
            Assert.Equal(Site.Url + "/Home/Nghesi", site.Get("/Home/DetailsNghesi/" + Site.Unique("nobody")).RequestMessage.RequestUri.ToString());
        }

        [Fact]
        public void AlbumTopicAndGenrePagesListTheirSongs()
        {
            var tenSong = Site.Unique("Baihat");
            var ids = SingerWithSong(Site.Unique("Casi"), tenSong);
            var name = Site.Unique("Ten");
            int idAlbum = Site.Insert("INSERT INTO album (tenAlbum, idCasi) VALUES ('" + name + "', " + ids[0] + ")");
            // The link tables are filled without a column list, so the values follow the table's
            // column order, given here as list id then song id.
            Site.Insert("INSERT INTO thuocalbum VALUES (" + idAlbum + ", " + ids[1] + ")");
            int idChude = Site.Insert("INSERT INTO chude (tenChude) VALUES ('" + name + "')");
            Site.Insert("INSERT INTO thuocchude VALUES (" + idChude + ", " + ids[1] + ")");
            int idTheloai = Site.Insert("INSERT INTO theloai (tenLoai) VALUES ('" + name + "')");
            Site.Insert("INSERT INTO thuoctheloai VALUES (" + idTheloai + ", " + ids[1] + ")");
            var site = new Site();

            Assert.Contains("/Home/DetailsAlbum/" + idAlbum + "\">" + name, site.Page("/Home/Album"));
            Assert.Contains(tenSong, site.Page("/Home/DetailsAlbum/" + idAlbum));
            // Id 0 lists the chude rows as links without their songs, while a chude id lists that
            // chude's songs.
            Assert.Contains("/Home/Top100/" + idChude + "\">" + name, site.Page("/Home/Top100/0"));
            Assert.Contains(tenSong, site.Page("/Home/Top100/" + idChude));
            Assert.DoesNotContain(tenSong, site.Page("/Home/Top100/0"));
            // Theloai pages follow the same pattern: 0 lists the theloai rows, and an id lists its
            // songs.
            Assert.Contains("/Home/Theloai/" + idTheloai + "\">" + name, site.Page("/Home/Theloai/0"));
            Assert.Contains(tenSong, site.Page("/Home/Theloai/" + idTheloai));
            Assert.DoesNotContain(tenSong, site.Page("/Home/Theloai/0"));
        }

        [Fact]
        public void ThongtinAndVipAreShown()
        {
            // Both pages are reachable without a session and show their headings.
            Assert.Contains("<h2>Thông tin</h2>", new Site().Page("/Home/Thongtin"));
            Assert.Contains("<h2>VIP</h2>", new Site().Page("/Home/Vip"));
        }
    }
}
