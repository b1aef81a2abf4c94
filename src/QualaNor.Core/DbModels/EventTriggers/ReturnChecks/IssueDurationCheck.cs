/*
 * Return check that holds a maximum duration; its CheckCanReturn returns a pass result whatever
 * the context and parameters.
 */
using Sylenix.CS.Attributes;
using System.ComponentModel.DataAnnotations.Schema;
using QualaNor.Core.Database;
using QualaNor.Core.Classes.Exceptions;
using QualaNor.Core.Classes;

namespace QualaNor.Core.DbModels.EventTriggers.ReturnChecks;

[JSViewModel]
public class IssueDurationCheck :ReturnCheck
{
	public IssueDurationCheck()
	{
		
	}

	public TimeSpan MaxDuration { get; set; }

    public override CheckResult CheckCanReturn(CoreDbContext coreDbContext, ReturnCheckParameters returnCheckParameters)
    {
        var result = new CheckPassResult();

        return result;
    }
}
