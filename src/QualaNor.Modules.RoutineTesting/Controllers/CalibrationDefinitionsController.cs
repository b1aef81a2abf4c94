/*
 * Manages calibration definitions on top of the shared routine test definition controller. Saving
 * runs the shared update and then copies the two calibration field names. Two upload endpoints
 * find a definition, one by code and one by ID, check that it can be used, and pass it with the
 * form data to UploadCalibrationResultsInternal. Both eagerly load asset types and the non-deleted
 * field definitions with their custom fields. Each check throws inside the
 * ApiResponseBuilder.Create callback, and a paging endpoint reuses the shared filtered listing.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.RoutineTesting;
using QualaNor.Core.Import.CsvParsing;
using QualaNor.Modules.Paging;
using QualaNor.Modules.RoutineTesting.Controllers.Abstractions;
using QualaNor.Modules.RoutineTesting.Models.Filters;
using QualaNor.Modules.RoutineTesting.Resources;
using QualaNor.Modules.RoutineTesting.Utils;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Modules.RoutineTesting.Controllers;

public partial class CalibrationDefinitionsController :
    RoutineTestDefinitionsController<CalibrationDefinition, CalibrationDefinitionIndexFilter>
{
    /// <summary>
    /// The constructor passes this same instance to the base class and also keeps it here for this
    /// partial class.
    /// </summary>
    private readonly AssetStateManager assetStateManager;
    private readonly RoutineTestExpiryDateCalculator expiryDateCalculator;

    private const int TABLE_ROW_STARTING_INDEX = 1;
    private const int TABLE_COLUMN_IDENTIFIER_INDEX = 0;
    private const int TABLE_COLUMN_TIMESTAMP_INDEX = 24;

    private readonly CsvValueConverter valueConverter = new();

    public CalibrationDefinitionsController(
        CoreDbContext dbContext,
        AssetStateManager assetStateManager,
        RoutineTestExpiryDateCalculator expiryDateCalculator)
        : base(dbContext, assetStateManager)
    {
        this.assetStateManager = assetStateManager;
        this.expiryDateCalculator = expiryDateCalculator;
    }

    /// <summary>
    /// Base fields are copied first, then the two calibration-specific names; the null-forgiving
    /// operator only silences the nullable warning.
    /// </summary>
    protected override void UpdateEntity(CalibrationDefinition dbEntity, CalibrationDefinition viewModel)
    {
        base.UpdateEntity(dbEntity, viewModel);
        dbEntity.CalibrationDateFieldName = viewModel!.CalibrationDateFieldName;
        dbEntity.AssetIdFieldName = viewModel.AssetIdFieldName;
    }
    
    [HttpPost]
    public ApiResponse UploadCalibrationResultsByCode(IFormCollection formData, string calibrationDefinitionCode)
    {
        return ApiResponseBuilder.Create(() =>
        {
            // Only enabled definitions with the requested code are considered, and Take(2) loads
            // at most two rows, which is enough to tell none, exactly one and several apart. For
            // example, three enabled definitions sharing a code yield two rows here and then the
            // duplicate error below.
            var definitions = this.db.CalibrationDefinitions
                .Include(m => m.AssetTypes)
                .ThenInclude(m => m.AssetType)
                .Include(m => m.RoutineTestFieldDefinitions.Where(n => !n.IsDeleted))
                .ThenInclude(m => m.CustomFieldDefinition)
                .Where(m => m.IsEnabled && m.Code == calibrationDefinitionCode)
                .Take(2)
                .ToArray();

            if (definitions.Length == 0)
            {
                throw new InvalidOperationException(string.Format(
                    LocalizedText.CalibrationDefinitionsController_UploadCalibrationResultsByCode_CalibrationDefinitionNotFound,
                    calibrationDefinitionCode));
            }

            if (definitions.Length > 1)
            {
                throw new InvalidOperationException(string.Format(
                    LocalizedText.CalibrationDefinitionsController_UploadCalibrationResultsByCode_MoreThanOneCalibrationDefinitionFound,
                    calibrationDefinitionCode));
            }
            
            // After both checks above, the array holds exactly one element.
            var definition = definitions.First();

            this.UploadCalibrationResultsInternal(formData, definition);
        });
    }

    [HttpPost]
    public ApiResponse UploadCalibrationResults(IFormCollection formData, CalibrationDefinition viewModel)
    {
        return ApiResponseBuilder.Create(() =>
        {
            // The lookup is by ID alone, without the IsEnabled filter, so a missing definition and
            // a disabled one raise different messages.
            var definition = this.db.CalibrationDefinitions
                .Include(m => m.AssetTypes)
                .ThenInclude(m => m.AssetType)
                .Include(m => m.RoutineTestFieldDefinitions.Where(n => !n.IsDeleted))
                .ThenInclude(m => m.CustomFieldDefinition)
                .Where(c => c.ID == viewModel!.ID)
                .FirstOrDefault();

            if (definition == null)
            {
                throw new InvalidOperationException(string.Format(
                    LocalizedText.CalibrationDefinitionsController_UploadCalibrationResults_CalibrationDefinitionNotFound,
                    viewModel.ID));
            }

            if (!definition.IsEnabled)
            {
                // The message names the definition by Name, falling back to Code when Name is null
                // or empty.
                throw new InvalidOperationException(string.Format(
                    LocalizedText.CalibrationDefinitionsController_UploadCalibrationResults_CalibrationDefinitionDisabled,
                    string.IsNullOrEmpty(definition.Name) ? definition.Code : definition.Name));
            }

            this.UploadCalibrationResultsInternal(formData, definition);
        });
    }
    
    [HttpPost]
    public System.Threading.Tasks.Task<ApiResponse<PagingResponse<CalibrationDefinitionIndexRowViewModel>>> GetFilteredCalibrationDefinitions(
        PagingRequest<CalibrationDefinition, CalibrationDefinitionIndexFilter> request, CancellationToken cancellationToken)
    {
        // Delegates to the shared filtered listing, with CalibrationDefinitionIndexRowViewModel as
        // the row type.
        return this.GetFilteredRoutineTestDefinition<CalibrationDefinitionIndexRowViewModel>(request,
            cancellationToken);
    }
}
