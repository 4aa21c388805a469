using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using MySql.Data.MySqlClient;

namespace MusicCloud.Tests
{
    // A browser on the running site (its own cookies, so its own session) and the site's database.
    public class Site
    {
        public const string Url = "http://127.0.0.1:8080";
        /// <summary>
        /// The test config must define a connection string named music_db.
        /// </summary>
        public static readonly string Db = System.Configuration.ConfigurationManager.ConnectionStrings["music_db"].ConnectionString;
        public readonly CookieContainer Cookies = new CookieContainer();
        readonly HttpClient client;

        public Site()
        {
            // Each Site has its own cookie container, so each one keeps a separate server session.
            client = new HttpClient(new HttpClientHandler { CookieContainer = Cookies }) { BaseAddress = new Uri(Url) };
        }

        public static string Unique(string name)
        {
            // Eight hex characters from a new Guid, so runs against the same database do not
            // collide on names.
            return name + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        public HttpResponseMessage Get(string path)
        {
            return client.GetAsync(path).Result;
        }

        public string Page(string path)
        {
            return Text(Get(path));
        }

        public HttpResponseMessage Post(string path, params string[] fields)
        {
            var form = new List<KeyValuePair<string, string>>();
            // Fields come in name, value pairs; an odd count throws on the last name.
            for (int i = 0; i < fields.Length; i += 2)
                form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
            return client.PostAsync(path, new FormUrlEncodedContent(form)).Result;
        }

        public HttpResponseMessage Post(string path, MultipartFormDataContent form)
        {
            return client.PostAsync(path, form).Result;
        }

        // The page as a reader sees it: the site writes Vietnamese letters as character references.
        public static string Text(HttpResponseMessage response)
        {
            return WebUtility.HtmlDecode(response.Content.ReadAsStringAsync().Result);
        }

        public static object Scalar(string sql)
        {
            using (var conn = new MySqlConnection(Db))
            {
                conn.Open();
                return new MySqlCommand(sql, conn).ExecuteScalar();
            }
        }

        // Runs an INSERT (or any statement) and gives the id that it made.
        public static int Insert(string sql)
        {
            // last_insert_id is kept per connection, so it has to run in the same batch as the
            // insert; Scalar opens a new connection on every call.
            return Convert.ToInt32(Scalar(sql + "; SELECT last_insert_id()"));
        }
    }
}
