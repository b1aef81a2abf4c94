/*
 * Return trigger that requires a return check type name, may link to a stored ReturnCheck, and
 * falls back to a localized name built from the sensor type.
 */
using QualaNor.Core.DbModels.EventTriggers.Abstractions;
using Sylenix.CS.Attributes;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using Sylenix.Observable.Validation;
using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels.EventTriggers;

[JSViewModel]
public class ReturnEventTrigger : IssueReturnEventTrigger
{
	public ReturnEventTrigger()
	{
		
	}

    [Display("ReturnEventTrigger_ReturnCheckTypeName", typeof(LocalizedText))]
    public string ReturnCheckTypeName { get; set; }

	[JsonIgnore]
	public virtual ReturnCheck Check { get; set; }
	/// <summary>
	/// Nullable, so a return trigger can exist without a linked check.
	/// </summary>
	public Guid? CheckId { get; set; }

	public override string GetDisplayName()
	{
		if (!string.IsNullOrEmpty(Name))
			return Name;

		return string.Format(LocalizedText.ReturnEventTrigger_DefaultNameFormat, SensorType.DisplayName);
	}

	public override void Validate()
    {
        base.Validate();

        // Runs the base rules first, then rejects a null, empty or whitespace-only check type
        // name.
        if (string.IsNullOrWhiteSpace(ReturnCheckTypeName))
        {
            throw new ValidationException(LocalizedText.ReturnEventTrigger_Exception_ReturnCheckTypeNameRequired);
        }
    }
}
