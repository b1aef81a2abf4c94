/*
 * One method, CheckCanReturn, takes a CoreDbContext and ReturnCheckParameters and yields a
 * CheckResult.
 */
using QualaNor.Core.Classes;
using QualaNor.Core.Database;

namespace QualaNor.Core.DbModels.EventTriggers.ReturnChecks.Interfaces;

public interface IReturnCheck
{
    CheckResult CheckCanReturn(CoreDbContext coreDbContext, ReturnCheckParameters returnCheckParameters);
}
