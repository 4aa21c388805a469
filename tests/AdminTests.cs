/*
 * Tests the admin area through Site requests. LoggedIn gives a Site with the admin session, Form
 * builds the multipart bodies the edit pages accept, and Served reads uploaded files back from
 * under Files. Posting to id 0 creates a row and posting to an existing id updates it. Each change
 * is checked in the database with Site.Scalar and, for uploads, by fetching the stored link. Sites
 * without the admin session show that lists redirect to the login page and that posts change
 * nothing.
 */
using System;
using System.Net.Http;
using System.Text;
using Xunit;

namespace MusicCloud.Tests
{
    public class AdminTests
    {
        /// <summary>
        /// Base URL that stored links must start with: music files go under Music/ and images under
        /// Image/.
        /// </summary>
        const string Files = "http://127.0.0.1:8081/";

        /// <summary>
        /// The admin login must redirect to the Baihat list. The assertion checks this through the
        /// final request URI, and the returned Site then carries the admin session.
        /// </summary>
        static Site LoggedIn()
        {
            var site = new Site();
            Assert.Equal(Site.Url + "/Admin/Baihat", site.Post("/Admin/Login", "name", "admin", "pass", "admin123").RequestMessage.RequestUri.ToString());
            return site;
        }

        // A multipart form: name/value pairs, where a value "file:x.ext" sends a file named x.ext that holds its own name.
        static MultipartFormDataContent Form(params string[] fields)
        {
            var form = new MultipartFormDataContent();
            // Fields come in name/value pairs, so the loop steps by two and expects an even count.
            for (int i = 0; i < fields.Length; i += 2)
            {
                // Substring(5) drops the five-character "file:" prefix to get the file name. For
                // example, ("filenhac", "file:a.mp3") adds a part named filenhac, with file name
                // a.mp3, holding the UTF-8 bytes of "file:a.mp3".
                if (fields[i + 1].StartsWith("file:"))
                    form.Add(new ByteArrayContent(Encoding.UTF8.GetBytes(fields[i + 1])), fields[i], fields[i + 1].Substring(5));
                else
                    form.Add(new StringContent(fields[i + 1]), fields[i]);
            }
            return form;
        }

        /// <summary>
        /// Returns the body as text on a success status and null otherwise, so a null result means
        /// nothing is served at that URL.
        /// </summary>
        static string Served(string url)
        {
            var response = new HttpClient().GetAsync(url).Result;
            return response.IsSuccessStatusCode ? response.Content.ReadAsStringAsync().Result : null;
        }

        /// <summary>
        /// Inserts a singer with a new stage name and returns the id from Site.Insert, which the
        /// song forms post as idCasi.
        /// </summary>
        static int Singer()
        {
            return Site.Insert("INSERT INTO singer (tenCasi, ngheDanh) VALUES ('Ca sĩ', '" + Site.Unique("Casi") + "')");
        }

        [Fact]
        public void LoginChecksTheMd5OfTheAdminPassword()
        {
            // A wrong password shows the login error text, while the right one reaches the Baihat
            // list page.
            var wrong = Site.Text(new Site().Post("/Admin/Login", "name", "admin", "pass", "wrong"));

            Assert.Contains("Sai tên đăng nhập hoặc mật khẩu!!!", wrong);
            Assert.Contains("Bài hát", LoggedIn().Page("/Admin/Baihat"));
        }

