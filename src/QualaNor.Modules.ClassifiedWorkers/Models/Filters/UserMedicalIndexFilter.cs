using System.Collections.Generic;
using Sylenix;
using Sylenix.CS.Attributes;
using global::QualaNor.Core.DbModels;
using global::QualaNor.Modules.Abstractions;
using global::QualaNor.Modules.Interfaces;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace QualaNor.Modules.ClassifiedWorkers.Models.Filters;

[JSViewModel]
public class UserMedicalIndexFilter : DbEntityIndexFilter<UserMedical> , ISearchFilter
{
    public Guid? UserId { get; set; }
    public Guid? FitnessCategoryId { get; set; }
    public MedicalExamType? ExamType { get; set; }

    public DateTime? ExaminationDateFrom { get; set; }
    public DateTime? ExaminationDateTo { get; set; }

    public DateTime? ExaminationExpiryDateFrom { get; set; }
    public DateTime? ExaminationExpiryDateTo { get; set; }

    public DateTime? DeemedDateFrom { get; set; }
    public DateTime? DeemedDateTo { get; set; }

    public string? SearchTerm { get; set; }

    /// <summary>
    /// Returns the base filter's predicates plus one more for each field that is set; a null or
    /// empty field adds nothing.
    /// </summary>
    protected override IEnumerable<Expression<Func<UserMedical, bool>>> BuildExpression()
    {
        var expressions = base.BuildExpression().ToList();

        if (!string.IsNullOrEmpty(SearchTerm))
        {
            // Splitting on spaces with empty entries removed and uppercasing each word means "
            // night  shift" yields "NIGHT" and "SHIFT". Each word then adds its own predicate.
            var words = SearchTerm.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(m => m.ToUpper());
            foreach (var searchTerm in words)
            {
                // search in ExamType
                expressions.Add(m => m.ExamType.ToDisplayString().ToUpper().Contains(searchTerm));
               
            }
        }

        if (UserId != null)
            expressions.Add(m => m.UserId == UserId);

        if (FitnessCategoryId != null)
            expressions.Add(m => m.FitnessCategories.Any(m => m.FitnessCategoryId == FitnessCategoryId));

        if (ExamType != null)
            expressions.Add(m => m.ExamType == ExamType);


        if (ExaminationDateFrom != null)
        {
            // Only the day part of the value is kept, so a From bound takes in the whole of that
            // day.
            var filterDate = DateOnly.FromDateTime(ExaminationDateFrom.Value);
            expressions.Add(m => m.ExaminationDate >= filterDate);
        }

        if (ExaminationDateTo != null)
        {
            var filterDate = DateOnly.FromDateTime(ExaminationDateTo.Value);
            // The To bound is exclusive. A To value of 15:00 on some day becomes that day, so
            // records dated that day are left out.
            expressions.Add(m => m.ExaminationDate < filterDate);
        }

        if (ExaminationExpiryDateFrom != null)
        {
            var filterDate = DateOnly.FromDateTime(ExaminationExpiryDateFrom.Value);
            expressions.Add(m => m.ExaminationExpiryDate >= filterDate);
        }

        if (ExaminationExpiryDateTo != null)
        {
            var filterDate = DateOnly.FromDateTime(ExaminationExpiryDateTo.Value);
            expressions.Add(m => m.ExaminationExpiryDate < filterDate);
        }

        if (DeemedDateFrom != null)
        {
            var filterDate = DateOnly.FromDateTime(DeemedDateFrom.Value);
            expressions.Add(m => m.DeemedDate >= filterDate);
        }

        if (DeemedDateTo != null)
        {
            var filterDate = DateOnly.FromDateTime(DeemedDateTo.Value);
            expressions.Add(m => m.DeemedDate < filterDate);
        }
        return expressions;
    }
}
