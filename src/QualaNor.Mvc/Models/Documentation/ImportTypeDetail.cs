/*
 * Documents an importable entity type: its table name from the EF model, its properties in a fixed
 * display order, the controller named by ImportControllerAttribute and a sample import request in
 * JSON. The base constructor first sets SampleJson from the bare type; this constructor then
 * replaces it with an ImportRequest<T> sample wrapping one such entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Sylenix;
using Sylenix.CS.Attributes;
using Sylenix.Reflection;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using QualaNor.DataIntegration.Attributes;
using QualaNor.DataIntegration.Database;
using QualaNor.DataIntegration.DbModels.Abstractions;
using QualaNor.DataIntegration.Net.Requests;
using QualaNor.DataIntegration.Options;
using QualaNor.Mvc.Models.Documentation.Abstractions;
using Sylenix.Serialization.Custom;

namespace QualaNor.Mvc.Models.Documentation
{
    [JSViewModel]
    public class ImportTypeDetail : ApiTypeDetail
    {
        public ImportTypeDetail(Type type)
            : base(type)
        {
            var uniqueIndex = type.GetCustomAttribute<IndexAttribute>();
            TableName = GetTableName(type);

            // Order is by GetOrder, then unique-index properties first (false sorts before true),
            // then non-generated before generated, then by display name.
            Properties = type.GetRuntimeProperties()
                             .Select(m => new ImportPropertyInfo(m))
                             .OrderBy(m => m.PropertyInfo.GetOrder())
                             .ThenBy(m => !m.IsUniqueIndex)
                             .ThenBy(m => m.IsGenerated)
                             .ThenBy(m => m.DisplayName)
                             .ToArray();

            // Must run after the base constructor, because it overwrites the SampleJson that
            // constructor produced.
            CreateSampleImportData(type);

            var importControllerAttribute = type.GetAttribute<ImportControllerAttribute>();
            // Null when the type has no ImportControllerAttribute.
            ImportController = importControllerAttribute?.Controller;
        }

        /// <summary>
        /// Builds a sample ImportRequest&lt;T&gt;, gives it a List&lt;T&gt; holding one sample T
        /// and fresh ImportOptions, and serializes it. dynamic lets Models and Options be assigned
        /// without knowing T at compile time.
        /// </summary>
        private void CreateSampleImportData(Type type)
        {
            var requestType   = typeof(ImportRequest<>).MakeGenericType(type);
            dynamic importRequest = CreateSampleInstance(requestType);

            // Request.Models.Add(new Type{})
            var modelsListType = typeof(List<>).MakeGenericType(type);
            // ReSharper disable once DynamicallyAccessedMembersWarning
            dynamic modelsList = Activator.CreateInstance(typeof(List<>).MakeGenericType(type));

            importRequest.Models = modelsList;


            // Request.Models.add(new Type{})
            modelsListType.GetMethod("Add").Invoke(importRequest.Models, new[] { CreateSampleInstance(type) });

            importRequest.Options = new ImportOptions();

            // Leaves the ID declared on DbEntity out of the sample JSON.
            var ignoreIdPropsResolver = new IgnorePropertiesDataContractResolver()
                                        .Ignore(typeof(DbEntity), nameof(DbEntity.ID));

            SampleJson = JsonConvert.SerializeObject(importRequest, Formatting.Indented, new JsonSerializerSettings
                                                                                         {
                                                                                             ContractResolver = ignoreIdPropsResolver
                                                                                         });
        }

        public string TableName { get; }

        public IReadOnlyCollection<ImportPropertyInfo> Properties { get; }

        public string ImportController { get; }

        /// <summary>
        /// Reads the mapped table name from the DataIntegrationDbContext EF model for the given
        /// entity type.
        /// </summary>
        private string GetTableName(Type type)
        {
            var model      = DataIntegrationDbContext.GetSqlModel();
            var entityType = model.FindEntityType(type);
            var tableName  = entityType.GetTableName();

            return tableName;
        }
    }
}
