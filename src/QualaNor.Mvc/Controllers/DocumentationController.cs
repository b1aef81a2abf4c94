/*
 * Produces type documentation for the API. GetImportModelTypes scans assemblies whose names start
 * with "QualaNor" for public, non-abstract types implementing IImportModel. The summary and detail
 * endpoints wrap those types in ApiTypeSummary or ImportTypeDetail. GetTypeInfo and
 * GetImportModelInfo resolve a single type by full name among the loaded assemblies. GetTypeInfo
 * describes it as telemetry using the injected sensor type accessor.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyModel;
using QualaNor.DataIntegration.DbModels.Interfaces;
using QualaNor.Mvc.Models.Documentation;
using QualaNor.SensorTypes;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Reflection;
using static Sylenix.Mvc.Builders.ApiResponseBuilder;

namespace QualaNor.Mvc.Controllers
{
    public class DocumentationController : Controller
    {
        readonly ISensorTypeAccessor sensorTypeAccessor;

        public DocumentationController(ISensorTypeAccessor sensorTypeAccessor)
        {
            // A null accessor is rejected at construction, because TelemetryTypeDetail receives it
            // on every GetTypeInfo call.
            this.sensorTypeAccessor = sensorTypeAccessor ?? throw new ArgumentNullException(nameof(sensorTypeAccessor));
        }

        public static Type[] GetImportModelTypes()
        {
            // The prefix match ignores case, so "qualanor.Core" also passes.
            Func<string, bool> filter = (m) => m.StartsWith("QualaNor", StringComparison.OrdinalIgnoreCase);
            // With a dependency context, matching compile libraries are loaded by name even if
            // they are not yet loaded. Without one, only assemblies already in the AppDomain are
            // searched.
            var assemblies = DependencyContext.Default != null
                ? DependencyContext.Default.CompileLibraries.Select(m => m.Name).Where(filter).Select(m => Assembly.Load(new AssemblyName(m)))
                : AppDomain.CurrentDomain.GetAssemblies().Where(m => filter(m.GetName().Name));
            var types = assemblies.SelectMany(m => m.GetTypes()).Where(m => m.IsPublic && !m.IsAbstract);
            var importTypes = types.Where(m => {
                Type[] interfaces = m.GetInterfaces();
                // GetInterfaces also returns inherited interfaces, so types that get IImportModel
                // through a base class or a derived interface match too.
                bool hasInterface = interfaces.Any(i => i == typeof(IImportModel));
                return hasInterface;
            }).ToArray();
            return importTypes;
        }

        public static ApiTypeSummary[] GetImportModelTypeSummaries()
        {
            var typeSummaries = GetImportModelTypes().Select(m => new ApiTypeSummary(m)).ToArray();
            return typeSummaries;
        }

        [HttpPost]
        public Sylenix.CS.Universal.Classes.ApiResponse GetTypeInfo(string typeFullName)
        {
            return Create(() =>
            {
                var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                // Only loaded assemblies are searched and the first match wins; typeFullName must
                // be namespace-qualified, and when nothing matches, null is passed on as the type.
                var type = assemblies.Select(m => m.GetType(typeFullName)).FirstOrDefault(m => m != null);
                var item = new TelemetryTypeDetail(type, sensorTypeAccessor);
                return item;
            });
        }

        [HttpPost]
        public Sylenix.CS.Universal.Classes.ApiResponse<ImportTypeDetail> GetImportModelInfo(string importModelFullName)
        {
            return Create(() =>
            {
                var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                var type = assemblies.Select(m => m.GetType(importModelFullName)).FirstOrDefault(m => m != null);
                var item = new ImportTypeDetail(type);
                return item;
            });
        }

        [HttpPost]
        public Sylenix.CS.Universal.Classes.ApiResponse<ImportTypeDetail[]> GetAllImportModelInfos()
        {
            return Create(() =>
            {
                var types = GetImportModelTypes();
                // This yields one detail for each type found by GetImportModelTypes, in the same
                // order.
                var items = types.Select(m => new ImportTypeDetail(m)).ToArray();
                return items;
            });
        }
    }
}
