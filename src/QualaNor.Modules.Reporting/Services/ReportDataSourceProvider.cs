/*
 * Builds the set of data sources offered to the report designer, keyed by display name. It adds
 * the Entity Framework context first, then every registered builder's object data source. Next
 * come measurement history sources for licensed sensor types, and the calibration sessions source
 * when the DoseLink module is installed. Object data sources are built by reflecting over a method
 * and binding each method parameter to a report parameter of the same name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Reflection;
using DevExpress.DataAccess.EntityFramework;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Utils;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.Models;
using QualaNor.Modules.DoseLink;
using QualaNor.Modules.DoseLink.Models;
using QualaNor.Modules.Reporting.DataSources.Abstractions;
using QualaNor.Modules.Reporting.Models.MeasurementSources;
using QualaNor.SensorTypes;
using Expression = DevExpress.DataAccess.Expression;

namespace QualaNor.Modules.Reporting.Services
{
    public class ReportDataSourceProvider : IReportDataSourceProvider
    {
        protected readonly CoreDbContext db;
        private readonly IEnumerable<SensorType> licensedSensorTypes;
        private readonly IEnumerable<IMeasurementSource> measurementSources;
        private readonly IEnumerable<ReportDataSourceBuilder> reportDataSourceBuilders;

        public ReportDataSourceProvider(CoreDbContext dbContext,
            ILicenseHelper licenseHelper,
            QualaNor.SensorTypes.ISensorTypeAccessor sensorTypeAccessor,
            IEnumerable<IMeasurementSource> measurementSources,
            IEnumerable<ReportDataSourceBuilder> reportDataSourceBuilders)
        {
            db = dbContext;
            // The Where is deferred, so the licence check runs again each time
            // GetDataHistorySources enumerates the sensor types.
            licensedSensorTypes = sensorTypeAccessor.SensorTypes.Where(x => licenseHelper.IsSensorTypeLicensed(x));
            this.measurementSources = measurementSources;
            this.reportDataSourceBuilders = reportDataSourceBuilders;
        }


        /// <summary>
        /// Dictionary.Add throws on a repeated key, so builder display names, measurement source
        /// names and "CalibrationSessions" must all differ from each other and from the context
        /// name.
        /// </summary>
        public Dictionary<string, object> GetAvailableDataSources()
        {
            var entityFrameworkDataSources = new EFDataSource
            {
                Name = nameof(CoreDbContext),
                ConnectionParameters = new EFConnectionParameters
                {
                    Source = typeof(CoreDbContext)
                }
            };
            var dataSources = new Dictionary<string, object>
            {
                { entityFrameworkDataSources.Name, entityFrameworkDataSources }
            };

            foreach (var reportDataSourceBuilder in this.reportDataSourceBuilders)
            {
                var objectDataSource = reportDataSourceBuilder.BuildDataSource();
                dataSources.Add(reportDataSourceBuilder.DataSourceDisplayName, objectDataSource);
            }

            var licensedMeasurementSources = GetDataHistorySources();

            foreach (var measurementSource in licensedMeasurementSources)
            {
                dataSources.Add(measurementSource.Key, measurementSource.Value);
            }

            // DoseLink counts as installed only if the current database scope lists a module with
            // DoseLinkModule's name.
            var isInstalled = this.db.ScopedModules.Any(m => m.Module.Name == new DoseLinkModule().ModuleInfo.Name);

            if (isInstalled)
            {
                var calibrationReportDataSource =
                    CreateObjectDataSource(typeof(MappedDataSource), nameof(MappedDataSource), nameof(MappedDataSource.CalibrationSessions));
                dataSources.Add(nameof(MappedDataSource.CalibrationSessions), calibrationReportDataSource);
            }

            return dataSources;
        }

        /// <summary>
        /// For each parameter of the method, a parameter of the same name is added whose expression
        /// reads "[Parameters.name]". A report must therefore define matching parameters for the
        /// method to be called with values.
        /// </summary>
        private static ObjectDataSource CreateObjectDataSource(
            Type dataSourceType,
            string dataSourceName,
            string methodName)
        {
            var method = dataSourceType.GetMethod(methodName);
            var parameters = method.GetParameters()
                .Select(parameterInfo =>
                {
                    // Nullable types are unwrapped for the expression type: a parameter of type
                    // int? is declared as int.
                    var dataType = GetUnderlyingType(parameterInfo.ParameterType);
                    var parameterExpression = new Expression($"[Parameters.{parameterInfo.Name}]", dataType);
                    var parameter = new Parameter(parameterInfo.Name, typeof(Expression), parameterExpression);

                    return parameter;
                });

            var objectDataSource = new ObjectDataSource
            {
                Name = dataSourceName,
                DataSource = dataSourceType,
                Constructor = ObjectConstructorInfo.Default,
                DataMember = methodName,
            };

            objectDataSource.BeginUpdate();
            // The parameter sequence is lazy and runs here. The adds are grouped between
            // BeginUpdate and EndUpdate.
            objectDataSource.Parameters.AddRange(parameters);
            objectDataSource.EndUpdate();
            
            return objectDataSource;
        }

        private IReadOnlyDictionary<string, ObjectDataSource> GetDataHistorySources()
        {
            var result = new Dictionary<string, ObjectDataSource>();

            const string methodName = "GetData";

            // Custom sensor types are registered with DevExpress DeserializationSettings so their
            // measurement type can be deserialized by the reporting components.
            foreach (var licensedSensorType in this.licensedSensorTypes)
            {
                if (licensedSensorType is CustomSensorType && licensedSensorType.MeasurementType != null)
                {
                    DeserializationSettings.RegisterTrustedClass(licensedSensorType.MeasurementType);
                }

                // SingleOrDefault throws if two measurement sources share a measurement type, and
                // gives null if none match.
                var measurementSource = this.measurementSources.SingleOrDefault(x => x.MeasurementType == licensedSensorType.MeasurementType);

                // Custom sensor types use CustomMeasurementSource<T> closed over their measurement
                // type. Other types use the runtime type of the matching registered source and are
                // skipped when there is none.
                var measurementSourceType = licensedSensorType switch
                {
                    CustomSensorType => typeof(CustomMeasurementSource<>).MakeGenericType(licensedSensorType.MeasurementType),
                    _ => measurementSource?.GetType(),
                };

                if (measurementSourceType != null)
                {
                    // The name is the registered source's type name, or for custom types built
                    // from the display name: "Gamma" becomes "GammaMeasurementSource". That name
                    // is also the result key.
                    var objectDataSource = CreateObjectDataSource(
                    measurementSourceType, measurementSource?.GetType().Name ?? $"{licensedSensorType.DisplayName}MeasurementSource", methodName);
                    result.Add(objectDataSource.Name, objectDataSource);
                }
            }

            return result;
        }

        private static Type GetUnderlyingType(Type parameterType)
        {
            var dataType = Nullable.GetUnderlyingType(parameterType) ?? parameterType;
            return dataType;
        }
    }
}
