/*
 * Checks admin credentials and deletes songs by name through its own Database1Entities1 context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace MusicCloud.Models
{
    public class AdminRepo:IAdminInterface
    {
        Database1Entities1 db;
        public AdminRepo()
        {
            db = new Database1Entities1();
        }
        /// <summary>
        /// Returns true only when one admin row matches both name and password exactly.
        /// </summary>
        public bool Login(Admin admin)
        {
            foreach (var x in from m in db.Admins select m)
            {
                if (admin.Name.Equals(x.Name) && admin.Password.Equals(x.Password))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Only the first song whose name matches is removed and saved. The method returns false if
        /// none matches.
        /// </summary>
        public bool Delete(Song s)
        {

            List<Song> songs = db.Songs.ToList();
            foreach (var x in songs)
            {
                if (x.Name.Equals(s.Name))
                {
                    db.Songs.Remove(x);
                    db.SaveChanges();
                    return true;
                }
            }
            return false;
        }
    }
}
