/*
 * Issue trigger that requires an issue check type name and falls back to a localized name built
 * from the sensor type.
 */
using QualaNor.Core.DbModels.EventTriggers.Abstractions;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels.EventTriggers;

[JSViewModel]
public class IssueEventTrigger : IssueReturnEventTrigger
{
	public IssueEventTrigger()
    {

    }

	[Display("IssueEventTrigger_IssueCheckTypeName", typeof(LocalizedText))]
	public string IssueCheckTypeName { get; set; }

	public override string GetDisplayName()
	{
		if (!string.IsNullOrEmpty(Name))
			return Name;

		// Without a Name, SensorType must be loaded for this line to work.
		return string.Format(LocalizedText.IssueEventTrigger_DefaultNameFormat, SensorType.DisplayName);
	}

	public override void Validate()
    {
        base.Validate();

        // Whitespace-only names are rejected as well as null or empty ones, and only after the
        // base rules pass.
        if (string.IsNullOrWhiteSpace(IssueCheckTypeName))
        {
            throw new ValidationException(LocalizedText.IssueEventTrigger_Exception_IssueCheckTypeNameRequired);
        }
    }
}
