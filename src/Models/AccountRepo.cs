/*
 * Reads and writes User rows through its own Database1Entities1 context. Name and password
 * matching uses string.Equals, so it is case-sensitive.
 */
using System;
using System.Linq;
using System.Web;

namespace MusicCloud.Models
{
    public class Account:IAccountInterface
    {
        private Database1Entities1 db;
        public Account()
        {
             db = new Database1Entities1();
        }
        public bool Register(User us)
        {
            // Loops over every user and stops at the first one with the same name. A null us.Name
            // throws here.
            foreach (var x in from m in db.Users select m)
            {
                if (us.Name.Equals(x.Name))
                {
                    return false;
                }
            }        
            db.Users.Add(us);
            db.SaveChanges();
            return true;
        }
        public bool Login(User user)
        {
           
            foreach (var x in from m in db.Users select m)
            {
                if (user.Name.Equals(x.Name) && user.Password.Equals(x.Password))
                {
                    return true;
                }
            }
            return false;
        }
        public string[] Favourites(string name)
        {
            // Favourites are stored as one comma-separated string. For example, "a,b" splits into
            // ["a","b"].
            var i = (from x in db.Users where x.Name.Equals(name) select x).FirstOrDefault();
            string[] arr = null;
            if (i == null || i.FavSongs == null)
            {
                return null;
            }
            else
                arr= i.FavSongs.Split(',');
             return arr;
        }

        /// <summary>
        /// The result is the reverse of a clash: true means no existing user has userName. The
        /// whole Users table is loaded before comparing.
        /// </summary>
        public bool CheckUserName(string userName)
        {
            var s = db.Users.ToList();
            foreach(var x in s)
            {
                if(x.Name.Equals(userName))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
