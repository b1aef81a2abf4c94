/*
 * Exposes ScenarioPointPositionMeasurmentGroupValue entities through an authorized API controller
 * that declares no actions of its own. Its behaviour comes from the generic ApiController base,
 * which receives the CoreDbContext through the constructor.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Sylenix.Observable.Models;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.DbModels;
using System.Linq.Expressions;
using QualaNor.Core.Database;

namespace QualaNor.Modules.Simulation.Scenario.Controllers
{
    [Authorize]
    public class ScenarioPointPositionMeasurmentGroupValuesController : ApiController<CoreDbContext, ScenarioPointPositionMeasurmentGroupValue>
    {
        public ScenarioPointPositionMeasurmentGroupValuesController(CoreDbContext dbContext) : base(dbContext)
        {
        }
    }
}
