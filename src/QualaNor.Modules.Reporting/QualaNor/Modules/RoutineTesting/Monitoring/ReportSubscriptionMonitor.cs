/*
 * Runs a background loop that waits for the earliest scheduled report subscription, runs every
 * subscription due at that moment, and stores a notification for each report that produced rows.
 * Start reads the earliest ScheduledDate, sleeps until it (at most a day at a time), then calls
 * RunReport for each subscription sharing that date, pausing between reports. RunReport sets the
 * thread principal to the target user, calls GenerateReport to fill parameters and export, then
 * moves the subscription's schedule forward. The SavedChanges handler shares
 * nextReportSubscription and currentCycleCts with the loop, cancelling the current wait when an
 * earlier subscription is saved so the loop re-reads the schedule.
 */
using System.Security.Claims;
using System.Security.Principal;
using Microsoft.Extensions.DependencyInjection;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.Web.Extensions;
using Sylenix.CS.Universal.Extensions;
using Sylenix.Logging;
using QualaNor.Authentication;
using QualaNor.Core.Authentication;
using QualaNor.Core.Extensions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Notifications;
using QualaNor.Core.DbModels.NotificationTargets;
using QualaNor.Core.Classes.Models;
using QualaNor.Modules.Reporting.Extensions;
using Sylenix.Observable;
using System.Collections.Specialized;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Reporting;
using System.Web;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Classes.Interfaces;
using QualaNor.Core.Classes.Extensions;
using QualaNor.Modules.Reporting.Services;

namespace QualaNor.Modules.RoutineTesting.Monitoring
{
	public class ReportSubscriptionMonitor : IDisposable
	{
		/// <summary>
		/// Earliest subscription found by the current cycle; read by the SavedChanges handler on
		/// another thread, where null means any newly saved subscription wakes the loop.
		/// </summary>
		private ReportSubscription? nextReportSubscription;
		/// <summary>
		/// Used both as the startup delay and as the pause after each report in a batch.
		/// </summary>
		private static readonly TimeSpan TIME_BETWEENREPORTS = TimeSpan.FromSeconds(30);
		private readonly CancellationTokenSource cts = new CancellationTokenSource();
		/// <summary>
		/// Token source of the cycle in progress, cancelled by the SavedChanges handler to cut a
		/// wait short; null between cycles so a save then has no effect.
		/// </summary>
		private CancellationTokenSource? currentCycleCts = new CancellationTokenSource();
		private readonly IServiceScopeFactory serviceScopeFactory;
		private static ILogger log => LogHelper.GetLogger<ReportSubscriptionMonitor>();

		public ReportSubscriptionMonitor(IServiceScopeFactory serviceScopeFactory)
		{
			this.serviceScopeFactory = serviceScopeFactory;
			// The event is static, so Dispose has to be called to remove this handler and release
			// the instance.
			ObservableDbTracker.SavedChanges += ObservableDbTracker_SavedChanges;
		}

		public void Dispose()
		{ 
			ObservableDbTracker.SavedChanges -= ObservableDbTracker_SavedChanges;
			cts.Dispose();
		}

		public bool IsStopRequested => cts.IsCancellationRequested;

