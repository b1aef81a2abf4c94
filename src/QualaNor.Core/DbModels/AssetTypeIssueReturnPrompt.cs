/*
 * Extends the issue/return prompt base with a required asset type, an optional routine test
 * definition and a configuration value. Validate checks this type's own fields first and then runs
 * the base rules. An empty asset type or a None configuration is therefore reported before
 * anything the base class checks.
 */
using System;

using Newtonsoft.Json;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;

using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;

using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes;

namespace QualaNor.Core.DbModels
{
    [JSViewModel]
    [Display(nameof(AssetTypeIssueReturnPrompt),typeof(LocalizedText))]
    [CollectionDisplay("AssetTypeIssueReturnPrompts",typeof(LocalizedText))]
    public class AssetTypeIssueReturnPrompt: IssueReturnPrompt
    {
        [JsonIgnore]
        [Display("AssetTypeIssueReturnPrompt_AssetType",typeof(LocalizedText))]
        public virtual AssetType AssetType { get; set; }

        /// <summary>
        /// Defaults to Guid.Empty, which Validate treats as missing. A new prompt fails validation
        /// until an asset type id is assigned.
        /// </summary>
        public Guid AssetTypeId { get; set; } = Guid.Empty;

        [JsonIgnore]
        [Display("AssetTypeIssueReturnPrompt_RoutineTestDefinition", typeof(LocalizedText))]
        public virtual RoutineTestDefinition RoutineTestDefinition { get; set; }

        /// <summary>
        /// Nullable. If null then no routine test definition required for that issue/return prompt
        /// </summary>
        public Guid? RoutineTestDefinitionId { get; set; }

        [Display("AssetTypeIssueReturnPrompt_IssueReturnPromptConfiguration",typeof(LocalizedText))]
        public IssueReturnPromptConfiguration IssueReturnPromptConfiguration { get; set; }

        public override void Validate()
        {
            if (AssetTypeId== Guid.Empty)
            {
                throw new ValidationException(LocalizedText.AssetTypeIssueReturnPrompt_Exception_AssetTypeRequired);
            }

            // None is the only configuration value rejected here; any other value passes.
            if (IssueReturnPromptConfiguration == IssueReturnPromptConfiguration.None)
            {
                throw new ValidationException(LocalizedText.AssetTypeIssueReturnPrompt_Exception_ConfigurationRequired);
            }

            // Runs last, so the base checks are reached only after this type's own fields pass.
            base.Validate();
        }
    }
}
