/*
 * Admin operations implemented by AdminRepo.
 */
using System.Web;

namespace MusicCloud.Models
{
    public interface IAdminInterface
    {
        bool Login(Admin a);
        bool Delete(Song a);
    }
}
