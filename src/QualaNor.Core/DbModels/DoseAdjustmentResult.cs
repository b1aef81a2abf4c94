/*
 * A SensorResult subtype that declares no members of its own, tagged JSViewModel.
 */
using Sylenix.CS.Attributes;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes;

namespace QualaNor.Core.DbModels;

[JSViewModel]
// ReSharper disable once RedundantExtendsListEntry
public class DoseAdjustmentResult: SensorResult
{
}
