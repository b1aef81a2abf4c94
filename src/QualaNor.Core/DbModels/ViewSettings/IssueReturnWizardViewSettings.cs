/*
 * View setting tied to the issue-return wizard URL. It holds the ID of the selected reader.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Classes.Attributes;
using QualaNor.Core.DbModels.Abstract;

namespace QualaNor.Core.DbModels.ViewSettings;

[JSViewModel]
[ViewSetting(Url = "#/IssueReturn/Home/Wizard")]
public class IssueReturnWizardViewSettings : ViewSetting
{
	public Guid? SelectedReaderId { get; set; }
}
