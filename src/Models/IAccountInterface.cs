/*
 * Account operations that AccountController calls, implemented by Account.
 */
using System.Web;

namespace MusicCloud.Models
{
    public interface IAccountInterface
    {
        bool Register(User u);

        bool Login(User u);

        string[] Favourites(string name);
        bool CheckUserName(string userName);
    }
}