        [Fact]
        public void ListsSendToLoginWithoutTheAdminSession()
        {
            // Without the admin session, every list page redirects to the login page.
            foreach (var list in new[] { "Baihat", "Chude", "Theloai", "Album", "Casi" })
                Assert.Equal(Site.Url + "/Admin/Login", new Site().Get("/Admin/" + list).RequestMessage.RequestUri.ToString());
            // These rows show that posts without a session change nothing: the song keeps its name
            // and the chude row survives the delete.
            int id = Site.Insert("INSERT INTO baihat (tenSong) VALUES ('Cũ')");
            int idChude = Site.Insert("INSERT INTO chude (tenChude) VALUES ('Cũ')");

            new Site().Post("/Admin/Baihat/" + id, Form("ten", "Mới"));
            new Site().Post("/Admin/DeleteChude/" + idChude);

            Assert.Equal("Cũ", Site.Scalar("SELECT tenSong FROM baihat WHERE idSong = " + id));
            Assert.Equal(1L, Site.Scalar("SELECT count(*) FROM chude WHERE idChude = " + idChude));
        }

        [Fact]
        public void BaihatCreatesASongWhoseFilesAreOnTheFtpServer()
        {
            var site = LoggedIn();
            var ten = Site.Unique("Baihat");

            // Id 0 in the route creates the song, and the form carries both the music part and the
            // image part.
            site.Post("/Admin/Baihat/0", Form("ten", ten, "idCasi", Singer().ToString(), "filenhac", "file:" + ten + ".mp3", "fileanh", "file:" + ten + ".png"));

            // The stored link is the music file's URL under Files. Both files are served back
            // holding their own "file:" values, as Form wrote them.
            Assert.Equal(Files + "Music/" + ten + ".mp3", Site.Scalar("SELECT link FROM baihat WHERE tenSong = '" + ten + "'"));
            Assert.Equal("file:" + ten + ".mp3", Served(Files + "Music/" + ten + ".mp3"));
            Assert.Equal("file:" + ten + ".png", Served(Files + "Image/" + ten + ".png"));
        }

        [Fact]
        public void BaihatUpdatesASongWithOrWithoutNewFiles()
        {
            var site = LoggedIn();
            int idCasi = Singer();
            int id = Site.Insert("INSERT INTO baihat (tenSong, idCasi, link, imgSong) VALUES ('Cũ', " + idCasi + ", 'old.mp3', 'old.png')");
            var ten = Site.Unique("Moi");

            // Without file parts, the name changes but the old link stays; concat reads both as
            // "<name> old.mp3".
            site.Post("/Admin/Baihat/" + id, Form("ten", ten, "idCasi", idCasi.ToString()));
            Assert.Equal(ten + " old.mp3", Site.Scalar("SELECT concat(tenSong, ' ', link) FROM baihat WHERE idSong = " + id));

            // With new files, the link is replaced by the URL of the uploaded music file.
            site.Post("/Admin/Baihat/" + id, Form("ten", ten, "idCasi", idCasi.ToString(), "filenhac", "file:" + ten + ".mp3", "fileanh", "file:" + ten + ".png"));
            Assert.Equal(Files + "Music/" + ten + ".mp3", Site.Scalar("SELECT link FROM baihat WHERE idSong = " + id));
            Assert.NotNull(Served(Files + "Music/" + ten + ".mp3"));
        }

        [Fact]
        public void XoaBaihatDeletesTheSongAndItsMusicFile()
        {
            var site = LoggedIn();
            var ten = Site.Unique("Baihat");
            site.Post("/Admin/Baihat/0", Form("ten", ten, "idCasi", Singer().ToString(), "filenhac", "file:" + ten + ".mp3", "fileanh", "file:" + ten + ".png"));
            var id = Site.Scalar("SELECT idSong FROM baihat WHERE tenSong = '" + ten + "'").ToString();
            // A delete posted from a Site without the session must leave the music file served.
            new Site().Post("/Admin/XoaBaihat", "id", id, "link", Files + "Music/" + ten + ".mp3");
            Assert.NotNull(Served(Files + "Music/" + ten + ".mp3"));

            // The delete posted with the session removes both the row and the file at the posted
            // link.
            site.Post("/Admin/XoaBaihat", "id", id, "link", Files + "Music/" + ten + ".mp3");

            Assert.Equal(0L, Site.Scalar("SELECT count(*) FROM baihat WHERE idSong = " + id));
            Assert.Null(Served(Files + "Music/" + ten + ".mp3"));
        }

