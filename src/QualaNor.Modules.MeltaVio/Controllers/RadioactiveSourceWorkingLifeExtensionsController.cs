/*
 * Lists and saves extensions to the working life of radioactive sources. The two POST read actions
 * page the extension table and turn each row into a view model that carries its source, routine
 * test definition, duration and interval. Each read query is subscribed to the same three entity
 * types and then run with the request's cancellation token. Save either inserts or updates an
 * extension, can move the source's working-life end date, and adds a comment on the source asset.
 * HasChanges compares scalar properties to decide whether an update gets a comment, and every
 * write is sent to the database by one SaveChanges call.
 */
#region Imports

using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Sylenix.SignalR.MvcServer.Controllers;

using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;
using QualaNor.Core.DbQuerying;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.MeltaVio.Models.Filters;

#endregion

namespace QualaNor.Modules.MeltaVio.Controllers
{
    public class RadioactiveSourceWorkingLifeExtensionsController
        : ApiController<CoreDbContext, RadioactiveSourceWorkingLifeExtension>
    {
        #region Constructors

        public RadioactiveSourceWorkingLifeExtensionsController(
            CoreDbContext dbContext) : base(dbContext)
        {
        }

        #endregion

        #region Actions

        /// <summary>
        /// Rows are ordered by source ID and then by newest StartDate before Page(request) runs, so
        /// each page is cut from a fixed order and a source's extensions stay together. Paging an
        /// unordered query would let page contents depend on database order.
        /// </summary>
        [HttpPost]
        public async Task<ApiResponse<
            PagingResponse<RadioactiveSourceWorkingLifeExtensionIndexRowViewModel>
        >> GetFilteredRadioactiveSourceWorkingLifeExtensions(
            PagingRequest<RadioactiveSourceWorkingLifeExtension,
                RadioactiveSourceWorkingLifeExtensionIndexFilter>
                request,
            CancellationToken cancellationToken)
            => await ApiResponseBuilder
                .Create(async () =>
                    await this.BuildDbQuery(
                        dbContext => dbContext.RadioactiveSourceWorkingLifeExtensions
                            .OrderBy(m => m.RadioactiveSourceId)
                            .ThenByDescending(m => m.StartDate)
                            .Page(request)
                            .Select(m =>
                                new RadioactiveSourceWorkingLifeExtensionIndexRowViewModel
                                {
                                    RadioactiveSourceWorkingLifeExtension = m,
                                    RadioactiveSource = m.RadioactiveSource,
                                    RoutineTestDefinition = m.RoutineTestDefinition,
                                    Duration = m.Duration,
                                    Interval = m.Interval
                                }))
                        .Subscribe<RadioactiveSourceWorkingLifeExtension>()
                        .Subscribe<RadioactiveSource>()
                        .Subscribe<RoutineTestDefinition>()
                        .Execute(cancellationToken)
                        .ConfigureAwait(false)
                )
                .ConfigureAwait(false);

        /// <summary>
        /// Page(request) is applied with no ordering here, so row order is whatever the query
        /// returns. The projection reads the same fields as the filtered list but returns an
        /// untyped ApiResponse.
        /// </summary>
        [HttpPost]
        public async Task<ApiResponse> GetOverview(
            PagingRequest<RadioactiveSourceWorkingLifeExtension,
                RadioactiveSourceWorkingLifeExtensionIndexFilter>
                request,
            CancellationToken cancellationToken)
            => await ApiResponseBuilder
                .Create(async () =>
                    await this.BuildDbQuery(
                        dbContext => dbContext.RadioactiveSourceWorkingLifeExtensions.Page(request)
                            .Select(m =>
                                new RadioactiveSourceWorkingLifeExtensionOverviewViewModel
                                {
                                    RadioactiveSourceWorkingLifeExtension = m,
                                    RadioactiveSource = m.RadioactiveSource,
                                    RoutineTestDefinition = m.RoutineTestDefinition,
                                    Duration = m.Duration,
                                    Interval = m.Interval
                                }))
                        .Subscribe<RadioactiveSourceWorkingLifeExtension>()
                        .Subscribe<RadioactiveSource>()
                        .Subscribe<RoutineTestDefinition>()
                        .Execute(cancellationToken)
                        .ConfigureAwait(false)
                )
                .ConfigureAwait(false);

        /// <summary>
        /// An empty ID marks a new record. formData may hold at most one file, which becomes an
        /// attachment on the comment for a new extension.
        /// </summary>
        [HttpPost]
        public ApiResponse Save(IFormCollection formData,
            RadioactiveSourceWorkingLifeExtension viewModel,
            DateTimeOffset? workingLifeEndDateOverride)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // With an override, the source's end date is set and the posted StartDate is
                // replaced by the override. First throws if no source has the posted
                // RadioactiveSourceId.
                if (workingLifeEndDateOverride.HasValue)
                {
                    RadioactiveSource radioactiveSource = db.RadioactiveSources.First(m =>
                        m.ID == viewModel.RadioactiveSourceId);

                    radioactiveSource.WorkingLifeEndDateOverride = workingLifeEndDateOverride;
                    viewModel.StartDate = workingLifeEndDateOverride.Value;
                }

                // The ID is generated here before the entity is added, so a new extension never
                // keeps Guid.Empty.
                if (viewModel.ID == Guid.Empty)
                {
                    viewModel.ID = Guid.NewGuid();

                    // The text is built from the current UTC time in the current culture's short
                    // "g" date and time pattern, plus the duration. AssetId links the comment to
                    // the source.
                    DbEntityComment comment = new DbEntityComment
                    {
                        AssetId = viewModel.RadioactiveSourceId,
                        IsSystemGenerated = false,
                        Content = string.Format(
                            Resources.LocalizedText
                                .RadioactiveSourceWorkingLifeExtensionController_AddExtension_Comment_Text,
                            DateTimeOffset.UtcNow.ToString("g"), viewModel.Duration)
                    };

                    // A null formData gives a null file. SingleOrDefault throws if more than one
                    // file was posted.
                    IFormFile? file = formData?.Files.SingleOrDefault();

                    if (file != null)
                    {
                        // Name, content and size are copied from the uploaded file into a separate
                        // attachment entity on the comment.
                        DbEntityFileEntity fileEntity = DbEntityFileEntity.FromFile(file);

                        DbEntityCommentFileEntity attachment = new DbEntityCommentFileEntity
                        {
                            Name = fileEntity.Name,
                            Content = fileEntity.Content,
                            Size = fileEntity.Size
                        };

                        comment.Attachments.Add(attachment);
                    }

                    db.Comments.Add(comment);
                    db.RadioactiveSourceWorkingLifeExtensions.Add(viewModel);
                }
                else
                {
                    // First throws if no stored extension has the posted ID.
                    RadioactiveSourceWorkingLifeExtension originalItem = db.RadioactiveSourceWorkingLifeExtensions
                        .First(m => m.ID == viewModel.ID);

                    // This check must run before the posted values are copied onto originalItem.
                    // Run afterwards, it would compare equal values and never add a comment.
                    bool isChanged = this.HasChanges(originalItem, viewModel);
                    if (isChanged)
                    {
                        DbEntityComment comment = new DbEntityComment
                        {
                            AssetId = viewModel.RadioactiveSourceId,
                            IsSystemGenerated = false,
                            Content = string.Format(
                                Resources.LocalizedText
                                    .RadioactiveSourceWorkingLifeExtensionController_ModifyExtension_Comment_Text,
                                DateTimeOffset.UtcNow.ToString("g"), viewModel.Duration)
                        };

                        db.Comments.Add(comment);
                    }

                    // RadioactiveSourceId and ID are not copied, so an existing extension keeps
                    // its source.
                    originalItem.RoutineTestDefinitionId = viewModel.RoutineTestDefinitionId;
                    originalItem.StartDate = viewModel.StartDate;
                    originalItem.Duration = viewModel.Duration;
                    originalItem.Interval = viewModel.Interval;
                }

                // This single SaveChanges stores the source override, the comment, any attachment
                // and the insert or update together.
                db.SaveChanges();
            });
        }

        #endregion

        /// <summary>
        /// Reads every public property by reflection but compares only value types and strings, so
        /// navigation properties are skipped. Nullable scalars are value types and are included.
        /// Equals compares boxed values, and two nulls count as equal. The loop stops at the first
        /// difference; for example, a Duration of 12 against 24 returns true.
        /// </summary>
        private bool HasChanges(RadioactiveSourceWorkingLifeExtension originalValues,
            RadioactiveSourceWorkingLifeExtension currentValues)
        {
            bool hasChanges = false;

            System.Reflection.PropertyInfo[] propertiesInfo =
                typeof(RadioactiveSourceWorkingLifeExtension).GetProperties();

            foreach (var modelProperty in propertiesInfo)
            {
                if (modelProperty.PropertyType.IsValueType || modelProperty.PropertyType == typeof(string))
                {
                    object? originalValue = modelProperty.GetValue(originalValues);
                    object? currentValue = modelProperty.GetValue(currentValues);

                    if (!Equals(originalValue, currentValue))
                    {
                        hasChanges = true;
                        break;
                    }
                }
            }

            return hasChanges;
        }
    }
}
