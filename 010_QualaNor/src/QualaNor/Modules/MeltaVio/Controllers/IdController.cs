using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using System;

namespace QualaNor.Modules.MeltaVio.Controllers
{
  /// <summary>
  /// Lists dosimeters for one batch and sensor type.
  /// </summary>
  public class TldListRequest
  {
    public Guid BatchId { get; set; }
    public Guid SensorTypeId { get; set; }
    /// <summary>
    /// One entry per movement prompt, carrying the answer chosen for that prompt.
    /// </summary>
    public TldListSelectViewModel[] SelectViewModels { get; set; }
  }

  public class TldListSelectViewModel
  {
    public Guid MovePromptId { get; set; }
    public string Description { get; set; }
    public string SelectedOption { get; set; }
  }

  /// <summary>
  /// Row shape for the instrument movement index, pairing each instrument record with its batch
  /// movement, asset and zone.
  /// </summary>
  [JSViewModel]
  public class InstrumentMoveRecordIndexRowViewModel
  {
    public InstrumentMoveRecord InstrumentMoveRecord { get; set; }
    public BatchMoveRecord BatchMoveRecord { get; set; }
    public Asset Asset { get; set; }
    public Zone Zone { get; set; }
  }
}
