/*
 * Bundles an instrument move record with its batch move record, asset and zone so one index row
 * carries all four.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using System;

namespace QualaNor.Modules.MeltaVio.Controllers
{
  [JSViewModel]
  public class InstrumentMoveRecordIndexRowViewModel
  {
    /// <summary>
    /// None of these properties has an initializer, so each stays null until a caller sets it.
    /// </summary>
    public InstrumentMoveRecord InstrumentMoveRecord { get; set; }
    public BatchMoveRecord BatchMoveRecord { get; set; }
    public Asset Asset { get; set; }
    public Zone Zone { get; set; }
  }
}
