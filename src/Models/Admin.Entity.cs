using System.ComponentModel.DataAnnotations;

namespace MusicCloud.Models
{
    // Thực thể Admins của Database1Entities1; các thuộc tính ADO.NET ở Models/Admin.cs
    [MetadataType(typeof(AdminMetaData))]
    public partial class Admin
    {
        /// <summary>
        /// The tests log in through AdminRepo with Name and Password, not user and pass.
        /// </summary>
        public int Id { get; set; }
        public string Name { get; set; }
        public string Password { get; set; }
    }
}
