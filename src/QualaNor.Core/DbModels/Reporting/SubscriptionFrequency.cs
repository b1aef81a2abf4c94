/*
 * How often a report subscription runs: Day 0, WorkingDay 1, Week 2, Month 3 and Year 4, numbered
 * by declaration order. All display keys share the ReportSubscription_SubscriptionFrequency_
 * prefix, and nameof ties each key to an existing resource.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.DbModels.Reporting;

public enum SubscriptionFrequency
{
    [Display(nameof(ReportSubscription_SubscriptionFrequency_Day), typeof(LocalizedText))]
    Day,

    [Display(nameof(ReportSubscription_SubscriptionFrequency_WorkingDay), typeof(LocalizedText))]
    WorkingDay,

    [Display(nameof(ReportSubscription_SubscriptionFrequency_Week), typeof(LocalizedText))]
    Week,

    [Display(nameof(ReportSubscription_SubscriptionFrequency_Month), typeof(LocalizedText))]
    Month,

    [Display(nameof(ReportSubscription_SubscriptionFrequency_Year), typeof(LocalizedText))]
    Year
}
