/*
 * Converts a subscription request into a new ReportSubscription. It parses the report URL into a
 * report request that supplies the definition id and title, copies the request's fields, and then
 * computes the first scheduled date from the filled-in subscription.
 */
using Sylenix;
using QualaNor.Core.DbModels.Reporting;
using QualaNor.Modules.Reporting.Models;
using QualaNor.Modules.Reporting.Services;

namespace QualaNor.Modules.Reporting.Extensions
{
	public static class SubscriptionRequestExtensions
    {
        public static ReportSubscription ToReportSubscription(this SubscriptionRequest subscriptionRequest)
        {
            var reportRequest = CustomReportStorageWebExtension.GetReportRequest(subscriptionRequest.ReportUrl);
            var reportSubscription = new ReportSubscription
            {
                ReportDefinitionId = reportRequest.ID.Value,
                Name = !string.IsNullOrEmpty(subscriptionRequest.Name)
                    ? subscriptionRequest.Name
                    : $"{reportRequest.ReportTitle} ({subscriptionRequest.SubscriptionFrequency.ToDisplayString()})",
                ReportMasterParameters = subscriptionRequest.ReportMasterParameters,
                Filter = subscriptionRequest.Filter,
                SubscriptionFrequency = subscriptionRequest.SubscriptionFrequency,
                StartDateTime = subscriptionRequest.StartDate
            };

            // This runs after the initializer, so GetNextRun sees the populated subscription.
            reportSubscription.ScheduledDate = reportSubscription.GetNextRun();
            return reportSubscription;
        }
    }
}
