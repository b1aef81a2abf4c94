/*
 * Holds the query parameters for listing telemetry sessions: an optional zone and an optional date
 * range, with nothing built from them here.
 */
using Sylenix.Observable.Models;
using System;

namespace BraviTra.Core.ViewModels.Server.Filters {
  public class TelemetrySessionIndexFilter : ApiObservableGetter {
    #region Properties

    public Guid? ZoneId { get; set; }
    public DateTime? From { get; set; }
    public DateTime? To { get; set; }

    #endregion
  }
}
