/*
 * Contract for reading report definitions by report ID as XML bytes, in their stored, latest or
 * published form, for saving a definition, and for listing definitions in those same three forms.
 */
using QualaNor.Core.DbModels.Reporting;
using System;
using System.Collections.Generic;

namespace QualaNor.Core.Classes.Interfaces
{
	/// <summary>
	/// Reads and saves report definitions (implemented by the reporting module).
	/// </summary>
	public interface IReportDefinitionManager
	{
		byte[] GetReportDefinitionXml(Guid reportId);
		byte[] GetLatestReportDefinitionXml(Guid reportId);
		byte[] GetPublishedReportDefinitionXml(Guid reportId);
		bool SaveReport(Guid reportId, byte[] reportDefinitionXml);
		IEnumerable<ReportDefinition> GetLatestReports();
		IEnumerable<ReportDefinition> GetAllReports();
		IEnumerable<ReportDefinition> GetPublishedReports();
	}
}
