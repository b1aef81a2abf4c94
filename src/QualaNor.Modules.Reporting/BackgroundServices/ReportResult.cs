namespace QualaNor.Modules.Reporting.BackgroundServices
{
    /// <summary>
    /// Represents the outcome of the report generation.
    /// </summary>
    public class ReportResult
    {
        /// <summary>
        /// Gets or sets the generated HTML content of the report.
        /// </summary>
        public string HtmlContent { get; set; }

        /// <summary>
        /// Gets or sets the generated text content of the report.
        /// </summary>
        public string TextContent { get; set; }

        /// <summary>
        /// Gets or sets the generated PDF content of the report.
        /// </summary>
        public byte[] PdfContent { get; set; }

        /// <summary>
        /// Gets or sets the number of rows included in the report.
        /// </summary>
        public int RowCount { get; set; }

        /// <summary>
        /// Gets or sets the HTTP url for accessing the report.
        /// </summary>
        public string ReportUrl { get; set; }
    }
}
