/*
 * Handles sign-up, login, logout and the favourites page through the injected account repository.
 * Register and Login both set a non-persistent forms-authentication cookie on success and redirect
 * to Favourites. On any failure they redisplay the SignUp view, with a model error when the
 * repository refused. Favourites reads the logged-in name from that cookie.
 */
using MusicCloud.Models;
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;

namespace MusicCloud.Controllers
{
    public class AccountController : Controller
    {
        /// <summary>
        /// Supplied by Ninject through the constructor, using the IAccountInterface binding.
        /// </summary>
        IAccountInterface inf;
        public AccountController(IAccountInterface re)
        {
            inf = re;
        }
        public ActionResult SignUp()
        {
            return View();
        }
        [HttpPost]
        public ActionResult Register(User us)
        {
            if (ModelState.IsValid)
            {
                if (inf.Register(us)==true)
                {
                    FormsAuthentication.SetAuthCookie(us.Name, false);
                    return RedirectToAction("Favourites");
                }
                else
                {
                    // The "ex" key keeps this error apart from the login error under "l", since
                    // both forms render the same SignUp view.
                    ModelState.AddModelError("ex", "Username not available");
                    return View("SignUp");
                }
            }
            return View("SignUp");
        }
        [HttpPost]
        public ActionResult Login(User user)
        {
            if (ModelState.IsValid)
            {
                if (inf.Login(user)==true)
                {
                    FormsAuthentication.SetAuthCookie(user.Name, false);
                   return  RedirectToAction("Favourites");
                }
                else
                {
                    ModelState.AddModelError("l", "The user name or password provided is incorrect.");
                    return View("SignUp");
                }
            }
            return View("SignUp");
        }
        public ActionResult Favourites()
        {
            
            // The view receives null when the user has no favourites or no matching record.
            return View(inf.Favourites(User.Identity.Name));
        }
        public ActionResult Logout()
        {
            FormsAuthentication.SignOut();
            return RedirectToAction("Index", "Home");
        }        
        /// <summary>
        /// Reads the "UserName" request value and returns true when that name is free. AllowGet
        /// lets a GET request receive the JSON.
        /// </summary>
        public JsonResult CheckUserName()
        {
            if(inf.CheckUserName(Request["UserName"]))
            {
                return Json(true, JsonRequestBehavior.AllowGet);
            }
            else
            {
                return Json(false, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
