/*
 * Registers the module's issue checks as transient IIssueCheck services, so a consumer that
 * resolves all IIssueCheck implementations gets a fresh instance of each check. AddIssueChecks
 * calls AddIssueCheck once per check type and returns the same collection, typed as the caller's
 * own collection type for chaining.
 */
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Interfaces;

namespace QualaNor.Modules.IssueReturn.Services;
public static class IssueCheckServiceCollectionExtensions
{
    public static TServiceCollection AddIssueChecks<TServiceCollection>(this TServiceCollection services) where TServiceCollection : IServiceCollection
    {
        AddIssueCheck<ActivityDoseLimitCheck>(services);
        AddIssueCheck<ActivityEnabledCheck>(services);
        AddIssueCheck<AnonymousIssueCheck>(services);
        AddIssueCheck<AssetStateCheck>(services);
        AddIssueCheck<EventIsBlockingCheck>(services);
        AddIssueCheck<IsNotProbeCheck>(services);
        AddIssueCheck<IssueForGeneralUseCheck>(services);
        AddIssueCheck<ProbePresenceCheck>(services);
        AddIssueCheck<ProbeStateCheck>(services);
        AddIssueCheck<QualificationCheck>(services);
        AddIssueCheck<SensorCalibratedCheck>(services);
        AddIssueCheck<SensorEnabledCheck>(services);
        AddIssueCheck<SensorReturnedCheck>(services);
        AddIssueCheck<UserDoseLimitCheck>(services);
        AddIssueCheck<UserEnabledCheck>(services);
        AddIssueCheck<UserReturnedSensorsCheck>(services);
        AddIssueCheck<ValidZoneCheck>(services);
        AddIssueCheck<ZoneIssueSupportedCheck>(services);
        AddIssueCheck<ClassifiedUserCurrentMedicalCheck>(services);
        AddIssueCheck<UserMedicalIsBlockedCheck>(services);
        AddIssueCheck<AssetOffsiteCheck>(services);
        AddIssueCheck<UserStartEndDatesCheck>(services);
        AddIssueCheck<AssetIssuedFromDifferentLocationCheck>(services);
        return services;
    }

    public static IServiceCollection AddIssueCheck<TIssueCheck>(this IServiceCollection services) where TIssueCheck : class, IIssueCheck
    {
        // AddTransient appends without deduplication, so adding a check type twice would make it
        // appear twice when all IIssueCheck services are resolved; the default container returns
        // them in registration order.
        services.AddTransient<IIssueCheck, TIssueCheck>();
        return services;
    }
}
