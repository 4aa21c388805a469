/*
 * Validation rules for user sign-up and login fields, expressed as data annotations.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace MusicCloud.Models
{
    public class UserMetaData
    {
        public int Id { get; set; }
        [StringLength(50, MinimumLength = 2, ErrorMessage = "Name must be between 2 and 50 characters!")]
        [Required]
        public string Name { get; set; }
        [Required]
        [StringLength(50, MinimumLength = 3, ErrorMessage = "Password must be between 3 and 50 characters!")]
        public string Password { get; set; }
        /// <summary>
        /// A null or empty email passes, because EmailAddress only checks values that are present.
        /// </summary>
        [EmailAddress(ErrorMessage = "Invalid Email")]
        public string Email { get; set; }
        /// <summary>
        /// Holds favourites as one comma-separated string, built by AddToFav and split by
        /// Favourites.
        /// </summary>
        public string FavSongs { get; set; }
    }
}
