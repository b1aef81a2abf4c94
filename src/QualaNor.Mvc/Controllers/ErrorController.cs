using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace QualaNor.Mvc.Controllers
{
    /// <summary>
    /// The page the exception handler shows; it must render for anyone, signed in or not.
    /// </summary>
    [AllowAnonymous]
    public class ErrorController : Controller
    {
        [ResponseCache(Location = ResponseCacheLocation.None, Duration = 0, NoStore = true)]
        public ActionResult Index()
        {
            return View();
        }
    }
}
