/*
 * Updates reference sample point requests: the base class copies the shared request fields, then
 * the reference point link is copied from the submitted model.
 */
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Survey.Controllers.Abstractions;

namespace QualaNor.Modules.Survey.Controllers
{
  public class ReferenceSamplePointRequestsController : SamplePointRequestsController<ReferenceSamplePointRequest>
  {
    public ReferenceSamplePointRequestsController(CoreDbContext dbContext) : base(dbContext)
    {
    }

    protected override void UpdateEntity(ReferenceSamplePointRequest dbEntity, ReferenceSamplePointRequest viewModel)
    {
      base.UpdateEntity(dbEntity, viewModel);

      // Only the foreign key is copied; the ReferencePoint navigation on dbEntity is left as it
      // was loaded.
      dbEntity.ReferencePointId = viewModel.ReferencePointId;
    }
  }
}
