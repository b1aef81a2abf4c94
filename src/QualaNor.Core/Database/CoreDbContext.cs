/*
 * Defines the Entity Framework Core context for the application's core data, along with its model,
 * startup seeding and save pipeline. The constructors check the global access switch, then capture
 * the auth context, the DI-registered interceptors and a validator, and OnConfiguring hands these
 * to EF. OnModelCreating builds one model from scanned assemblies, table-per-hierarchy mappings,
 * indexes, column defaults, seeded fixed roles and value converters. Seed fills reference data in
 * a fixed order, saving after each step. SaveChanges runs sanitizers, then asset, tag, scope,
 * comment and sync-date rules, and then either validates or saves directly; the protected
 * SaveChanges overload adds change-history rows before handing off to the base class.
 */
using Sylenix.Mvc.Antipattern;
using Sylenix.EntityFrameworkCore.Extensions;
using Sylenix.EntityFrameworkCore.ValueConverters;
using Sylenix.CS.EventArguments;
using Sylenix.CS.Universal.Extensions;
using MailKit;
using Sylenix.Json;
using Sylenix.Linq;
using Sylenix.Logging;
using Sylenix.Observable;
using Sylenix.Observable.EntityFramework.Extensions;
using Sylenix.Observable.EntityFramework.Interceptors;
using Sylenix.Observable.Interfaces;
using System.Data.Entity;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using QualaNor.Authentication;
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Core.Classes.Extensions;
using QualaNor.Core.Database.Configuration.Abstractions;
using QualaNor.Core.Database.Data;
using QualaNor.Core.Database.Sanitization.EntitySanitizers.Interfaces;
using QualaNor.Core.Database.SavePipeline;
using QualaNor.Core.Database.Validation.Abstractions;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.CustomFields;
using QualaNor.Core.DbModels.DoseSummaries;
using QualaNor.Core.DbModels.Endpoints;
using QualaNor.Core.DbModels.EventTriggers;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Core.DbModels.Interfaces;
using QualaNor.Core.DbModels.MoveOperationRules;
using QualaNor.Core.DbModels.MoveOperationRules.AssetCriteria;
using QualaNor.Core.DbModels.MoveOperationRules.AssetCriteria.Abstractions;
using QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria;
using QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.Abstractions;
using QualaNor.Core.DbModels.MovePrompts;
using QualaNor.Core.DbModels.MovePrompts.Abstractions;
using QualaNor.Core.DbModels.NotificationTargets;
using QualaNor.Core.DbModels.Notifications;
using QualaNor.Core.DbModels.OwnedTypes;
using QualaNor.Core.DbModels.Reporting;
using QualaNor.Core.DbModels.RoutineTesting;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;
using QualaNor.Core.DbModels.SamplePoints;
using QualaNor.Core.DbModels.SamplePoints.Abstractions;
using QualaNor.Core.DbModels.Simulation;
using QualaNor.Core.DbModels.Video;
using QualaNor.Core.DbModels.ViewSettings;
using QualaNor.Core.Extensions;
using QualaNor.Core.NewSyncConcept;
using QualaNor.Core.Sync;
using QualaNor.Core.Sync.Processors.Abstractions;
using QualaNor.Modules;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Adr1500;
using QualaNor.SensorTypes.BioHarness;
using QualaNor.SensorTypes.CustomFields.Abstractions;
using QualaNor.SensorTypes.Dmc;
using QualaNor.SensorTypes.Epd;
using QualaNor.SensorTypes.Epd.Abstractions;
using QualaNor.SensorTypes.HeartRateMonitor;
using QualaNor.SensorTypes.RadEye;
using QualaNor.SensorTypes.RadioactiveSource;
using QualaNor.SensorTypes.RadFlash;
using QualaNor.SensorTypes.PackEye;
using QualaNor.SensorTypes.RadHalo;
using QualaNor.SensorTypes.Tld;
using QualaNor.SensorTypes.Wam500;
using QualaNor.SensorTypes.Arm1000;
using QualaNor.SensorTypes.Interlock;
using QualaNor.SensorTypes.Models;

namespace QualaNor.Core.Database
{
    /// <summary>
    /// Sets are exposed in three ways: plain auto-properties, computed properties that build a new
    /// ScopedDbSet or ManagedDbSet around this context on every access, and OfType views over those
    /// sets. A view such as Sensors builds on a wrapper, so it gets the same wrapping as the set it
    /// filters.
    /// </summary>
    public class CoreDbContext : ValidatableDbContext<CoreDbContext>, IManagedDbContext, IScopedDbContext
    {
        /// <summary>
        /// Resolved once in the constructor and added to the options in OnConfiguring. The field is
        /// never null, because a null service provider leaves it as an empty array.
        /// </summary>
        private readonly IInterceptor[] interceptors;
        /// <summary>
        /// This can be null when a caller passes none. It is passed to
        /// UseApplicationServiceProvider so that EF services can resolve application services.
        /// </summary>
        private readonly IServiceProvider serviceProvider;

        /// <summary>
        /// The logger is fetched from the helper on every access, not stored in a field.
        /// </summary>
        private static ILogger log => LogHelper.GetLogger<CoreDbContext>();