        [Fact]
        public void BaihatShowsFourSongsAPage()
        {
            int idCasi = Singer();
            for (int i = 0; i < 5; i++)
                Site.Insert("INSERT INTO baihat (tenSong, idCasi) VALUES ('" + Site.Unique("Baihat") + "', " + idCasi + ")");
            // The count joins songs to singers to match what the list shows. The last page is the
            // ceiling of count over four. For example, 9 songs give (9 + 3) / 4 = 3 pages, and the
            // last page holds 9 - 4 * 2 = 1 song.
            long count = (long)Site.Scalar("SELECT count(*) FROM baihat, singer WHERE baihat.idCasi = singer.idCasi");
            long pages = (count + 3) / 4;
            var site = LoggedIn();

            // Each listed song has its own delete form, so counting that form's action counts the
            // rows on a page. At least five songs exist, so the first page is full with 4.
            Assert.Equal(4, Count(site.Page("/Admin/Baihat"), "action=\"/Admin/XoaBaihat\""));
            // The pager must link to the last page number computed above.
            Assert.Contains("<a href=\"?page=" + pages + "\">", site.Page("/Admin/Baihat"));
            Assert.Equal(count - 4 * (pages - 1), Count(site.Page("/Admin/Baihat?page=" + pages), "action=\"/Admin/XoaBaihat\""));
        }

        static int Count(string text, string part)
        {
            // Splitting on part gives one more piece than there are matches. For example, "a-b-a"
            // split on "a" gives 3 pieces, which means 2 matches.
            return text.Split(new[] { part }, StringSplitOptions.None).Length - 1;
        }

        // Topics, genres and albums: create with an image, rename, add a song, take it out, delete.
        void ListWithSongs(string list, string table, string id, string name, string link, string detailsKey)
        {
            // table, id, name and link are column and table names pasted into the SQL. detailsKey
            // is the form field that names the list in Details posts.
            var site = LoggedIn();
            var ten = Site.Unique(list);
            int idCasi = Singer();
            int idSong = Site.Insert("INSERT INTO baihat (tenSong, idCasi) VALUES ('" + Site.Unique("Baihat") + "', " + idCasi + ")");
            // The same fields are posted for every list, idCasi included, together with one image
            // file.
            var fields = new[] { "ten", ten, "file", "file:" + ten + ".png", "idCasi", idCasi.ToString() };

            site.Post("/Admin/" + list + "/0", Form(fields));
            // The new row is found by its name. Its image column must hold the image's URL under
            // Files.
            var key = Site.Scalar("SELECT " + id + " FROM " + table + " WHERE " + name + " = '" + ten + "'").ToString();
            Assert.Equal(Files + "Image/" + ten + ".png", Site.Scalar("SELECT " + link + " FROM " + table + " WHERE " + id + " = " + key));
            Assert.NotNull(Served(Files + "Image/" + ten + ".png"));
            // Renaming without a file keeps the image link; concat checks both as "<name>b
            // <link>".
            site.Post("/Admin/" + list + "/" + key, Form("ten", ten + "b", "idCasi", idCasi.ToString()));
            Assert.Equal(ten + "b " + Files + "Image/" + ten + ".png", Site.Scalar("SELECT concat(" + name + ", ' ', " + link + ") FROM " + table + " WHERE " + id + " = " + key));

            // A second row of the same table receives the same song, so that removing the song
            // from one list can be checked to leave the other list alone.
            var other = Site.Insert("INSERT INTO " + table + " (" + name + ") VALUES ('Khác')").ToString();
            site.Post("/Admin/Details" + list + "/" + key, detailsKey, key, "idSong", idSong.ToString());
            site.Post("/Admin/Details" + list + "/" + other, detailsKey, other, "idSong", idSong.ToString());
            // Each song in a Details page is marked by an input named id that carries the song id.
            var row = "name=\"id\" value=\"" + idSong + "\"";
            Assert.Contains(row, site.Page("/Admin/Details" + list + "/" + key));
            site.Post("/Admin/XoaKhoi" + list, "id", idSong.ToString(), detailsKey, key);
            Assert.DoesNotContain(row, site.Page("/Admin/Details" + list + "/" + key));
            Assert.Contains(row, site.Page("/Admin/Details" + list + "/" + other));

            // Deleting the list removes its row from the table.
            site.Post("/Admin/Delete" + list + "/" + key);
            Assert.Equal(0L, Site.Scalar("SELECT count(*) FROM " + table + " WHERE " + id + " = " + key));
        }

