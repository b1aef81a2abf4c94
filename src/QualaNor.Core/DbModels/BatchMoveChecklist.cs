/*
 * Defines a named checklist of move prompts tied to one asset type and one move type, with an
 * active flag. Validate requires a non-blank name and at least one prompt in AllPrompts.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

using QualaNor.Observable.Models;

using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using QualaNor.Core.DbModels.MovePrompts.Abstractions;
using QualaNor.Core.Resources;
using QualaNor.SensorTypes;

namespace QualaNor.Core.DbModels
{
	[JSViewModel]
	[Display("BatchMoveCheckList", typeof(LocalizedText))]
	[CollectionDisplay("BatchMoveCheckLists", typeof(LocalizedText))]
	public class BatchMoveChecklist : DbEntity, IValidatableEntity
	{
		public BatchMoveChecklist()
		{
			// The list starts empty, so Validate's Any check works on a new instance rather than
			// failing on null. A checklist saved without any prompts added fails validation.
			AllPrompts = new List<MovePrompt>();
		}

		[Display("BatchMoveChecklist_Name", typeof(LocalizedText))]
		public string Name { get; set; }

		[Display("BatchMoveChecklist_IsActive", typeof(LocalizedText))]
		public bool IsActive { get; set; }

		[Display("BatchMoveChecklist_MoveType", typeof(LocalizedText))]
		public MoveType MoveType { get; set; }

		[JsonIgnore]
		[Display("BatchMoveChecklist_AssetType", typeof(LocalizedText))]
		public virtual AssetType AssetType { get; set; }

		public Guid AssetTypeId { get; set; }

		[JsonIgnore]
		public virtual ICollection<MovePrompt> AllPrompts { get; set; }

		public void Validate()
		{
			// Names that are only whitespace are rejected, as well as null or empty ones.
			if (string.IsNullOrWhiteSpace(Name))
			{

				throw new ValidationException(LocalizedText.BatchMoveChecklist_Exception_NameRequired);
			}

			if (!AllPrompts.Any())
			{
				throw new ValidationException(LocalizedText.BatchMoveChecklist_Exception_BatchMoveChecklistsNeedPrompts);
			}
		}
	}
}
