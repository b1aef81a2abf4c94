/*
 * Carries one change history entry together with its User for each paged row.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;

namespace QualaNor.Mvc.Controllers
{
    [JSViewModel]
    public class ChangeHistoryRowViewModel
    {
        public ChangeHistoryEntry Entry { get; set; }
        public User User { get; set; }
    }
}
