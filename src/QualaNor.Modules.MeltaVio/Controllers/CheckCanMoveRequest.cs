/*
 * Carries a batch move record and one instrument move record together in a single request.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;

namespace QualaNor.Modules.MeltaVio.Controllers
{
    [JSViewModel]
    public class CheckCanMoveRequest
    {
        public BatchMoveRecord BatchMoveRecord { get; set; }
        public InstrumentMoveRecord InstrumentMoveRecord { get; set; }
    }
}
