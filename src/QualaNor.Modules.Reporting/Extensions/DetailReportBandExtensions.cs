/*
 * Evaluates criteria expressions against the current row of a DevExpress report band.
 * GetDataContext reads the band's non-public DataContext property by reflection.
 * EvaluateExpression uses that context to describe the band's data source and member, then
 * evaluates the expression on the current row.
 */
using DevExpress.Data.Browsing;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.XtraReports.UI;
using System.Reflection;

namespace QualaNor.Modules.Reporting.Extensions
{
	public static class DetailReportBandExtensions
	{
        public static DataContext GetDataContext(this XtraReportBase detailBand)
        {
            PropertyInfo dataContextProperty = detailBand.GetType().GetProperty(
                name: "DataContext",
                bindingAttr: BindingFlags.NonPublic | BindingFlags.Instance);

            // If the band's type has no non-public instance DataContext property, GetProperty
            // returns null and GetValue throws a NullReferenceException.
            var dataContext = (DataContext)dataContextProperty.GetValue(detailBand);
            return dataContext;
        }

        public static object EvaluateExpression(this XtraReportBase detailBand, string expression)
        {
            var dataContext = GetDataContext(detailBand);
            var dataSource = detailBand.DataSource;
            var currentRow = detailBand.GetCurrentRow();
            // The property descriptors tell the evaluator how field names in the expression map
            // onto the band's DataSource and DataMember.
            var evaluator = new ExpressionEvaluator(
                descriptors: dataContext.GetItemProperties(
                    dataSource: dataSource,
                    dataMember: detailBand.DataMember),
                expression: expression);

            var result = evaluator.Evaluate(currentRow);
            return result;
        }
	}
}
