/*
 * Distinguishes a target by type alone; it adds no members to HttpTarget.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels.Abstract;

namespace QualaNor.Core.DbModels.NotificationTargets;

[JSViewModel]
public class RadResponderTarget : HttpTarget
{

}
