/*
 * Carries one passive dosimetry record together with a user, the data of one index row.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;

namespace QualaNor.Modules.TldDose.Controllers;

[JSViewModel]
public class PassiveDosimetryRecordIndexRowViewModel
{
    public PassiveDosimetryRecord PassiveDosimetryRecord { get; set; }
    public User User { get; set; }
}
