/*
 * Describes a report subscription: which report to run with what parameters and filter, how often,
 * starting when, and its name.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels.Reporting;

namespace QualaNor.Modules.Reporting.Models;

[JSViewModel]
public class SubscriptionRequest
{
    public string? ReportUrl { get; set; }
    
    public ReportMasterParameters? ReportMasterParameters { get; set; }
    
    public string? Filter { get; set; }
    
    public SubscriptionFrequency SubscriptionFrequency { get; set; }
    
    public DateTime StartDate { get; set; }
    
    public string? Name { get; set; }
}
