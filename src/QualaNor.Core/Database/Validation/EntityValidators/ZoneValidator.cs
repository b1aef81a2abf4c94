/*
 * Rejects added or modified Zone entities in two cases: when following ParentId links leads back
 * to the zone itself, and when any asset already has an issue/return record or a batch move record
 * pointing at that zone.
 */
using System.Linq;
using Sylenix.Linq;
using Sylenix.Observable.EntityFramework.Extensions;
using Sylenix.Observable.Validation;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using QualaNor.Core.Database.Validation.EntityValidators.Abstractions;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;

namespace QualaNor.Core.Database.Validation.EntityValidators
{
	public class ZoneValidator: EntityValidator<Zone>
	{
		public override void Validate(CoreDbContext dbContext, DbValidationRequest validationRequest)
		{
			var zones = validationRequest.Entries
							.Where(m => (m.State == EntityState.Added || m.IsModified())
										&& m.Entity is Zone)
							.Select(m => m.Entity)
							.OfType<Zone>();

			foreach (var zone in zones)
			{
				// Walks up the parent chain until a zone has no ParentId; e.g. zone 3 with parent
				// 7, whose parent is 3, reaches 3 again and throws.
				var parent = zone;
				//Detect infinite loop
				while (parent.ParentId != null)
				{
					// Uses the loaded Parent navigation when present, otherwise queries Zones by
					// ID; First throws if no zone has that ID.
					parent = parent.Parent ?? dbContext.Zones.First(m => m.ID == parent.ParentId);
					if (parent.ID == zone.ID)
					{
						throw new ValidationException(LocalizedText.CoreDbContext_Exception_ZoneParentRecursion);
					}
				}

			    // Yields the first asset with either kind of history for this zone, or null if
			    // none; both flags describe that one asset only.
			    var isAssociatedWithAssetHistory = dbContext.Assets
			                                                .Select(m => new
			                                                            {
			                                                                HasIssueReturnRecord = m.IssueReturnRecords
			                                                                                        .Any(m => m.ZoneId == zone.ID),
			                                                                HasMoveRecord = m.InstrumentMoveRecords
			                                                                                 .Any(m => m.BatchMoveRecord.ZoneId == zone.ID)
			                                                            })
			                                                .FirstOrDefault(m => m.HasIssueReturnRecord
			                                                                     || m.HasMoveRecord);
			    if (isAssociatedWithAssetHistory != null)
			    {
			        // A move record takes precedence over an issue/return record when the found
			        // asset has both.
			        if (isAssociatedWithAssetHistory.HasMoveRecord)
			        {
			            throw new ValidationException(string.Format(LocalizedText.ZoneValidator_Exception_CannotEditZoneAssociatedMoveRecords, zone.Name));
			        }
			        if (isAssociatedWithAssetHistory.HasIssueReturnRecord)
			        {
			            throw new ValidationException(string.Format(LocalizedText.ZoneValidator_Exception_CannotEditZoneAssociatedIssueReturnRecords, zone.Name));
			        }
			    }
			}
		}
	}
}
