/*
 * Builds predicate clauses for the report definition list. Each property that is set adds one
 * predicate and each unset one adds nothing, and the list goes back to the base class. SearchTerm
 * and Title both match on the title.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels.Reporting;
using QualaNor.Core.Filters.Abstractions;
using QualaNor.Modules.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace QualaNor.Modules.Reporting.Models.Filters
{
	[JSViewModel]
	public class ReportDefinitionIndexFilter : ScopeManagedEntityFilter<ReportDefinition>, ISearchFilter
	{
		public string? SearchTerm { get; set; }
		public string? Title { get; set; }
		public string? DocumentNumber { get; set; }
		public bool? IsCustomized { get; set; }
		public ReportDefinitionType? Type { get; set; }
		public ReportDefinitionState? State { get; set; }
		public bool? HasViewPath { get; set; }
		public string? ViewPath { get; set; }
		protected override IEnumerable<Expression<Func<ReportDefinition, bool>>> BuildExpression()
		{
			var expressions = new List<Expression<Func<ReportDefinition, bool>>>();

			if (!string.IsNullOrEmpty(SearchTerm))
			{
				// This is a case-insensitive substring match made by upper-casing both sides, and
				// the null check excludes definitions without a title.
				expressions.Add(m => m.Title != null && m.Title.ToUpper().Contains(SearchTerm.ToUpper()));
			}

			if (!string.IsNullOrEmpty(Title))
			{
				expressions.Add(m => m.Title != null && m.Title.ToUpper().Contains(Title.ToUpper()));
			}

			if (!string.IsNullOrEmpty(DocumentNumber))
			{
				expressions.Add(m => m.DocumentNumber != null && m.DocumentNumber.ToUpper().Contains(DocumentNumber.ToUpper()));
			}

			if (IsCustomized.HasValue)
			{
				expressions.Add(m => m.IsCustomized == IsCustomized.Value);
			}

			if (Type.HasValue)
			{
				expressions.Add(m => (int)m.Type == (int)Type.Value);
			}

			if (State.HasValue)
			{
				expressions.Add(m => (int)m.State == (int)State.Value);
			}

			if (HasViewPath != null)
			{
				// HasViewPath chooses between two predicates: true keeps definitions with any view
				// path, and false keeps only those without one.
				expressions.Add(HasViewPath.Value ? m => m.ViewPath != null : m => m.ViewPath == null);
			}

			if (!string.IsNullOrEmpty(ViewPath))
			{
				// This is exact equality, not the substring match used for the text fields above.
				expressions.Add(m => m.ViewPath == ViewPath);
			}

			return expressions;
		}
	}
}
