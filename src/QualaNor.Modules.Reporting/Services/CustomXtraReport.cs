/*
 * Builds a DevExpress report whose services come from a dependency-injection provider, and makes
 * the resolved ICustomFunctionOperator services usable in report expressions while the document is
 * built. A static per-name reference count, guarded by one lock, lets concurrent builds share
 * registrations.
 */
using System;
using DevExpress.XtraReports.Expressions;
using DevExpress.Data.Filtering;
using DevExpress.XtraReports.UI;
using Microsoft.Extensions.DependencyInjection;
using System.Linq;
using System.Collections.Generic;
using Sylenix.Mvc.Antipattern;

namespace QualaNor.Modules.Reporting.Services;

public class CustomXtraReport : XtraReport {
    readonly IServiceScope serviceScope;
    readonly IServiceProvider serviceProvider;
    static readonly object registrationLock = new object();
    /// <summary>
    /// Counts, per function name, the document builds currently using that registration, shared
    /// across all report instances.
    /// </summary>
    static readonly Dictionary<string, int> registrationCounts = new Dictionary<string, int>();

    /// <summary>
    /// Creates its own scope, which Dispose releases; the provider-taking constructor leaves
    /// serviceScope null, so Dispose releases no scope.
    /// </summary>
    public CustomXtraReport() : this(CallContextServiceLocator.Locator.ServiceProvider.CreateScope()) {}
    CustomXtraReport(IServiceScope serviceScope) : this(serviceScope.ServiceProvider) {
        this.serviceScope = serviceScope;
    }
    public CustomXtraReport(IServiceProvider serviceProvider) {
        this.serviceProvider = serviceProvider;
    }
    protected override void Dispose(bool disposing) {
        serviceScope?.Dispose();
        base.Dispose(disposing);
    }

    // Registers the custom expression functions for the duration of document creation
    public override void CreateDocument(bool buildForInstantPreview) {
        // Resolved before the try so that the cleanup in finally walks the same functions that
        // were counted.
        var fns = serviceProvider.GetServices<ICustomFunctionOperator>().ToArray();
        try {
            lock(registrationLock) {
                foreach(var f in fns)
                    registrationCounts[f.Name] = registrationCounts.GetValueOrDefault(f.Name) + 1;
                CustomFunctions.Register(fns);
            }
            base.CreateDocument(buildForInstantPreview);
        } finally {
            // Runs even if building fails, so functions registered for this document are removed
            // by name afterwards once no other document build still uses them.
            lock(registrationLock) {
                foreach(var f in fns) {
                    if(registrationCounts.TryGetValue(f.Name, out var count) && count > 1) {
                        registrationCounts[f.Name] = count - 1;
                    } else {
                        registrationCounts.Remove(f.Name);
                        CriteriaOperator.UnregisterCustomFunction(f.Name);
                    }
                }
            }
        }
    }
}
