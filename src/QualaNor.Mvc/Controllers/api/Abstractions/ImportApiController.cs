/*
 * Generic base for import endpoints: a derived controller fixes the import model and entity types
 * and supplies the importer through GetImporter. Models arrive either as one uploaded CSV file
 * parsed by CsvParser, or as an ImportRequest bound from a form or a JSON body. Each path takes
 * import options, asks GetImporter for an importer and returns that importer's response. A CSV
 * header template can be downloaded. An anonymous endpoint reports the server version and whether
 * a client's API major version is accepted.
 */
using Sylenix;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Client.Shared.Interfaces;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Import;
using QualaNor.Core.Import.CsvParsing;
using QualaNor.Core.Import.Importers.Abstractions;
using QualaNor.DataIntegration.DbModels.Interfaces;
using QualaNor.DataIntegration.Net.Requests;
using QualaNor.DataIntegration.Net.Responses;
using QualaNor.DataIntegration.Options;
using QualaNor.Modules.IssueReturn.Models;
using QualaNor.Mvc.Resources;
using QualaNor.Observable.Models;
using System;
using System.Linq;
using System.Reflection;
using System.Text;

namespace QualaNor.Mvc.Controllers.api.Abstractions
{
    [Authorize]
    public abstract class ImportApiController<TImportModel, TEntity> : ControllerBase
        where TImportModel : class, IImportModel, new()
        where TEntity : DbEntity, new()
    {
        /// <summary>
        /// Read once per process from the assembly that defines LicenseInfo.
        /// </summary>
        static readonly Version serverVersion = typeof(LicenseInfo).Assembly.GetName().Version;

        protected readonly CoreDbContext db;

        protected ImportApiController(CoreDbContext db) : base() => this.db = db;

        [HttpPost]
        public FileContentResult DownloadCsvTemplate()
        {
            var csvParser = new CsvParser<TImportModel>();
            // The header row is encoded as ASCII, so the template holds only the header line.
            var bytes = Encoding.ASCII.GetBytes(csvParser.HeaderRow);
            return new FileContentResult(bytes, "text/csv")
            {
                FileDownloadName = $"{typeof(TImportModel).GetCollectionDisplayName()} (template).csv"
            };
        }

        [HttpPost]
        public ApiResponse ImportFromCsv()
            => (ApiResponse)ApiResponseBuilder.Create(() =>
            {
                // Exactly one uploaded file is accepted; zero or several are rejected before any
                // parsing.
                if (Request.Form.Files.Count == 0)
                    throw new ArgumentException(string.Format(LocalizedText.ImportApiController_ImportFromCsv_NoFile));

                if (Request.Form.Files.Count > 1)
                    throw new ArgumentException(string.Format(LocalizedText.ImportApiController_ImportFromCsv_TooManyFiles));

                using (var stream = Request.Form.Files.First().OpenReadStream())
                {
                    var csvParser = new CsvParser<TImportModel>();
                    // ToArray parses the whole file while the stream is still open, before the
                    // using block disposes it.
                    var models = csvParser.Read(stream).ToArray();

                    // With no stored settings, a default DisplaySettings is used.
                    var displaySettings = DisplaySettings.GetDisplaySettings(db.Auth) ?? new();
                    var importOptions = new ImportOptions();
                    // Only the units the settings name: an unset one keeps the import default.
                    foreach (var unit in typeof(IDisplayUnitSettings).GetProperties().Where(m => m.GetValue(displaySettings) != null))
                        unit.SetValue(importOptions, unit.GetValue(displaySettings));

                    var importer = GetImporter(importOptions);
                    var response = importer.Import(models);

                    return response;
                }
            });

        [HttpPost]
        [RequestFormLimits(ValueCountLimit = int.MaxValue)]
        public ApiResponse Import(ImportRequest<TImportModel> request)
            => (ApiResponse)ApiResponseBuilder.Create(() =>
            {
                if (request is null)
                    throw new ArgumentNullException(nameof(request));

                var importer = GetImporter(request.Options);
                var response = importer.Import(request.Models);

                return response;
            });

        /// <summary>
        /// Each derived controller builds the importer for the given options. Every import endpoint
        /// calls this once per request.
        /// </summary>
        protected abstract EntityImporter<TImportModel, TEntity> GetImporter(ImportOptions importOptions);

        [HttpPost]
        public ApiResponse ImportFromJson([FromBody] ImportRequest<TImportModel> request)
            => Import(request);

        [HttpPost]
        [AllowAnonymous]
        public ApiResponse CheckApiVersion(ApiVersionInfo apiVersionInfo)
        {
            ApiResponse response = new ApiResponse();
            try
            {
                response.Data = serverVersion.ToString();
                if (apiVersionInfo.ApiVersion.Major == 1)
                    response.Successful = true;
                else
                {
                    response.Successful = false;
                    response.Message = $"Import API v{apiVersionInfo.ApiVersion} is not supported by QualaNor v{serverVersion}.";
                }
            } catch (Exception e)
            {
                // A missing apiVersionInfo or ApiVersion ends up here rather than escaping the
                // action.
                response.OnException(e);
            }

            return response;
        }
    }
}
