using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;
using System;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20161216155158_InitialCreate")]
    partial class InitialCreate
    {
        /// <summary>
        /// Records the model this migration brings the database to. Entity types are named by
        /// string, so the file keeps compiling after the model classes are renamed or moved. Edits
        /// here change what later migrations are diffed against, not the database itself.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {

            // Records the tooling that produced this model. It is metadata only and creates no
            // schema.
            modelBuilder.HasAnnotation("ProductVersion", "1.1.0-rtm-22752");

            // Root of a table-per-hierarchy family. Rows from every endpoint subtype are told
            // apart by the EndpointType discriminator below.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.Endpoint", b =>
                {
                    // Guid keys marked ValueGeneratedOnAdd get a value from Entity Framework when
                    // the entity is added with an empty Guid. Setting a non-empty Guid before
                    // saving keeps that value.
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();
                    // Nullable customer and facility ids let a row be scoped to a customer, to a
                    // facility, or to neither. The same pattern repeats on most entities below.
                    b.Property<Guid?>("CustomerId");
                    b.Property<DateTime>("DateCreated");
                    b.Property<DateTime?>("DateDeleted");
                    b.Property<Guid>("DomainId");
                    // The discriminator is required because every row must name its concrete type.
                    // A null value would leave the row unreadable as any entity in the hierarchy.
                    b.Property<string>("EndpointType")
                        .IsRequired();
                    b.Property<Guid?>("FacilityId");
                    b.Property<bool>("IsAutoCreateSensorsEnabled");
                    b.Property<bool>("IsDeleted");
                    b.Property<string>("ProviderName");
                    b.Property<string>("SensorType");
                    b.Property<string>("SerialNo");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.ToTable("Endpoints");

                    // Rows with the value "Endpoint" load as the base type. Subtypes register
                    // their own values further down, and each value must be unique within the
                    // hierarchy.
                    b.HasDiscriminator<string>("EndpointType").HasValue("Endpoint");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.EventTrigger", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();
                    // Nullable TimeSpan, so a trigger may have no auto-close timeout at all.
                    b.Property<TimeSpan?>("AutoCloseTimeout");
                    b.Property<Guid?>("CustomerId");
                    b.Property<DateTime>("DateCreated");
                    b.Property<DateTime?>("DateDeleted");
                    b.Property<Guid>("DomainId");
                    b.Property<string>("EventTriggerType")
                        .IsRequired();
                    b.Property<Guid?>("FacilityId");
                    b.Property<bool>("IsDeleted");
                    b.Property<string>("Name");
                    b.Property<int>("Priority");
                    // Non-nullable Guid, so every trigger must reference a sensor type.
                    b.Property<Guid>("SensorTypeId");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("SensorTypeId");

                    b.ToTable("EventTriggers");

                    // The discriminator values for this hierarchy are "EventTrigger",
                    // "SensorIdleEventTrigger" and "ThresholdEventTrigger". Renaming a subtype's
                    // value leaves existing rows pointing at a value no type claims.
                    b.HasDiscriminator<string>("EventTriggerType").HasValue("EventTrigger");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.NotificationTarget", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();
                    b.Property<Guid?>("CustomerId");
                    b.Property<DateTime>("DateCreated");
                    b.Property<DateTime?>("DateDeleted");
                    b.Property<Guid>("DomainId");
                    // Non-nullable, so a notification target cannot exist without its event
                    // trigger.
                    b.Property<Guid>("EventTriggerId");
                    b.Property<Guid?>("FacilityId");
                    b.Property<bool>("IsDeleted");
                    b.Property<string>("NotificationTargetType")
                        .IsRequired();
                    // These two flags choose independently whether a target is told when an event
                    // opens and when it closes. Both may be false.
                    b.Property<bool>("NotifyOnClose");
                    b.Property<bool>("NotifyOnCreate");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("EventTriggerId");

                    b.HasIndex("FacilityId");

                    b.ToTable("NotificationTargets");

                    b.HasDiscriminator<string>("NotificationTargetType").HasValue("NotificationTarget");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.ViewSetting", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();
                    b.Property<DateTime>("DateCreated");
                    b.Property<DateTime?>("DateDeleted");
                    b.Property<bool>("IsDeleted");
                    // A view setting may belong to an access token, to a user, or to both, since
                    // both keys are nullable.
                    b.Property<Guid?>("TokenId");
                    b.Property<Guid?>("UserId");
                    b.Property<string>("ViewSettingType")
                        .IsRequired();

                    b.HasKey("ID");

                    b.HasIndex("TokenId");

                    b.HasIndex("UserId");

                    b.ToTable("ViewSettings");

                    b.HasDiscriminator<string>("ViewSettingType").HasValue("ViewSetting");
                });

            // Tokens are not in a hierarchy, so this table has no discriminator.
            modelBuilder.Entity("QualaNor.Core.DbModels.AccessToken", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();
                    b.Property<Guid?>("CustomerId");
                    b.Property<DateTime>("DateCreated");
                    b.Property<DateTime?>("DateDeleted");
                    // A null DateExpires is stored as-is. This model sets no expiry rule of its
                    // own.
                    b.Property<DateTime?>("DateExpires");
                    b.Property<Guid>("DomainId");
                    b.Property<Guid?>("FacilityId");
                    b.Property<bool>("IsDeleted");
                    b.Property<DateTime?>("LastUsed");
                    b.Property<string>("Name");
                    b.Property<string>("SourceAddress");
                    b.Property<string>("Token");
                    b.Property<string>("URL");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.ToTable("AccessTokens");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Activity", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();
                    b.Property<string>("ActivityCode");
                    b.Property<Guid?>("CustomerId");
                    b.Property<DateTime>("DateCreated");
                    b.Property<DateTime?>("DateDeleted");
                    b.Property<Guid>("DomainId");
                    b.Property<DateTime?>("EndDate");
                    b.Property<Guid?>("FacilityId");
                    b.Property<bool>("IsDeleted");
                    b.Property<bool>("IsEnabled");
                    b.Property<string>("Name");
                    b.Property<Guid>("SensorTypeId");
                    b.Property<DateTime?>("StartDate");
                    b.Property<Guid?>("ZoneId");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("SensorTypeId");

                    b.HasIndex("ZoneId");

                    // The table names use an "issuereturn_" prefix that the class name does not
                    // carry. The mapping depends on this explicit ToTable call.
                    b.ToTable("issuereturn_Activities");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ActivityThreshold", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();
                    // Non-nullable, so every threshold belongs to exactly one activity.
                    b.Property<Guid>("ActivityId");
                    b.Property<string>("Name");
                    b.Property<string>("PropertyName");
                    b.Property<Guid>("SensorTypeId");
                    // Double column. Comparisons against it are subject to floating-point
                    // rounding.
                    b.Property<double>("ThresholdValue");

                    b.HasKey("ID");

                    b.HasIndex("ActivityId");

                    b.HasIndex("SensorTypeId");

                    b.ToTable("issuereturn_ActivityThresholds");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Address", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();
                    b.Property<string>("City");
                    b.Property<DateTime>("DateCreated");
                    b.Property<DateTime?>("DateDeleted");
                    b.Property<bool>("IsDeleted");
                    b.Property<string>("State");
                    b.Property<string>("ZipCode");
                    // The CLR property is lower-case "street", but the column is named "Street".
                    // Renaming the property without keeping HasColumnName would rename the column
                    // in the next migration.
                    b.Property<string>("street")
                        .HasColumnName("Street");

                    b.HasKey("ID");

                    b.ToTable("Addresses");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Customer", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();
                    b.Property<Guid?>("AddressId");
                    b.Property<string>("ContactName");
                    b.Property<DateTime>("DateCreated");
                    b.Property<DateTime?>("DateDeleted");
                    b.Property<Guid>("DomainId");
                    b.Property<string>("EmailAddress");
                    b.Property<bool>("IsDeleted");
                    b.Property<string>("Name");
                    b.Property<string>("Telephone");

                    b.HasKey("ID");

                    b.HasIndex("AddressId");

                    b.ToTable("Customers");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.DisplaySettings", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();
                    b.Property<Guid?>("CustomerId");
                    b.Property<DateTime>("DateCreated");
                    b.Property<DateTime?>("DateDeleted");
                    b.Property<Guid>("DomainId");
                    b.Property<string>("DoseRateUnit");
                    b.Property<string>("DoseUnit");
                    b.Property<Guid?>("FacilityId");
                    b.Property<bool>("IsDeleted");
                    b.Property<bool>("IsMappingEnabled");
                    b.Property<bool>("IsPinEntryEnabled");
                    b.Property<string>("TemperatureUnit");
                    b.Property<Guid?>("TokenId");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("TokenId");

                    b.ToTable("DisplaySettings");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Event", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();
                    b.Property<Guid?>("CustomerId");
                    b.Property<DateTime?>("DateClosed");
                    b.Property<DateTime>("DateCreated");
                    b.Property<DateTime?>("DateDeleted");
                    b.Property<string>("Description");
                    b.Property<Guid>("DomainId");
                    b.Property<Guid?>("FacilityId");
                    b.Property<bool>("IsDeleted");
                    b.Property<bool>("IsOpen");
                    b.Property<string>("Name");
                    b.Property<int>("Priority");
                    b.Property<Guid?>("SensorId");
                    // Explicit datetime2(7) keeps full 100-nanosecond precision. The other
                    // DateTime columns carry no such annotation here.
                    b.Property<DateTime>("Timestamp")
                        .HasAnnotation("SqlServer:ColumnType", "datetime2(7)");
                    b.Property<Guid?>("TriggerId");
                    // Lower-case CLR names map to capitalised columns. Events, Sensors and Zones
                    // all follow this pattern, so the column names must stay in step if the
                    // properties change.
                    b.Property<double?>("latitude")
                        .HasColumnName("Latitude");
                    b.Property<double?>("longitude")
                        .HasColumnName("Longitude");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("SensorId");

                    b.HasIndex("TriggerId");

                    b.ToTable("Events");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();
                    b.Property<string>("EventTriggerCriterionType")
                        .IsRequired();
                    // Non-nullable. The relationship below ties this key to ThresholdEventTrigger
                    // rather than to the base trigger, so criteria attach only to threshold
                    // triggers.
                    b.Property<Guid>("EventTriggerId");
                    b.Property<string>("PropertyName");

                    b.HasKey("ID");

                    b.HasIndex("EventTriggerId");

                    b.ToTable("EventTriggerCriteria");

                    b.HasDiscriminator<string>("EventTriggerCriterionType").HasValue("EventTriggerCriterion");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Facility", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();
                    b.Property<Guid?>("AddressId");
                    b.Property<string>("ContactName");
                    b.Property<Guid?>("CustomerId");
                    b.Property<DateTime>("DateCreated");
                    b.Property<DateTime?>("DateDeleted");
                    b.Property<Guid>("DomainId");
                    b.Property<string>("EmailAddress");
                    b.Property<bool>("IsDeleted");
                    b.Property<string>("Name");
                    b.Property<string>("Telephone");

                    b.HasKey("ID");

                    b.HasIndex("AddressId");

                    b.HasIndex("CustomerId");

                    b.ToTable("Facilities");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.IssueReturnRecord", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();
                    b.Property<Guid?>("ActivityId");
                    // ApprovalBatchNo and ApprovalStatus are plain ints in this model. Any meaning
                    // for their values comes from code outside the schema.
                    b.Property<int>("ApprovalBatchNo");
                    b.Property<int>("ApprovalStatus");
                    b.Property<Guid?>("CustomerId");
                    b.Property<DateTime>("DateCreated");
                    b.Property<DateTime?>("DateDeleted");
                    // DateIssued is required while DateReturned is nullable. A null DateReturned
                    // is the only sign in the schema that a dosimeter has not been returned.
                    b.Property<DateTime>("DateIssued");
                    b.Property<DateTime?>("DateReturned");
                    b.Property<Guid>("DomainId");
                    b.Property<Guid?>("FacilityId");
                    b.Property<bool>("IsDeleted");
                    b.Property<bool>("IsManual");
                    // SensorId and UserId are non-nullable, so every issue/return record names
                    // both a sensor and a user. Activity, zone and result are optional.
                    b.Property<Guid>("SensorId");
                    // A record may exist before any result is linked to it.
                    b.Property<Guid?>("SensorResultId");
                    b.Property<Guid>("UserId");
                    b.Property<Guid?>("ZoneId");

                    b.HasKey("ID");

                    b.HasIndex("ActivityId");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("SensorId");

                    b.HasIndex("SensorResultId");

                    b.HasIndex("UserId");

                    b.HasIndex("ZoneId");

                    b.ToTable("issuereturn_Records");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ScopedModule", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();
                    b.Property<Guid?>("CustomerId");
                    b.Property<DateTime>("DateCreated");
                    b.Property<DateTime?>("DateDeleted");
                    b.Property<Guid>("DomainId");
                    b.Property<Guid?>("FacilityId");
                    b.Property<bool>("IsDeleted");
                    b.Property<Guid>("ModuleId");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("ModuleId");

                    b.ToTable("ScopedModules");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ScopedSensorSettings", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();
                    b.Property<Guid?>("CustomerId");
                    b.Property<DateTime>("DateCreated");
                    b.Property<DateTime?>("DateDeleted");
                    b.Property<Guid>("DomainId");
                    b.Property<Guid?>("FacilityId");
                    b.Property<bool>("IsDeleted");
                    b.Property<Guid>("SensorSettingsId");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("SensorSettingsId");

                    b.ToTable("ScopedSensorSettings");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Sensor", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();
                    b.Property<DateTime?>("CalibrationDueDate");
                    b.Property<Guid?>("CustomerId");
                    b.Property<DateTime>("DateCreated");
                    b.Property<DateTime?>("DateDeleted");
                    b.Property<Guid>("DomainId");
                    // The upper-case "ID" suffix differs from the other foreign keys. The
                    // relationship below refers to this exact spelling.
                    b.Property<Guid?>("EventTriggerID");
                    b.Property<Guid?>("FacilityId");
                    // Non-nullable TimeSpan, so every sensor has an idle timeout, which may be
                    // zero.
                    b.Property<TimeSpan>("IdleTimeout");
                    b.Property<bool>("IsDeleted");
                    b.Property<bool>("IsEnabled");
                    b.Property<bool>("IsStatic");
                    b.Property<DateTime?>("LastCalibratedDate");
                    b.Property<string>("Name");
                    b.Property<Guid?>("ScopedSensorSettingsId");
                    b.Property<Guid>("SensorTypeId");
                    b.Property<string>("SerialNo");
                    // Stored flag. This model keeps nothing that updates it when the settings
                    // change.
                    b.Property<bool>("SettingsInSync");
                    b.Property<double?>("latitude")
                        .HasColumnName("Latitude");
                    b.Property<double?>("longitude")
                        .HasColumnName("Longitude");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("EventTriggerID");

                    b.HasIndex("FacilityId");

                    b.HasIndex("ScopedSensorSettingsId");

                    b.HasIndex("SensorTypeId");

                    b.ToTable("Sensors");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.SensorReader", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();
                    // Non-nullable, so a reader must have an access token. Its zone is required
                    // too.
                    b.Property<Guid>("AccessTokenId");
                    b.Property<Guid?>("CustomerId");
                    b.Property<DateTime>("DateCreated");
                    b.Property<DateTime?>("DateDeleted");
                    b.Property<Guid>("DomainId");
                    b.Property<Guid?>("FacilityId");
                    b.Property<bool>("IsDeleted");
                    b.Property<string>("Name");
                    b.Property<string>("SerialNo");
                    b.Property<Guid>("ZoneId");

                    b.HasKey("ID");

                    b.HasIndex("AccessTokenId");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("ZoneId");

                    b.ToTable("SensorReaders");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.User", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();
                    b.Property<string>("CellPhoneNumber");
                    b.Property<Guid?>("CustomerId");
                    b.Property<DateTime>("DateCreated");
                    b.Property<DateTime?>("DateDeleted");
                    b.Property<DateTime?>("DoB");
                    b.Property<Guid>("DomainId");
                    b.Property<string>("EmailAddress");
                    b.Property<Guid?>("FacilityId");
                    b.Property<string>("FirstName");
                    // Stored as an int. The model sets no range on it.
                    b.Property<int>("Gender");
                    b.Property<bool>("IsDeleted");
                    b.Property<bool>("IsEnabled");
                    b.Property<string>("LastName");
                    // PIN is kept as a plain string column in this model.
                    b.Property<string>("Pin");
                    b.Property<string>("UserNumber");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.ToTable("Users");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Zone", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();
                    b.Property<Guid?>("CustomerId");
                    b.Property<DateTime>("DateCreated");
                    b.Property<DateTime?>("DateDeleted");
                    b.Property<Guid>("DomainId");
                    b.Property<Guid?>("FacilityId");
                    b.Property<bool>("IsDeleted");
                    b.Property<string>("Name");
                    b.Property<double?>("latitude")
                        .HasColumnName("Latitude");
                    b.Property<double?>("longitude")
                        .HasColumnName("Longitude");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.ToTable("issuereturn_Zones");
                });

            modelBuilder.Entity("QualaNor.Modules.Module", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();
                    b.Property<string>("Name");
                    b.Property<string>("TypeName");

                    b.HasKey("ID");

                    b.ToTable("Modules");
                });

            modelBuilder.Entity("QualaNor.SensorTypes.SensorResult", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();
                    // Root of the result hierarchy. EpdResult is the only subtype registered in
                    // this model.
                    b.Property<string>("SensorResultType")
                        .IsRequired();
                    b.Property<string>("SerialNo");

                    b.HasKey("ID");

                    b.ToTable("SensorResults");

                    b.HasDiscriminator<string>("SensorResultType").HasValue("SensorResult");
                });

            modelBuilder.Entity("QualaNor.SensorTypes.SensorResultAmendment", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();
                    // AmendedById, NewResultsId and OldResultsId have no indexes or relationships
                    // configured here, so they are plain columns with no foreign-key constraint.
                    // OldResultsId is nullable, which allows an amendment with no prior result.
                    b.Property<Guid>("AmendedById");
                    b.Property<DateTime>("AmendmentDate");
                    b.Property<string>("Description");
                    b.Property<Guid>("NewResultsId");
                    b.Property<Guid?>("OldResultsId");

                    b.HasKey("ID");

                    b.ToTable("SensorResultAmendments");
                });

            modelBuilder.Entity("QualaNor.SensorTypes.SensorSettings", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();
                    b.Property<DateTime>("DateCreated");
                    b.Property<DateTime?>("DateDeleted");
                    b.Property<string>("GroupName");
                    b.Property<bool>("IsDeleted");
                    b.Property<string>("SensorSettingsType")
                        .IsRequired();

                    b.HasKey("ID");

                    b.ToTable("SensorSettings");

                    b.HasDiscriminator<string>("SensorSettingsType").HasValue("SensorSettings");
                });

            modelBuilder.Entity("QualaNor.SensorTypes.SensorType", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();
                    b.Property<string>("FullName");
                    b.Property<string>("MeasurementTypeName");
                    b.Property<string>("Name");
                    b.Property<string>("TypeName");

                    b.HasKey("ID");

                    b.ToTable("SensorTypes");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Endpoints.HttpEndpoint", b =>
                {
                    // The subtype shares the base type's key and discriminator.
                    // HasDiscriminator().HasValue sets the string stored in EndpointType for its
                    // rows.
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.Endpoint");

                    b.Property<string>("Template");

                    b.ToTable("HttpEndpoint");

                    b.HasDiscriminator().HasValue("HttpEndpoint");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Endpoints.TcpEndpoint", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.Endpoint");

                    // Non-nullable int, so rows of this subtype always carry a port, which may be
                    // zero.
                    b.Property<int>("Port");

                    b.ToTable("TcpEndpoint");

                    b.HasDiscriminator().HasValue("TcpEndpoint");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.SensorIdleEventTrigger", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.EventTrigger");

                    b.Property<TimeSpan>("SensorIdleTimeout");

                    b.ToTable("SensorIdleEventTrigger");

                    b.HasDiscriminator().HasValue("SensorIdleEventTrigger");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTrigger", b =>
                {
                    // This subtype adds no columns. It exists to own the criteria relationship and
                    // to get its own discriminator value.
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.EventTrigger");


                    b.ToTable("ThresholdEventTrigger");

                    b.HasDiscriminator().HasValue("ThresholdEventTrigger");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.EmailTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                    b.Property<string>("EmailAddress");

                    b.ToTable("EmailTarget");

                    b.HasDiscriminator().HasValue("EmailTarget");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.GroupTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                    // No relationship is configured on UserGroupID, so any Guid is accepted.
                    b.Property<Guid>("UserGroupID");

                    b.ToTable("GroupTarget");

                    b.HasDiscriminator().HasValue("GroupTarget");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.PersonTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                    // Required user reference. The cascade at the end of the file removes these
                    // rows when the user is deleted.
                    b.Property<Guid>("UserId");

                    b.HasIndex("UserId");

                    b.ToTable("PersonTarget");

                    b.HasDiscriminator().HasValue("PersonTarget");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.SmsTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                    b.Property<string>("SmsNumber");

                    b.ToTable("SmsTarget");

                    b.HasDiscriminator().HasValue("SmsTarget");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.DashboardViewSettings", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                    // DashboardViewSettings and IssueReturnTeamViewSettings both name the column
                    // "SelectedZoneId" explicitly so they share one column in the hierarchy.
                    // Changing either name splits it into two columns.
                    b.Property<Guid?>("SelectedZoneId")
                        .HasColumnName("SelectedZoneId");

                    b.ToTable("DashboardViewSettings");

                    b.HasDiscriminator().HasValue("DashboardViewSettings");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.IssueReturnTeamViewSettings", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                    b.Property<bool>("IsAudibleAlarmEnabled");
                    b.Property<bool>("IsFlashOnAlarmEnabled");
                    b.Property<bool>("IsHideOnIdleEnabled");
                    b.Property<bool>("IsLogScaleEnabled");
                    b.Property<bool>("IsMaxValueMarkerVisible");
                    b.Property<bool>("IsValueVisible");
                    b.Property<Guid?>("SelectedZoneId")
                        .HasColumnName("SelectedZoneId");

                    b.ToTable("IssueReturnTeamViewSettings");

                    b.HasDiscriminator().HasValue("IssueReturnTeamViewSettings");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.IssueReturnWizardViewSettings", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                    b.Property<Guid?>("SelectedReaderId");

                    b.ToTable("IssueReturnWizardViewSettings");

                    b.HasDiscriminator().HasValue("IssueReturnWizardViewSettings");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.MapHomeViewSettings", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                    b.Property<bool>("IsAutoZoomEnabled");
                    b.Property<bool>("IsDataHistoryVisible");
                    // A string, unlike the Guid selections on the sibling settings types.
                    b.Property<string>("SelectedMapId");

                    b.ToTable("MapHomeViewSettings");

                    b.HasDiscriminator().HasValue("MapHomeViewSettings");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.AlarmFlagEventTriggerCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion");

                    b.Property<bool>("AlarmValue");

                    b.ToTable("AlarmFlagEventTriggerCriterion");

                    b.HasDiscriminator().HasValue("AlarmFlagEventTriggerCriterion");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTriggerCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion");

                    // Stored as an int. This model does not define how its values map to
                    // comparison operators.
                    b.Property<int>("ComparisonType");
                    b.Property<double>("ThresholdValue");

                    b.ToTable("ThresholdEventTriggerCriterion");

                    b.HasDiscriminator().HasValue("ThresholdEventTriggerCriterion");
                });

            modelBuilder.Entity("QualaNor.SensorTypes.Epd.EpdResult", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorResult");

                    // The Hp07 and Hp10 values are non-nullable while the neutron values are
                    // nullable. A result without neutron data stores nulls there, not zeros.
                    b.Property<int>("AlarmStatus");
                    b.Property<int>("BcCounts");
                    b.Property<int>("EepromBadsectors");
                    b.Property<int>("EpdClock");
                    b.Property<int>("ErrorStatus");
                    b.Property<int>("FbCounts");
                    b.Property<int>("FuncFlags");
                    b.Property<int>("HgCounts");
                    b.Property<double>("Hp07Dose");
                    b.Property<double>("Hp07DoseAlarm");
                    b.Property<double>("Hp07PeakRate");
                    b.Property<DateTime>("Hp07PeakTime");
                    b.Property<double>("Hp07RateOffAlarm");
                    b.Property<double>("Hp07RateOnAlarm");
                    b.Property<double>("Hp07TotalDose");
                    b.Property<double>("Hp10Dose");
                    b.Property<double>("Hp10DoseAlarm");
                    b.Property<double>("Hp10PeakRate");
                    b.Property<DateTime>("Hp10PeakTime");
                    b.Property<double>("Hp10RateOffAlarm");
                    b.Property<double>("Hp10RateOnAlarm");
                    b.Property<double>("Hp10TotalDose");
                    b.Property<int>("HwVer");
                    b.Property<int>("IssueCount");
                    b.Property<int>("Knocks");
                    b.Property<double?>("NeutronDose");
                    b.Property<double?>("NeutronDoseAlarm");
                    b.Property<double?>("NeutronPeakRate");
                    b.Property<DateTime?>("NeutronPeakTime");
                    b.Property<double?>("NeutronRateOffAlarm");
                    b.Property<double?>("NeutronRateOnAlarm");
                    b.Property<double?>("NeutronTotalDose");
                    b.Property<int>("OffTime");
                    b.Property<int>("OperatingStatus");
                    b.Property<int>("OtherAlarms");
                    b.Property<int>("QualityData");
                    b.Property<int>("RealTime");
                    b.Property<int>("Resets");
                    b.Property<int>("SgCounts");
                    b.Property<int>("SwVer");

                    b.ToTable("EpdResult");

                    b.HasDiscriminator().HasValue("EpdResult");
                });

            modelBuilder.Entity("QualaNor.SensorTypes.Adr1500.Adr1500Settings", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorSettings");

                    // AlarmLevel and CalibrationFactor are doubles with no range set in the model.
                    b.Property<double>("AlarmLevel");
                    b.Property<int>("AlarmType");
                    b.Property<double>("CalibrationFactor");
                    b.Property<bool>("RhCorrect");

                    b.ToTable("Adr1500Settings");

                    b.HasDiscriminator().HasValue("Adr1500Settings");
                });

            modelBuilder.Entity("QualaNor.SensorTypes.Epd.EpdSettings", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorSettings");

                    // EpdSettings and Adr1500Settings are sibling subtypes of SensorSettings and
                    // are told apart by SensorSettingsType.
                    b.Property<double>("Hp07Scalar");
                    b.Property<double>("Hp10DoseAlarmThreshold");
                    b.Property<double>("Hp10DoseRateAlarmThreshold");
                    b.Property<double>("Hp10DoseRateWarningThreshold");

                    b.ToTable("EpdSettings");

                    b.HasDiscriminator().HasValue("EpdSettings");
                });

            // From here on the same entities are revisited to declare relationships. The property
            // blocks must come first so that every key property exists before it is referenced.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.Endpoint", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany()
                        .HasForeignKey("CustomerId");

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany()
                        .HasForeignKey("FacilityId");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.EventTrigger", b =>
                {
                    // "Triggers" on the customer and facility lists the triggers scoped to them.
                    // The customer and facility keys stay nullable, so the relationship is
                    // optional.
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany("Triggers")
                        .HasForeignKey("CustomerId");

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany("Triggers")
                        .HasForeignKey("FacilityId");

                    b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                        .WithMany()
                        .HasForeignKey("SensorTypeId");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.NotificationTarget", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany()
                        .HasForeignKey("CustomerId");

                    // Required relationship, because EventTriggerId is non-nullable.
                    b.HasOne("QualaNor.Core.DbModels.Abstract.EventTrigger", "EventTrigger")
                        .WithMany("NotificationTargets")
                        .HasForeignKey("EventTriggerId");

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany()
                        .HasForeignKey("FacilityId");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.ViewSetting", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.AccessToken", "Token")
                        .WithMany()
                        .HasForeignKey("TokenId");

                    b.HasOne("QualaNor.Core.DbModels.User", "User")
                        .WithMany()
                        .HasForeignKey("UserId");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.AccessToken", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany()
                        .HasForeignKey("CustomerId");

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany()
                        .HasForeignKey("FacilityId");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Activity", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany()
                        .HasForeignKey("CustomerId");

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany()
                        .HasForeignKey("FacilityId");

                    b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                        .WithMany()
                        .HasForeignKey("SensorTypeId");

                    b.HasOne("QualaNor.Core.DbModels.Zone", "Zone")
                        .WithMany("Activities")
                        .HasForeignKey("ZoneId");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ActivityThreshold", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Activity", "Activity")
                        .WithMany("Thresholds")
                        .HasForeignKey("ActivityId");

                    b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                        .WithMany()
                        .HasForeignKey("SensorTypeId");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Customer", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Address", "Address")
                        .WithMany()
                        .HasForeignKey("AddressId");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.DisplaySettings", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany()
                        .HasForeignKey("CustomerId");

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany()
                        .HasForeignKey("FacilityId");

                    b.HasOne("QualaNor.Core.DbModels.AccessToken", "Token")
                        .WithMany()
                        .HasForeignKey("TokenId");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Event", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany("Events")
                        .HasForeignKey("CustomerId");

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany("Events")
                        .HasForeignKey("FacilityId");

                    b.HasOne("QualaNor.Core.DbModels.Sensor", "Sensor")
                        .WithMany("Events")
                        .HasForeignKey("SensorId");

                    // Nullable TriggerId, so an event can exist without a trigger, for example one
                    // raised by other means.
                    b.HasOne("QualaNor.Core.DbModels.Abstract.EventTrigger", "Trigger")
                        .WithMany("Events")
                        .HasForeignKey("TriggerId");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion", b =>
                {
                    // The principal is ThresholdEventTrigger, not the abstract EventTrigger. A
                    // criterion whose EventTriggerId names a SensorIdleEventTrigger would not
                    // match this relationship.
                    b.HasOne("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTrigger", "EventTrigger")
                        .WithMany("EventTriggerCriteria")
                        .HasForeignKey("EventTriggerId");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Facility", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Address", "Address")
                        .WithMany()
                        .HasForeignKey("AddressId");

                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany("Facilities")
                        .HasForeignKey("CustomerId");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.IssueReturnRecord", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Activity", "Activity")
                        .WithMany("Records")
                        .HasForeignKey("ActivityId");

                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany()
                        .HasForeignKey("CustomerId");

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany()
                        .HasForeignKey("FacilityId");

                    b.HasOne("QualaNor.Core.DbModels.Sensor", "Sensor")
                        .WithMany()
                        .HasForeignKey("SensorId");

                    // Links to the base SensorResult, so any subtype, currently EpdResult, can be
                    // attached.
                    b.HasOne("QualaNor.SensorTypes.SensorResult", "SensorResult")
                        .WithMany()
                        .HasForeignKey("SensorResultId");

                    b.HasOne("QualaNor.Core.DbModels.User", "User")
                        .WithMany()
                        .HasForeignKey("UserId");

                    b.HasOne("QualaNor.Core.DbModels.Zone", "Zone")
                        .WithMany()
                        .HasForeignKey("ZoneId");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ScopedModule", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany()
                        .HasForeignKey("CustomerId");

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany()
                        .HasForeignKey("FacilityId");

                    b.HasOne("QualaNor.Modules.Module", "Module")
                        .WithMany()
                        .HasForeignKey("ModuleId");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ScopedSensorSettings", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany()
                        .HasForeignKey("CustomerId");

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany()
                        .HasForeignKey("FacilityId");

                    b.HasOne("QualaNor.SensorTypes.SensorSettings", "SensorSettings")
                        .WithMany()
                        .HasForeignKey("SensorSettingsId");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Sensor", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany("Sensors")
                        .HasForeignKey("CustomerId");

                    // No navigation on the Sensor side, only the trigger's "Sensors" collection.
                    // The foreign key name must match the "EventTriggerID" spelling used above.
                    b.HasOne("QualaNor.Core.DbModels.Abstract.EventTrigger")
                        .WithMany("Sensors")
                        .HasForeignKey("EventTriggerID");

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany("Sensors")
                        .HasForeignKey("FacilityId");

                    // The sensor's settings come from ScopedSensorSettings, which links to a
                    // SensorSettings row. A sensor with a null ScopedSensorSettingsId has no
                    // settings in this model.
                    b.HasOne("QualaNor.Core.DbModels.ScopedSensorSettings", "ScopedSensorSettings")
                        .WithMany("Sensors")
                        .HasForeignKey("ScopedSensorSettingsId");

                    b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                        .WithMany()
                        .HasForeignKey("SensorTypeId");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.SensorReader", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.AccessToken", "AccessToken")
                        .WithMany()
                        .HasForeignKey("AccessTokenId");

                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany()
                        .HasForeignKey("CustomerId");

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany()
                        .HasForeignKey("FacilityId");

                    // Required, because ZoneId is non-nullable on SensorReader.
                    b.HasOne("QualaNor.Core.DbModels.Zone", "Zone")
                        .WithMany("SensorReaders")
                        .HasForeignKey("ZoneId");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.User", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany("Users")
                        .HasForeignKey("CustomerId");

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany("Users")
                        .HasForeignKey("FacilityId");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Zone", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany()
                        .HasForeignKey("CustomerId");

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany()
                        .HasForeignKey("FacilityId");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.PersonTarget", b =>
                {
                    // This is the only relationship with an explicit cascade. Deleting a User
                    // deletes its PersonTarget rows, while ViewSettings and IssueReturnRecords
                    // that point at the user set no delete behaviour here.
                    b.HasOne("QualaNor.Core.DbModels.User", "User")
                        .WithMany()
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.Cascade);
                });
        }
    }
}
