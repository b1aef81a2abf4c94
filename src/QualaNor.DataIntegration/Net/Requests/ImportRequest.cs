/*
 * Wraps a batch of import models of one IImportModel type together with the unit settings that
 * apply to them.
 */
using QualaNor.DataIntegration.DbModels.Interfaces;
using QualaNor.DataIntegration.Options;
using System.Collections.Generic;

namespace QualaNor.DataIntegration.Net.Requests
{
	public class ImportRequest<TImportModel> where TImportModel : IImportModel
	{
		public ImportOptions Options { get; set; }

		public ICollection<TImportModel> Models { get; set; }
	}
}