        // ReSharper disable UnusedMember.Local
        private static readonly DateTimeOffset DEFAULT_DATETIMEOFFSET = new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Utc), TimeSpan.Zero);
        // ReSharper restore UnusedMember.Local

        private static readonly string[] CHANGEHISTORY_IGNORE_PROPERTIES = [..typeof(ISyncableEntity).GetProperties().Select(m => m.Name),
            ..typeof(CustomFieldValue).GetProperties().Select(m => m.Name)];

        private static List<Tuple<TimeSpan, EntityEntry[]>> operationTimes = [];
        
        /// <summary>
        /// Never null after construction. Seed replaces it with full domain access and does not
        /// restore it. SaveChanges reads it to fill scope IDs, comment authors and the
        /// change-history user, and to write the disable log line.
        /// </summary>
        public IAuthContext Auth { get; internal set; }

        /// <summary>
        /// Gets or sets whether IDbEntities that are marked as deleted should be included in queries.
        /// </summary>
        public bool IncludeDeleted { get; set; }

        /// <summary>
        /// Gets or sets whether entities of synced types are excluded from the change processing performed on save.
        /// </summary>
        public bool IsSyncing { get; set; }

        /// <summary>
        /// OnConfiguring reads this only when the options are built, which EF does on first use. It
        /// must therefore be set right after construction, before any query or save, or it has no
        /// effect.
        /// </summary>
        public bool EnableLazyLoadProxy {get;set;}

        /// <summary>
        /// If true, the db context cannot be constructed unless access prevention is explicitly overridden.
        /// This is a static (/global) setting, so DB access can be suspended wherever in the application.
        /// </summary>
        public static bool IsGeneralAccessPrevented { get; set; }
        /// <summary>
        /// SuppressValidation on this object decides whether SaveChanges goes straight to the
        /// protected SaveChanges overload or through ValidateAndSaveChanges.
        /// </summary>
        public SaveChangesOptions SaveChangesOptions { get; } = new SaveChangesOptions();

        /// <summary>
        /// The shared change subscription for one of this context's sets, e.g.
        /// <c>db.Resolve(m => m.Events).ToObservableResponse(db)</c>.
        /// </summary>
        public ObservableDbSet<CoreDbContext, TEntity> Resolve<TEntity>(System.Linq.Expressions.Expression<Func<CoreDbContext, IQueryable<TEntity>>> dbSet, System.Linq.Expressions.Expression<Func<TEntity, bool>> predicate = null)
            where TEntity : class
            => ObservableDbTracker.Resolve(this, dbSet, predicate);

        #region .ctor
        /// <summary>
        /// All other constructors end here. The access check runs before any field is set, so a
        /// refused construction leaves no partly built context, and the validator is created last,
        /// once Auth and the interceptors are in place.
        /// </summary>
        public CoreDbContext(IAuthContext auth,
                             IServiceProvider serviceProvider, 
                             DbContextOptions<CoreDbContext> options, 
                             ILicenseHelper licenseHelper, 
                             bool overrideAccessPrevention,
                             SaveChangesPipeline pipeline)
            : base(options, pipeline)
        {
            // For example, with IsGeneralAccessPrevented true and overrideAccessPrevention false
            // this throws; with both true it continues. With the flag false, the override makes no
            // difference.
            if (IsGeneralAccessPrevented && !overrideAccessPrevention)
            {
                throw new Exception("General access to the database is not permitted at this time.");
            }

            // Soft-deleted entities are hidden by default; callers opt in by setting
            // IncludeDeleted after construction.
            IncludeDeleted = false;

            // A null auth context fails here rather than later in the save pipeline, which
            // dereferences Auth without a null check.
            Auth = auth ?? throw new ArgumentNullException(nameof(auth), "The CoreDbContext must have an IAuthContext parameter passed in. Use either AuthContext.FullSystemAccess, AuthContext.NoAccess or supply the customer and facility IDs.");

            this.serviceProvider = serviceProvider;

            // With a null provider the null-conditional gives null, and the next step turns that
            // into an empty array, so OnConfiguring can always pass the array.
            var interceptors = serviceProvider?.GetServices<IInterceptor>().ToArray() ?? null;

            if (interceptors == null)
            {
                interceptors = [];
            }

            this.interceptors = interceptors;

            // The validator gets this context and the license helper. It is assigned once here and
            // read through the Validator override.
            Validator = new QualaNor.Core.Database.Validation.CoreDbValidator(this, licenseHelper);

        }
        /// <summary>
        /// Unlike the main constructor, this overload calls GetService on serviceProvider directly
        /// to get the save pipeline, so it needs a non-null provider.
        /// </summary>
        public CoreDbContext(IAuthContext auth,
                             IServiceProvider serviceProvider,
                             DbContextOptions<CoreDbContext> options,
                             ILicenseHelper licenseHelper,
                             bool overrideAccessPrevention)
            : this(auth, serviceProvider, options, licenseHelper, overrideAccessPrevention, serviceProvider.GetService<SaveChangesPipeline>())
        {

        }

        /// <summary>
        /// Passes false for the override, so this path is refused whenever IsGeneralAccessPrevented
        /// is set.
        /// </summary>
        public CoreDbContext(IAuthContext auth,
                             IServiceProvider serviceProvider,
                             DbContextOptions<CoreDbContext> options,
                             ILicenseHelper licenseHelper)
            : this(auth, serviceProvider, options, licenseHelper, false)
        {

        }

        /// <summary>
        /// Options and license helper come from the provider through GetService, so missing
        /// registrations arrive as null rather than throwing here.
        /// </summary>
        public CoreDbContext(IAuthContext authContext, IServiceProvider serviceProvider)
            : this(authContext, serviceProvider, serviceProvider.GetService<DbContextOptions<CoreDbContext>>(), serviceProvider.GetService<ILicenseHelper>())
        {

        }

        /// <summary>
        /// Uses the ambient call-context locator's provider, so it depends on that locator having
        /// been set up.
        /// </summary>
        public CoreDbContext(IAuthContext authContext)
            : this(authContext, CallContextServiceLocator.Locator.ServiceProvider)
        {
        }
        #endregion

        /// <summary>
        /// Runs when EF first builds the options for this instance, after the constructor, so the
        /// interceptors and EnableLazyLoadProxy are already final.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseApplicationServiceProvider(serviceProvider);

            // Lazy-loading proxies are added only for contexts that set the flag; others load
            // related data explicitly or through the LazyLoad calls on the wrapped sets.
            if(EnableLazyLoadProxy)
            {
                optionsBuilder.UseLazyLoadingProxies();
            }

            // The fallback applies only when the injected options left the provider unconfigured.
            // In that case the connection is configured from environment variables alone.
            if (!optionsBuilder.IsConfigured)
            {
                var Configuration = new ConfigurationBuilder().AddEnvironmentVariables().Build();
                optionsBuilder.ConfigureDatabaseConnection(Configuration);
            }

            // The transaction interceptor is always added, whether or not DI registers any
            // interceptors; the DI-resolved ones are added after it.
            optionsBuilder.AddInterceptors(TransactionInterceptor.Instance);

            optionsBuilder.AddInterceptors(interceptors);

            // The base class is configured last, after the provider, proxies and interceptors are
            // in place.
            base.OnConfiguring(optionsBuilder);
        }

        /// <summary>
        /// Every access creates a new wrapper around this context, so the wrapper holds no state
        /// between calls, and two reads of Users give two different objects.
        /// </summary>
        public DbSet<User> Users => new ScopedDbSet<CoreDbContext, User>(this);
        public DbSet<Customer> Customers => new ScopedDbSet<CoreDbContext, Customer>(this);
        public DbSet<Facility> Facilities => new ScopedDbSet<CoreDbContext, Facility>(this);

        /// <summary>
        /// EF assigns DbSet auto-properties when the context is created, so the null-forgiving
        /// initialiser only silences nullable warnings.
        /// </summary>
        public DbSet<Nuclide> Nuclides { get; set; } = null!;

        public DbSet<DataGridConfiguration> DataGridConfigurations => new ScopedDbSet<CoreDbContext, DataGridConfiguration>(this);
    
        public DbSet<QualaNor.Core.DbModels.DataGrid.GridLayer> GridLayers { get; set; } = null!;
        public DbSet<Address> Addresses { get; set; } = null!;

        public DbSet<BatchMoveRecord> BatchMoveRecords { get; set; } = null!;

        public DbSet<InstrumentMoveRecord> InstrumentMoveRecords { get; set; } = null!;

        /// <summary>
        /// The casts let one wrapper name the Criteria collection of each subclass; the
        /// AssetMoveOperationRule cast targets asset rules and the BatchMoveOperationRule cast
        /// targets batch rules.
        /// </summary>
        public DbSet<MoveOperationRule> MoveOperationRules => new ManagedDbSet<CoreDbContext, MoveOperationRule>(this)
            .LazyLoad(m => ((AssetMoveOperationRule)m).Criteria)
            .LazyLoad(m => ((BatchMoveOperationRule)m).Criteria);
        public DbSet<AssetMoveCriterion> AssetMoveCriteria { get; set; } = null!;
        public DbSet<BatchMoveCriterion> BatchMoveCriteria { get; set; } = null!;

        #region Tags
        public DbSet<CustomResource> CustomResources { get; set; } = null!;
        public DbSet<Tag> Tags { get; set; } = null!;
        public DbSet<DbEntityTag> DbEntityTags { get; set; } = null!;
        #endregion Tags

        #region AssetState
        /// <summary>
        /// Wrapped in a ManagedDbSet instead of the ScopedDbSet used for Assets, so the two sets
        /// are wrapped differently.
        /// </summary>
        public DbSet<AssetState> AssetStates => new ManagedDbSet<CoreDbContext, AssetState>(this);
        public DbSet<AssetStateRelationship> AssetStateRelationships { get; set; } = null!;
        public DbSet<RadioactiveSourceNuclideRelationship> RadioactiveSourceNuclideRelationships { get; set; } = null!;

        public DbSet<AssetTypeRoutineTestDefinitionRelationship> AssetTypeRoutineTestDefinitionRelationships { get; set; } = null!;
        public DbSet<AssetTypeCategoryQualificationTypeRelationship> AssetTypeCategoryQualificationTypeRelationships { get; set; } = null!;
        #endregion
        #region Assets
        /// <summary>
        /// Loads AssetType for every asset and Nuclides for radioactive sources through the
        /// RadioactiveSource cast. The Sensors, CustomAssets and RadioactiveSources views below
        /// filter this same wrapped set.
        /// </summary>
        public DbSet<Asset> Assets => new ScopedDbSet<CoreDbContext, Asset>(this).LazyLoad(m => m.AssetType).LazyLoad(m => ((RadioactiveSource)m).Nuclides);
        public IQueryable<Sensor> Sensors => Assets.OfType<Sensor>();
        public IQueryable<CustomAsset> CustomAssets => Assets.OfType<CustomAsset>();
        public IQueryable<RadioactiveSource> RadioactiveSources => Assets.OfType<RadioactiveSource>();
        #endregion Assets

        #region Sensor Tests

        /// <summary>
        /// Built as a new ManagedDbSet on each access, like the other managed sets.
        /// </summary>
        public DbSet<RoutineTestFieldDefinition> RoutineTestFieldDefinitions => new ManagedDbSet<CoreDbContext, RoutineTestFieldDefinition>(this);

        public DbSet<RoutineTestFieldValue> RoutineTestFieldValues { get; set; } = null!;
        #endregion Sensor Tests

        /// <summary>
        /// The values set is a plain DbSet, so only the definitions go through the managed wrapper.
        /// </summary>
        public DbSet<CustomFieldDefinition> CustomFieldDefinitions => new ManagedDbSet<CoreDbContext, CustomFieldDefinition>(this);
        public DbSet<CustomFieldValue> CustomFieldValues { get; set; } = null!;
        public DbSet<SensorSettings> SensorSettings => new ManagedDbSet<CoreDbContext, SensorSettings>(this);
        public DbSet<ScopedSensorSettings> ScopedSensorSettings => new ManagedDbSet<CoreDbContext, ScopedSensorSettings>(this);
        public DbSet<SensorStateDbEntity> SensorStates { get; set; } = null!;

        #region Events

        /// <summary>
        /// Telemetry and dosimetry events share this set and table, told apart by the EventType
        /// discriminator set in OnModelCreating.
        /// </summary>
        public DbSet<Event> Events => new ScopedDbSet<CoreDbContext, Event>(this);
        #endregion Events

        #region Telemetry Sessions
        /// <summary>
        /// The link rows to assets are in a separate plain set.
        /// </summary>
        public DbSet<TelemetrySession> TelemetrySessions => new ScopedDbSet<CoreDbContext, TelemetrySession>(this);
        public DbSet<AssetTelemetrySessionRelationship> AssetTelemetrySessionRelationships { get; set; } = null!;
        #endregion Telemetry Sessions

        #region Notifications
        /// <summary>
        /// Loads sensors, notification targets and sensor type for every trigger, and criteria only
        /// for threshold triggers through the cast.
        /// </summary>
        public DbSet<EventTrigger> EventTriggers => new ScopedDbSet<CoreDbContext, EventTrigger>(this)
            .LazyLoad(m => m.Sensors)
            .LazyLoad(m => m.NotificationTargets)
            .LazyLoad(m => m.SensorType)
            .LazyLoad(m => ((ThresholdEventTrigger)m).EventTriggerCriteria);
        public DbSet<EventTriggerCriterion> EventTriggerCriteria { get; set; } = null!;

        public DbSet<ReturnCheck> ReturnChecks { get; set; } = null!;
        public DbSet<SensorResultCheckCriterion> ReturnCheckCriteria { get; set; } = null!;

        /// <summary>
        /// All target kinds (person, group, SMS, email, push and responder) are rows of one table
        /// and come back through this one set.
        /// </summary>
        public DbSet<NotificationTarget> NotificationTargets => new ScopedDbSet<CoreDbContext, NotificationTarget>(this);

        public DbSet<Notification> Notifications { get; set; } = null!;

        public DbSet<RadResponderResponse> RadResponderResponses { get; set; } = null!;

        public DbSet<RadResponderResult> RadResponderResults { get; set; } = null!;
        #endregion Notifications

        #region View Settings
        public DbSet<ViewSetting> ViewSettings { get; set; } = null!;

        /// <summary>
        /// DisplaySettings is scoped, while ViewSettings above is a plain set.
        /// </summary>
        public DbSet<DisplaySettings> DisplaySettings => new ScopedDbSet<CoreDbContext, DisplaySettings>(this);
        #endregion View Settings

        public DbSet<RoutineTestDefinition> RoutineTestDefinitions { get; set; } = null!;
        public DbSet<ScenarioPoint> ScenarioPoints { get; set; } = null!;
        public DbSet<ScenarioSimulationSetMeasurementGroup> ScenarioSimulationSetMeasurementGroups { get; set; } = null!;
        public DbSet<ScenarioTimelinePoint> ScenarioTimelinePoints { get; set; } = null!;
        public DbSet<PassiveDosimetryRecord> PassiveDosimetryRecords { get; set; } = null!;

        /// <summary>
        /// The three definition views filter one table-per-hierarchy table, so one query shape
        /// serves all three.
        /// </summary>
        public IQueryable<CalibrationDefinition> CalibrationDefinitions => RoutineTestDefinitions.OfType<CalibrationDefinition>();
        public IQueryable<MaintenanceDefinition> MaintenanceDefinitions => RoutineTestDefinitions.OfType<MaintenanceDefinition>();
        public IQueryable<ServiceDefinition> ServiceDefinitions => RoutineTestDefinitions.OfType<ServiceDefinition>();
        /// <summary>
        /// Each result loads its RoutineTestDefinition. The result views below filter this wrapped
        /// set.
        /// </summary>
        public DbSet<RoutineTestResult> RoutineTestResults => new ManagedDbSet<CoreDbContext, RoutineTestResult>(this).LazyLoad(m => m.RoutineTestDefinition);
        public IQueryable<CalibrationResult> CalibrationResults => RoutineTestResults.OfType<CalibrationResult>();
        public IQueryable<MaintenanceResult> MaintenanceResults => RoutineTestResults.OfType<MaintenanceResult>();
        public IQueryable<ServiceResult> ServiceResults => RoutineTestResults.OfType<ServiceResult>();
        /// <summary>
        /// The schedule of routine tests.
        /// </summary>
        public IQueryable<ScheduledRoutineTestResult> TestSchedule =>
             from assetTypeRoutineTestDefinitionRelationship in AssetTypeRoutineTestDefinitionRelationships
             join asset in Assets on assetTypeRoutineTestDefinitionRelationship.AssetTypeId equals asset.AssetTypeId
             select new
             {
                 // The correlated subquery takes the newest result for this asset and definition,
                 // skipping InProgress and Voided results, so an unfinished or voided test never
                 // replaces the last completed one.
                 Asset = asset,
                 AssetTypeRoutineTestDefinitionRelationship = assetTypeRoutineTestDefinitionRelationship,
                 RoutineTestResult =
                        (from m in asset.RoutineTestResults
                         where m.RoutineTestDefinitionId == assetTypeRoutineTestDefinitionRelationship.RoutineTestDefinitionId && m.State != RoutineTestResultState.InProgress && m.State != RoutineTestResultState.Voided
                         orderby m.Timestamp descending
                         select m).FirstOrDefault()
             } into m
             select new ScheduledRoutineTestResult
             {
                 // For example, with a Pass at t1 with an expiry, a Fail at t2 and an InProgress
                 // at t3, the Fail is latest: ScheduledDate is null and IsFailed is true. With no
                 // result, both are unset. Assets is scoped, so the schedule follows the context's
                 // scope, and disabled definitions are filtered out below.
                 Asset = m.Asset,
                 AssetId = m.Asset.ID,
                 RoutineTestDefinition = m.AssetTypeRoutineTestDefinitionRelationship.RoutineTestDefinition,
                 RoutineTestDefinitionId = m.AssetTypeRoutineTestDefinitionRelationship.RoutineTestDefinitionId,
                 ScheduledDate = (m.RoutineTestResult == null) || (m.RoutineTestResult.State == RoutineTestResultState.Failed) ? null : m.RoutineTestResult.ExpiryDate,
                 IsFailed = m.RoutineTestResult != null && m.RoutineTestResult.State == RoutineTestResultState.Failed,
                 Timestamp = m.RoutineTestResult == null ? null : m.RoutineTestResult.Timestamp
             } into m
             where m.RoutineTestDefinition.IsEnabled
             select m;

        /// <summary>
        /// The schedule of routine tests whose definitions have an interval.
        /// </summary>
        public IQueryable<ScheduledRoutineTestResult> RoutineTestSchedule => TestSchedule.Where(m => m.RoutineTestDefinition.Interval != null);

        /// <summary>
        /// AssetTypes is a plain set and is the one Seed writes asset types into by ID.
        /// </summary>
        public DbSet<AssetType> AssetTypes { get; set; } = null!;
        public DbSet<AssetTypeCategory> AssetTypeCategories { get; set; } = null!;

        /// <summary>
        /// SaveChanges uses this view to find a new sensor's type when its SensorType navigation is
        /// not loaded.
        /// </summary>
        public IQueryable<SensorType> SensorTypes => AssetTypes.OfType<SensorType>();

        public IQueryable<CustomAssetType> CustomAssetTypes => AssetTypes.OfType<CustomAssetType>();
        public IQueryable<RadioactiveSourceType> RadioactiveSourceTypes => AssetTypes.OfType<RadioactiveSourceType>();

        /// <summary>
        /// Seed looks modules up here with Find and sets IsLoaded on every registered module.
        /// </summary>
        public DbSet<Modules.Module> Modules { get; set; } = null!;

        /// <summary>
        /// Each scoped module record loads the Module it refers to.
        /// </summary>
        public DbSet<ScopedModule> ScopedModules => new ScopedDbSet<CoreDbContext, ScopedModule>(this).LazyLoad(m => m.Module);

        #region Endpoints

        /// <summary>
        /// Seed adds one default HTTP endpoint when this scoped set has no rows.
        /// </summary>
        public DbSet<DbModels.Abstract.Endpoint> Endpoints => new ScopedDbSet<CoreDbContext, DbModels.Abstract.Endpoint>(this);

        /// <summary>
        /// Query and save SimulationSets
        /// 
        /// </summary>
        public DbSet<SimulationSet> SimulationSets => new ScopedDbSet<CoreDbContext, SimulationSet>(this);

        /// <summary>
        /// A plain set, while SimulationSets above is scoped.
        /// </summary>
        public DbSet<SimulationRun> SimulationRuns { get; set; } = null!;

        /// <summary>
        /// The inbound and outbound views both filter the single Endpoints table.
        /// </summary>
        public IQueryable<InboundEndpoint> InboundEndpoints => this.Endpoints.OfType<InboundEndpoint>();
        public IQueryable<OutboundEndpoint> OutboundEndpoints => this.Endpoints.OfType<OutboundEndpoint>();
        #endregion Endpoints

        /// <summary>
        /// Records live in a table with its own prefixed name, set near the end of OnModelCreating,
        /// with two composite indexes for lookups by asset and by domain state.
        /// </summary>
        public DbSet<IssueReturnRecord> IssueReturnRecords => new ScopedDbSet<CoreDbContext, IssueReturnRecord>(this);
        public DbSet<SensorResultAmendment> SensorResultAmendments { get; set; } = null!;

        public DbSet<SensorResult> SensorResults { get; set; } = null!;

        public DbSet<SamplePointMeasurement> SamplePointMeasurements { get; set; } = null!;
        /// <summary>
        /// Each access builds a new scoped wrapper.
        /// </summary>
        public DbSet<SensorReader> SensorReaders => new ScopedDbSet<CoreDbContext, SensorReader>(this);

        /// <summary>
        /// Zones are scoped and mapped to a prefixed table name in OnModelCreating.
        /// </summary>
        public DbSet<Zone> Zones => new ScopedDbSet<CoreDbContext, Zone>(this);

        public DbSet<Activity> Activities => new ScopedDbSet<CoreDbContext, Activity>(this);

        public DbSet<ActivityQualificationType> ActivityQualificationTypes { get; set; } = null!;

        public DbSet<ActivityIssueReturnPromptRelationship> ActivityIssueReturnPromptRelationships { get; set; } = null!;

        public DbSet<DbEntityCommentDbFileEntityRelationship> DbEntityCommentDbFileEntityRelationships { get; set; } = null!;

        /// <summary>
        /// Prompts are loaded with each checklist, and the model makes deleting a checklist cascade
        /// to its prompts.
        /// </summary>
        public DbSet<BatchMoveChecklist> BatchMoveChecklists =>
            new ManagedDbSet<CoreDbContext, BatchMoveChecklist>(this).LazyLoad(m => m.AllPrompts);

        /// <summary>
        /// Boolean, option and text prompts share one table.
        /// </summary>
        public DbSet<MovePrompt> MovePrompts { get; set; } = null!;

        public DbSet<MovePromptValue> MovePromptValues { get; set; } = null!;

        /// <summary>
        /// On SQL Server the RoleId column defaults to the fixed admin role's ID.
        /// </summary>
        public DbSet<AccessToken> AccessTokens => new ScopedDbSet<CoreDbContext, AccessToken>(this);

        public DbSet<DoseLimit> DoseLimits { get; set; } = null!;

        /// <summary>
        /// Contains the ActivityIssueReturnPrompt and AssetTypeIssueReturnPrompt instances.
        /// </summary>
        public DbSet<IssueReturnPrompt> IssueReturnPrompts { get; set; } = null!;

        /// <summary>
        /// Only the activity prompts; the asset-type prompts share the same table.
        /// </summary>
        public IQueryable<ActivityIssueReturnPrompt> ActivityIssueReturnPrompts => IssueReturnPrompts.OfType<ActivityIssueReturnPrompt>();

        /// <summary>
        /// Each of the user-related sets below builds a new ManagedDbSet on every access.
        /// </summary>
        public DbSet<QualificationType> QualificationTypes => new ManagedDbSet<CoreDbContext, QualificationType>(this);

        public DbSet<UserQualification> UserQualifications => new ManagedDbSet<CoreDbContext, UserQualification>(this);

        public DbSet<UserMedical> UserMedicals => new ManagedDbSet<CoreDbContext, UserMedical>(this);

        public DbSet<FitnessCategory> FitnessCategories => new ManagedDbSet<CoreDbContext, FitnessCategory>(this);

        public DbSet<OccupationalCategory> OccupationalCategories => new ManagedDbSet<CoreDbContext, OccupationalCategory>(this);

        public DbSet<PassbookRecord> PassbookRecords => new ManagedDbSet<CoreDbContext, PassbookRecord>(this);
        public DbSet<UserMedicalFitnessCategoryRelationship> UserMedicalFitnessCategoryRelationships { get; set; } = null!;

        /// <summary>
        /// The fixed roles are seeded into this set by HasData in the model and again by Seed at
        /// startup.
        /// </summary>
        public DbSet<Role> Roles => new ManagedDbSet<CoreDbContext, Role>(this);

        /// <summary>
        /// Capabilities are one table-per-hierarchy table, with each type's full name as its
        /// discriminator and a unique Name. Seed matches capabilities by that Name.
        /// </summary>
        public DbSet<Capability> Capabilities { get; set; } = null!;

        public DbSet<Department> Departments { get; set; } = null!;

        public DbSet<Company> Companies { get; set; } = null!;

        public DbSet<DbEntityComment> Comments { get; set; } = null!;

        public DbSet<DbFileEntity> Files { get; set; } = null!;

        /// <summary>
        /// Assigned once in the main constructor and never replaced.
        /// </summary>
        public override DbValidator<CoreDbContext> Validator { get; }

        /// <summary>
        /// Each access builds a new managed wrapper.
        /// </summary>
        public DbSet<SyncClient> SyncClients => new ManagedDbSet<CoreDbContext, SyncClient>(this);

        /// <summary>
        /// Used to establish checkpoints (block counts) to record progress of sync.
        /// </summary>
        public DbSet<SyncOccurrence> SyncOccurrences { get; set; } = null!;


        /// <summary>
        /// Used to record sync failures due to catastrophic errors.
        /// If there are no failures, this table is empty.
        /// </summary>
        public DbSet<SyncFailure> SyncFailures { get; set; } = null!;


        /// <summary>
        /// The queue of changes which need to be processed by sync clients.
        /// </summary>
        public DbSet<SyncQueueItem> SyncQueue { get; set; } = null!;


        /// <summary>
        /// This table tracks changes made to the entities in the database when they are saved into the database.
        /// Deletions of entities and additions/modifications of assets are recorded, indexed by change type,
        /// entity type and timestamp.
        /// </summary>
        public DbSet<ChangeHistoryEntry> ChangeHistory { get; set; } = null!;

        /// <summary>
        /// The outbound client queue and the two host change tables below share the settings
        /// applied by ConfigureSyncChangeEntry.
        /// </summary>
        public DbSet<OutboundClientChangeEntry> SyncClientOutboundQueue { get; set; } = null!;

        /// <summary>
        /// Indexed by change type and entity type, and by originating sync client and change
        /// number.
        /// </summary>
        public DbSet<HostChangeEntry> SyncHostChangeHistory { get; set; } = null!;

        public DbSet<HostFullSyncChangeEntry> SyncHostFullSyncEntries { get; set; } = null!;

        public DbSet<SyncEntryFailure> SyncEntryFailures { get; set; } = null!;

        public DbSet<SyncConflict> SyncConflicts { get; set; } = null!;

        /// <summary>
        /// Gets the history of feeds.
        /// </summary>
        public DbSet<LiveFeed> LiveFeeds { get; set; } = null!;

        /// <summary>
        /// Join entity for the capability–role many-to-many, configured with UsingEntity in
        /// OnModelCreating.
        /// </summary>
        public DbSet<CapabilityRole> CapabilityRoles { get; set; } = null!;

        /// <summary>
        /// Report definitions are scoped and subscriptions are managed; both get mappings from
        /// their own static AddMapping methods.
        /// </summary>
        public DbSet<ReportDefinition> ReportDefinitions => new ScopedDbSet<CoreDbContext, ReportDefinition>(this);
        public DbSet<ReportSubscription> ReportSubscriptions => new ManagedDbSet<CoreDbContext, ReportSubscription>(this);

        public DbSet<LabelPrinter> LabelPrinters { get; set; } = null!;
        public DbSet<LabelPrinterTemplate> LabelPrinterTemplates { get; set; } = null!;

        /// <summary>
        /// Alert levels have their own AddMapping; both alert sets are managed wrappers.
        /// </summary>
        public DbSet<SystemAlertLevel> SystemAlertLevels => new ManagedDbSet<CoreDbContext, SystemAlertLevel>(this);
        public DbSet<SystemAlert> SystemAlerts => new ManagedDbSet<CoreDbContext, SystemAlert>(this);
        /// <summary>
        /// Seed adds each default layer whose ID is not found in this scoped set.
        /// </summary>
        public DbSet<MapLayer> MapLayers => new ScopedDbSet<CoreDbContext, MapLayer>(this);

        /// <summary>
        /// GPS and spatial reference points share one table, and the OfType views below filter it.
        /// </summary>
        public DbSet<ReferencePoint> ReferencePoints => new ScopedDbSet<CoreDbContext, ReferencePoint>(this);
        /// <summary>
        /// GPS, spatial and reference requests share one table.
        /// </summary>
        public DbSet<SamplePointRequest> SamplePointRequests => new ScopedDbSet<CoreDbContext, SamplePointRequest>(this);
        public IQueryable<GpsSamplePointRequest> GpsSamplePointRequests => SamplePointRequests.OfType<GpsSamplePointRequest>();
        public IQueryable<SpatialSamplePointRequest> SpatialSamplePointRequests => SamplePointRequests.OfType<SpatialSamplePointRequest>();
        public IQueryable<ReferenceSamplePointRequest> ReferenceSamplePointRequests => SamplePointRequests.OfType<ReferenceSamplePointRequest>();
        public IQueryable<GpsReferencePoint> GpsReferencePoints => ReferencePoints.OfType<GpsReferencePoint>();
        public IQueryable<SpatialReferencePoint> SpatialReferencePoints => ReferencePoints.OfType<SpatialReferencePoint>();
        /// <summary>
        /// GPS and spatial sample points share one table.
        /// </summary>
        public DbSet<SamplePoint> SamplePoints => new ScopedDbSet<CoreDbContext, SamplePoint>(this);
        public DbSet<ColorBand> ColorBands => new ScopedDbSet<CoreDbContext, ColorBand>(this);

        public DbSet<ColorBandSensorTypeConfig> ColorBandSensorTypeConfigs { get; set; } = null!;

        /// <summary>
        /// Scoped, while the per-sensor-type configurations above are a plain set.
        /// </summary>
        public DbSet<ColorBandConfiguration> ColorBandConfigurations => new ScopedDbSet<CoreDbContext, ColorBandConfiguration>(this);

        public IQueryable<GpsSamplePoint> GpsSamplePoints => SamplePoints.OfType<GpsSamplePoint>();
        public IQueryable<SpatialSamplePoint> SpatialSamplePoints => SamplePoints.OfType<SpatialSamplePoint>();

        /// <summary>
        /// Numeric, boolean and GPS configurations share one table with an explicit Discriminator
        /// column.
        /// </summary>
        public DbSet<SimulationMeasurementConfig> SimulationMeasurementConfigs { get; set; } = null!;
        public DbSet<SimulationSensorConfiguration> SimulationSensorConfigurations { get; set; } = null!;
        public DbSet<ScenarioPointPosition> ScenarioPointPositions { get; set; } = null!;

        public DbSet<ScenarioPointPositionMeasurmentGroupValue> ScenarioPointPositionMeasurmentGroupValues { get; set; } = null!;
        public DbSet<ScenarioMeasurementGroup> ScenarioMeasurementGroups { get; set; } = null!;

        public DbSet<ScenarioMeasurementGroupSensorReference> ScenarioMeasurementGroupSensorReferences { get; set; } = null!;

        /// <summary>
        /// A plain set with no extra mapping in OnModelCreating.
        /// </summary>
        public DbSet<MediaServer> MediaServers { get; set; } = null!;

        public DbSet<LiveFeedStatus> LiveFeedStatuses { get; set; } = null!;

        public DbSet<ScenarioMeasurementGroupMeasurand> ScenarioMeasurementGroupMeasurands { get; set; } = null!;

        /// <summary>
        /// Each access builds a new managed wrapper.
        /// </summary>
        public DbSet<RadioactiveSourceWorkingLifeExtension> RadioactiveSourceWorkingLifeExtensions => new ManagedDbSet<CoreDbContext, RadioactiveSourceWorkingLifeExtension>(this);

        /// <summary>
        /// Dose period summaries have a composite index on user, period type and period start.
        /// </summary>
        public DbSet<DosePeriodSummary> DosePeriodSummaries { get; set; } = null!;

        public DbSet<ActivityDoseSummary> ActivityDoseSummaries { get; set; } = null!;

        /// <summary>
        /// A unique index on UserId and a separate one on RoleId in the model.
        /// </summary>
        public DbSet<NavBarConfiguration> NavBarConfigurations { get; set; } = null!;

        public DbSet<CustomProviderDefinition> CustomProviderDefinitions { get; set; } = null!;

        #region EF Core Methods, useful any time a new type comes into play
        /// <summary>
        /// Summary of model creation:
        /// 1) Set some defaults for model creation (no cascading deletes, ignore mapping incompatible columns in Polymorphic Types etc).
        /// 2) Use the static AddMapping methods of entities to generate the appropriate mappings for the entity.
        /// 3) Apply the remaining mappings (TPH hierarchies, indexes, relationships, defaults and seed data).
        /// </summary>
        /// <param name="modelBuilder"></param>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // These types are listed only to reach their assemblies; types from the same assembly
            // give that assembly again, and it is scanned once per listing.
            var sensorTypeAssemblies = new[]
            {
                typeof(Adr1500SensorType),
                typeof(BioHarnessSensorType),
                typeof(DmcSensorType),
                typeof(EpdSensorType),
                typeof(HeartRateMonitorSensorType),
                typeof(RadEyeSensorType),
                typeof(PackEyeSensorType),
                typeof(RadHaloSensorType),
                typeof(Wam500SensorType),
                typeof(Arm1000SensorType),
                typeof(InterlockSensorType),
                typeof(TldSensorType),
                typeof(RadFlashResult),
                typeof(RadEyeResult)
            }.Select(m => m.Assembly);

            // Every type in those assemblies that derives from SensorSettings, apart from
            // SensorSettings itself, becomes a table-per-hierarchy subtype of the SensorSettings
            // table further down.
            var domainSensorSettings = sensorTypeAssemblies.SelectMany(m => m.GetTypes())
                .Where(m => m != typeof(SensorSettings) && typeof(SensorSettings).IsAssignableFrom(m))
                .ToList();

            // Found the same way as the settings types, and mapped into the SensorResults table
            // further down.
            var domainSensorResults = sensorTypeAssemblies.SelectMany(m => m.GetTypes())
                .Where(m => m != typeof(SensorResult) && typeof(SensorResult).IsAssignableFrom(m))
                .ToList();
            // Added by hand, so it joins the SensorResults hierarchy even though the assembly scan
            // does not reach it.
            domainSensorResults.Add(typeof(DoseAdjustmentResult));

            #region Bulk mapping configurations
            //Make cascades explicit, opting for no cascading deletion.
            foreach (var v in modelBuilder.Model.GetEntityTypes().SelectMany(e => e.GetForeignKeys()))
            {
                // This loop only reaches foreign keys already in the model at this point.
                // Relationships configured later keep EF's defaults unless they set their own,
                // such as the explicit Cascade for checklist prompts and the explicit Restrict
                // calls below.
                v.DeleteBehavior = DeleteBehavior.Restrict;
            }

            /* Concrete SensorTypes are persisted to the AssetTypes table (TPH strategy), with columns corresponding
             * to their properties. These properties need to be ignored to prevent migrations complaining about the mapping. */
            modelBuilder.Entity<SensorType>().Ignore(m => m.MeasurementType);
            // Like the other ignores on SensorType, this keeps a property out of the AssetTypes
            // columns.
            modelBuilder.Entity<SensorType>().Ignore(m => m.Type);
            modelBuilder.Entity<SensorType>().Ignore(m => m.ResultsType);
            modelBuilder.Entity<SensorType>().Ignore(m => m.SettingsType);
            modelBuilder.Entity<SensorType>().Ignore(m => m.MeasurementProperties);
            modelBuilder.Entity<SensorType>().Ignore(m => m.ResultProperties);
            modelBuilder.Entity<SensorType>().Ignore(m => m.SettingsProperties);
            #endregion

            // Each static AddMapping applies that entity's own configuration. The ones that take
            // this can read the context, which the provider checks in this method also do.
            AssetState.AddMapping(modelBuilder);
            Address.AddMapping(modelBuilder);
            ColorBand.AddMapping(modelBuilder);
            TelemetryEvent.AddMapping(modelBuilder);
            // Maps PendingEventType on EventNotification with only EF's default settings.
            modelBuilder.Entity<EventNotification>().Property(notification => notification.PendingEventType);
            ScenarioPointPosition.AddMapping(modelBuilder);
            Sensor.AddMapping(modelBuilder);
            SystemAlertLevel.AddMapping(modelBuilder);
            Zone.AddMapping(modelBuilder);
            HttpEndpoint.AddMapping(modelBuilder);
            TcpEndpoint.AddMapping(modelBuilder);
            // Registers TcpClientEndpoint as an entity type with no extra settings before the
            // Endpoints hierarchy below lists it.
            modelBuilder.Entity<TcpClientEndpoint>();
            QualaNor.Core.DbModels.DisplaySettings.AddMapping(modelBuilder);
            SyncFailure.AddMapping(modelBuilder);
            SyncQueueItem.AddMapping(modelBuilder);
            GpsReferencePoint.AddMapping(modelBuilder);
            GpsSamplePoint.AddMapping(modelBuilder);
            GpsSamplePointRequest.AddMapping(modelBuilder);
            OptionMovePrompt.AddMapping(modelBuilder);
            DataGridConfiguration.AddMapping(modelBuilder);
            BooleanMovePromptValue.AddMapping(modelBuilder);
            TextMovePromptValue.AddMapping(modelBuilder);
            // The routine test definition mapping gets the context as well as the builder.
            RoutineTestDefinition.AddMapping(this, modelBuilder);

            MultiOptionFieldDefinition.AddMapping(modelBuilder);
            MultiOptionFieldValue.AddMapping(modelBuilder);
            OptionFieldDefinition.AddMapping(modelBuilder);
            BooleanFieldValue.AddMapping(modelBuilder);
            // The date-only field value and passive dosimetry mappings also get the context.
            DateOnlyFieldValue.AddMapping(this, modelBuilder);
            PassiveDosimetryRecord.AddMapping(this, modelBuilder);
            TextFieldValue.AddMapping(modelBuilder);
            NumericFieldValue.AddMapping(modelBuilder);
            ChangeHistoryEntry.AddMapping(modelBuilder);
            GpsSimulationMeasurementConfig.AddMapping(modelBuilder);
            SimulationRun.AddMapping(modelBuilder);
            LiveFeed.AddMapping(modelBuilder);

            #region Ignore Properties
            //Ignore properties that would otherwise break migrations.
            modelBuilder.Entity<CustomSensorType>().Ignore(m => m.CustomMeasurementConfiguration);
            #endregion Ignore Properties

            #region Base Entity Property Mappings

            //Mapping to support backwards compatibility.
            modelBuilder.Entity<Capability>()
                .Property<string>("CapabilityType")
                .IsRequired()
                .HasColumnType("nvarchar(200)")
                .HasMaxLength(200);


            // Limits the stored type name to 100 characters; a longer full type name would not fit
            // the column.
            modelBuilder.Entity<ChangeHistoryEntry>()
                .Property(ch => ch.EntityClrTypeFullName).HasMaxLength(100);

            // Serves lookups by change type and entity type over a time range; the single-column
            // Timestamp index serves queries by time alone.
            modelBuilder.Entity<ChangeHistoryEntry>()
                .HasIndex(nameof(ChangeHistoryEntry.ChangeType), nameof(ChangeHistoryEntry.EntityClrTypeFullName), nameof(ChangeHistoryEntry.Timestamp));

            modelBuilder.Entity<ChangeHistoryEntry>()
                .HasIndex(nameof(ChangeHistoryEntry.Timestamp));

            #endregion

            // The DisplayName property is stored in a column named FullName.
            modelBuilder.Entity<SensorType>().Property(m => m.DisplayName).HasColumnName("FullName");

            // HalfLife is an owned value stored in the Nuclides table. Its Unit column defaults to
            // years in the database, and ValueGeneratedNever keeps EF writing the property's own
            // value.
            modelBuilder.Entity<Nuclide>().OwnsOne(n => n.HalfLife, halfLife => halfLife.Property(h => h.Unit).HasDefaultValue(DateTimeIntervalUnit.Year).ValueGeneratedNever());

            #region Polymorphic types

            // AddTphMapping puts the listed subtypes into the named table as one hierarchy.
            modelBuilder.Entity<MenuItem>()
                .ToTable("MenuItems")
                .AddTphMapping(typeof(UrlMenuItem), typeof(GroupMenuItem));

            modelBuilder.Entity<RoutineTestDefinition>()
                .ToTable("RoutineTestDefinitions")
                .AddTphMapping(typeof(MaintenanceDefinition), typeof(ServiceDefinition), typeof(CalibrationDefinition));

            // With ValueGeneratedNever, EF always writes the property's current value on insert.
            // The database default of true therefore fills only rows written outside EF and
            // existing rows when a migration adds the column; the same pattern applies to the
            // defaults below.
            modelBuilder.Entity<RoutineTestDefinition>().Property(m => m.IsEnabled).HasDefaultValue(true).ValueGeneratedNever();

            // New rows written outside EF get a hot-zone radius of 1 km.
            modelBuilder.Entity<ScenarioPoint>().Property(m => m.HotZoneRadiusKm).HasDefaultValue(1d).ValueGeneratedNever();
            
            
            modelBuilder.Entity<ScenarioMeasurementGroup>().Property(m => m.SensorMode).HasDefaultValue(ScenarioMeasurementGroupSensorMode.Unlimited).ValueGeneratedNever();

            modelBuilder.Entity<Zone>().Property(m => m.IsIssueSupported).HasDefaultValue(true).ValueGeneratedNever();
            
            // Rows written outside EF default to TLD-legal dose accounting.
            modelBuilder.Entity<User>().Property(m => m.LegalDoseAccounting).HasDefaultValue(LegalDoseAccounting.TldLegal).ValueGeneratedNever();
            // System administrators are users too: the first admin is created as one, and the login
            // startup state looks for one.
            modelBuilder.Entity<SystemAdminUser>();


            // Rows written outside EF have issue for general use enabled.
            modelBuilder.Entity<DisplaySettings>().Property(m => m.IsIssueForGeneralUseEnabled).HasDefaultValue(true).ValueGeneratedNever();


            // Maintenance, service and calibration results share one table, which the
            // RoutineTestResult indexes below cover.
            modelBuilder.Entity<RoutineTestResult>()
                .ToTable("RoutineTestResults")
                .AddTphMapping(typeof(MaintenanceResult), typeof(ServiceResult), typeof(CalibrationResult));

            // The two reference point kinds share a table.
            modelBuilder.Entity<ReferencePoint>()
                .ToTable("ReferencePoints")
                .AddTphMapping(typeof(GpsReferencePoint),typeof(SpatialReferencePoint));

            // The three request kinds share a table.
            modelBuilder.Entity<SamplePointRequest>()
                .ToTable("SamplePointRequests")
                .AddTphMapping(typeof(GpsSamplePointRequest), typeof(SpatialSamplePointRequest), typeof(ReferenceSamplePointRequest));


            // Serves lookups of an asset's records by issue and return dates.
            modelBuilder.Entity<IssueReturnRecord>().HasIndex(m => new { m.AssetId, m.DateIssued, m.DateReturned });
            // Domain, deleted and returned flags sort ascending and the two dates descending, so
            // within a group the newest records come first.
            modelBuilder.Entity<IssueReturnRecord>().HasIndex(m => new { m.DomainId, m.IsDeleted, m.IsReturned, m.DateReturned, m.DateIssued })
                .IsDescending(false, false, false, true, true);
            // The second index follows the same asset, definition and timestamp order that
            // TestSchedule uses to find the latest result.
            modelBuilder.Entity<RoutineTestResult>().HasIndex(m => new { m.Timestamp });
            modelBuilder.Entity<RoutineTestResult>().HasIndex(m => new { m.AssetId, m.RoutineTestDefinitionId, m.Timestamp });

            // Rows written outside EF allow sync by default.
            modelBuilder.Entity<SyncClient>().Property(m => m.IsSyncAllowed).HasDefaultValue(true).ValueGeneratedNever();

            // The second index adds EntityKey to the same four columns for lookups of a single
            // entity's queue items.
            modelBuilder.Entity<SyncQueueItem>().HasIndex(m => new { m.ClientOrHost, m.SyncProcessorFullName, m.SyncOccurrenceId, m.ChangeType });
            modelBuilder.Entity<SyncQueueItem>().HasIndex(m => new { m.ClientOrHost, m.SyncProcessorFullName, m.SyncOccurrenceId, m.ChangeType, m.EntityKey });

            // Dose summaries are looked up by user, period type and period start.
            modelBuilder.Entity<DosePeriodSummary>().HasIndex(m => new { m.UserId, m.PeriodType, m.PeriodStartDate });

            // Outbound and host change entries are both indexed by change type and entity type;
            // host entries are also indexed by originating client and change number.
            modelBuilder.Entity<OutboundClientChangeEntry>().HasIndex(m => new { m.ChangeType, m.EntityClrTypeFullName });
            modelBuilder.Entity<HostChangeEntry>().HasIndex(m => new { m.ChangeType, m.EntityClrTypeFullName });
            modelBuilder.Entity<HostChangeEntry>().HasIndex(m => new { m.SyncClientOriginatorId, m.ChangeNo });

            // The three sync change entry types get the same shared configuration.
            modelBuilder.Entity<OutboundClientChangeEntry>().ConfigureSyncChangeEntry();
            modelBuilder.Entity<HostChangeEntry>().ConfigureSyncChangeEntry();
            modelBuilder.Entity<HostFullSyncChangeEntry>().ConfigureSyncChangeEntry();

            // Each user, and each role, can have at most one navigation bar configuration.
            modelBuilder.Entity<NavBarConfiguration>().HasIndex(m => new { m.UserId }).IsUnique();
            modelBuilder.Entity<NavBarConfiguration>().HasIndex(m => new { m.RoleId }).IsUnique();

            // All notification target kinds are stored in one NotificationTargets table.
            modelBuilder.Entity<NotificationTarget>()
                .ToTable("NotificationTargets")
                .AddTphMapping(typeof(PersonTarget),
                typeof(GroupTarget),
                typeof(SmsTarget),
                typeof(EmailTarget),
                typeof(PushTarget),
                typeof(RadResponderTarget));

            // Threshold, idle, issue and return triggers share one table.
            modelBuilder.Entity<EventTrigger>()
                .ToTable("EventTriggers")
                .AddTphMapping(
                typeof(ThresholdEventTrigger),
                typeof(SensorIdleEventTrigger),
                typeof(IssueEventTrigger),
                typeof(ReturnEventTrigger));

            // Events use the EventType discriminator set just below.
            modelBuilder.Entity<Event>()
                .ToTable("Events")
                .AddTphMapping(typeof(TelemetryEvent), typeof(DosimetryEvent));

            // Asset types use a column named Discriminator; its base value and default are set
            // further down.
            modelBuilder.Entity<AssetType>()
                .ToTable("AssetTypes")
                .AddTphMapping("Discriminator", typeof(SensorType), typeof(CustomSensorType), typeof(CustomAssetType), typeof(RadioactiveSourceType));

            

            // SimulationSet is listed as its own subtype next to ScenarioSimulationSet.
            modelBuilder.Entity<SimulationSet>()
                .ToTable("SimulationSets")
                .AddTphMapping("Discriminator", typeof(SimulationSet), typeof(ScenarioSimulationSet));

            // Event, report and responder notifications share a table, indexed by Status.
            modelBuilder.Entity<Notification>()
                .ToTable("Notifications")
                .AddTphMapping("Discriminator", typeof(EventNotification), typeof(ReportNotification), typeof(RadResponderNotification));

            modelBuilder.Entity<Notification>().HasIndex(m => m.Status);

            // The base Event type and the column default both use "TelemetryEvent", so a row
            // inserted without an EventType reads back as a telemetry event.
            modelBuilder.Entity<Event>()
                .HasDiscriminator<string>("EventType").HasValue("TelemetryEvent");

            modelBuilder.Entity<Event>()
                .Property("EventType").HasDefaultValue("TelemetryEvent");

            // The base AssetType value and the column default are both "SensorType".
            modelBuilder.Entity<AssetType>()
                .HasDiscriminator<string>("Discriminator").HasValue("SensorType");

            modelBuilder.Entity<AssetType>()
                .Property("Discriminator").HasDefaultValue("SensorType");

            // The two prompt kinds share a table with a Discriminator column.
            modelBuilder.Entity<IssueReturnPrompt>()
                .ToTable("IssueReturnPrompts")
                .AddTphMapping("Discriminator", typeof(ActivityIssueReturnPrompt), typeof(AssetTypeIssueReturnPrompt));

            // The column default is "IssueReturnPrompt".
            modelBuilder.Entity<IssueReturnPrompt>()
                .Property("Discriminator").HasDefaultValue("IssueReturnPrompt");

            // Four asset kinds share the Assets table.
            modelBuilder.Entity<Asset>()
                .ToTable("Assets")
                .AddTphMapping("Discriminator", typeof(Sensor), typeof(CustomAsset), typeof(RadioactiveSource), typeof(EpVehicleSensor));

            // Asset rows inserted without a discriminator default to "Sensor".
            modelBuilder.Entity<Asset>()
                .Property("Discriminator").HasDefaultValue("Sensor");

            // The two rule kinds share one table.
            modelBuilder.Entity<MoveOperationRule>()
                .ToTable("MoveOperationRules")
                .AddTphMapping(typeof(AssetMoveOperationRule), typeof(BatchMoveOperationRule));

            // Prompts and their values are two parallel hierarchies with matching boolean, option
            // and text subtypes.
            modelBuilder.Entity<MovePrompt>()
                .ToTable("MovePrompts")
                .AddTphMapping(typeof(BooleanMovePrompt), typeof(OptionMovePrompt), typeof(TextMovePrompt));

            modelBuilder.Entity<MovePromptValue>().ToTable("MovePromptValues")
                .AddTphMapping(typeof(BooleanMovePromptValue), typeof(OptionMovePromptValue), typeof(TextMovePromptValue));

            // Threshold and alarm-flag criteria share one table.
            modelBuilder.Entity<EventTriggerCriterion>()
                .ToTable("EventTriggerCriteria")                
                .AddTphMapping(typeof(ThresholdEventTriggerCriterion), typeof(AlarmFlagEventTriggerCriterion));

            // The asset move criteria are stored in a table named SensorMoveCriteria, not one
            // named after the class.
            modelBuilder.Entity<AssetMoveCriterion>()
                .ToTable("SensorMoveCriteria")
                .AddTphMapping(typeof(BooleanAssetMoveCriterion), typeof(RelativeDateTimeAssetMoveCriterion), typeof(TagsAssetMoveCriterion));

            // Only one batch criterion subtype is mapped.
            modelBuilder.Entity<BatchMoveCriterion>()
                .ToTable("BatchMoveCriteria")
                .AddTphMapping(typeof(SingleSensorTypeBatchMoveCriterion));

            // All seven endpoint kinds, including the bare inbound and outbound ones, share the
            // Endpoints table.
            modelBuilder.Entity<DbModels.Abstract.Endpoint>()
                .ToTable("Endpoints")
                .AddTphMapping(typeof(HttpEndpoint),
                typeof(TcpEndpoint),
                typeof(TcpClientEndpoint),
                typeof(SerialEndpoint),
                typeof(HttpOutboundEndpoint),
                typeof(OutboundEndpoint),
                typeof(InboundEndpoint));

            // Five view-settings kinds share the ViewSettings table.
            modelBuilder.Entity<ViewSetting>()
                .ToTable("ViewSettings")
                .AddTphMapping(typeof(IssueReturnWizardViewSettings), typeof(IssueReturnTeamViewSettings), typeof(MapHomeViewSettings), typeof(DashboardViewSettings), typeof(VehicleDashboardViewSettings));

            /* Both view settings types share the same SelectedZoneId column. */
            modelBuilder.Entity<DashboardViewSettings>().Property(n => n.SelectedZoneId).HasColumnName("SelectedZoneId");
            // Naming the column on both subtypes makes them share one SelectedZoneId column rather
            // than getting two separate columns.
            modelBuilder.Entity<IssueReturnTeamViewSettings>().Property(n => n.SelectedZoneId).HasColumnName("SelectedZoneId");



            // Sensor-result checks and issue-duration checks share the ReturnChecks table.
            modelBuilder.Entity<ReturnCheck>()
                .ToTable("ReturnChecks")
                .AddTphMapping(typeof(SensorResultCheck), typeof(IssueDurationCheck));

            // GPS and spatial sample points share the SamplePoints table.
            modelBuilder.Entity<SamplePoint>()
                .ToTable("SamplePoints")
                .AddTphMapping(typeof(GpsSamplePoint), typeof(SpatialSamplePoint));

            // A one-to-one link with no navigation on the ReturnCheck side: the foreign key
            // CheckId sits on the return trigger, and deleting a check that a trigger refers to is
            // refused.
            modelBuilder.Entity<ReturnCheck>()
                .HasOne<ReturnEventTrigger>((string)null)
                .WithOne(m => m.Check)
                .HasForeignKey<ReturnEventTrigger>(m => m.CheckId)
                .OnDelete(DeleteBehavior.Restrict);

            // Alarm-flag and threshold check criteria share one table.
            modelBuilder.Entity<SensorResultCheckCriterion>()
                .ToTable("SensorResultCheckCriteria")
                .AddTphMapping(typeof(SensorResultAlarmFlagCheckCriterion), typeof(SensorResultThresholdCheckCriterion));
            
            // The six definition kinds and the six value kinds below are parallel hierarchies in
            // two tables.
            modelBuilder.Entity<CustomFieldDefinition>()
                .ToTable("CustomFieldDefinitions")
                .AddTphMapping(typeof(BooleanFieldDefinition),
                typeof(DateOnlyFieldDefinition),
                typeof(OptionFieldDefinition),
                typeof(TextFieldDefinition),
                typeof(NumericFieldDefinition),
                typeof(MultiOptionFieldDefinition));

            modelBuilder.Entity<CustomFieldValue>()
                .ToTable("CustomFieldValues")
                .AddTphMapping(typeof(BooleanFieldValue),
                typeof(DateOnlyFieldValue),
                typeof(OptionFieldValue),
                typeof(TextFieldValue),
                typeof(NumericFieldValue),
                typeof(MultiOptionFieldValue));
            #endregion Polymorphic types

            #region Alternative method of updating EF core mappings

            // Only the navigation is given; EF works out the inverse side and the kind of
            // relationship.
            modelBuilder.Entity<EventTrigger>().HasMany(m => m.Sensors);


            // Asset states and assets are configured from both ends with matching navigations.
            modelBuilder.Entity<AssetState>().HasMany(m => m.Assets).WithOne(m => m.State);
            modelBuilder.Entity<Asset>().HasMany(m => m.States).WithOne(m => m.Asset);

            // The fitness-category link entity is configured from both sides.
            modelBuilder.Entity<UserMedical>().HasMany(m => m.FitnessCategories).WithOne(m => m.UserMedical);
            modelBuilder.Entity<FitnessCategory>().HasMany(m => m.UserMedicals).WithOne(m => m.FitnessCategory);

            modelBuilder.Entity<TelemetrySession>().HasMany(m => m.Assets).WithOne(m => m.TelemetrySession);

            // Because this comes after the early loop that sets Restrict, the Cascade set here
            // stays in force: deleting a checklist deletes its prompts in the database.
            modelBuilder.Entity<BatchMoveChecklist>().HasMany(m => m.AllPrompts).WithOne(m => m.BatchMoveChecklist).OnDelete(DeleteBehavior.Cascade);
            #endregion

            #region Many to one configurations

            // One-to-one between an asset and its probe, with ProbeId stored on the asset.
            modelBuilder.Entity<Asset>().HasOne(m => m.Probe).WithOne(m => m.LinkedAsset).HasForeignKey<Asset>(m => m.ProbeId);

            #endregion

            #region Many to many configurations

            // Each many-to-many below names an explicit join entity, which is also exposed as its
            // own DbSet on this context.
            modelBuilder.Entity<Activity>()
                .HasMany(m => m.RequiredQualificationTypes)
                .WithMany(m => m.Activities)
                .UsingEntity<ActivityQualificationType>();

            modelBuilder.Entity<Activity>()
                .HasMany(m => m.ActivityIssueReturnPrompts)
                .WithMany(m => m.Activities)
                .UsingEntity<ActivityIssueReturnPromptRelationship>();

            // The join rows between capabilities and roles are stored as CapabilityRole entities.
            modelBuilder.Entity<Capability>()
                .HasMany(m => m.Roles)
                .WithMany(m => m.Capabilities)
                .UsingEntity<CapabilityRole>();

            // Comment attachments link to file entities through their own join entity.
            modelBuilder.Entity<DbEntityComment>()
                .HasMany(m => m.Attachments)
                .WithMany(m => m.Comments)
                .UsingEntity<DbEntityCommentDbFileEntityRelationship>();

            #endregion

            #region One to many configurations

            // Comments reference their user through UserId, with the user's Comments collection as
            // the inverse.
            modelBuilder.Entity<DbEntityComment>().HasOne(m => m.User).WithMany(m => m.Comments).HasForeignKey(m => m.UserId);

            // Users, issuers and returners cannot be deleted while issue records still refer to
            // them.
            modelBuilder.Entity<IssueReturnRecord>().HasOne(m => m.User).WithMany(m => m.IssueReturnRecords).HasForeignKey(m => m.UserId).OnDelete(DeleteBehavior.Restrict);
            modelBuilder.Entity<IssueReturnRecord>().HasOne(m => m.IssuedBy).WithMany().HasForeignKey(m => m.IssuedById).OnDelete(DeleteBehavior.Restrict);
            modelBuilder.Entity<IssueReturnRecord>().HasOne(m => m.ReturnedBy).WithMany().HasForeignKey(m => m.ReturnedById).OnDelete(DeleteBehavior.Restrict);

            #endregion

            #region Indexes

            modelBuilder.Entity<Asset>().HasIndex(m => new { m.AssetTypeId });
            // DateDisabled is part of the unique key. Enabled assets share the default disabled
            // date, so two enabled assets of one type with the same code and serial conflict;
            // disabling one sets its DateDisabled to the save timestamp, which then lets a new
            // enabled asset reuse those values.
            modelBuilder.Entity<Asset>().HasIndex(m => new { m.AssetTypeId, m.UniqueCode, m.SerialNo, m.DateDisabled }).IsUnique();
            modelBuilder.Entity<Asset>().HasIndex(m => new { m.AssetTypeId, m.SerialNo, m.DateDisabled });

            modelBuilder.Entity<AccessToken>().HasIndex(m => new { m.Token });

            // Tag values are unique per deletion date, so a deleted tag does not block a live tag
            // with the same value.
            modelBuilder.Entity<Tag>().HasIndex(m => new { m.Value, m.DateDeleted }).IsUnique();

            // Each custom resource key can occur only once.
            modelBuilder.Entity<CustomResource>().HasIndex(m => m.Key).IsUnique();

            #endregion

            #region Misc. configurations

            // These three entities use prefixed table names instead of names derived from their
            // sets.
            modelBuilder.Entity<IssueReturnRecord>().ToTable("issuereturn_Records");
            modelBuilder.Entity<Activity>().ToTable("issuereturn_Activities");
            modelBuilder.Entity<Zone>().ToTable("issuereturn_Zones");
            #endregion Misc. configurations

            #region Simulation configurations
            // The base config type is mapped along with its three subtypes.
            modelBuilder.Entity<SimulationMeasurementConfig>()
                .ToTable("SimulationMeasurementConfigs")
                .AddTphMapping("Discriminator", typeof(SimulationMeasurementConfig), typeof(NumericSimulationMeasurementConfig), typeof(BooleanSimulationMeasurementConfig), typeof(GpsSimulationMeasurementConfig));
            #endregion Simulation configurations

            // Report mappings also get the context.
            ReportDefinition.AddMapping(this, modelBuilder);
            ReportSubscription.AddMapping(this, modelBuilder);

            // Label printers and templates apply their own mappings.
            LabelPrinter.AddMapping(modelBuilder);
            LabelPrinterTemplate.AddMapping(modelBuilder);

            // The discovered settings types become subtypes of the SensorSettings table.
            var sensorSettigns = modelBuilder.Entity<SensorSettings>().ToTable("SensorSettings");
            sensorSettigns.AddTphMapping(domainSensorSettings.ToArray());

            // The discovered result types, plus the dose adjustment result, become subtypes of the
            // SensorResults table.
            var sensorResults = modelBuilder.Entity<SensorResult>().ToTable("SensorResults");
            sensorResults.AddTphMapping(domainSensorResults.ToArray());

            // Without a call-context locator (a context made before the host, such as the
            // migration preflight), the capability subclasses are found in the assembly, so the
            // model is the same either way. The discriminator is each type's FullName.
            var domainCapabilities = CallContextServiceLocator.Locator?.ServiceProvider.GetService<IEnumerable<Capability>>();
            // Registered capability instances supply their runtime types when a locator and
            // provider are available; otherwise every non-abstract Capability subtype in
            // Capability's own assembly is used.
            var capabilityTypes = domainCapabilities?.Select(m => m.GetType()).ToArray()
                ?? typeof(Capability).Assembly.GetTypes().Where(m => !m.IsAbstract && typeof(Capability).IsAssignableFrom(m)).ToArray();

            var capabilities = modelBuilder.Entity<Capability>().ToTable("Capabilities");
            capabilities.AddTphMapping(m => m.FullName, capabilityTypes);
            // Seed matches capabilities by Name, and this index lets the database enforce that a
            // name occurs only once.
            modelBuilder.Entity<Capability>().HasIndex(m => new { m.Name }).IsUnique();

            // The public status properties are left out of the model, and the lower-case members
            // are mapped to columns named AlarmStatus, ErrorStatus and OperatingStatus.
            var epdResults = modelBuilder.Entity<BaseEpdResult>();
            epdResults.Ignore(m => m.OperatingStatus);
            epdResults.Ignore(m => m.ErrorStatus);
            epdResults.Ignore(m => m.AlarmStatus);

            epdResults.Property(m => m.alarmStatus).HasColumnName("AlarmStatus");
            epdResults.Property(m => m.errorStatus).HasColumnName("ErrorStatus");
            epdResults.Property(m => m.operatingStatus).HasColumnName("OperatingStatus");

            // These Mk2 EPD settings are kept out of the SensorSettings table.
            var epdSettings = modelBuilder.Entity<Mk2EpdSettings>();
            epdSettings.Ignore(m => m.BatteryLoadtestIntervalMinutes);
            epdSettings.Ignore(m => m.ChirpRate);
            epdSettings.Ignore(m => m.CommsTimeoutSeconds);
            epdSettings.Ignore(m => m.CountDownTime);
            epdSettings.Ignore(m => m.DoseIncThresh);
            epdSettings.Ignore(m => m.GeneralControl);
            epdSettings.Ignore(m => m.InhibitTimeoutSeconds);
            epdSettings.Ignore(m => m.MaxTransmitIntervalCount);
            epdSettings.Ignore(m => m.MinTransmitIntervalSeconds);
            epdSettings.Ignore(m => m.RandomiseWindow);
            epdSettings.Ignore(m => m.ReturnForReadTime);
            epdSettings.Ignore(m => m.SelfTestIntervalMinutes);
            epdSettings.Ignore(m => m.TeleBaudRate);

            // Everything after this sees the model as the base call leaves it, so the loops over
            // entity types and properties below also cover anything it configures.
            base.OnModelCreating(modelBuilder);

            #region Hippocampus Sync

            //Entities which should be synced get an index on the DateSyncModified column for better performance
            //when querying those entities with that column in the predicate.
            foreach (var entityType in modelBuilder.Model.GetEntityTypes().Where(m => m.ClrType.IsAssignableTo(typeof(ISyncableEntity))))
            {
                // Each entity type that implements ISyncableEntity gets an index on
                // DateSyncModified, the column the save pipeline stamps on every insert and
                // update.
                modelBuilder.Entity(entityType.ClrType).HasIndex(nameof(ISyncableEntity.DateSyncModified));
            }
            #endregion


            #region SQL Server appropriate columntype strings

            // The explicit column type is set only for SQL Server; other providers keep their
            // default mapping.
            if (Database.IsSqlServer())
            {
                modelBuilder.Entity<TelemetryEvent>().Property(e => e.Timestamp).HasColumnType("datetimeoffset(7)");
            }

            #endregion

            #region Remaining DateTimeOffsets for DbEntities (for completeness)
            // Every DateTimeOffset property in the model gets the year-1 UTC default.
            // ValueGeneratedNever keeps EF writing the entity's own value.
            foreach (var property in modelBuilder.GetPropertiesOfType<DateTimeOffset>())
            {
                property.HasDefaultValue(DEFAULT_DATETIMEOFFSET).ValueGeneratedNever();
            }
            #endregion

            #region Seed data Migration support

            // The roles are changed after this call. HasData cannot seed navigations, so their
            // capability lists are cleared, and their audit dates are fixed so the seed data is
            // identical on every build.
            var roles = JsonCopier.Copy(FixedRoleProvider.Instance.AllFixedRoles.ToArray());

            foreach (var role in roles)
            {
                role.Capabilities.Clear();
                role.DateCreated = DEFAULT_DATETIMEOFFSET;
                role.DateModified = DEFAULT_DATETIMEOFFSET;
                role.DateSyncCreated = DEFAULT_DATETIMEOFFSET;
                role.DateSyncModified = DEFAULT_DATETIMEOFFSET;
            }

            // Seeding the fixed roles in the model lets a migration create them; Seed also adds or
            // updates them at startup.
            modelBuilder.Entity<Role>().HasData(roles);

            if (Database.IsSqlServer())
            {
                // On SQL Server, users and access tokens without an explicit role default to the
                // fixed admin role in the database.
                modelBuilder.Entity<User>().Property(m => m.RoleId).HasDefaultValue(FixedRoleProvider.Instance.AdminRole.ID).ValueGeneratedNever();
                modelBuilder.Entity<AccessToken>().Property(m => m.RoleId).HasDefaultValue(FixedRoleProvider.Instance.AdminRole.ID).ValueGeneratedNever();
            }
            #endregion

            #region Value converter configurations
            // GpsLocation is kept out of the model as an entity type before the value converters
            // are configured.
            modelBuilder.Ignore<GpsLocation>();
            // Runs after nearly all other mappings, so the converters are applied to the model
            // those mappings have built.
            this.ConfigureValueConverters(modelBuilder);
            #endregion Value converter configurations
            #region SQL Server specific mappings

            if (Database.IsSqlServer())
            {
                // On SQL Server the start time is stored in a time column through the nullable
                // converter.
                modelBuilder.Entity<DoseLimit>().Property(m => m.PeriodStartTime).HasColumnType("time")
                    .HasConversion<TimeSpan?>(new NullableTimeOnlyConverter());
            }


            #endregion SQL Server specific mappings
        }
        #endregion EF Core methods
        /// <summary>
        /// Fills reference data in a fixed order and saves after each step: asset types,
        /// capabilities, modules, fixed roles, occupational categories, map layers, then a default
        /// endpoint. Roles come after capabilities because they are joined against the saved
        /// capability rows. Any exception is logged and rethrown.
        /// </summary>
        public void Seed(IServiceProvider container)
        {
            try
            {
                // With automatic detection off, edits to loaded entities are found only by the
                // explicit DetectChanges calls before saving. Add tracks new entities by itself,
                // so the steps that only add need no DetectChanges call.
                ChangeTracker.AutoDetectChangesEnabled = false;

                var domain = container.GetRequiredService<Domain>();

                // Full access to the domain is kept after Seed returns, since it is not restored
                // in finally.
                Auth = AuthContext.GetFullDomainAccess(domain.ID);

                var userManager = container.GetRequiredService<UserManager<ApplicationUser>>();

                var licenseHelper = container.GetRequiredService<ILicenseHelper>();
                var licenseInfo = licenseHelper.GetLicense();

                //Retrieve all asset types from the container, then exclude those that are not licensed.
                var assettypes = container.GetRequiredService<IEnumerable<AssetType>>().AsQueryable().ExcludeUnlicensedSensorTypes(licenseInfo).ToArray();
                var sensorTypes = assettypes.OfType<SensorType>();

                if (assettypes != null && assettypes.Any())
                {
                    foreach (var assetType in assettypes)
                    {                        
                        // Each asset type is matched by ID through the plain AssetTypes set.
                        var dbAssetType = this.AssetTypes.FirstOrDefault(m => m.ID == assetType.ID);

                        if (dbAssetType == null)
                        {
                            this.AssetTypes.Add(assetType);
                        }
                        else
                        {
                            // An existing row keeps its other stored values; only Name, and for
                            // sensor types the three fields below, are copied. A type filtered out
                            // as unlicensed is neither updated nor removed.
                            dbAssetType.Name = assetType.Name;
                            // Both sides are type-checked, so if the stored row is a different
                            // subtype from the registered type, only Name is changed.
                            if (assetType is SensorType sensorType)
                            {
                                if (dbAssetType is SensorType dbSensorType)
                                {
                                    dbSensorType.MeasurementTypeName = sensorType.MeasurementTypeName;
                                    dbSensorType.TypeName = sensorType.TypeName;
                                    dbSensorType.IsAutoTrimEnabled = sensorType.IsAutoTrimEnabled;
                                }
                            }

                            // For radioactive source types, IsSealed is also copied when both
                            // sides are that subtype.
                            if (assetType is RadioactiveSourceType _radioactiveSourceType)
                            {
                                if (dbAssetType is RadioactiveSourceType _dbAssetType)
                                {
                                    _dbAssetType.IsSealed = _radioactiveSourceType.IsSealed;
                                }
                            }
                        }
                    }
                    this.ChangeTracker.DetectChanges();
                    // Goes through this class's SaveChanges, so the sanitizers, scope rules and
                    // validation run on seeded entities too.
                    SaveChanges();
                }
                else
                {
                    log.Warn(m => m("No asset types available for seed"));
                }

                var capabilities = container.GetRequiredService<IEnumerable<Capability>>().ToArray();

                if (capabilities != null && capabilities.Any())
                {
                    foreach (var capability in capabilities)
                    {
                        // A capability that fails Validate throws, which stops the seed and
                        // reaches the catch block.
                        capability.Validate();
                        // Capabilities are matched by Name; existing ones are left unchanged and
                        // only missing names are added.
                        var dbCapability = this.Capabilities.FirstOrDefault(m => m.Name == capability.Name);

                        if (dbCapability == null)
                        {
                            this.Capabilities.Add(capability);
                        }
                    }
                    SaveChanges();
                }
                else
                {
                    log.Warn(m => m($"No capabilities available for seed"));
                }

                var moduleRegistrations = container.GetRequiredService<IEnumerable<IModuleRegistration>>().ToArray();

                if (moduleRegistrations != null && moduleRegistrations.Any())
                {
                    foreach (var moduleInfo in moduleRegistrations.Select(m => m.ModuleInfo!))
                    {
                        // Find checks tracked entities before querying the database.
                        var dbModule = this.Modules.Find(moduleInfo.ID);

                        if (dbModule == null)
                        {
                            dbModule = moduleInfo;
                            this.Modules.Add(dbModule);
                        }
                        else if (dbModule.Name != moduleInfo.Name)
                        {
                            dbModule.Name = moduleInfo.Name;
                        }

                        // Every registered module, new or existing, is marked loaded; modules in
                        // the table without a registration keep their stored flag.
                        dbModule.IsLoaded = true;
                    }
                    this.ChangeTracker.DetectChanges();
                    SaveChanges();
                }
                else
                {
                    log.Warn(m => m("No ModuleInfo available for seed"));
                }
                
                // The shared provider instance is changed by the config call below and by the
                // capability assignment in the loop.
                var fixedRoleProvider = FixedRoleProvider.Instance;

                //Get the fixed role-en masse capability config.
                var _fixedRoleCabilityConfig = container.GetRequiredService<IFixedRoleCapabilityConfig>();

                //Configure our fixed roles.
                _fixedRoleCabilityConfig.ConfigureCapabilities(fixedRoleProvider);

                // AsEnumerable makes the join run in memory, and the query runs again for each
                // fixed role.
                var caps = Capabilities.AsEnumerable();

                foreach (var fixedRole in fixedRoleProvider.AllFixedRoles)
                {
                    // Keeps the database instances whose names match the role's configured
                    // capabilities. For example, a role configured with A, B and C where only A
                    // and C exist in the database ends up with A and C.
                    fixedRole.Capabilities = caps.Join(fixedRole.Capabilities, m => m.Name, n => n.Name, (m, n) => m).ToArray();
                    // Capabilities are included so the stored role arrives with its current
                    // capability list.
                    var dbRole = this.Roles.Include(m => m.Capabilities).FirstOrDefault(m => m.ID == fixedRole.ID);

                    if (dbRole == null)
                    {
                        // The provider's own role instance is added and tracked.
                        Roles.Add(fixedRole);
                    }
                    else
                    {
                        dbRole.Update(fixedRole);
                    }
                }

                this.ChangeTracker.DetectChanges();
                SaveChanges();
                
                // Default categories are added only when the set is empty; an existing set is
                // never topped up.
                if (!OccupationalCategories.Any())
                {
                    foreach (var oc in DefaultOccupationalCategoryProvider.All)
                    {
                        OccupationalCategories.Add(oc);
                    }

                    SaveChanges();
                }

                //Add default map layers.
                foreach (var mapLayer in MapLayer.DEFAULT_MAP_LAYERS)
                {
                    // Each default layer is matched by ID; existing layers are not updated.
                    var dbMapLayer = this.MapLayers.FirstOrDefault(m => m.ID == mapLayer.ID);

                    if (dbMapLayer == null)
                    {
                        this.MapLayers.Add(mapLayer);
                    }
                }
                SaveChanges();

                // The check runs through the scoped Endpoints set under the full domain access set
                // at the start.
                if (!this.Endpoints.Exists())
                {
                    // The default is a single token-authenticated HTTP endpoint that creates
                    // sensors automatically.
                    HttpEndpoint[] defaultEndpoints = [new HttpEndpoint{ Template = "SensorInterface", AuthenticationType = AuthenticationType.Token, IsAutoCreateSensorsEnabled = true}];
                    this.AddRange(defaultEndpoints);
                    SaveChanges();
                }
            }
            catch (Exception ex)
            {
                log.Error("An error occurred when seeding the database.", ex);
                // Rethrows after logging, so the caller still sees the failure.
                throw;
            }
            finally
            {
                // Runs on success and on failure, so automatic change detection is always switched
                // back on.
                ChangeTracker.AutoDetectChangesEnabled = true;
            }
        }

        /// <summary>
        /// Runs before validation or saving: sanitizers, asset enable rules, tag cleanup, serial
        /// trimming, scope filling, comment authors and sync dates, in that order. Several steps
        /// depend on that order. While IsSyncing is set, entities of synced types are skipped by
        /// every step that uses GetChangeEntries.
        /// </summary>
        public override int SaveChanges()
        {
            // One timestamp is used for the whole save, so every date stamped here and every
            // change-history row share it.
            var timestamp = DateTimeOffsetProvider.Current.UtcNow;

            var saveRequest = new SaveRequest() { Timestamp = timestamp};

            // A save with nothing added, modified or deleted returns 0 without running sanitizers
            // or validation.
            if (!ChangeTracker.Entries().Any(m => m.State == EntityState.Deleted || m.IsModified() || m.State == EntityState.Added))
            {
                return 0;
            }

            EntityEntry[] modified;

            // The scope comes from the ambient locator. Without one, no sanitizers run, and the
            // scope is disposed once they finish.
            using (var scope = CallContextServiceLocator.Locator?.ServiceProvider.CreateScope())
            {
                var sanitizers = scope?.ServiceProvider.GetServices<IEntitySanitizer>() ?? Enumerable.Empty<IEntitySanitizer>();

                foreach (var sanitizer in sanitizers)
                {
                    // Sanitizers run before every rule below, so those rules see the sanitized
                    // values.
                    sanitizer.Sanitize(this, saveRequest);
                }
            }

            /* If an asset has had its deleted state changed, its Enabled status is reset, so that it is excluded
             * from queries which generally exclude disabled and deleted items. */
            foreach (var asset in GetChangeEntries<Asset>()
                         .Where(m => m.State != EntityState.Unchanged)
                         .Where(m => !m.OriginalValues["IsDeleted"].Equals(m.CurrentValues["IsDeleted"]))
                         .Select(m => m.Entity))
            {
                // Flipping IsDeleted either way disables the asset, so deleting and restoring both
                // leave it disabled. This must run before the DateDisabled loop, which then sees
                // the changed IsEnabled. Added assets are not caught here because their original
                // and current values match.
                asset.IsEnabled = false;
            }


            /* If a database object has had it's enabled/disabled state updated, the DateDisabled property is 
             * updated as well. */
            foreach (var modifiedEntity in this.GetChangeEntries<Asset>().Where(m =>
                                                                                (m.IsModified() && !m.OriginalValues["IsEnabled"].Equals(m.CurrentValues["IsEnabled"])) || 
                                                                                (m.State == EntityState.Added && !(bool)m.CurrentValues["IsEnabled"])))
            {
                // Enabling sets the shared default date and disabling sets the save timestamp. For
                // example, an asset switched from enabled to disabled at 10:00 gets DateDisabled
                // 10:00, and one added already disabled gets it too.
                modifiedEntity.Entity!.DateDisabled = modifiedEntity.Entity.IsEnabled ? Asset.DATE_DISABLED_DEFAULT_VALUE : timestamp;

                if (!modifiedEntity.Entity.IsEnabled)
                {
                    // Disables are logged with the entity and the auth context; enables are not.
                    log.Info(m => m("{0} has been disabled by {1}.", modifiedEntity.Entity, Auth));
                }
            }

            /* Unused tags should be removed if they are related to no entities. */
            foreach (var group in GetChangeEntries<DbEntityTag>().Where(m => m.State == EntityState.Deleted).Select(m => m.Entity).GroupBy(m => m.TagId))
            {
                //The unmodified tags for our entity (everything in Tag.DbEntities where ID isn't removed or added) and the added DbEntityTag entries in .Local
                if (!DbEntityTags.Local.Where(m => !group.Select(n => n.ID).Contains(m.ID)).Any(m => m.TagId == group.Key))
                {
                    // Only when neither the local links nor the stored links, leaving out those
                    // being deleted, still use the tag is it removed. This costs one database
                    // query per affected tag.
                    if (!DbEntityTags.Where(m => !group.Select(n => n.ID).Contains(m.ID)).Any(m => m.TagId == group.Key))
                    {
                        // First throws if no tag with that ID exists.
                        var tag = Tags.First(m => m.ID == group.Key);
                        Tags.Remove(tag);
                    }
                }
            }

            /* Remove leading zeros from the serial numbers of added sensors if trim is enabled for their sensor type */
            foreach (var sensor in GetChangeEntries<Sensor>().Where(m => m.State == EntityState.Added).Select(m => m.Entity)
                         .Where(m => (m.SensorType ?? SensorTypes.First(n => n.ID == m.AssetTypeId)).IsAutoTrimEnabled))
            {
                // Uses the loaded SensorType, or else one query by AssetTypeId, which throws if
                // none matches. For example, serial 000123 becomes 123, 000 becomes an empty
                // string, and null stays null.
                sensor.SerialNo = sensor.SerialNo?.TrimStart('0');
            }
         
            /* Assets, Users, Customers, Facilities all have a scope (domain, customer, or facility). When created by 
             * access of this type, we set the scope as default. */
            if (Auth.DomainId != null)
            {
                // Applies only when the auth context has a domain. The added entities are copied
                // into an array first. For example, with auth domain D and customer C and no
                // facility, a new asset with customer X gets domain D, keeps customer X and keeps
                // its facility.
                foreach (var entity in GetChangeEntries().Where(m => m.State == EntityState.Added).Select(m => m.Entity).OfType<IScopeManagedEntity>().ToArray())
                {
                    //This is not applicable for any SystemAdminUsers, since SystemAdminUsers are global and do not have Customers or Facilities.
                    if (entity is not SystemAdminUser)
                    {
                        entity.DomainId = Auth.DomainId.Value;
                    }

                    if (Auth.CustomerId != null && entity.CustomerId == null)
                    {
                        entity.CustomerId = Auth.CustomerId.Value;
                    }

                    if (Auth.FacilityId != null && entity.FacilityId == null)
                    {
                        entity.FacilityId = Auth.FacilityId.Value;
                    }
                }
            }

            /* Comments without a commenter are assumed to have been made by the current user, or the empty GUID. */
            foreach (var comment in GetChangeEntries<DbEntityComment>().Where(m => m.State == EntityState.Added).Select(m => m.Entity).Where(m => !m.IsSystemGenerated))
            {
                // ReSharper disable once AccessToModifiedClosure
                if (comment.CommenterId == null || comment.CommenterId == Guid.Empty)
                {
                    // Non-system comments without a commenter get the current user's ID, or
                    // Guid.Empty when the auth context has no ID.
                    comment.CommenterId = Auth.Id ?? Guid.Empty;
                }
            }

            // Deleted entries come through too but match neither branch, so they are not stamped.
            // Entities skipped while syncing keep the dates and source IDs they arrived with.
            foreach (var c in GetChangeEntries<ISyncableEntity>())
            {
                if (c.State == EntityState.Added)
                {
                    // An insert gets identical created and modified dates and clears both source
                    // IDs.
                    c.Entity.DateCreated = timestamp;
                    c.Entity.DateSyncCreated = timestamp;
                    c.Entity.SyncSourceCreatedId = null;
                    c.Entity.DateModified = timestamp;
                    c.Entity.DateSyncModified = timestamp;
                    c.Entity.SyncSourceModifiedId = null;
                }
                else if (c.IsModified())
                {
                    // An update changes only the modified dates and source ID; the created values
                    // stay.
                    c.Entity.DateModified = timestamp;
                    c.Entity.DateSyncModified = timestamp;
                    c.Entity.SyncSourceModifiedId = null;
                }
            }

            // The snapshot is taken after all the rules above, so it includes tags marked for
            // removal and the values set by the earlier steps.
            modified = GetChangeEntries().ToArray();

            _ = Auth.IsSystemAdmin;

            // The validation request carries the shared timestamp and that snapshot of changed
            // entries.
            var dbValidationRequest = new Validation.DbValidationRequest(timestamp, modified);

            //some ways of modifying CoreDbContext will completely bypass the validation stage for a much quicker save.
            return this.SaveChangesOptions.SuppressValidation ? SaveChanges(dbValidationRequest) : ValidateAndSaveChanges(dbValidationRequest);
        }

        /// <summary>
        /// Adds change-history rows for deleted entities with a Guid ID and for inserted or
        /// modified assets, then calls the base save. SaveChanges reaches this either directly,
        /// when validation is suppressed, or through ValidateAndSaveChanges.
        /// </summary>
        protected override int SaveChanges(Validation.DbValidationRequest validationRequest)
        {
            foreach (var entry in validationRequest.Entries.Where(m => m.State == EntityState.Deleted))
            {
                // Deleted entities without a Guid ID property get no history row.
                if (entry.CurrentValues.TryGetValue<Guid>("ID", out var dbEntityID))
                {
                    var dbEntityType = entry.Entity.GetType();
                    var changeHistoryEntry = new ChangeHistoryEntry()
                    {
                        ChangeType = ChangeType.Delete,
                        EntityClrType = dbEntityType,
                        EntityId = dbEntityID,
                        Timestamp = validationRequest.Timestamp,
                    };

                    // Rows added here are not in validationRequest.Entries, which was captured
                    // before.
                    this.ChangeHistory.Add(changeHistoryEntry);
                }
            }
            // Assets alone get insert and update history; other entity types get only deletion
            // history.
            foreach (var entry in validationRequest.Entries.Where(m => m.Entity is Asset && (m.State == EntityState.Added || m.IsModified())))
            {
                if (entry.CurrentValues.TryGetValue<Guid>("ID", out var dbEntityID))
                {
                    ICollection<PropertyChangingEventArgs>? propertyChanges = default;

                    //For modifications only the modified properties are recorded, for additions all non-null property values are recorded. 
                    //Properties known to be audit column values are excluded from modifications.
                    if (entry.IsModified())
                    {
                        // Only changed properties are kept, minus every property name on
                        // ISyncableEntity and CustomFieldValue.
                        var args = System.Data.Entity.ChangeTrackerExtensions.CreateModifiedArgs(entry);
                        propertyChanges = args.ModifiedProperties
                            .Where(m => !CHANGEHISTORY_IGNORE_PROPERTIES.Contains(m.PropertyName)).ToArray();
                    }
                    else
                    {
                        // An insert records each property with a non-null value as a new value.
                        var dict = entry.Entity.AsDictionary();
                        propertyChanges = dict.Where(m => m.Value != null).Select(m => new PropertyChangingEventArgs(m.Key) { NewValue = m.Value }).ToArray();
                    }
                    var dbEntityType = entry.Entity.GetType();
                    // Entries that are not Added reach here only when modified, so they become
                    // updates.
                    var changeType = entry.State == EntityState.Added ? ChangeType.Insert : ChangeType.Update;

                    // UserId is filled only when the auth context is a user; other access types
                    // leave it null.
                    var changeHistoryEntry = new ChangeHistoryEntry()
                    {
                        ChangeType = changeType,
                        EntityClrType = dbEntityType,
                        EntityId = dbEntityID,
                        Timestamp = validationRequest.Timestamp,
                        UserId = Auth.AccessType != AccessType.User ? null : Auth.Id,
                        Changes = propertyChanges,
                    };
                    
                    this.ChangeHistory.Add(changeHistoryEntry);
                }
            }

            // The history rows are now tracked as additions before the base save runs.
            return base.SaveChanges(validationRequest);
        }

        #region SaveChanges helper methods
        /// <summary>
        /// Gets changed entities within the loaded context.
        /// </summary>
        /// <returns></returns>
        private IEnumerable<EntityEntry> GetChangeEntries()
        {
            // Evaluated lazily, so each caller's filters run when it enumerates, against the
            // change tracker's state at that time.
            var entries = 
                this.ChangeTracker
                .Entries()
                .Where(m => m.State == EntityState.Added || m.State == EntityState.Deleted || m.State == EntityState.Modified);

            if(IsSyncing)
            {
                // The synced types are worked out again on every call, each time through a new
                // HostSyncManager.
                var syncedTypes = GetSyncedEntityTypes();

                // Matches exact runtime types, so a subclass of a synced type that is not itself
                // listed is not excluded.
                entries = entries.Where(m => !syncedTypes.Contains(m.Entity.GetType()));
            }

            return entries;
        }

        /// <summary>
        /// Gets changed entities within the loaded context of a given type.
        /// </summary>
        /// <typeparam name="T">A subclass of DbEntity</typeparam>
        /// <returns></returns>
        private IEnumerable<EntityEntry<T>> GetChangeEntries<T>() where T : class
        {
            // Same filters as the untyped version, limited to entries of type T.
            var entries =
                this.ChangeTracker
                .Entries<T>()
                .Where(m => m.State == EntityState.Added || m.State == EntityState.Deleted || m.State == EntityState.Modified);

            if (IsSyncing)
            {
                var syncedTypes = GetSyncedEntityTypes();

                entries = entries.Where(m => !syncedTypes.Contains(m.Entity.GetType()));
            }

            return entries;
        }

        /// <summary>
        /// Returns the CLR entity type of each processor in a new HostSyncManager built on this
        /// context.
        /// </summary>
        private IReadOnlyCollection<Type> GetSyncedEntityTypes()
        {
            var sync = new HostSyncManager(this);
            var syncedTypes = sync.Processors.Select(m => m.EntityClrType).ToArray();
            return syncedTypes;
        }
        #endregion SaveChanges helper methods
    }
}
