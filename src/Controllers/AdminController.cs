/*
 * Runs the admin back office as a session-gated MVC controller that lists, creates, updates and
 * deletes rows in the baihat, chude, theloai, album and singer tables and in the link tables
 * thuocchude, thuoctheloai, thuocalbum and quantam. Each action builds a SQL string and hands it
 * to a model object's get or set method. Form text passes through EscapeSql, while ids arrive as
 * bound ints and are concatenated directly. Uploaded files are saved under ~/Songs or ~/Image,
 * sent on through the FTP object and then deleted locally, and the table stores the link_nhac or
 * link_anh prefix plus the file name. Login puts the matching Admin row in Session["admin"], and
 * most actions check it first and redirect to Login when it is null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Security.Cryptography;
using MusicCloud.Models;
using MySql.Data.MySqlClient;
using PagedList;

namespace MusicCloud.Controllers
{
    public class AdminController : Controller
    {
        /// <summary>
        /// Model objects used only as query runners; a new set is created with each controller
        /// instance. The admin field is overwritten with the session value by the listing actions,
        /// so after that it may be null.
        /// </summary>
        Baihat baihat = new Baihat();
        User user = new User();
        Admin admin = new Admin();
        Album album = new Album();
        Chude chude = new Chude();
        Playlist playlist = new Playlist();
        Singer singer = new Singer();
        Theloai theloai = new Theloai();
        FTP ftp = new FTP();
        /// <summary>
        /// Prefixes from AppSettings that are prepended to uploaded file names to build the stored
        /// image and song URLs. XoaBaihat strips exactly link_nhac.Length characters from a stored
        /// link, so stored song links must begin with the current link_nhac value.
        /// </summary>
        string link_anh = System.Configuration.ConfigurationManager.AppSettings["LinkAnh"];
        string link_nhac = System.Configuration.ConfigurationManager.AppSettings["LinkNhac"];
        /// <summary>
        /// Returns the MD5 of the text's ASCII bytes as 32 lowercase hex characters, the form the
        /// admin.pass column is compared against. ASCII encoding turns each non-ASCII character
        /// into '?', so such passwords hash as if they contained '?'. A null text throws from
        /// GetBytes.
        /// </summary>
        public static string MD5Hash(string text)
        {
            MD5 md5 = new MD5CryptoServiceProvider();

            //compute hash from the bytes of text  
            md5.ComputeHash(ASCIIEncoding.ASCII.GetBytes(text));

            //get hash result after compute it  
            byte[] result = md5.Hash;

            // md5.Hash holds the value from the ComputeHash call above, so it must be read after
            // that call.
            StringBuilder strBuilder = new StringBuilder();
            // "x2" keeps the leading zero, so byte 10 becomes "0a" and 16 bytes always give 32
            // characters.
            for (int i = 0; i < result.Length; i++)
            {
                //change it into 2 hexadecimal digits  
                //for each byte  
                strBuilder.Append(result[i].ToString("x2"));
            }

            return strBuilder.ToString();
        }
        /// <summary>
        /// MySqlHelper.EscapeString escapes quotes and backslashes so the value can sit inside a
        /// '...' literal. A null passes through as null, and string.Format renders a null argument
        /// as an empty string, so the SQL gets ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : MySqlHelper.EscapeString(value);
        }
        /// <summary>
        /// Runs five queries on every call and stores SelectLists in ViewBag under the id column
        /// names, so views can bind dropdowns by those names. Each list uses the id as its value
        /// and the name column as its text.
        /// </summary>
        public void dropList()
        {
            ViewBag.idSong = new SelectList(baihat.getSong("SELECT idSong, tenSong, ngheDanh, link, imgSong, countLike FROM baihat,singer WHERE baihat.idCasi=singer.idCasi").ToList(), "idSong", "tenSong");
            ViewBag.idCasi = new SelectList(singer.getSinger("select * from singer").ToList(), "idCasi", "tenCasi");
            ViewBag.idChude = new SelectList(chude.getChude("select * from chude").ToList(), "idChude", "tenChude");
            ViewBag.idTheloai = new SelectList(theloai.getTheloai("select * from theloai").ToList(), "idTheloai", "tenLoai");
            ViewBag.idAlbum = new SelectList(album.getAlbum("SELECT idAlbum, tenAlbum, tenCasi, imgAlbum FROM album,singer WHERE album.idCasi=singer.idCasi").ToList(), "idAlbum", "tenAlbum");
        }
        /// <summary>
        /// Clears the session on every visit, so opening the login page logs the admin out.
        /// </summary>
        public ActionResult Login()
        {
            Session["admin"] = null;
            return View();
        }
        /// <summary>
        /// Looks up an admin row whose user matches the escaped name and whose pass equals the MD5
        /// hex of the password. FirstOrDefault yields null when no row matches, which shows the
        /// error message. Any exception, such as a missing pass field making MD5Hash throw, returns
        /// the plain view with no message.
        /// </summary>
        [HttpPost]
        public ActionResult Login(FormCollection form)
        {
            try
            {
                string tk = form["name"];
                string mk = form["pass"];
                string temp = MD5Hash(mk);
                string sql = "select * from admin where user='" + EscapeSql(tk) + "' and pass = '" + temp + "'";
                Admin account = admin.getAdmin(sql).FirstOrDefault();
                if (account != null)
                {
                    Session["admin"] = account;
                    dropList();
                    return RedirectToAction("Baihat");
                }
                else
                {
                    ViewBag.Login = "Sai tên đăng nhập hoặc mật khẩu!!!";
                    return View();
                }
            }
            catch
            {
                return View();
            }
        }

        /// <summary>
        /// Shows the baihat listing joined to singer, four rows per page. A null page means page 1,
        /// so page 3 shows rows 9 to 12. The cast reads the Admin stored by Login.
        /// </summary>
        public ActionResult Baihat(int? page)
        {
            admin = (Admin)Session["admin"];
            if (admin != null)
            {
                dropList();
                int pageSize = 4; // 1 trang có 4 sản phẩm
                int pageNum = (page ?? 1);
                string sql = "SELECT idSong, tenSong, ngheDanh, link, imgSong, countLike FROM baihat,singer WHERE baihat.idCasi=singer.idCasi";
                return View(baihat.getSong(sql).ToPagedList(pageNum, pageSize));
            }
            else
            {
                return RedirectToAction("Login");
            }
        }
        /// <summary>
        /// Handles both create (id 0) and edit (any other id) of a baihat row, with a song file and
        /// an image file. On create, both files are required: a null file throws, the catch
        /// redirects, and no row is written.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult Baihat(int id, FormCollection collect, HttpPostedFileBase filenhac, HttpPostedFileBase fileanh)
        {
            if (Session["admin"] == null) return RedirectToAction("Login");
            try
            {
                dropList();
                // When the model state is invalid, nothing is saved and the action still redirects
                // to the listing.
                if (ModelState.IsValid)
                {
                    string ten = collect["ten"];
                    string idcasi = collect["idCasi"];
                    if (id == 0)
                    {
                        //upload nhac
                        string fileNhac = link_nhac + Path.GetFileName(filenhac.FileName);
                        string pathnhac = Path.Combine(Server.MapPath("~/Songs"), Path.GetFileName(filenhac.FileName));

                        //upload anh
                        string fileAnh = link_anh + Path.GetFileName(fileanh.FileName);
                        string pathanh = Path.Combine(Server.MapPath("~/Image"), Path.GetFileName(fileanh.FileName));

                        // An existing local file of the same name is not overwritten, and that
                        // existing file is what gets uploaded below.
                        if (System.IO.File.Exists(pathnhac))
                        {
                            ViewBag.Thongbao = "Hình ảnh đã tồn tại";
                        }
                        else
                        {
                            filenhac.SaveAs(pathnhac);
                        }

                        // An existing local image returns before the FTP uploads, the local
                        // deletes and the INSERT, so no row is written.
                        if (System.IO.File.Exists(pathanh))
                        {
                            ViewBag.Thongbao = "Hình ảnh đã tồn tại";
                            return RedirectToAction("Baihat");
                        }
                        else
                        {
                            fileanh.SaveAs(pathanh);
                        }

                        // Both uploads run before the local deletes and the INSERT. An exception
                        // from either one skips the remaining steps and lands in the catch.
                        ftp.UploadNhac(Path.GetFileName(filenhac.FileName), pathnhac);
                        ftp.UploadAnh(Path.GetFileName(fileanh.FileName), pathanh);

                        // Removing the local copies lets a later upload with the same name pass
                        // the Exists checks above.
                        System.IO.File.Delete(pathnhac);
                        System.IO.File.Delete(pathanh);

                        // countLike starts at 0, and idcasi is written as a quoted string taken
                        // from the form.
                        string sql = string.Format("INSERT INTO baihat (tenSong, idCasi, link, imgSong, countLike) VALUES ('{0}', '{1}', '{2}', '{3}', 0)", EscapeSql(ten), EscapeSql(idcasi), EscapeSql(fileNhac), EscapeSql(fileAnh));
                        baihat.setBaihat(sql);
                    }
                    else
                    {
                        // Media is replaced only when both files are sent. With one or none, only
                        // tenSong and idCasi change, and the existing link and imgSong stay as
                        // they were.
                        if (fileanh == null || filenhac == null)
                        {
                            string sql = string.Format("UPDATE baihat SET tenSong='{0}',idCasi='{1}' WHERE idSong = " + id, EscapeSql(ten), EscapeSql(idcasi));
                            baihat.setBaihat(sql);
                        }
                        else
                        {
                            //upload nhac
                            string fileNhac = link_nhac + Path.GetFileName(filenhac.FileName);
                            string pathnhac = Path.Combine(Server.MapPath("~/Songs"), Path.GetFileName(filenhac.FileName));

                            //upload anh
                            string fileAnh = link_anh + Path.GetFileName(fileanh.FileName);
                            string pathanh = Path.Combine(Server.MapPath("~/Image"), Path.GetFileName(fileanh.FileName));

                            if (System.IO.File.Exists(pathnhac))
                            {
                                ViewBag.Thongbao = "Hình ảnh đã tồn tại";
                            }
                            else
                            {
                                filenhac.SaveAs(pathnhac);
                            }

                            if (System.IO.File.Exists(pathanh))
                            {
                                ViewBag.Thongbao = "Hình ảnh đã tồn tại";
                                return RedirectToAction("Baihat");
                            }
                            else
                            {
                                fileanh.SaveAs(pathanh);
                            }
                            
                            ftp.UploadNhac(Path.GetFileName(filenhac.FileName), pathnhac);
                            ftp.UploadAnh(Path.GetFileName(fileanh.FileName), pathanh);

                            System.IO.File.Delete(pathnhac);
                            System.IO.File.Delete(pathanh);

                            // id is an int, so the concatenated WHERE part can only hold digits.
                            string sql = string.Format("UPDATE baihat SET tenSong='{0}',idCasi='{1}',link ='{2}',imgSong ='{3}' WHERE idSong = " + id, EscapeSql(ten), EscapeSql(idcasi), EscapeSql(fileNhac), EscapeSql(fileAnh));
                            baihat.setBaihat(sql);
                        }
                    }
                }
                return RedirectToAction("Baihat");
            }
            catch
            {
                return RedirectToAction("Baihat");
            }
        }
        /// <summary>
        /// Removes the song file over FTP and then the baihat row. The file name is recovered by
        /// removing the link_nhac prefix; with a 10-character prefix and a 15-character link, the
        /// last 5 characters remain. A link shorter than the prefix, or a null link, throws before
        /// anything is deleted, and the catch redirects. An FTP failure leaves the row in place.
        /// </summary>
        [HttpPost]
        public ActionResult XoaBaihat(int id, string link)
        {
            if (Session["admin"] == null) return RedirectToAction("Login");
            try
            {
                string getLink = link.Remove(0, link_nhac.Length);
                string sql = "DELETE FROM baihat WHERE idSong = " + id;
                ftp.DeleteNhac(getLink);
                baihat.setBaihat(sql);
                return RedirectToAction("Baihat");
            }
            catch (Exception)
            {
                return RedirectToAction("Baihat");
            }
        }

        /// <summary>
        /// Lists chude rows four per page; a missing page means page 1.
        /// </summary>
        public ActionResult Chude(int? page)
        {
            admin = (Admin)Session["admin"];
            if (admin != null)
            {
                int pageSize = 4; // 1 trang có 4 sản phẩm
                int pageNum = (page ?? 1);
                string sql = "SELECT * FROM chude";
                return View(chude.getChude(sql).ToPagedList(pageNum, pageSize));
            }
            else
            {

                return RedirectToAction("Login");
            }
        }
        /// <summary>
        /// Creates (id 0) or edits a chude row. Without a file, anh is the placeholder URL: an
        /// insert stores it, but an update leaves {1} out of the SQL, so the existing imgChude is
        /// kept. On any exception, Chude(1) renders page 1 of the listing directly instead of
        /// redirecting.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult Chude(int id, FormCollection collect, HttpPostedFileBase file)
        {
            if (Session["admin"] == null) return RedirectToAction("Login");
            try
            {
                string ten = collect["ten"];
                string anh;
                if (file == null)
                {
                    anh = "https://storage.music-files.example/Image/No-Image.png";
                }
                else
                {
                    anh = link_anh + Path.GetFileName(file.FileName);
                    // Unlike the baihat upload, there is no Exists check here; SaveAs writes the
                    // local file, it is uploaded, and then it is deleted.
                    var path = Path.Combine(Server.MapPath("~/Image"), Path.GetFileName(file.FileName));
                    file.SaveAs(path);
                    ftp.UploadAnh(Path.GetFileName(file.FileName), path);
                    System.IO.File.Delete(path);
                }
                if (id == 0)
                {
                    string sql = string.Format("INSERT INTO chude (tenChude, imgChude) VALUES ('{0}','{1}')", EscapeSql(ten), EscapeSql(anh));
                    chude.setChude(sql);
                }
                else
                {
                    // With file null and id 5, this becomes "UPDATE chude SET tenChude='x' WHERE
                    // idChude = 5", and the unused anh argument is ignored by string.Format.
                    string sql = string.Format("UPDATE chude SET tenChude='{0}'" + (file == null ? "" : ",imgChude='{1}'") + " WHERE idChude = " + id, EscapeSql(ten), EscapeSql(anh));
                    chude.setChude(sql);
                }
                return RedirectToAction("Chude");
            }
            catch
            {
                return Chude(1);
            }
        }
        /// <summary>
        /// Lists the baihat rows linked to one chude through thuocchude, and only those whose
        /// idCasi matches a singer row, because of the inner join. DISTINCT collapses rows repeated
        /// by duplicate link entries. ViewBag.Id carries the chude id for the view, and dropList
        /// supplies the song dropdown.
        /// </summary>
        public ActionResult DetailsChude(int id)
        {
            dropList();
            ViewBag.Id = id;
            string sql = "SELECT DISTINCT baihat.idSong, tenSong, ngheDanh, link, imgSong, countLike FROM baihat,singer,chude,thuocchude WHERE baihat.idCasi=singer.idCasi AND baihat.idSong=thuocchude.idSong AND chude.idChude=thuocchude.idChude AND chude.idChude = " + id;
            return View(baihat.getSong(sql));
        }
        /// <summary>
        /// Adds one thuocchude link row. The int ids are quoted inside VALUES, and any database
        /// error, such as a rejected duplicate, is swallowed by the catch.
        /// </summary>
        [HttpPost]
        public ActionResult DetailsChude(int idcd, int idSong)
        {
            if (Session["admin"] == null) return RedirectToAction("Login");
            try
            {
                string sql = string.Format("INSERT INTO thuocchude (idChude, idSong) VALUES ('{0}','{1}')", idcd, idSong);
                chude.setChude(sql);
                return RedirectToAction("DetailsChude");
            }
            catch
            {
                return RedirectToAction("DetailsChude");
            }
        }
        /// <summary>
        /// Deletes the link rows before the chude row, so no thuocchude row is left pointing at the
        /// removed id. If a foreign key exists, this order lets the second delete pass. There is no
        /// try/catch here, so errors propagate.
        /// </summary>
        [HttpPost]
        public ActionResult DeleteChude(int id)
        {
            if (Session["admin"] == null) return RedirectToAction("Login");
            string sqldel = "DELETE FROM chude WHERE idChude = " + id;
            string sqldelthuocchude = "DELETE FROM thuocchude WHERE thuocchude.idChude = " + id;
            chude.setChude(sqldelthuocchude);
            chude.setChude(sqldel);
            return RedirectToAction("Chude");
        }
        /// <summary>
        /// Removes only the one link row for this song and chude; the song itself stays. The chude
        /// id is appended to the action string for the redirect back to that detail page.
        /// </summary>
        [HttpPost]
        public ActionResult XoaKhoiChude(int id, int idcd)
        {
            if (Session["admin"] == null) return RedirectToAction("Login");
            string sql = "DELETE FROM thuocchude WHERE idSong = " + id + " AND idChude = " + idcd;
            baihat.setBaihat(sql);
            return RedirectToAction("DetailsChude/" + idcd);
        }

        /// <summary>
        /// Lists theloai rows four per page; a missing page means page 1.
        /// </summary>
        public ActionResult Theloai(int? page)
        {
            admin = (Admin)Session["admin"];
            if (admin != null)
            {
                int pageSize = 4; // 1 trang có 4 sản phẩm
                int pageNum = (page ?? 1);
                string sql = "SELECT * FROM theloai";
                return View(theloai.getTheloai(sql).ToPagedList(pageNum, pageSize));
            }
            else
            {

                return RedirectToAction("Login");
            }
        }
        /// <summary>
        /// Same create/edit flow as Chude, for theloai. Without a file, an update leaves imgLoai
        /// unchanged, while an insert stores the placeholder URL.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult Theloai(int id, FormCollection collect, HttpPostedFileBase file)
        {
            if (Session["admin"] == null) return RedirectToAction("Login");
            try
            {
                string ten = collect["ten"];
                string anh;
                if (file == null)
                {
                    anh = "https://storage.music-files.example/Image/No-Image.png";
                }
                else
                {
                    anh = link_anh + Path.GetFileName(file.FileName);
                    var path = Path.Combine(Server.MapPath("~/Image"), Path.GetFileName(file.FileName));
                    file.SaveAs(path);
                    ftp.UploadAnh(Path.GetFileName(file.FileName), path);
                    System.IO.File.Delete(path);
                }
                if (id == 0)
                {
                    string sql = string.Format("INSERT INTO theloai (tenLoai, imgLoai) VALUES ('{0}','{1}')", EscapeSql(ten), EscapeSql(anh));
                    theloai.setTheloai(sql);
                }
                else
                {
                    string sql = string.Format("UPDATE theloai SET tenLoai='{0}'" + (file == null ? "" : ",imgLoai='{1}'") + " WHERE idTheloai = " + id, EscapeSql(ten), EscapeSql(anh));
                    theloai.setTheloai(sql);
                }
                return RedirectToAction("Theloai");
            }
            catch
            {
                return Theloai(1);
            }
        }
        /// <summary>
        /// Lists the baihat rows linked to one theloai; the link table's column is idLoai, not
        /// idTheloai. ViewBag.IDTL carries the id for the view.
        /// </summary>
        public ActionResult DetailsTheloai(int id)
        {
            dropList();
            ViewBag.IDTL = id;
            string sql = "SELECT DISTINCT baihat.idSong, tenSong, ngheDanh, link, imgSong, countLike FROM baihat,singer,theloai,thuoctheloai WHERE baihat.idCasi=singer.idCasi AND baihat.idSong=thuoctheloai.idSong AND theloai.idTheloai=thuoctheloai.idLoai AND theloai.idTheloai = " + id;
            return View(baihat.getSong(sql));
        }
        /// <summary>
        /// Adds one thuoctheloai link row (idLoai, idSong), with errors swallowed by the catch.
        /// </summary>
        [HttpPost]
        public ActionResult DetailsTheloai(int idtl, int idSong)
        {
            if (Session["admin"] == null) return RedirectToAction("Login");
            try
            {
                string sql = string.Format("INSERT INTO thuoctheloai (idLoai, idSong) VALUES ('{0}','{1}')", idtl, idSong);
                theloai.setTheloai(sql);
                return RedirectToAction("DetailsTheloai");
            }
            catch
            {
                return RedirectToAction("DetailsTheloai");

            }
        }
        /// <summary>
        /// Deletes the thuoctheloai link rows first, then the theloai row. Both statements go
        /// through chude.setChude.
        /// </summary>
        [HttpPost]
        public ActionResult DeleteTheloai(int id)
        {
            if (Session["admin"] == null) return RedirectToAction("Login");
            string sqldel = "DELETE FROM theloai WHERE idTheloai = " + id;
            string sqldelthuoctheloai = "DELETE FROM thuoctheloai WHERE thuoctheloai.idLoai = " + id;
            chude.setChude(sqldelthuoctheloai);
            chude.setChude(sqldel);
            return RedirectToAction("Theloai");

        }
        /// <summary>
        /// Removes a single thuoctheloai link row and redirects with the theloai id appended to the
        /// action string.
        /// </summary>
        [HttpPost]
        public ActionResult XoaKhoiTheloai(int id, int idtl)
        {
            if (Session["admin"] == null) return RedirectToAction("Login");
            string sql = "DELETE FROM thuoctheloai WHERE idSong = " + id + " AND idLoai = " + idtl;
            baihat.setBaihat(sql);
            return RedirectToAction("DetailsTheloai/" + idtl);
        }

        /// <summary>
        /// Lists album rows joined to singer, four per page. Albums whose idCasi has no singer row
        /// do not appear. dropList feeds the singer dropdown for the edit form.
        /// </summary>
        public ActionResult Album(int? page)
        {
            admin = (Admin)Session["admin"];
            if (admin != null)
            {
                dropList();
                int pageSize = 4; // 1 trang có 4 sản phẩm
                int pageNum = (page ?? 1);
                string sql = "SELECT idAlbum, tenAlbum, tenCasi, imgAlbum FROM album,singer WHERE album.idCasi=singer.idCasi";
                return View(album.getAlbum(sql).ToPagedList(pageNum, pageSize));
            }
            else
            {

                return RedirectToAction("Login");
            }
        }
        /// <summary>
        /// Creates (id 0) or edits an album row. idCasi is always rewritten, while imgAlbum is
        /// changed on update only when a file is sent. The catch renders Album(1) directly.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult Album(int id, FormCollection collect, HttpPostedFileBase file)
        {
            if (Session["admin"] == null) return RedirectToAction("Login");
            try
            {
                dropList();
                string ten = collect["ten"];
                string anh;
                string idcasi = collect["idCasi"];
                if (file == null)
                {
                    anh = "https://storage.music-files.example/Image/No-Image.png";
                }
                else
                {
                    anh = link_anh + Path.GetFileName(file.FileName);
                    var path = Path.Combine(Server.MapPath("~/Image"), Path.GetFileName(file.FileName));
                    file.SaveAs(path);
                    ftp.UploadAnh(Path.GetFileName(file.FileName), path);
                    System.IO.File.Delete(path);
                }
                if (id == 0)
                {
                    string sql = string.Format("INSERT INTO album (tenAlbum, idCasi, imgAlbum) VALUES ('{0}','{1}','{2}')", EscapeSql(ten), EscapeSql(idcasi), EscapeSql(anh));
                    album.setAlbum(sql);
                }
                else
                {
                    string sql = string.Format("UPDATE album SET tenAlbum='{0}', idCasi='{1}'" + (file == null ? "" : ", imgAlbum='{2}'") + " WHERE idAlbum = " + id, EscapeSql(ten), EscapeSql(idcasi), EscapeSql(anh));
                    album.setAlbum(sql);
                }
                return RedirectToAction("Album");
            }
            catch
            {
                return Album(1);
            }
        }
        /// <summary>
        /// Lists the baihat rows linked to one album through thuocalbum; ViewBag.IDAB carries the
        /// album id for the view.
        /// </summary>
        public ActionResult DetailsAlbum(int id)
        {
            dropList();
            ViewBag.IDAB = id;
            string sql = "SELECT DISTINCT baihat.idSong, tenSong, ngheDanh, link, imgSong, countLike FROM baihat,singer,album,thuocalbum WHERE baihat.idCasi=singer.idCasi AND baihat.idSong=thuocalbum.idSong AND album.idAlbum=thuocalbum.idAlbum AND album.idAlbum = " + id;
            return View(baihat.getSong(sql));
        }
        /// <summary>
        /// Adds one thuocalbum link row, with errors swallowed by the catch.
        /// </summary>
        [HttpPost]
        public ActionResult DetailsAlbum(int idab, int idSong)
        {
            if (Session["admin"] == null) return RedirectToAction("Login");
            try
            {
                string sql = string.Format("INSERT INTO thuocalbum (idAlbum, idSong) VALUES ('{0}','{1}')", idab, idSong);
                album.setAlbum(sql);
                return RedirectToAction("DetailsAlbum");
            }
            catch
            {
                return RedirectToAction("DetailsAlbum");

            }
        }
        /// <summary>
        /// Deletes the thuocalbum link rows first, then the album row, both through chude.setChude.
        /// </summary>
        [HttpPost]
        public ActionResult DeleteAlbum(int id)
        {
            if (Session["admin"] == null) return RedirectToAction("Login");
            string sqldel = "DELETE FROM album WHERE idAlbum = " + id;
            string sqldelthuocalbum = "DELETE FROM thuocalbum WHERE thuocalbum.idAlbum = " + id;
            chude.setChude(sqldelthuocalbum);
            chude.setChude(sqldel);
            return RedirectToAction("Album");

        }
        /// <summary>
        /// Removes one thuocalbum link row only and returns to that album's detail page.
        /// </summary>
        [HttpPost]
        public ActionResult XoaKhoiAlbum(int id, int idab)
        {
            if (Session["admin"] == null) return RedirectToAction("Login");
            string sql = "DELETE FROM thuocalbum WHERE idSong = " + id + " AND idAlbum = " + idab;
            baihat.setBaihat(sql);
            return RedirectToAction("DetailsAlbum/" + idab);
        }

        /// <summary>
        /// Lists singer rows four per page; a missing page means page 1.
        /// </summary>
        public ActionResult Casi(int? page)
        {
            admin = (Admin)Session["admin"];
            if (admin != null)
            {
                int pageSize = 4; // 1 trang có 4 sản phẩm
                int pageNum = (page ?? 1);
                string sql = "SELECT * FROM singer";
                return View(singer.getSinger(sql).ToPagedList(pageNum, pageSize));
            }
            else
            {

                return RedirectToAction("Login");
            }
        }
        /// <summary>
        /// An id of 0 renders an empty form for create. Otherwise the form is filled with the
        /// matching singer row, and a null model is passed when no row has that id.
        /// </summary>
        [HttpGet]
        public ActionResult CreateUpdateCasi(int id)
        {
            if (id == 0)
            {
                return View();
            }
            string sql = "SELECT * FROM singer WHERE idCasi = " + id;
            return View(singer.getSinger(sql).FirstOrDefault());
        }
        /// <summary>
        /// Creates or updates a singer row from seven form fields. birthday is stored as whatever
        /// string the form sent. On update, the imgCasi fragment is dropped when no file is sent,
        /// but the later placeholders keep indexes 3 to 6, so the arguments still line up.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult CreateUpdateCasi(int id, FormCollection collect, HttpPostedFileBase file)
        {
            if (Session["admin"] == null) return RedirectToAction("Login");
            try
            {
                string tencasi = collect["tenCasi"];
                string ngheDanh = collect["ngheDanh"];
                string tieusu = collect["tieuSu"];
                string birthday = collect["birthday"];
                string gioitinh = collect["gioiTinh"];
                string quocgia = collect["quocGia"];

                string anh;
                if (file == null)
                {
                    anh = "https://storage.music-files.example/Image/No-Image.png";
                }
                else
                {
                    anh = link_anh + Path.GetFileName(file.FileName);
                    var path = Path.Combine(Server.MapPath("~/Image"), Path.GetFileName(file.FileName));
                    file.SaveAs(path);
                    ftp.UploadAnh(Path.GetFileName(file.FileName), path);
                    System.IO.File.Delete(path);
                }

                if (id == 0)
                {
                    string sql = string.Format("INSERT INTO singer (tenCasi, ngheDanh, imgCasi, tieuSu, birthday, gioiTinh, quocGia) VALUES ('{0}','{1}','{2}','{3}','{4}','{5}','{6}')", EscapeSql(tencasi), EscapeSql(ngheDanh), EscapeSql(anh), EscapeSql(tieusu), EscapeSql(birthday), EscapeSql(gioitinh), EscapeSql(quocgia));
                    singer.setSinger(sql);
                }
                else
                {
                    string sql = string.Format("UPDATE singer SET tenCasi='{0}',ngheDanh='{1}'" + (file == null ? "" : ",imgCasi='{2}'") + ",tieuSu='{3}',birthday='{4}',gioiTinh='{5}',quocGia='{6}' WHERE idCasi = " + id, EscapeSql(tencasi), EscapeSql(ngheDanh), EscapeSql(anh), EscapeSql(tieusu), EscapeSql(birthday), EscapeSql(gioitinh), EscapeSql(quocgia));
                    singer.setSinger(sql);
                }

                return RedirectToAction("Casi");
            }
            catch
            {
                return Casi(1);
            }
        }
        /// <summary>
        /// Lists the baihat rows whose idCasi is this singer, joined so that ngheDanh comes from
        /// singer.
        /// </summary>
        public ActionResult DetailsCasi(int id)
        {
            string sql = "SELECT baihat.idSong, tenSong, ngheDanh, link, imgSong, countLike FROM baihat,singer WHERE baihat.idCasi=singer.idCasi AND singer.idCasi = " + id;
            return View(baihat.getSong(sql));
        }
        /// <summary>
        /// Deletes this singer's quantam rows first, then the singer row. baihat rows that still
        /// hold this idCasi are not changed, and they drop out of the joined listings because the
        /// join no longer finds a singer.
        /// </summary>
        [HttpPost]
        public ActionResult DeleteCasi(int id)
        {
            if (Session["admin"] == null) return RedirectToAction("Login");
            string sqldel = "DELETE FROM singer WHERE idCasi = " + id;
            string sqldelquantam = "DELETE FROM quantam WHERE quantam.idCasi = " + id;
            chude.setChude(sqldelquantam);
            chude.setChude(sqldel);
            return RedirectToAction("Casi");

        }
        /// <summary>
        /// Sets the song's idCasi to NULL instead of deleting the row. Since the listing queries
        /// inner-join on idCasi, the song then no longer appears in the Baihat listing or in any
        /// singer's details.
        /// </summary>
        [HttpPost]
        public ActionResult XoaKhoiCasi(int id)
        {
            if (Session["admin"] == null) return RedirectToAction("Login");
            string sql = "UPDATE baihat SET idCasi = NULL WHERE idSong = " + id;
            baihat.setBaihat(sql);
            return RedirectToAction("Casi");
        }
    }

}
