/*
 * Supplies radioactive sources to a report. ExecuteQuery packs its parameters into a
 * RadioactiveSourceIndexFilter and resolves a CoreDbContext from a new service scope. It returns
 * the matching sources with their nuclide links, each link's Nuclide and the working-life
 * extensions loaded. The query is run into an array before the using declarations dispose the
 * context at the end of the method.
 */
using DevExpress.Data.Filtering;
using DevExpress.DataAccess.ObjectBinding;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Linq.Translations;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.OwnedTypes;
using QualaNor.Modules.Reporting.DataSources.Abstractions;
using QualaNor.Mvc.Models.Filters;
using System;
using System.Linq;

namespace QualaNor.Modules.Reporting.DataSources
{
    [HighlightedClass]
    public class RadioactiveSourceDataSourceBuilder : ReportDataSourceBuilder
    {
        public override string DataSourceDisplayName => "Radioactive Sources";

        /// <summary>
        /// Names the method below by string, so it must change together with any rename of
        /// ExecuteQuery.
        /// </summary>
        protected override string QueryMethodName => "ExecuteQuery";

        public System.Collections.Generic.IList<RadioactiveSource> ExecuteQuery(
        Guid? NuclideId,
        Guid? ParentId,
        int? DecayEmissionType,
        int? Form,
        DateTimeInterval EffectiveExpiryDate,
        int? ExpiresWithin,
        string SerialNo,
        Guid? AssetTypeId,
        Guid? TagId,
        bool? IsEnabled,
        Guid? CurrentZoneId,
        Guid? StateId,
        Guid? AssetTypeCategoryId,
        bool? IsIssued,
        string UniqueCode
            )
        {
            // DecayEmissionType and Form arrive as nullable ints and are cast straight to their
            // enums. Null means no value, and an undefined number such as 42 passes through
            // unchecked. EffectiveExpiryDate is handed over as the interval object it already is.
            var filter = new RadioactiveSourceIndexFilter()
            {
                NuclideId = NuclideId,
                ParentId = ParentId,
                DecayEmissionType = (DecayEmissionType?)DecayEmissionType,
                Form = (RadioactiveSourceForm?)Form,
                EffectiveExpiryDate = EffectiveExpiryDate,
                ExpiresWithin = ExpiresWithin,
                SerialNo = SerialNo,
                AssetTypeId = AssetTypeId,
                TagId = TagId,
                IsEnabled = IsEnabled,
                CurrentZoneId = CurrentZoneId,
                StateId = StateId,
                AssetTypeCategoryId = AssetTypeCategoryId,
                IsIssued = IsIssued,
                UniqueCode = UniqueCode
            };

            // These using declarations keep the scope and context alive until the method returns,
            // after ToArray has already fetched the rows.
            using var scope = ServiceScopeFactory.CreateScope();
            using var db = scope.ServiceProvider.GetRequiredService<CoreDbContext>();

            // ThenInclude loads the Nuclide behind each entry of the Nuclides collection.
            // Including Nuclides alone would bring only the link entries.
            return db.RadioactiveSources
                .Include(a => a.Nuclides)
                .ThenInclude(a => a.Nuclide)
                .Include(a => a.WorkingLifeExtensions)
                .Where(filter.GetExpression()).WithTranslations().ToArray();
        }
    }
}
