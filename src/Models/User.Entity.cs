using System.ComponentModel.DataAnnotations;

namespace MusicCloud.Models
{
    // Thực thể Users của Database1Entities1; các thuộc tính ADO.NET ở Models/User.cs
    [MetadataType(typeof(UserMetaData))]
    public partial class User
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Song names joined by commas; Account.Favourites splits it on ','.
        /// </summary>
        public string FavSongs { get; set; }
    }
}
