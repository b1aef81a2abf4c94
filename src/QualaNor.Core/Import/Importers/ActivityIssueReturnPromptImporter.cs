/*
 * Maps imported activity issue-return prompt rows onto stored prompts, matching each row to a
 * stored prompt by its Name. GetExistingDbEntity requires a non-empty name and looks up at most
 * one matching prompt. UpdateEntity then copies the imported fields onto whichever entity the base
 * importer hands it.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Import.Importers.Abstractions;
using QualaNor.Core.Resources;
using QualaNor.DataIntegration.DbModels;
using QualaNor.DataIntegration.Options;
using System;
using System.Linq;

namespace QualaNor.Core.Import.Importers;

public class ActivityIssueReturnPromptImporter : EntityImporter<ActivityIssueReturnPromptImportModel, ActivityIssueReturnPrompt>
{
    public ActivityIssueReturnPromptImporter( CoreDbContext dbContext, ImportOptions importOptions ) : base( dbContext, importOptions )
    {
    }

    protected override ActivityIssueReturnPrompt GetExistingDbEntity( ActivityIssueReturnPromptImportModel import )
    {
        if ( string.IsNullOrEmpty( import.Name ) ) throw new ArgumentException( LocalizedText.ActivityIssueReturnPromptImporter_Exception_MissingName, nameof( import ) );

        // Take(2) loads at most two rows, which is enough for ThrowIfMoreThanOne to tell a unique
        // name from a duplicated one. FirstOrDefault then yields null when no prompt has this
        // name.
        return db.ActivityIssueReturnPrompts.Where( m => m.Name == import.Name ).Take( 2 ).ToArray().ThrowIfMoreThanOne( string.Format( LocalizedText.ActivityIssueReturnPromptImporter_Exception_MultipleActivityIssueReturnPromptsWithSameValue, import.Name ) ).FirstOrDefault();
    }

    protected override void UpdateEntity( ActivityIssueReturnPrompt dbEntity, ActivityIssueReturnPromptImportModel import )
    {
        if ( import == null ) throw new ArgumentNullException( nameof( import ) );

        // Name is written back as well, so a newly created prompt gets the key that later imports
        // will match on.
        dbEntity.Name                        = import.Name;
        dbEntity.Text                        = import.Text;
        dbEntity.IsShownToAllElectronicIssue = import.IsShownToAllElectronicIssue;
        dbEntity.IsRwpFileShown              = import.IsRwpFileShown;
    }
}
