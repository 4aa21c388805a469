/*
 * An ASP.NET MVC controller for a music site that serves pages listing songs, albums, topics,
 * genres and singers, and handles password login, Facebook login, sign-up, playlists and following
 * singers. Each action builds a SQL string, passes string inputs through Escape and concatenates
 * int parameters directly, then hands it to a model object's get or set method.
 * Session["taikhoan"] holds the logged-in User, and IsSessionUser compares its idUser with a
 * requested id to gate per-user pages. Other session keys carry a selected song, singer, album or
 * filtered song list for the views, and Model() fills the shared model field for the home page.
 */
using MusicCloud.Models;
using MySql.Data.MySqlClient;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Text;
using System.IO;

namespace MusicCloud.Controllers
{
    public class HomeController : Controller
    {
        /// <summary>
        /// Shared by every action on this controller instance; Model() overwrites its five lists,
        /// and Qtam sets only Singers before passing it to a view.
        /// </summary>
        ViewModel model = new ViewModel();
        Baihat baihat = new Baihat();
        User user = new User();
        Album album = new Album();
        Chude chude = new Chude();
        Playlist playlist = new Playlist();
        Singer singer = new Singer();
        Theloai theloai = new Theloai();
        FTP ftp = new FTP();

        /// <summary>
        /// Hashes the text as ASCII bytes, so any non-ASCII character becomes '?' before hashing,
        /// and returns 32 lowercase hex characters (16 bytes, two digits each). A null text throws
        /// inside GetBytes, which the callers' catch blocks turn into a redirect home.
        /// </summary>
        public static string MD5Hash(string text)
        {
            System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();

            //run hash
            md5.ComputeHash(Encoding.ASCII.GetBytes(text));

            //get hash result after compute it
            byte[] result = md5.Hash;
            StringBuilder sb = new StringBuilder();
            // Format "x2" pads each byte to two digits, so a byte of 10 gives "0a" rather than "a"
            // and the length stays fixed.
            for (int i = 0; i < result.Length; i++)
            {
                //coverting to hexadecimal
                sb.Append(result[i].ToString("x2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// A null value stays null, and both string concatenation and string.Format render null as
        /// empty text inside the quotes.
        /// </summary>
        private static string Escape(string value)
        {
            return value == null ? null : MySqlHelper.EscapeString(value);
        }

        // true khi người dùng đã đăng nhập (session taikhoan) có idUser này
        private bool IsSessionUser(string id)
        {
            // Works for any object stored under "taikhoan", whether loaded from the database or
            // built by LoginFb. The match is an exact string comparison, so an int id of 5 matches
            // only an idUser of "5".
            User us = (User)Session["taikhoan"];
            return us != null && us.idUser == id;
        }

        /// <summary>
        /// Runs five queries and stores each result in the shared model field. Callers ignore the
        /// returned value and pass the field itself to their views.
        /// </summary>
        public ViewModel Model()
        {
            string selectBaihat = "SELECT idSong, tenSong, ngheDanh, link, imgSong, countLike FROM baihat,singer WHERE baihat.idCasi=singer.idCasi";
            model.Baihats = baihat.getSong(selectBaihat);
            string selectAlbum = "SELECT idAlbum, tenAlbum, tenCasi, imgAlbum FROM album,singer WHERE album.idCasi=singer.idCasi";
            model.Albums = album.getAlbum(selectAlbum);
            string selectChude = "SELECT * FROM chude";
            model.Chudes = chude.getChude(selectChude);
            string selectTheloai = "SELECT * FROM theloai";
            model.Theloais = theloai.getTheloai(selectTheloai);
            string selectSinger = "SELECT * FROM singer";
            model.Singers = singer.getSinger(selectSinger);
            return model;
        }
        public ActionResult Index()
        {
            // Opening the home page clears the logged-in user, so it also acts as a logout.
            Session["taikhoan"] = null;
            Model();
            return View(model);
        }
        [HttpPost]
        public ActionResult Login(FormCollection form)
        {
            try
            {
                Model();
                string userID = form["name"];
                string textHashMD5 = form["nhappass"];
                // The stored pass column holds the MD5 hex, so the typed password is hashed first
                // and compared inside the query; when several rows match, the first is used.
                string pass = MD5Hash(textHashMD5);
                string selectUser = "select * from user where acc='" + Escape(userID) + "' and pass = '" + pass + "'";
                User us = user.getUser(selectUser).FirstOrDefault();
                if (us != null)
                {
                    Session["taikhoan"] = us;
                    // On success the Index view is rendered directly with the logged-in layout
                    // rather than redirected.
                    return View("Index", "_LayoutLogin", model);
                }
                ViewBag.Login = "Tên đăng nhập hoặc mật khẩu không đúng !!!";
                return RedirectToAction("Index", "Home");
            }
            catch
            {
                return RedirectToAction("Index", "Home");
            }

        }
        /// <summary>
        /// No database lookup happens: the posted Facebook values fill the shared user field, and
        /// that object becomes the session user, so its idFb value is what IsSessionUser later
        /// compares.
        /// </summary>
        public ActionResult LoginFb(FormCollection collection)
        {
            Model();
            user.idUser = collection["idFb"];
            user.name = collection["tenFb"];
            user.email = collection["emailFb"];
            user.avatar = collection["imgFb"];
            Session["taikhoan"] = user;
            return View("Index", "_LayoutLogin", model);
        }

        [HttpPost]
        public ActionResult Sign(FormCollection collect)
        {
            try
            {
                Model();
                string userName = collect["name"];
                string email = collect["email"];
                string textHashMD5 = collect["nhappass"];
                // The typed password and its confirmation are compared before hashing, with case
                // mattering, and only a match leads to the insert.
                string textHashMD52 = collect["nhaplaipass"];
                string pass = MD5Hash(textHashMD5);
                if (String.Compare(textHashMD5, textHashMD52, false) == 0)
                {
                    // The user name fills both the name and acc columns, so the same value later
                    // serves as the login name in Login.
                    string insertUser = string.Format("INSERT INTO user ( email, name, acc, pass, avatar) VALUES ('{0}', '{1}', '{2}', '{3}', 'https://userhost.example/Image/user.jpg')", Escape(email), Escape(userName), Escape(userName), pass);
                    user.setUser(insertUser);
                    // Reads back the new row so the session holds the stored record, including its
                    // database-assigned fields, instead of the posted values.
                    string selectUser = "select * from user where acc='" + Escape(userName) + "' and pass = '" + pass + "'";
                    User us = user.getUser(selectUser).FirstOrDefault();
                    if (us != null)
                    {
                        Session["taikhoan"] = us;
                        return View("Index", "_LayoutLogin", model);
                    }
                    return RedirectToAction("Index", "Home");
                }
                ViewBag.Sign = "Mật khẩu không trùng khớp !!!";
                return View("Index", "_Layout", model);
            }
            catch
            {
                return RedirectToAction("Index", "Home");
            }

        }
        /// <summary>
        /// The id is a user id; only the logged-in user's own id is served, listing the singers
        /// joined through that user's quantam rows.
        /// </summary>
        public ActionResult Qtam(int id)
        {
            if (!IsSessionUser(id.ToString())) return RedirectToAction("Index", "Home");
            string selectQTam = "SELECT * FROM singer,quantam WHERE singer.idCasi=quantam.idCasi AND quantam.idUser = " + id;
            model.Singers = singer.getSinger(selectQTam);
            return View(model);

        }
        /// <summary>
        /// Stores the chosen song in the session (null for an unknown id) and passes the full song
        /// list to the view.
        /// </summary>
        public ActionResult Playmusic(int id)
        {
            string selectBaihat1 = "SELECT idSong, tenSong, ngheDanh, link, imgSong, countLike FROM baihat,singer WHERE baihat.idCasi=singer.idCasi AND baihat.idSong = " + id;
            Session["baihat"] = baihat.getSong(selectBaihat1).FirstOrDefault();
            string selectBaihat = "SELECT idSong, tenSong, ngheDanh, link, imgSong, countLike FROM baihat,singer WHERE baihat.idCasi=singer.idCasi";
            return View(baihat.getSong(selectBaihat));
        }
        /// <summary>
        /// Here id is a user id. For 0 or another user's id the page shows all songs with no
        /// playlist choice; for the logged-in user it also offers a drop-down of their playlists,
        /// valued by idPlaylist and labelled by tenList.
        /// </summary>
        public ActionResult Baihat(int id)
        {
            if (id == 0 || !IsSessionUser(id.ToString()))
            {
                string selectBaihat = "SELECT idSong, tenSong, ngheDanh, link, imgSong, countLike FROM baihat,singer WHERE baihat.idCasi=singer.idCasi";
                return View(baihat.getSong(selectBaihat));
            }
            ViewBag.idList = new SelectList(playlist.getPlaylist("SELECT * FROM myplaylist WHERE idUser = " + id).ToList(), "idPlaylist", "tenList");
            string selectBaihat1 = "SELECT idSong, tenSong, ngheDanh, link, imgSong, countLike FROM baihat,singer WHERE baihat.idCasi=singer.idCasi";
            return View(baihat.getSong(selectBaihat1));
        }
        [HttpPost]
        public ActionResult Baihat(FormCollection collection)
        {
            string idlist = collection["idlist"];
            string idsong = collection["idsong"];
            string iduser = collection["iduser"];
            if (!IsSessionUser(iduser)) return RedirectToAction("Index", "Home");
            ViewBag.idList = new SelectList(playlist.getPlaylist("SELECT * FROM myplaylist WHERE idUser = '" + Escape(iduser) + "'").ToList(), "idPlaylist", "tenList");
            try
            {
                // INSERT ... SELECT copies a row only when the playlist idlist belongs to iduser,
                // so an unknown or foreign playlist inserts zero rows without raising an error.
                string insertlist = string.Format("INSERT INTO playlist (idPlaylist, idSong) SELECT idPlaylist, '{1}' FROM myplaylist WHERE idPlaylist = '{0}' AND idUser = '{2}'", Escape(idlist), Escape(idsong), Escape(iduser));
                playlist.setPlaylist(insertlist);
                return RedirectToAction("Baihat/" + iduser);
            }
            catch
            {
                // Any database exception from the insert lands here, and the page is reloaded
                // through the same redirect.
                ViewBag.Tb = "Bài hát này đã có trong playlist";
                return RedirectToAction("Baihat/" + iduser);
            }

        }
        public ActionResult Playlist(int id)
        {
            if (IsSessionUser(id.ToString()))
            {
                string selectPlaylist = "SELECT * FROM myplaylist WHERE idUser = " + id;
                return View(playlist.getPlaylist(selectPlaylist));
            }
            return RedirectToAction("Index", "Home");
        }
        [HttpPost]
        public ActionResult Playlist(int id, String ten, HttpPostedFileBase file)
        {
            if (!IsSessionUser(id.ToString())) return RedirectToAction("Index", "Home");
            if (file == null)
            {
                string insertplist = string.Format("INSERT INTO myplaylist( idUser, tenPlaylist, img) VALUES ('{0}','{1}','https://imagehost.example/Image/No-Image.png')", id, Escape(ten));
                playlist.setPlaylist(insertplist);
            }
            else
            {
                //upload lên web
                string duoiAnh = Path.GetExtension(file.FileName).ToLower();
                if (!new[] { ".jpg", ".jpeg", ".png", ".gif" }.Contains(duoiAnh)) return RedirectToAction("Playlist");
                // "N" gives 32 hex digits without dashes, so a PNG upload is stored as those
                // digits followed by ".png".
                string tenAnh = Guid.NewGuid().ToString("N") + duoiAnh;//tên mới, không ghi đè ảnh khác
                string check = System.Configuration.ConfigurationManager.AppSettings["LinkAnh"] + tenAnh;
                var path = Path.Combine(Server.MapPath("~/Image"), tenAnh);
                string insertplist = string.Format("INSERT INTO myplaylist( idUser, tenPlaylist, img) VALUES ('{0}','{1}','{2}')", id, Escape(ten), Escape(check));
                // The file is saved locally, uploaded over FTP and deleted locally before the row
                // is inserted, so an exception in any of those steps leaves no playlist row.
                file.SaveAs(path);
                ftp.UploadAnh(tenAnh, path);
                System.IO.File.Delete(path);//xóa khỏi thư mục image trên web
                playlist.setPlaylist(insertplist);
            }
            return RedirectToAction("Playlist");
        }
        /// <summary>
        /// Here id is a playlist id and user a user id; the subquery keeps only playlists owned by
        /// that user, and the songs are stored in Session["bh"] before redirecting to that user's
        /// Playlist page.
        /// </summary>
        public ActionResult _list(int id, int user)
        {
            if (!IsSessionUser(user.ToString())) return RedirectToAction("Index", "Home");
            string selectBaihat = "SELECT baihat.idSong, tenSong, ngheDanh, link, imgSong, countLike FROM baihat,singer,playlist WHERE baihat.idCasi=singer.idCasi AND baihat.idSong=playlist.idSong AND idPlaylist = " + id + " AND idPlaylist IN (SELECT idPlaylist FROM myplaylist WHERE idUser = " + user + ")";
            Session["bh"] = baihat.getSong(selectBaihat);
            return RedirectToAction("Playlist/" + user);
        }

        public ActionResult Nghesi()
        {
            string selectNghesi = "SELECT * FROM singer";
            return View(singer.getSinger(selectNghesi));

        }
        /// <summary>
        /// The id is a singer's stage name. The singer is put in the session even when no row
        /// matches, and a missing singer sends the visitor back to the singer list.
        /// </summary>
        public ActionResult DetailsNghesi(String id)
        {
            string selectNghesi = "SELECT * FROM singer WHERE singer.ngheDanh = '" + Escape(id) + "'";
            Singer sigers = singer.getSinger(selectNghesi).FirstOrDefault();
            Session["casi"] = sigers;
            string selectBaihatCasi = "SELECT idSong, tenSong, ngheDanh, link, imgSong, countLike FROM baihat,singer WHERE baihat.idCasi=singer.idCasi AND singer.ngheDanh = '" + Escape(id) + "'";
            if (sigers==null)
            {
                return RedirectToAction("Nghesi");
            }
            return View(baihat.getSong(selectBaihatCasi));

        }
        /// <summary>
        /// Lists the songs whose idCasi equals the given singer id.
        /// </summary>
        public ActionResult ListSinger(int id)
        {
            string selectBaihat = "SELECT idSong, tenSong, ngheDanh, link, imgSong, countLike FROM baihat,singer WHERE baihat.idCasi=singer.idCasi AND singer.idCasi = " + id;
            return View(baihat.getSong(selectBaihat));
        }

        [HttpPost]
        public ActionResult Quantam(int id, int idCasi)
        {
            try
            {
                // Reads the session user into the shared user field; without a logged-in user
                // nothing is inserted and the visitor goes home.
                user = (User)Session["taikhoan"];
                if (user != null)
                {
                    Model();
                    string insertFollow = string.Format("INSERT INTO quantam(idUser, idCasi) VALUES ('{0}','{1}')", Escape(user.idUser), idCasi);
                    baihat.setBaihat(insertFollow);
                    return View("Index", "_LayoutLogin", model);
                }
                return RedirectToAction("Index", "Home");
            }
            catch
            {
                // Any exception, from the insert or from Model(), renders the logged-in home view
                // with whatever the model holds at that point.
                return View("Index", "_LayoutLogin", model);
            }

        }
        public ActionResult Album()
        {
            string selectAlbum = "SELECT idAlbum, tenAlbum, tenCasi, imgAlbum FROM album,singer WHERE album.idCasi=singer.idCasi";
            return View(album.getAlbum(selectAlbum));

        }
        public ActionResult DetailsAlbum(int id)
        {
            // The album is stored in the session; DISTINCT in the next query collapses duplicate
            // rows produced by the four-table join.
            string selectAlbum = "SELECT idAlbum, tenAlbum, tenCasi, imgAlbum FROM album,singer WHERE album.idCasi=singer.idCasi AND album.idAlbum = "+id;
            Album cd = album.getAlbum(selectAlbum).FirstOrDefault();
            Session["album"] = cd;
            string selectBaihat = "SELECT DISTINCT baihat.idSong, tenSong, ngheDanh, link, imgSong, countLike FROM baihat,singer,album,thuocalbum WHERE baihat.idCasi=singer.idCasi AND baihat.idSong=thuocalbum.idSong AND album.idAlbum=thuocalbum.idAlbum AND album.idAlbum = " + 
                id;
            return View(baihat.getSong(selectBaihat));

        }
        public ActionResult Top100(int id)
        {
            // An id of 0 clears the topic's song list and shows only the topics; any other id
            // stores that topic's songs in Session["cd"] and still passes every topic to the view.
            if (id == 0)
            {
                Session["cd"] = null;
                string selectChude = "SELECT * FROM chude";
                return View(chude.getChude(selectChude));
            }
            string selectTopCD = "SELECT * FROM chude";
            string selectTop100 = "SELECT DISTINCT baihat.idSong, tenSong, ngheDanh, link, imgSong, countLike FROM baihat,singer,chude,thuocchude WHERE baihat.idCasi=singer.idCasi AND baihat.idSong=thuocchude.idSong AND chude.idChude=thuocchude.idChude AND chude.idChude = " + 
                id;
            Session["cd"] = baihat.getSong(selectTop100);
            return View(chude.getChude(selectTopCD));

        }
        public ActionResult Theloai(int id)
        {
            // Same pattern as Top100: 0 clears Session["tl"], otherwise the genre's songs, linked
            // by thuoctheloai.idLoai, go to the session and all genres go to the view.
            if (id == 0)
            {
                Session["tl"] = null;
                string selectTheloai = "SELECT * FROM theloai";
                return View(theloai.getTheloai(selectTheloai));
            }
            string selectTheLoai = "SELECT * FROM theloai";
            string selectBaihatTheLoai = "SELECT DISTINCT baihat.idSong, tenSong, ngheDanh, link, imgSong, countLike FROM baihat,singer,theloai,thuoctheloai WHERE baihat.idCasi=singer.idCasi AND baihat.idSong=thuoctheloai.idSong AND theloai.idTheloai=thuoctheloai.idLoai AND theloai.idTheloai = " + 
                id;
            Session["tl"] = baihat.getSong(selectBaihatTheLoai);
            return View(theloai.getTheloai(selectTheLoai));
        }
        public ActionResult Thongtin()
        {
            return View();
        }
        public ActionResult Vip()
        {
            return View();
        }
    }
}
