using System;
using System.Configuration;
using System.IO;
using System.Net;

namespace MusicCloud.Models
{
    public class FTP
    {
        string server = ConfigurationManager.AppSettings["FtpServer"];
        NetworkCredential credential = new NetworkCredential(ConfigurationManager.AppSettings["FtpUser"], ConfigurationManager.AppSettings["FtpPassword"]);
        public FTP()
        {

        }

        /// <summary>
        /// Stores the local file as public_html/Music/filename; gives "Successful" or the exception
        /// text and never throws, so callers must compare the string.
        /// </summary>
        public String UploadNhac(string filename, string path)
        {
            // Tạo 1 yêu cầu Upload dưới dạng FtpWebRequest, kết nối tới URL: ftp://files.000webhost.com (phải là FTP Server) trong thư mục public_html/Music/Filename
            try
            {
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(server + "/public_html/Music/" + filename);
                // Yêu cầu này là kiểu FTP : STOR
                request.Method = WebRequestMethods.Ftp.UploadFile;
                // Xác định tài khoản và mật khẩu để kết nối tới FTP Server
                request.Credentials = credential;
                // Binary mode keeps the bytes unchanged; ASCII mode could rewrite line endings
                // inside audio or image data.
                request.UseBinary = true;
                //  Đọc dữ liệu từ tập tin với đường dẫn trên máy tính của bạn
                FileStream fs = File.OpenRead(path);
                // Đổ dữ liệu file vào mảng Byte
                byte[] buffer = new byte[fs.Length];
                // The whole file is held in memory before sending.
                fs.Read(buffer, 0, buffer.Length);
                fs.Close();
                Stream reqStream = request.GetRequestStream();
                // Viết nội dung tập tin lên tài nguyên Internet
                reqStream.Write(buffer, 0, buffer.Length);
                // Closing the request stream ends the upload; no response is read.
                reqStream.Close();
                return "Successful";
            }
            catch (Exception ex)
            {
                // The inner exception is preferred when present, and its text goes back instead of
                // being thrown.
                return (ex.InnerException ?? ex).ToString();
            }
            
        }

        /// <summary>
        /// Same as UploadNhac, but into public_html/Image.
        /// </summary>
        public String UploadAnh(string filename, string path)
        {
            // Tạo 1 yêu cầu Upload dưới dạng FtpWebRequest, kết nối tới URL: ftp://files.000webhost.com (phải là FTP Server) trong thư mục public_html/Image/Filename
            try
            {
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(server + "/public_html/Image/"+filename);
                // Yêu cầu này là kiểu FTP : STOR
                request.Method = WebRequestMethods.Ftp.UploadFile;
                // Xác định tài khoản và mật khẩu để kết nối tới FTP Server
                request.Credentials = credential;
                request.UseBinary = true;
                //  Đọc dữ liệu từ tập tin với đường dẫn trên máy tính của bạn
                FileStream fs = File.OpenRead(path);
                // Đổ dữ liệu file vào mảng Byte
                byte[] buffer = new byte[fs.Length];
                fs.Read(buffer, 0, buffer.Length);
                fs.Close();
                Stream reqStream = request.GetRequestStream();
                // Viết nội dung tập tin lên tài nguyên Internet
                reqStream.Write(buffer, 0, buffer.Length);
                reqStream.Close();
                return "Successful";
            }
            catch (Exception ex)
            {
                return (ex.InnerException ?? ex).ToString();
            }

        }
        /// <summary>
        /// Unlike the uploads, a failure throws instead of returning text; success gives the
        /// server's status line.
        /// </summary>
        public string DeleteNhac(String filename)
        {

            FtpWebRequest request =(FtpWebRequest) WebRequest.Create(server + "/public_html/Music/" + filename);
            request.Method = WebRequestMethods.Ftp.DeleteFile;
            request.Credentials = credential;
            using(FtpWebResponse response = (FtpWebResponse) request.GetResponse())
            {
                return response.StatusDescription;
            }
        }
    }
}
