/*
 * Entity Framework context for Domain records, built on a validating base context that also takes
 * a save pipeline. The constructors chain into the fullest one, and each missing dependency is
 * resolved from the service provider. Domains is served through a ManagedDbSet, so by default it
 * hides entities flagged as deleted unless IncludeDeleted is set. SaveChanges looks for domains
 * whose license key changed from one that supports demo mode to one that does not. For those, it
 * turns off demo mode on their display settings through a second context inside one transaction,
 * then broadcasts the settings change.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using System;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using Sylenix.EntityFrameworkCore.Extensions;
using Sylenix.Linq;
using Sylenix.Linq.Expressions;
using Sylenix.Logging;
using Sylenix.Observable;
using Sylenix.Observable.EntityFramework.Extensions;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using QualaNor.Authentication;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database.SavePipeline;
using QualaNor.Core.Database.Validation;
using QualaNor.Core.Database.Validation.Abstractions;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Core.SignalR.Hubs;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes.Models;

namespace QualaNor.Core.Database
{
    public class DomainDbContext : ValidatableDbContext<DomainDbContext>, IManagedDbContext
    {
        public static string DomainDbConnectionName = "QualaNor.Domains";
        /// <summary>
        /// Database default for every DateTimeOffset property in the model: midnight of year 1 in
        /// UTC with zero offset.
        /// </summary>
        private static readonly DateTimeOffset DEFAULT_DATETIMEOFFSET = new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, DateTimeKind.Utc), TimeSpan.Zero);

        /// <summary>
        /// Resolved once at construction and added to the options in OnConfiguring; empty when no
        /// service provider is given.
        /// </summary>
        private readonly IInterceptor[] interceptors;

        /// <summary>
        /// Looked up through LogHelper on each access rather than held in a field.
        /// </summary>
        private static ILogger log => LogHelper.GetLogger<DomainDbContext>();

        /// <summary>
        /// Fullest constructor, which the other overloads chain to. The validator is built here
        /// with the license helper, and the pipeline is handed to the base context.
        /// </summary>
        public DomainDbContext(IServiceProvider serviceProvider, DbContextOptions<DomainDbContext> options, ILicenseHelper licenseHelper, SaveChangesPipeline pipeline)
            : base(options, pipeline)
        {
            // A null provider gives an empty array, so AddInterceptors in OnConfiguring always
            // receives an array.
            interceptors = serviceProvider?.GetServices<IInterceptor>().ToArray() ?? Array.Empty<IInterceptor>();

            Validator = new DomainDbValidator(this, licenseHelper);
        }

        /// <summary>
        /// Takes the save pipeline from the provider; with a null provider, null is passed on as
        /// the pipeline.
        /// </summary>
        public DomainDbContext(IServiceProvider serviceProvider, DbContextOptions<DomainDbContext> options, ILicenseHelper licenseHelper)
            : this(serviceProvider, options, licenseHelper, serviceProvider?.GetService<SaveChangesPipeline>())
        { }

        public DomainDbContext(IServiceProvider serviceProvider, DbContextOptions<DomainDbContext> options)
            : this(serviceProvider, options, serviceProvider?.GetService<ILicenseHelper>())
        { }

        /// <summary>
        /// Unlike the other overloads, this one calls the provider directly, so it needs a non-null
        /// provider.
        /// </summary>
        public DomainDbContext(IServiceProvider serviceProvider)
            : this(serviceProvider, serviceProvider.GetService<DbContextOptions<DomainDbContext>>(), serviceProvider.GetService<ILicenseHelper>())
        { }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // Options supplied from DI already carry a connection; only an unconfigured builder
            // reads its connection from environment variables.
            if (!optionsBuilder.IsConfigured)
            {
                var config = new ConfigurationBuilder()
                    .AddEnvironmentVariables()
                    .Build();
                optionsBuilder.ConfigureDatabaseConnection(config);
            }

            // Added whether or not the builder came in already configured.
            optionsBuilder.AddInterceptors(interceptors);

            base.OnConfiguring(optionsBuilder);
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);

            // Runs after the base has built the model, so every DateTimeOffset property it defines
            // gets the fixed default.
            foreach (var item in modelBuilder.GetPropertiesOfType<DateTimeOffset>())
                item.HasDefaultValue(DEFAULT_DATETIMEOFFSET);

            // Kept out of the model so it is not mapped as an entity.
            modelBuilder.Ignore<GpsLocation>();

            this.ConfigureValueConverters(modelBuilder);
        }


        /// <summary>
        /// Read when a ManagedDbSet is constructed. False hides entities whose IsDeleted is true,
        /// and true removes that filter.
        /// </summary>
        public bool IncludeDeleted { get; set; }

        /// <summary>
        /// A new ManagedDbSet is built on every access, so each use picks up the current value of
        /// IncludeDeleted.
        /// </summary>
        public DbSet<Domain> Domains => new ManagedDbSet<DomainDbContext, Domain>(this);

        public override DbValidator<DomainDbContext> Validator { get; }


        public void Seed(IServiceProvider container)
        {
            try
            {
                // Goes through the filtered set. With IncludeDeleted false, a table holding only
                // deleted domains still gets a new default domain.
                if (!Domains.Exists())
                {
                    var domain = Domain.DefaultDomain;
                    // A fresh Guid gives the inserted row its own key.
                    domain.ID = Guid.NewGuid();
                    Domains.Add(domain);
                    SaveChanges();
                }
            }
            catch (Exception ex)
            {
                // Logged, then rethrown so the caller still sees the failure.
                log.Error("An error occurred when seeding the database.", ex);
                throw;
            }
        }

        public override int SaveChanges()
        {
            // Selects modified Domain entries whose LicenseKey text changed. The second Where
            // keeps only those that lost demo support. Example: the old key parses with demo
            // support and the new key fails to parse, so the check is true && !false and the entry
            // is kept. If both keys support demo mode, the entry is dropped.
            var changedEntries = ChangeTracker
                .Entries<Domain>()
                .Where(m => m.IsModified() &&
                            (string)m.OriginalValues["LicenseKey"] != (string)m.CurrentValues["LicenseKey"])
                .Where(m =>
                {
                    var origKey = (string)m.OriginalValues["LicenseKey"];
                    var currentKey = (string)m.CurrentValues["LicenseKey"];
                    // A key that fails to parse counts as having no demo support.
                    var origInfo = LicenseHelper.TryParse(origKey, out var oInfo) ? oInfo.IsDemoModeSupported : false;
                    var currentInfo = LicenseHelper.TryParse(currentKey, out var cInfo) ? cInfo.IsDemoModeSupported : false;
                    return origInfo && !currentInfo;
                })
                .ToArray();
            // Only when some domain lost demo support does the save take this transactional path;
            // otherwise it falls through to the plain base save.
            if (changedEntries.Any())
            {
                var result = 0;
                // The execution strategy may run the delegate again, so the second context and its
                // transaction are created inside it.
                var strategy = Database.CreateExecutionStrategy();
                strategy.Execute(() =>
                {
                    // A separate CoreDbContext with full system access edits the display settings,
                    // inside a transaction on that context at ReadUncommitted.
                    using (var dbContext = new CoreDbContext(AuthContext.FullSystemAccess))
                    using (var transaction = dbContext.Database.BeginTransaction(IsolationLevel.ReadUncommitted))
                    {
                        foreach (var domain in changedEntries.Select(m => m.Entity))
                        {
                            foreach (var itm in dbContext.DisplaySettings
                                .Where(m => m.DomainId == domain.ID && m.IsDemoModeEnabled))
                            {
                                itm.IsDemoModeEnabled = false;
                            }
                        }
                        // Display settings are saved first, then this context's own changes.
                        // Commit runs only after both saves return.
                        dbContext.SaveChanges();

                        result = base.SaveChanges();

                        transaction.Commit();
                    }
                });

                // Runs only after the strategy has finished without throwing, so clients hear of
                // the change after the save.
                SettingsHub.SendPropertyChanges();

                // This is the count from this context's base save; display-setting rows are not
                // included.
                return result;
            }

            return base.SaveChanges();
        }
    }
}