        [Fact]
        public void ChudeKeepsTopicsAndTheirSongs()
        {
            // Maps the shared steps onto the chude table's columns and its Details key idcd.
            ListWithSongs("Chude", "chude", "idChude", "tenChude", "imgChude", "idcd");
        }

        [Fact]
        public void TheloaiKeepsGenresAndTheirSongs()
        {
            ListWithSongs("Theloai", "theloai", "idTheloai", "tenLoai", "imgLoai", "idtl");
        }

        [Fact]
        public void AlbumKeepsAlbumsOfASingerAndTheirSongs()
        {
            ListWithSongs("Album", "album", "idAlbum", "tenAlbum", "imgAlbum", "idab");
        }

        [Fact]
        public void CasiCreatesAndUpdatesSingersAndListsTheirSongs()
        {
            var site = LoggedIn();
            var ngheDanh = Site.Unique("Casi");

            // Id 0 creates the singer with all profile fields and an image. The edit page then
            // shows the stage name as a field value.
            site.Post("/Admin/CreateUpdateCasi/0", Form("tenCasi", "Nguyễn Văn A", "ngheDanh", ngheDanh, "tieuSu", "Tiểu sử", "birthday", "1990-01-01", "gioiTinh", "Nam", "quocGia", "Việt Nam", "file", "file:" + ngheDanh + ".png"));
            var id = Site.Scalar("SELECT idCasi FROM singer WHERE ngheDanh = '" + ngheDanh + "'").ToString();
            Assert.Equal(Files + "Image/" + ngheDanh + ".png", Site.Scalar("SELECT imgCasi FROM singer WHERE idCasi = " + id));
            Assert.Contains("value=\"" + ngheDanh + "\"", site.Page("/Admin/CreateUpdateCasi/" + id));

            // Updating with an empty tieuSu and birthday and no file changes tenCasi but keeps the
            // image link.
            site.Post("/Admin/CreateUpdateCasi/" + id, Form("tenCasi", "Nguyễn Văn B", "ngheDanh", ngheDanh, "tieuSu", "", "birthday", "", "gioiTinh", "Nam", "quocGia", "Việt Nam"));
            Assert.Equal("Nguyễn Văn B " + Files + "Image/" + ngheDanh + ".png", Site.Scalar("SELECT concat(tenCasi, ' ', imgCasi) FROM singer WHERE idCasi = " + id));

            var tenSong = Site.Unique("Baihat");
            // A song inserted for the singer appears on its details page. XoaKhoiCasi, given only
            // the song id, takes it off that page.
            int idSong = Site.Insert("INSERT INTO baihat (tenSong, idCasi) VALUES ('" + tenSong + "', " + id + ")");
            Assert.Contains(tenSong, site.Page("/Admin/DetailsCasi/" + id));
            site.Post("/Admin/XoaKhoiCasi", "id", idSong.ToString());
            Assert.DoesNotContain(tenSong, site.Page("/Admin/DetailsCasi/" + id));

            // DeleteCasi removes the singer's row.
            site.Post("/Admin/DeleteCasi/" + id);
            Assert.Equal(0L, Site.Scalar("SELECT count(*) FROM singer WHERE idCasi = " + id));
        }
    }
}
