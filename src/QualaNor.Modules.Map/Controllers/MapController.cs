/*
 * Declares the MVC controller for the map module, with the Authorize attribute on the class so
 * that any action it gains requires an authorized user; it defines no actions itself.
 */
using Sylenix.CS.Attributes;
using Sylenix.SignalR.MvcServer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Options;
using QualaNor.Core.Filters;
using QualaNor.Core.Security;
using QualaNor.Core.Services;
using QualaNor.Modules.Map.Models.Filters;
using QualaNor.Modules.Map.Resources;
using QualaNor.Modules.Map.Models;
using QualaNor.Core.Extensions;
using QualaNor.Core;

namespace QualaNor.Modules.Map.Controllers
{
    [Authorize]
    public class MapController : Controller
    {      
    }
}
