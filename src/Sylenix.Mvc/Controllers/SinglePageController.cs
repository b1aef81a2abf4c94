/*
 * Picks the Razor view to render from the page value. No page gives the container view, and an
 * authorized page renders the view of that name. A refused page renders AccessDenied with status
 * 403 and the requested name in ViewData.
 */
#region

using Sylenix.Mvc.Authorization;
using Microsoft.AspNetCore.Mvc;

#endregion

namespace Sylenix.Mvc.Controllers
{
    public class SinglePageController : Controller
    {
        private readonly IViewAuthorizationHandler viewAuthorizationHandler;

        public SinglePageController(IViewAuthorizationHandler viewAuthorizationHandler)
        {
            this.viewAuthorizationHandler = viewAuthorizationHandler;
        }

        [ResponseCache(Location = ResponseCacheLocation.None, Duration = 0, NoStore = true)]
        public ActionResult Index(string page)
        {
            string viewname;
            if (string.IsNullOrEmpty(page))
                viewname = "SinglePageContainer";
            else if (viewAuthorizationHandler.HasAccess(page))
                viewname = page;
            else
            {
                viewname = "AccessDenied";
                ViewData["DeniedTarget"] = page;
                Response.StatusCode = 403;
            }

            return View(viewname);
        }
    }
}
