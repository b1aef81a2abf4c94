/*
 * Result of a return check: a pass carries no message, while a fail must carry a non-empty one.
 */
namespace QualaNor.Core.DbModels.EventTriggers.ReturnChecks;

public class CheckPassResult : CheckResult
{
	public CheckPassResult() : base(PassOrFail.Pass, null)
	{
		
	}
}

public class CheckFailResult : CheckResult
{
	public CheckFailResult(string failureMessage) : base(PassOrFail.Fail, failureMessage)
	{
		// Empty messages as well as null ones raise ArgumentNullException.
		if (string.IsNullOrEmpty(failureMessage)) throw new ArgumentNullException("failureMessage");
	}
}

public abstract class CheckResult
{
	public CheckResult(PassOrFail result, string failureMessage)
	{
		Result = result;
		FailureMessage = failureMessage;
	}

	public PassOrFail Result { get; }
	public string FailureMessage { get; }
}