		/// <summary>
		/// async void: the caller cannot await or observe failures, so every exception is caught
		/// and logged here.
		/// </summary>
		public async void Start()
		{
			try
			{
				await Task.Delay(TIME_BETWEENREPORTS, cts.Token);

				while (!IsStopRequested)
				{
					using var cycleCts = new CancellationTokenSource();
					// Waits using the linked token end when either the monitor stops or the
					// SavedChanges handler cancels this cycle.
					using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cts.Token, cycleCts.Token);

					try
					{
						currentCycleCts = cycleCts;

						using (var dbContext = new CoreDbContext(AuthContext.FullSystemAccess))
						{
							nextReportSubscription = dbContext.ReportSubscriptions
																			 .OrderBy(m => m.ScheduledDate)
																			 .FirstOrDefault();
						}

						if (nextReportSubscription != null)
						{
							var timeUntilNextCheck = nextReportSubscription.ScheduledDate - DateTimeOffset.UtcNow;
							// E.g. a subscription due in three days sleeps one day, then continue
							// re-reads the earliest date and recomputes the wait.
							if (timeUntilNextCheck > TimeSpan.FromDays(1))
							{
								// It should never take this long to get a result, but if the server time changes during this delay, the scheduled time change won't trigger
								// an extra evaluation.
								await Task.Delay(TimeSpan.FromDays(1), linkedCts.Token).ConfigureAwait(false);
								continue;
							}

							// A past-due subscription gives a negative span, so it runs at once
							// without waiting.
							if (timeUntilNextCheck > TimeSpan.Zero)
							{
								await Task.Delay(timeUntilNextCheck, linkedCts.Token).ConfigureAwait(false);
							}

							ReportSubscription[] reportSubscriptions;
							using (var dbContext = new CoreDbContext(AuthContext.FullSystemAccess))
							{
								// Every subscription with exactly the same ScheduledDate runs in
								// this cycle, e.g. two subscriptions both due at 08:00.
								reportSubscriptions = dbContext.ReportSubscriptions.Where(m => m.ScheduledDate == nextReportSubscription.ScheduledDate).ToArray();
							}

							foreach (ReportSubscription reportSubscription in reportSubscriptions)
							{
								await RunReport(reportSubscription.ID, nextReportSubscription.ScheduledDate);
								// Uses only the stop token, so cancelling the cycle does not
								// interrupt the remaining reports of this batch.
								await Task.Delay(TIME_BETWEENREPORTS, cts.Token);
							}
						}
						else
						{
							await Task.Delay(TimeSpan.FromDays(1), linkedCts.Token).ConfigureAwait(false);
						}
					}
					catch (TaskCanceledException)
					{ }
					catch (Exception ex)
					{
						log.Error("An error occurred during a report subscription management cycle.", ex);

						// Prevent this from spamming too frequently on errors
						try
						{
							// Waits a minute before the next cycle; a cancellation during this
							// wait is swallowed so the loop continues.
							await Task.Delay(TimeSpan.FromMinutes(1), linkedCts.Token).ConfigureAwait(false);
						}
						catch (TaskCanceledException)
						{
						}
					}
					finally
					{
						// Cleared so the handler never cancels a source that the using statements
						// have already disposed.
						currentCycleCts = null;
					}
				}
			}
			catch (TaskCanceledException)
			{}
			catch (Exception ex)
			{
				log.Error("An error occurred when managing report subscriptions.", ex);
			}
		}

		private void ObservableDbTracker_SavedChanges(object? sender, Sylenix.Observable.EventArguments.SavedChangesEventArgs e)
		{
			if (e != null)
			{
				// True if a newly saved subscription is due before the one being waited on, e.g.
				// one saved for 07:00 while waiting for 09:00; any subscription qualifies when
				// none was found.
				var cancelCurrentCycle = e.NewItems.OfType<ReportSubscription>().Where(m => nextReportSubscription == null || m.ScheduledDate < nextReportSubscription.ScheduledDate).Any();
				if (cancelCurrentCycle)
				{
					currentCycleCts?.Cancel();
				}
			}
		}

