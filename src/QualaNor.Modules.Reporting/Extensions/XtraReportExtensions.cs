/*
 * Wraps DevExpress XtraReport layout and export calls with byte-array and string forms, and points
 * Entity Framework data sources at a context provider. Layouts load from and save to in-memory
 * XML, and each export writes into a memory stream that is decoded as UTF-8. BindDataSources
 * gathers the EFDataSources in the component storage together with the report's own data source
 * and gives each a newly created context provider.
 */
using DevExpress.DataAccess.EntityFramework;
using DevExpress.DataAccess.Web;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Modules.Reporting.Extensions
{
	public static class XtraReportExtensions
	{
		public static void LoadLayoutFromXml(this XtraReport xtraReport, byte[] xml, bool throwOnError = false)
		{
			// The stream is disposed only when the method returns, after loading has finished
			// reading it.
			using var memoryStream = new MemoryStream(xml);
			xtraReport.LoadLayoutFromXml(memoryStream, throwOnError);
		}
		public static byte[] SaveLayoutToXml(this XtraReport report)
		{
			using var memoryStream = new MemoryStream();
			report.SaveLayoutToXml(memoryStream);
			return memoryStream.ToArray();
		}
		public static async Task<string> ToHtmlAsync(this XtraReport report, CancellationToken cancellationToken)
		{
			ArgumentNullException.ThrowIfNull(report, nameof(report));

			// Embedded images and inline CSS make the returned string need no separate image or
			// stylesheet files.
			var htmlExportOptions = new HtmlExportOptions { EmbedImagesInHTML = true, InlineCss = true };

			using var stream = new MemoryStream();
			await report.ExportToHtmlAsync(stream, htmlExportOptions, cancellationToken).ConfigureAwait(false);
			var html = Encoding.UTF8.GetString(stream.ToArray());
			return html;
		}

		public static async Task<string> ToTextAsync(this XtraReport report, CancellationToken cancellationToken)
		{
			ArgumentNullException.ThrowIfNull(report, nameof(report));
			using var stream = new MemoryStream();
			await report.ExportToTextAsync(stream).ConfigureAwait(false);
			var text = Encoding.UTF8.GetString(stream.ToArray());
			return text;
		}
        public static void BindDataSources(this XtraReport report, IEFContextProviderFactory contextProviderFactory)
        {
            // The report's main DataSource is added in case ComponentStorage lacks it; the null
            // filter drops it when it is not an EFDataSource, and Distinct stops an instance found
            // in both places from being bound twice.
            var efDataSources = report.ComponentStorage.OfType<EFDataSource>()
                                    .Concat(new[] { report.DataSource as EFDataSource })
                                    .Where(efDataSource => efDataSource != null)
                                    .Distinct();

            foreach (var efDataSource in efDataSources)
            {
                // The factory is called once per data source, so each source gets its own
                // provider.
                efDataSource.Connection.EFContextProvider = contextProviderFactory.Create();
            }
        }
	}
}
