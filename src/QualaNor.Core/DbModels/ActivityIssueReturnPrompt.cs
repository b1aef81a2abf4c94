/*
 * Issue-return prompt subtype that can be linked to many activities. It adds the flags
 * IsShownToAllElectronicIssue and IsRwpFileShown on top of the base prompt.
 */
using System.Collections.Generic;
using Sylenix.CS.Attributes;
using Newtonsoft.Json;
using QualaNor.Core.Classes.Attributes;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels
{
	[JSViewModel]
	[Display(nameof(LocalizedText.ActivityIssueReturnPrompt), typeof(LocalizedText))]
	[CollectionDisplay(nameof(LocalizedText.ActivityIssueReturnPrompts), typeof(LocalizedText))]
	[Discriminator("IssueReturnPrompt")]
	public class ActivityIssueReturnPrompt : IssueReturnPrompt
	{
		/// <summary>
		/// Starts Activities empty so a new prompt can be linked to activities without a null
		/// check.
		/// </summary>
		public ActivityIssueReturnPrompt()
		{
			Activities = new List<Activity>();
		}

		[Display(nameof(LocalizedText.ActivityIssueReturnPrompt_IsShownToAllElectronicIssue), typeof(LocalizedText))]
		public bool IsShownToAllElectronicIssue { get; set; }

		[Display(nameof(LocalizedText.ActivityIssueReturnPrompt_IsRwpFileShown), typeof(LocalizedText))]
		public bool IsRwpFileShown { get; set; }

		[JsonIgnore]
		[Display(nameof(LocalizedText.ActivityIssueReturnPrompt_Activities), typeof(LocalizedText))]
		public virtual ICollection<Activity> Activities { get; set; }
	}
}