		/// <summary>
		/// Loads the subscription, impersonates its target user, generates the report, adds a
		/// notification when rows exist and saves the next run date, all in one context.
		/// </summary>
		private async Task RunReport(Guid reportSubscriptionId, DateTimeOffset scheduledDate)
		{
			var authContext = AuthContext.FullSystemAccess;
			using var scope = serviceScopeFactory.CreateScope();

			using (var db = new CoreDbContext(authContext))
			{
				// Matching on the date too means that if the subscription was already run and
				// rescheduled, no row is found and the run is skipped.
				var reportSubscription = db.ReportSubscriptions.Include(m => m.Target).ThenInclude(m => (m as PersonTarget).User)
					.FirstOrDefault(m => m.ID == reportSubscriptionId && m.ScheduledDate == scheduledDate);
				if (reportSubscription != null)
				{
					log.Info(m => m("Running scheduled report subscription: {0} at date {1}", reportSubscription.Name, scheduledDate));

					// Ensure access security is honored by setting the current principal appropriately
					var target = (reportSubscription.Target as PersonTarget).User;
					// Builds claims for the target user so the principal below carries that user's
					// ID.
					var accessIdentity = new AccessIdentity(target.ID, AccessType.Normal, "localhost");
					var claimsIdentity = new ClaimsIdentity(accessIdentity.AsClaims(), Microsoft.AspNetCore.Identity.IdentityConstants.ApplicationScheme);
					// Thread.CurrentPrincipal is set on the current thread and not reset after the
					// report.
					Thread.CurrentPrincipal = new GenericPrincipal(claimsIdentity, null);

					// PDF export is off and text export is on, so the notification gets HTML and
					// plain-text bodies.
					ReportResult result = await GenerateReport(scope.ServiceProvider, reportSubscription, authContext, false, true);
					// With zero rows no notification is created, but the schedule below still
					// advances.
					if (result.RowCount > 0)
					{
						log.Info(m => m("Generating notification for report {0} for email {1}", reportSubscription.Name, target.EmailAddress, reportSubscriptionId));
						var reportNotification = new ReportNotification()
						{
							ReportSubscriptionId = reportSubscriptionId,
							EmailSubject = reportSubscription.Name,
							EmailHtmlContent = result.HtmlContent,
							EmailTextContent = result.TextContent,
							SmsBody = $"{reportSubscription.Name} ({result.RowCount})",
							TargetId = reportSubscription.TargetId,
							TargetUrl = result.ReportUrl
						};
						db.Notifications.Add(reportNotification);
					}
					else
					{
						log.Info(m => m("Schedule report {0} with ID {1} generated no data. Skipping", reportSubscription.Name, reportSubscriptionId));
					}

					reportSubscription.LastRun = DateTime.UtcNow;
					// Saved together with the notification by the single SaveChanges call.
					reportSubscription.ScheduledDate = reportSubscription.GetNextRun();

					db.SaveChanges();
				}
				else
				{
					log.Info(m => m("Skipping running scheduled report subscription: {0} for date {1} (already processed)", reportSubscriptionId, scheduledDate));
				}
			}
		}

