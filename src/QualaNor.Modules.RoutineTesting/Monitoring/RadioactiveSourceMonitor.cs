/*
 * Listens to every save reported by EfObservableDbTracker. For each RadioactiveSource whose
 * WorkingLifeEndDateOverride was changed to a non-null value, it recalculates routine test result
 * expiry dates through RoutineTestExpiryDateCalculator and saves again. The handler is attached to
 * a static event in the constructor and detached in Dispose. The recalculation runs in its own
 * service scope with full system access, not in the context that raised the event.
 */
using System;
using System.Linq;
using Sylenix.Observable;
using Sylenix.Observable.EntityFramework;
using Sylenix.Observable.EventArguments;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.Authentication;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.RoutineTesting.Utils;

namespace QualaNor.Modules.RoutineTesting.Monitoring
{
    public class RadioactiveSourceMonitor : IDisposable
    {
        private readonly IServiceScopeFactory serviceScopeFactory;
        public RadioactiveSourceMonitor(IServiceScopeFactory serviceScopeFactory)
        {
            this.serviceScopeFactory = serviceScopeFactory;
            // The event is static, so the tracker keeps this instance alive and keeps calling it
            // until Dispose runs.
            EfObservableDbTracker.SavedChanges += ObservableDbTracker_SavedChanges;
        }

        public void Dispose()
        {
            EfObservableDbTracker.SavedChanges -= ObservableDbTracker_SavedChanges;
        }

        private void ObservableDbTracker_SavedChanges(object sender, SavedChangesEventArgs e)
        {
            if (e != null)
            {

                // A source qualifies only when the override property is among its modified
                // properties and still holds a value. Setting the override to null therefore
                // triggers no recalculation.
                RadioactiveSource[] modifiedItems =
                    (from m in e.ModifiedItems
                     where m.Entity is RadioactiveSource
                     where m.ModifiedProperties.Any(p => p.PropertyName == nameof(RadioactiveSource.WorkingLifeEndDateOverride))
                     select m.Entity)
                    .Cast<RadioactiveSource>()
                    .Where(m => m.WorkingLifeEndDateOverride.HasValue)
                    .ToArray();

                using (IServiceScope scope = serviceScopeFactory.CreateAuthScope(AuthContext.FullSystemAccess))
                {
                    IServiceProvider serviceProvider = scope.ServiceProvider;
                    QualaNor.Core.Database.CoreDbContext dbContext = serviceProvider.GetRequiredService<QualaNor.Core.Database.CoreDbContext>();

                    foreach (var radioactiveSource in modifiedItems)
                    {
                        RoutineTestExpiryDateCalculator routineTestExpiryDateCalculator = serviceProvider.GetRequiredService<RoutineTestExpiryDateCalculator>();
                        routineTestExpiryDateCalculator.RecalculateRoutineTestResultExpiryDates(radioactiveSource);
                        // Saving inside the loop persists each source's recalculated dates
                        // separately, one save per qualifying source.
                        dbContext.SaveChanges();
                    }
                }
            }
        }
    }
}
