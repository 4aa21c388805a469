/*
 * Tests registration, login, favourites and logout by driving the running site through a Site,
 * which keeps cookies across its requests. Each test reads the resulting HTML, the auth cookie, or
 * rows read back with Site.Scalar. AdminRepo and HomeRepo are also called directly against the
 * same database. Row counts filter on names from Site.Unique, so they see only the rows a test
 * made itself, as long as those names are new.
 */
using System;
using MusicCloud.Models;
using Xunit;

namespace MusicCloud.Tests
{
    public class AccountTests
    {
        /// <summary>
        /// Returns the text of the page that the registration post ends on. The default password is
        /// the one LoginChecksThePassword later signs in with.
        /// </summary>
        static string Register(Site site, string name, string password = "secret", string email = "a@b.vn")
        {
            return Site.Text(site.Post("/Account/Register", "Name", name, "Password", password, "Email", email));
        }

        [Fact]
        public void RegisterSignsInAndLandsOnFavourites()
        {
            var site = new Site();
            var name = Site.Unique("user");

            var page = Register(site, name);

            Assert.Contains("<h2>Favourites</h2>", page);
            // Exactly one row must match both the name and the default email, so the posted email
            // is stored together with the name.
            Assert.Equal(1L, Site.Scalar("SELECT count(*) FROM Users WHERE Name = '" + name + "' AND Email = 'a@b.vn'"));
        }

        [Fact]
        public void RegisterRefusesATakenNameAndInvalidFields()
        {
            var name = Site.Unique("user");
            Register(new Site(), name);

            // Registering the same name again from a fresh Site, which has no session, must be
            // refused.
            Assert.Contains("Username not available", Register(new Site(), name));
            // "x" has 1 character and "pw" has 2, each below the minimum in its message, and
            // "not-an-email" has no @, so all three errors show on one page.
            var invalid = Register(new Site(), "x", "pw", "not-an-email");
            Assert.Contains("Name must be between 2 and 50 characters!", invalid);
            Assert.Contains("Password must be between 3 and 50 characters!", invalid);
            Assert.Contains("Invalid Email", invalid);
        }

        [Fact]
        public void LoginChecksThePassword()
        {
            var name = Site.Unique("user");
            Register(new Site(), name);

            // Each login runs on a new Site, so neither one carries the session left by the
            // registration or by the other login.
            var wrong = Site.Text(new Site().Post("/Account/Login", "Name", name, "Password", "wrong"));
            var right = Site.Text(new Site().Post("/Account/Login", "Name", name, "Password", "secret"));

            Assert.Contains("The user name or password provided is incorrect.", wrong);
            Assert.Contains("<h2>Favourites</h2>", right);
        }

        [Fact]
        public void FavouritesListsTheSongsThatAddToFavAdds()
        {
            var site = new Site();
            var name = Site.Unique("user");
            Register(site, name);
            // A new user has no favourites, so no list item appears. A Site that never signed in
            // still gets the Favourites heading.
            Assert.DoesNotContain("<li>", site.Page("/Account/Favourites"));
            Assert.Contains("<h2>Favourites</h2>", new Site().Page("/Account/Favourites"));

            // Favourites are added through HomeRepo by song name and user name, not through a
            // page.
            new HomeRepo().AddToFav("Song A", name);
            new HomeRepo().AddToFav("Song B", name);

            var page = site.Page("/Account/Favourites");
            Assert.Contains("<li>Song A</li>", page);
            Assert.Contains("<li>Song B</li>", page);
        }

        [Fact]
        public void LogoutGoesBackToTheIndex()
        {
            var site = new Site();
            Register(site, Site.Unique("user"));
            Assert.NotEmpty(site.Cookies.GetCookies(new Uri(Site.Url))[".ASPXAUTH"].Value);

            var response = site.Get("/Account/Logout");

            // Logout ends on the root URL. The forms-authentication cookie that was present after
            // registration must then be gone from the Site's cookies.
            Assert.Equal(Site.Url + "/", response.RequestMessage.RequestUri.ToString());
            Assert.Null(site.Cookies.GetCookies(new Uri(Site.Url))[".ASPXAUTH"]);
        }

        [Fact]
        public void CheckUserNameAnswersWhetherTheNameIsFree()
        {
            var name = Site.Unique("user");
            Register(new Site(), name);

            // The answer is the bare text "false" for a registered name and "true" for an unused
            // one.
            Assert.Equal("false", new Site().Page("/Account/CheckUserName?UserName=" + name));
            Assert.Equal("true", new Site().Page("/Account/CheckUserName?UserName=" + Site.Unique("free")));
        }

        [Fact]
        public void AdminRepoChecksAdminsAndDeletesSongs()
        {
            var name = Site.Unique("admin");
            Site.Insert("INSERT INTO Admins (Name, Password) VALUES ('" + name + "', 'pw123')");
            var song = Site.Unique("song");
            Site.Insert("INSERT INTO Songs (Name, SingerName) VALUES ('" + song + "', 'Ca si')");
            IAdminInterface repo = new AdminRepo();

            // Login holds only with the stored password. Delete answers true for an existing song
            // and false once it is gone, and afterwards no row with that name remains.
            Assert.True(repo.Login(new Admin { Name = name, Password = "pw123" }));
            Assert.False(repo.Login(new Admin { Name = name, Password = "wrong" }));
            Assert.True(repo.Delete(new Song { Name = song }));
            Assert.False(repo.Delete(new Song { Name = song }));
            Assert.Equal(0L, Site.Scalar("SELECT count(*) FROM Songs WHERE Name = '" + song + "'"));
        }

        [Fact]
        public void HomeRepoViewAlbumGivesTheSongsOfOneSinger()
        {
            var singer = Site.Unique("singer");
            Site.Insert("INSERT INTO Songs (Name, SingerName) VALUES ('One', '" + singer + "'), ('Two', '" + singer + "'), ('Other', 'x')");

            // Of the three songs inserted, only the two by the new singer come back, in the order
            // One, Two.
            var songs = new HomeRepo().ViewAlbum(singer);

            Assert.Equal(new[] { "One", "Two" }, songs.ConvertAll(s => s.Name).ToArray());
        }
    }
}