		/// <summary>
		/// Resolves the definition through a manager created for the given auth context, loads the
		/// layout from storage, applies parameters, hooks print events that count rows, then
		/// exports only when rows were counted.
		/// </summary>
		private async Task<ReportResult> GenerateReport(IServiceProvider serviceProvider, ReportSubscription reportSubscription,
		                                                IAuthContext authContext, bool enablePdfContent = false, bool enableTextContent = false)
		{
			var result = new ReportResult();
			var reportStorage = serviceProvider.GetRequiredService<ReportStorageWebExtension>();
			var manageerFactory = serviceProvider.GetRequiredService<ReportDefinitionManagerFactory>();
			var manager = manageerFactory(authContext);
			var reportDefinition = manager.GetReportDefinition(reportSubscription.ReportDefinitionId);
			using var report = new CustomXtraReport(serviceProvider);
			{
				var reportRequest = new ReportRequest(reportDefinition);
				// The serialized request serves as the storage key, is parsed back into a
				// ReportRequest below, and is returned as the notification's target URL.
				var reportUrl = JsonConvert.SerializeObject(reportRequest);
				var reportData = reportStorage.GetData(reportUrl);
				report.LoadLayoutFromXml(reportData, true);
				result.ReportUrl = reportUrl;
				var reportData2 = CustomReportStorageWebExtension.GetReportRequest(reportUrl);
				// The subscription Filter is parsed as a query string; its values feed parameters
				// that have no fixed or master value.
				var urlParams = HttpUtility.ParseQueryString(reportSubscription.Filter);

				UpdateReportParameters(report, urlParams, reportData2, reportSubscription.ReportMasterParameters.AsDictionary());

				// Adds the rows of every detail report band once the main report has printed.
				report.AfterPrint += (s, e) => result.RowCount += (s as XtraReport).AllControls<DetailReportBand>().Sum(m => m.RowCount);
				var subreports = report.AllControls<XRSubreport>();
				foreach (var subreport in subreports)
				{
					// Each subreport gets the same parameter values just before it prints.
					subreport.BeforePrint += (s, e) =>
					{
						var sourceReport = (s as XRSubreport).ReportSource;
						UpdateReportParameters(sourceReport, urlParams, reportData2, reportSubscription.ReportMasterParameters.AsDictionary());
					};
					
					subreport.AfterPrint += (s, e) =>
					{
						var sourceReport = (s as XRSubreport).ReportSource;
						// Adds both the subreport's own row count and the rows of its detail
						// report bands.
						result.RowCount += sourceReport.RowCount;
						result.RowCount += sourceReport.AllControls<DetailReportBand>().Sum(m => m.RowCount);
					};
				}

				using (var htmlMemoryStream = new MemoryStream())
				{
					
					// Exporting builds the document, which raises the print events above; RowCount
					// is only checked after this export.
					await report.ExportToHtmlAsync(htmlMemoryStream,  new HtmlExportOptions
					{
						EmbedImagesInHTML = true,
						InlineCss = true
					});
					htmlMemoryStream.Position = 0;
					if (result.RowCount > 0)
					{
						result.HtmlContent = System.Text.Encoding.UTF8.GetString(htmlMemoryStream.ToArray());
					}
				}

				if (enableTextContent && (result.RowCount > 0))
				{
					using (var htmlMemoryStream = new MemoryStream())
					{
						await report.ExportToTextAsync(htmlMemoryStream);
						htmlMemoryStream.Position = 0;
						result.TextContent = System.Text.Encoding.UTF8.GetString(htmlMemoryStream.ToArray());
					}
				}

				if (enablePdfContent && (result.RowCount > 0))
				{
					using (var htmlMemoryStream = new MemoryStream())
					{
						await report.ExportToPdfAsync(htmlMemoryStream);
						htmlMemoryStream.Position = 0;
						result.PdfContent = htmlMemoryStream.ToArray();
					}
				}

				return result;
			}
		}

		/// <summary>
		/// Precedence per parameter: ReportTitle and DocumentNumber from the request, then master
		/// parameters, then the filter query string; parameters found in none keep their current
		/// value.
		/// </summary>
		private static void UpdateReportParameters(XtraReport report, NameValueCollection urlParams, ReportRequest reportData,
		                                           IDictionary<string, object> reportMasterParameters)
		{
			foreach (var param in report.Parameters)
			{
				if (param.Name == "ReportTitle")
				{
					param.Value = reportData.ReportTitle;
				}
				else if (param.Name == "DocumentNumber")
				{
					param.Value = reportData.DocumentNumber;
				}
				else if (reportMasterParameters.ContainsKey(param.Name))
				{
					param.Value = reportMasterParameters[param.Name];
				}
				else if (param.MultiValue)
				{
					var urlValue = urlParams[param.Name];
					if (urlValue != null)
					{
						// E.g. "\"a,b\"" becomes the array ["a", "b"] after the surrounding quotes
						// are trimmed.
						var values = urlValue.Trim('"').Split(',');
						if (values.Any())
						{
							param.Value = values;
						}
					}
				}
				else
				{
					// A missing or empty filter value leaves the parameter unchanged.
					var urlValue = urlParams[param.Name]?.Trim('"');
					if (!string.IsNullOrEmpty(urlValue))
					{
						param.Value = urlValue;
					}
				}
			}
		}

		public class ReportResult
		{
			public string? HtmlContent { get; set; }
			public string? TextContent { get; set; }
			public byte[]? PdfContent { get; set; }
			/// <summary>
			/// Total across main-report detail bands and subreports; callers treat zero as no data
			/// and skip the notification.
			/// </summary>
			public int RowCount { get; set; }
			public string? ReportUrl { get; set; }
		}
	}
}
