#pragma warning disable 219, 612, 618
#nullable disable

using System;
using Microsoft.EntityFrameworkCore;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    partial class AddAutoTrimSetting
    {
        /// <inheritdoc />
        protected override void BuildTargetModel(Microsoft.EntityFrameworkCore.ModelBuilder modelBuilder)
        {
            // This describes the whole schema as it stands after this step. Later migrations are
            // diffed against it, so it must agree with the entity classes and Up. The annotation
            // only records the tooling version.
            modelBuilder.HasAnnotation("ProductVersion", "5.0.7");

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.Endpoint", b =>
            {
                // Keys are byte arrays stored as BLOB. No value generation is set up, so each ID
                // must be set before insert.
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                b.Property<byte[]>("CustomerId").HasColumnType("BLOB");
                // Dates are held as TEXT, so SQL ordering and comparison are by string. They
                // follow time order only if every value uses the same format.
                b.Property<string>("DateCreated").IsRequired().HasColumnType("TEXT");
                b.Property<string>("DateDeleted").HasColumnType("TEXT");
                // DomainId is required while CustomerId and FacilityId are optional. The same
                // pattern recurs on most scoped tables below.
                b.Property<byte[]>("DomainId").IsRequired().HasColumnType("BLOB");
                b.Property<string>("EndpointType").IsRequired().HasColumnType("TEXT");
                b.Property<byte[]>("FacilityId").HasColumnType("BLOB");
                // Boolean flags are stored as INTEGER 0 or 1.
                b.Property<bool>("IsAutoCreateSensorsEnabled").HasColumnType("INTEGER");
                b.Property<bool>("IsDeleted").HasColumnType("INTEGER");
                b.Property<bool>("IsEnabled").HasColumnType("INTEGER");
                b.Property<string>("ProviderName").HasColumnType("TEXT");
                b.Property<string>("SensorType").HasColumnType("TEXT");
                b.Property<string>("SerialNo").HasColumnType("TEXT");
                b.HasKey("ID");
                b.HasIndex("CustomerId");
                b.HasIndex("FacilityId");
                b.ToTable("Endpoints");
                // EndpointType stores the HasValue string of each row's type, for example
                // "TcpEndpoint". Stored rows must keep matching strings, so renaming a value needs
                // a data update.
                b.HasDiscriminator<string>("EndpointType").HasValue("Endpoint");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.EventTrigger", b =>
            {
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                // A nullable TimeSpan is stored as TEXT, and null leaves the timeout unset.
                b.Property<TimeSpan?>("AutoCloseTimeout").HasColumnType("TEXT");
                b.Property<byte[]>("CustomerId").HasColumnType("BLOB");
                b.Property<string>("DateCreated").IsRequired().HasColumnType("TEXT");
                b.Property<string>("DateDeleted").HasColumnType("TEXT");
                b.Property<byte[]>("DomainId").IsRequired().HasColumnType("BLOB");
                b.Property<string>("EventTriggerType").IsRequired().HasColumnType("TEXT");
                b.Property<byte[]>("FacilityId").HasColumnType("BLOB");
                b.Property<bool>("IsDeleted").HasColumnType("INTEGER");
                b.Property<string>("Name").HasColumnType("TEXT");
                b.Property<int>("Priority").HasColumnType("INTEGER");
                b.Property<byte[]>("SensorTypeId").IsRequired().HasColumnType("BLOB");
                b.HasKey("ID");
                b.HasIndex("CustomerId");
                b.HasIndex("FacilityId");
                b.HasIndex("SensorTypeId");
                b.ToTable("EventTriggers");
                // This uses the same single-table scheme: EventTriggerType tells the trigger
                // subtypes apart within EventTriggers.
                b.HasDiscriminator<string>("EventTriggerType").HasValue("EventTrigger");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.MoveOperationRule", b =>
            {
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                b.Property<string>("DateCreated").IsRequired().HasColumnType("TEXT");
                b.Property<string>("DateDeleted").HasColumnType("TEXT");
                b.Property<bool>("IsCompulsory").HasColumnType("INTEGER");
                b.Property<bool>("IsDeleted").HasColumnType("INTEGER");
                // MoveType is an integer enum shared by rules, checklists and batch records.
                b.Property<string>("MoveOperationRuleType").IsRequired().HasColumnType("TEXT");
                b.Property<int>("MoveType").HasColumnType("INTEGER");
                b.Property<string>("Name").HasColumnType("TEXT");
                // SensorTypeId is optional here, unlike BatchMoveChecklist where it is required.
                b.Property<byte[]>("SensorTypeId").HasColumnType("BLOB");
                b.HasKey("ID");
                b.HasIndex("SensorTypeId");
                b.ToTable("MoveOperationRules");
                b.HasDiscriminator<string>("MoveOperationRuleType").HasValue("MoveOperationRule");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.NotificationTarget", b =>
            {
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                b.Property<byte[]>("CustomerId").HasColumnType("BLOB");
                b.Property<string>("DateCreated").IsRequired().HasColumnType("TEXT");
                b.Property<string>("DateDeleted").HasColumnType("TEXT");
                b.Property<byte[]>("DomainId").IsRequired().HasColumnType("BLOB");
                b.Property<byte[]>("EventTriggerId").IsRequired().HasColumnType("BLOB");
                b.Property<byte[]>("FacilityId").HasColumnType("BLOB");
                b.Property<bool>("IsDeleted").HasColumnType("INTEGER");
                b.Property<string>("NotificationTargetType").IsRequired().HasColumnType("TEXT");
                b.Property<bool>("NotifyOnClose").HasColumnType("INTEGER");
                b.Property<bool>("NotifyOnCreate").HasColumnType("INTEGER");
                b.HasKey("ID");
                b.HasIndex("CustomerId");
                b.HasIndex("EventTriggerId");
                b.HasIndex("FacilityId");
                b.ToTable("NotificationTargets");
                b.HasDiscriminator<string>("NotificationTargetType").HasValue("NotificationTarget");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.ViewSetting", b =>
            {
                // View settings rows carry their own soft-delete columns, shared by every subtype.
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                b.Property<string>("DateCreated").IsRequired().HasColumnType("TEXT");
                b.Property<string>("DateDeleted").HasColumnType("TEXT");
                b.Property<bool>("IsDeleted").HasColumnType("INTEGER");
                // TokenId and UserId are both optional, so the schema neither requires one nor
                // forbids both.
                b.Property<byte[]>("TokenId").HasColumnType("BLOB");
                b.Property<byte[]>("UserId").HasColumnType("BLOB");
                b.Property<string>("ViewSettingType").IsRequired().HasColumnType("TEXT");
                b.HasKey("ID");
                b.HasIndex("TokenId");
                b.HasIndex("UserId");
                b.ToTable("ViewSettings");
                b.HasDiscriminator<string>("ViewSettingType").HasValue("ViewSetting");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.AccessToken", b =>
            {
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                b.Property<byte[]>("CustomerId").HasColumnType("BLOB");
                b.Property<string>("DateCreated").IsRequired().HasColumnType("TEXT");
                b.Property<string>("DateDeleted").HasColumnType("TEXT");
                b.Property<string>("DateExpires").HasColumnType("TEXT");
                b.Property<byte[]>("DomainId").IsRequired().HasColumnType("BLOB");
                b.Property<byte[]>("FacilityId").HasColumnType("BLOB");
                b.Property<bool>("IsDeleted").HasColumnType("INTEGER");
                b.Property<string>("LastUsed").HasColumnType("TEXT");
                b.Property<string>("Name").HasColumnType("TEXT");
                b.Property<string>("SourceAddress").HasColumnType("TEXT");
                b.Property<string>("Token").HasColumnType("TEXT");
                b.Property<string>("URL").HasColumnType("TEXT");
                b.HasKey("ID");
                b.HasIndex("CustomerId");
                b.HasIndex("FacilityId");
                b.ToTable("AccessTokens");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Activity", b =>
            {
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                b.Property<string>("ActivityCode").HasColumnType("TEXT");
                b.Property<byte[]>("CustomerId").HasColumnType("BLOB");
                b.Property<string>("DateCreated").IsRequired().HasColumnType("TEXT");
                b.Property<string>("DateDeleted").HasColumnType("TEXT");
                b.Property<byte[]>("DomainId").IsRequired().HasColumnType("BLOB");
                b.Property<int>("DoseProfileConfiguration").HasColumnType("INTEGER");
                b.Property<string>("EndDate").HasColumnType("TEXT");
                b.Property<byte[]>("FacilityId").HasColumnType("BLOB");
                b.Property<bool>("IsDeleted").HasColumnType("INTEGER");
                b.Property<bool>("IsEnabled").HasColumnType("INTEGER");
                b.Property<string>("Name").HasColumnType("TEXT");
                b.Property<byte[]>("SensorTypeId").IsRequired().HasColumnType("BLOB");
                b.Property<string>("StartDate").HasColumnType("TEXT");
                b.Property<byte[]>("ZoneId").HasColumnType("BLOB");
                b.HasKey("ID");
                b.HasIndex("CustomerId");
                b.HasIndex("FacilityId");
                b.HasIndex("SensorTypeId");
                b.HasIndex("ZoneId");
                // The table name carries the issuereturn_ prefix, as do ActivityThresholds,
                // Records and Zones, so raw SQL must include it.
                b.ToTable("issuereturn_Activities");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.ActivityThreshold", b =>
            {
                // Thresholds have no soft-delete columns, and each one needs both an activity and
                // a sensor type.
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                b.Property<byte[]>("ActivityId").IsRequired().HasColumnType("BLOB");
                b.Property<string>("Name").HasColumnType("TEXT");
                b.Property<string>("PropertyName").HasColumnType("TEXT");
                b.Property<byte[]>("SensorTypeId").IsRequired().HasColumnType("BLOB");
                // The thresholdValueJson member reads and writes the ThresholdValue column.
                // Renaming the member must keep this column name.
                b.Property<string>("thresholdValueJson").HasColumnType("TEXT").HasColumnName("ThresholdValue");
                b.HasKey("ID");
                b.HasIndex("ActivityId");
                b.HasIndex("SensorTypeId");
                b.ToTable("issuereturn_ActivityThresholds");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Address", b =>
            {
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                b.Property<string>("City").HasColumnType("TEXT");
                b.Property<string>("DateCreated").IsRequired().HasColumnType("TEXT");
                b.Property<string>("DateDeleted").HasColumnType("TEXT");
                b.Property<bool>("IsDeleted").HasColumnType("INTEGER");
                b.Property<string>("State").HasColumnType("TEXT");
                b.Property<string>("ZipCode").HasColumnType("TEXT");
                // The street member maps to the Street column.
                b.Property<string>("street").HasColumnType("TEXT").HasColumnName("Street");
                b.HasKey("ID");
                b.ToTable("Addresses");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveChecklist", b =>
            {
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                b.Property<string>("DateCreated").IsRequired().HasColumnType("TEXT");
                b.Property<string>("DateDeleted").HasColumnType("TEXT");
                // Several checklists may be active at once; no uniqueness covers IsActive.
                b.Property<bool>("IsActive").HasColumnType("INTEGER");
                b.Property<bool>("IsDeleted").HasColumnType("INTEGER");
                b.Property<int>("MoveType").HasColumnType("INTEGER");
                b.Property<string>("Name").HasColumnType("TEXT");
                // A checklist must name a sensor type, and that type cannot be deleted while the
                // checklist exists.
                b.Property<byte[]>("SensorTypeId").IsRequired().HasColumnType("BLOB");
                b.HasKey("ID");
                b.HasIndex("SensorTypeId");
                b.ToTable("BatchMoveChecklists");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveRecord", b =>
            {
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                b.Property<string>("BatchNo").HasColumnType("TEXT");
                b.Property<string>("DateCreated").IsRequired().HasColumnType("TEXT");
                b.Property<string>("DateDeleted").HasColumnType("TEXT");
                b.Property<bool>("IsDeleted").HasColumnType("INTEGER");
                // IssuePeriod is required text and has no index.
                b.Property<string>("IssuePeriod").IsRequired().HasColumnType("TEXT");
                b.Property<int>("MoveType").HasColumnType("INTEGER");
                b.Property<byte[]>("ZoneId").IsRequired().HasColumnType("BLOB");
                b.HasKey("ID");
                b.HasIndex("ZoneId");
                b.ToTable("BatchMoveRecords");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Customer", b =>
            {
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                b.Property<byte[]>("AddressId").HasColumnType("BLOB");
                b.Property<string>("ContactName").HasColumnType("TEXT");
                b.Property<string>("DateCreated").IsRequired().HasColumnType("TEXT");
                b.Property<string>("DateDeleted").HasColumnType("TEXT");
                b.Property<byte[]>("DomainId").IsRequired().HasColumnType("BLOB");
                b.Property<string>("EmailAddress").HasColumnType("TEXT");
                b.Property<bool>("IsDeleted").HasColumnType("INTEGER");
                b.Property<string>("Name").HasColumnType("TEXT");
                b.Property<string>("Telephone").HasColumnType("TEXT");
                b.HasKey("ID");
                b.HasIndex("AddressId");
                b.ToTable("Customers");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.DbEntityTag", b =>
            {
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                b.Property<string>("DateCreated").IsRequired().HasColumnType("TEXT");
                b.Property<string>("DateDeleted").HasColumnType("TEXT");
                b.Property<bool>("IsDeleted").HasColumnType("INTEGER");
                b.Property<byte[]>("SensorId").HasColumnType("BLOB");
                b.Property<byte[]>("TagId").IsRequired().HasColumnType("BLOB");
                b.HasKey("ID");
                b.HasIndex("SensorId");
                b.HasIndex("TagId");
                b.ToTable("DbEntityTags");
            });

            // Display settings may be tied to a customer, a facility or an access token, and each
            // of these is optional.
            modelBuilder.Entity("QualaNor.Core.DbModels.DisplaySettings", b =>
            {
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                b.Property<byte[]>("CustomerId").HasColumnType("BLOB");
                b.Property<string>("DateCreated").IsRequired().HasColumnType("TEXT");
                b.Property<string>("DateDeleted").HasColumnType("TEXT");
                b.Property<byte[]>("DomainId").IsRequired().HasColumnType("BLOB");
                b.Property<string>("DoseRateUnit").HasColumnType("TEXT");
                b.Property<string>("DoseUnit").HasColumnType("TEXT");
                b.Property<string>("ExposureRateUnit").HasColumnType("TEXT");
                b.Property<byte[]>("FacilityId").HasColumnType("BLOB");
                b.Property<bool>("IsAnonymousIssueEnabled").HasColumnType("INTEGER");
                b.Property<bool>("IsClientUserCreationEnabled").HasColumnType("INTEGER");
                b.Property<bool>("IsDeleted").HasColumnType("INTEGER");
                b.Property<bool>("IsDemoModeEnabled").HasColumnType("INTEGER");
                b.Property<bool>("IsEpdBeepEnabled").HasColumnType("INTEGER");
                b.Property<bool>("IsInstrumentCreationDuringIssueEnabled").HasColumnType("INTEGER");
                b.Property<bool>("IsLightControlEnabled").HasColumnType("INTEGER");
                b.Property<bool>("IsLogScaleEnabled").HasColumnType("INTEGER");
                b.Property<bool>("IsMappingEnabled").HasColumnType("INTEGER");
                b.Property<bool>("IsPinEntryEnabled").HasColumnType("INTEGER");
                b.Property<bool>("IsShowUserNameEnabled").HasColumnType("INTEGER");
                b.Property<bool>("IsSparklineEnabled").HasColumnType("INTEGER");
                b.Property<bool>("IsTaskCreationDuringIssueEnabled").HasColumnType("INTEGER");
                b.Property<bool>("IsTelemetryForwardingEnabled").HasColumnType("INTEGER");
                b.Property<bool>("IsTransferTerminal").HasColumnType("INTEGER");
                b.Property<bool>("PlaySoundOnAlarm").HasColumnType("INTEGER");
                b.Property<string>("RadioactivityUnit").HasColumnType("TEXT");
                b.Property<string>("SupervisorPin").HasColumnType("TEXT");
                // TelemetryTimeout is a nullable TimeSpan stored as TEXT.
                b.Property<TimeSpan?>("TelemetryTimeout").HasColumnType("TEXT");
                b.Property<string>("TemperatureUnit").HasColumnType("TEXT");
                b.Property<byte[]>("TokenId").HasColumnType("BLOB");
                // The displayPropertiesJson member maps to the DisplayProperties column.
                b.Property<string>("displayPropertiesJson").HasColumnType("TEXT").HasColumnName("DisplayProperties");
                b.HasKey("ID");
                b.HasIndex("CustomerId");
                b.HasIndex("FacilityId");
                b.HasIndex("TokenId");
                b.ToTable("DisplaySettings");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.DoseLimit", b =>
            {
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                b.Property<string>("DateCreated").IsRequired().HasColumnType("TEXT");
                b.Property<string>("DateDeleted").HasColumnType("TEXT");
                // Both limits are nullable, so a row may have neither.
                b.Property<double?>("Hp07DoseLimit").HasColumnType("REAL");
                b.Property<double?>("Hp10DoseLimit").HasColumnType("REAL");
                // No constraint limits how many rows carry IsDefault as true.
                b.Property<bool>("IsDefault").HasColumnType("INTEGER");
                b.Property<bool>("IsDeleted").HasColumnType("INTEGER");
                b.Property<string>("Name").HasColumnType("TEXT");
                b.HasKey("ID");
                b.ToTable("DoseLimits");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Event", b =>
            {
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                b.Property<byte[]>("CustomerId").HasColumnType("BLOB");
                b.Property<string>("DateClosed").HasColumnType("TEXT");
                b.Property<string>("DateCreated").IsRequired().HasColumnType("TEXT");
                b.Property<string>("DateDeleted").HasColumnType("TEXT");
                b.Property<string>("Description").HasColumnType("TEXT");
                b.Property<byte[]>("DomainId").IsRequired().HasColumnType("BLOB");
                b.Property<byte[]>("FacilityId").HasColumnType("BLOB");
                b.Property<bool>("IsDeleted").HasColumnType("INTEGER");
                b.Property<bool>("IsOpen").HasColumnType("INTEGER");
                b.Property<string>("Name").HasColumnType("TEXT");
                b.Property<int>("Priority").HasColumnType("INTEGER");
                b.Property<byte[]>("SensorId").HasColumnType("BLOB");
                b.Property<string>("Timestamp").IsRequired().HasColumnType("TEXT");
                b.Property<byte[]>("TriggerId").HasColumnType("BLOB");
                // The latitude and longitude members map to capitalised columns. Both are
                // nullable, so a row may have no position.
                b.Property<double?>("latitude").HasColumnType("REAL").HasColumnName("Latitude");
                b.Property<double?>("longitude").HasColumnType("REAL").HasColumnName("Longitude");
                b.HasKey("ID");
                b.HasIndex("CustomerId");
                b.HasIndex("FacilityId");
                b.HasIndex("SensorId");
                b.HasIndex("TriggerId");
                b.ToTable("Events");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion", b =>
            {
                // Criteria carry no soft-delete columns, so removing one is a physical delete.
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                b.Property<string>("EventTriggerCriterionType").IsRequired().HasColumnType("TEXT");
                b.Property<byte[]>("EventTriggerId").IsRequired().HasColumnType("BLOB");
                b.Property<string>("PropertyName").HasColumnType("TEXT");
                b.HasKey("ID");
                b.HasIndex("EventTriggerId");
                // EventTriggerCriterionType tells alarm-flag and threshold criteria apart in this
                // table.
                b.ToTable("EventTriggerCriteria");
                b.HasDiscriminator<string>("EventTriggerCriterionType").HasValue("EventTriggerCriterion");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Facility", b =>
            {
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                b.Property<byte[]>("AddressId").HasColumnType("BLOB");
                b.Property<string>("ContactName").HasColumnType("TEXT");
                b.Property<byte[]>("CustomerId").HasColumnType("BLOB");
                b.Property<string>("DateCreated").IsRequired().HasColumnType("TEXT");
                b.Property<string>("DateDeleted").HasColumnType("TEXT");
                b.Property<byte[]>("DomainId").IsRequired().HasColumnType("BLOB");
                b.Property<string>("EmailAddress").HasColumnType("TEXT");
                b.Property<bool>("IsDeleted").HasColumnType("INTEGER");
                b.Property<string>("Name").HasColumnType("TEXT");
                b.Property<string>("Telephone").HasColumnType("TEXT");
                b.HasKey("ID");
                b.HasIndex("AddressId");
                b.HasIndex("CustomerId");
                b.ToTable("Facilities");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.InstrumentMoveRecord", b =>
            {
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                b.Property<byte[]>("BatchMoveRecordId").IsRequired().HasColumnType("BLOB");
                b.Property<string>("DateCreated").IsRequired().HasColumnType("TEXT");
                b.Property<string>("DateDeleted").HasColumnType("TEXT");
                b.Property<bool>("IsDeleted").HasColumnType("INTEGER");
                b.Property<byte[]>("SensorId").IsRequired().HasColumnType("BLOB");
                b.Property<string>("SensorResultDateUpdated").HasColumnType("TEXT");
                // The result link is optional and is stored next to SensorResultDateUpdated.
                b.Property<byte[]>("SensorResultId").HasColumnType("BLOB");
                b.HasKey("ID");
                b.HasIndex("BatchMoveRecordId");
                b.HasIndex("SensorId");
                b.HasIndex("SensorResultId");
                // InstrumentMoveRecord is stored in a table named MoveRecords, not after the
                // class.
                b.ToTable("MoveRecords");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.IssueReturnRecord", b =>
            {
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                b.Property<byte[]>("ActivityId").HasColumnType("BLOB");
                // ApprovalBatchNo and ApprovalStatus are non-null integers, so rows without an
                // explicit value hold 0.
                b.Property<int>("ApprovalBatchNo").HasColumnType("INTEGER");
                b.Property<int>("ApprovalStatus").HasColumnType("INTEGER");
                b.Property<byte[]>("CustomerId").HasColumnType("BLOB");
                b.Property<string>("DateCreated").IsRequired().HasColumnType("TEXT");
                b.Property<string>("DateDeleted").HasColumnType("TEXT");
                // DateIssued is always set, while DateReturned may be null.
                b.Property<string>("DateIssued").IsRequired().HasColumnType("TEXT");
                b.Property<string>("DateReturned").HasColumnType("TEXT");
                b.Property<byte[]>("DomainId").IsRequired().HasColumnType("BLOB");
                b.Property<byte[]>("FacilityId").HasColumnType("BLOB");
                b.Property<bool>("IsDeleted").HasColumnType("INTEGER");
                b.Property<bool>("IsTransfer").HasColumnType("INTEGER");
                // These are two separate optional links to SensorResults, and neither has an
                // inverse collection.
                b.Property<byte[]>("IssueResultId").HasColumnType("BLOB");
                b.Property<byte[]>("ReturnResultId").HasColumnType("BLOB");
                b.Property<byte[]>("SensorId").HasColumnType("BLOB");
                b.Property<int>("Type").HasColumnType("INTEGER");
                b.Property<byte[]>("UserId").HasColumnType("BLOB");
                b.Property<byte[]>("ZoneId").HasColumnType("BLOB");
                b.HasKey("ID");
                b.HasIndex("ActivityId");
                b.HasIndex("CustomerId");
                b.HasIndex("FacilityId");
                b.HasIndex("IssueResultId");
                b.HasIndex("ReturnResultId");
                b.HasIndex("SensorId");
                b.HasIndex("UserId");
                b.HasIndex("ZoneId");
                b.ToTable("issuereturn_Records");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.Abstractions.BatchMoveCriterion", b =>
            {
                // Batch criteria carry only their discriminator and rule key, with no soft-delete
                // columns.
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                b.Property<string>("BatchMoveCriterionType").IsRequired().HasColumnType("TEXT");
                b.Property<byte[]>("MoveOperationRuleId").IsRequired().HasColumnType("BLOB");
                b.HasKey("ID");
                b.HasIndex("MoveOperationRuleId");
                b.ToTable("BatchMoveCriteria");
                b.HasDiscriminator<string>("BatchMoveCriterionType").HasValue("BatchMoveCriterion");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.Abstractions.SensorMoveCriterion", b =>
            {
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                b.Property<byte[]>("MoveOperationRuleId").IsRequired().HasColumnType("BLOB");
                b.Property<string>("PropertyName").HasColumnType("TEXT");
                b.Property<string>("SensorMoveCriterionType").IsRequired().HasColumnType("TEXT");
                b.HasKey("ID");
                b.HasIndex("MoveOperationRuleId");
                b.ToTable("SensorMoveCriteria");
                b.HasDiscriminator<string>("SensorMoveCriterionType").HasValue("SensorMoveCriterion");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt", b =>
            {
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                b.Property<byte[]>("BatchMoveChecklistId").IsRequired().HasColumnType("BLOB");
                b.Property<string>("DateCreated").IsRequired().HasColumnType("TEXT");
                b.Property<string>("DateDeleted").HasColumnType("TEXT");
                b.Property<string>("Description").HasColumnType("TEXT");
                b.Property<bool>("IsDeleted").HasColumnType("INTEGER");
                // IsPerInstrument and IsRequired are plain flags; no constraint ties them to which
                // record link a value uses.
                b.Property<bool>("IsPerInstrument").HasColumnType("INTEGER");
                b.Property<bool>("IsRequired").HasColumnType("INTEGER");
                b.Property<string>("MovePromptType").IsRequired().HasColumnType("TEXT");
                b.Property<string>("Name").HasColumnType("TEXT");
                b.HasKey("ID");
                b.HasIndex("BatchMoveChecklistId");
                b.ToTable("MovePrompts");
                b.HasDiscriminator<string>("MovePromptType").HasValue("MovePrompt");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue", b =>
            {
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                // Both record links are optional, so the schema neither requires one nor forbids
                // setting both. Only MovePromptId is required.
                b.Property<byte[]>("BatchMoveRecordId").HasColumnType("BLOB");
                b.Property<string>("DateCreated").IsRequired().HasColumnType("TEXT");
                b.Property<string>("DateDeleted").HasColumnType("TEXT");
                b.Property<bool>("IsDeleted").HasColumnType("INTEGER");
                b.Property<byte[]>("MovePromptId").IsRequired().HasColumnType("BLOB");
                b.Property<string>("MovePromptValueType").IsRequired().HasColumnType("TEXT");
                b.Property<byte[]>("MoveRecordId").HasColumnType("BLOB");
                b.HasKey("ID");
                b.HasIndex("BatchMoveRecordId");
                b.HasIndex("MovePromptId");
                b.HasIndex("MoveRecordId");
                b.ToTable("MovePromptValues");
                b.HasDiscriminator<string>("MovePromptValueType").HasValue("MovePromptValue");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.ScopedModule", b =>
            {
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                b.Property<byte[]>("CustomerId").HasColumnType("BLOB");
                b.Property<string>("DateCreated").IsRequired().HasColumnType("TEXT");
                b.Property<string>("DateDeleted").HasColumnType("TEXT");
                b.Property<byte[]>("DomainId").IsRequired().HasColumnType("BLOB");
                b.Property<byte[]>("FacilityId").HasColumnType("BLOB");
                b.Property<bool>("IsDeleted").HasColumnType("INTEGER");
                b.Property<byte[]>("ModuleId").IsRequired().HasColumnType("BLOB");
                b.HasKey("ID");
                b.HasIndex("CustomerId");
                b.HasIndex("FacilityId");
                b.HasIndex("ModuleId");
                b.ToTable("ScopedModules");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.ScopedSensorSettings", b =>
            {
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                b.Property<byte[]>("CustomerId").HasColumnType("BLOB");
                b.Property<string>("DateCreated").IsRequired().HasColumnType("TEXT");
                b.Property<string>("DateDeleted").HasColumnType("TEXT");
                b.Property<byte[]>("DomainId").IsRequired().HasColumnType("BLOB");
                b.Property<byte[]>("FacilityId").HasColumnType("BLOB");
                b.Property<bool>("IsDeleted").HasColumnType("INTEGER");
                b.Property<byte[]>("SensorSettingsId").IsRequired().HasColumnType("BLOB");
                b.HasKey("ID");
                b.HasIndex("CustomerId");
                b.HasIndex("FacilityId");
                b.HasIndex("SensorSettingsId");
                b.ToTable("ScopedSensorSettings");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Sensor", b =>
            {
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                // CalibrationDueDate and LastCalibratedDate are typed DateTime, unlike the string
                // date columns. Both end up as TEXT.
                b.Property<DateTime?>("CalibrationDueDate").HasColumnType("TEXT");
                b.Property<byte[]>("CustomerId").HasColumnType("BLOB");
                b.Property<string>("DateCreated").IsRequired().HasColumnType("TEXT");
                b.Property<string>("DateDeleted").HasColumnType("TEXT");
                // DateDisabled is required and is part of the unique index below.
                b.Property<string>("DateDisabled").IsRequired().HasColumnType("TEXT");
                b.Property<byte[]>("DomainId").IsRequired().HasColumnType("BLOB");
                b.Property<byte[]>("EventTriggerID").HasColumnType("BLOB");
                b.Property<byte[]>("FacilityId").HasColumnType("BLOB");
                // IdleTimeout is a non-null TimeSpan, stored as TEXT.
                b.Property<TimeSpan>("IdleTimeout").HasColumnType("TEXT");
                b.Property<bool>("IsDeleted").HasColumnType("INTEGER");
                b.Property<bool>("IsEnabled").HasColumnType("INTEGER");
                b.Property<bool>("IsStatic").HasColumnType("INTEGER");
                b.Property<DateTime?>("LastCalibratedDate").HasColumnType("TEXT");
                b.Property<string>("Name").HasColumnType("TEXT");
                b.Property<byte[]>("ScopedSensorSettingsId").HasColumnType("BLOB");
                b.Property<byte[]>("SensorTypeId").IsRequired().HasColumnType("BLOB");
                b.Property<string>("SerialNo").HasColumnType("TEXT");
                b.Property<bool>("SettingsInSync").HasColumnType("INTEGER");
                // SQLite does not enforce TEXT lengths, so longer values are stored unless code
                // limits them to 9.
                b.Property<string>("hexColor").HasMaxLength(9).HasColumnType("TEXT").HasColumnName("Color");
                b.Property<double?>("latitude").HasColumnType("REAL").HasColumnName("Latitude");
                b.Property<double?>("longitude").HasColumnType("REAL").HasColumnName("Longitude");
                b.HasKey("ID");
                b.HasIndex("CustomerId");
                b.HasIndex("EventTriggerID");
                b.HasIndex("FacilityId");
                b.HasIndex("ScopedSensorSettingsId");
                b.HasIndex("SensorTypeId");
                // The index is unique over type, serial and DateDisabled, so a serial can repeat
                // for one type only with a different DateDisabled. SQLite treats null SerialNo
                // values as distinct, so those rows never collide.
                b.HasIndex("SensorTypeId", "SerialNo", "DateDisabled").IsUnique();
                b.ToTable("Sensors");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.SensorReader", b =>
            {
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                b.Property<byte[]>("AccessTokenId").IsRequired().HasColumnType("BLOB");
                b.Property<byte[]>("CustomerId").HasColumnType("BLOB");
                b.Property<string>("DateCreated").IsRequired().HasColumnType("TEXT");
                b.Property<string>("DateDeleted").HasColumnType("TEXT");
                b.Property<byte[]>("DomainId").IsRequired().HasColumnType("BLOB");
                b.Property<byte[]>("FacilityId").HasColumnType("BLOB");
                b.Property<bool>("IsDeleted").HasColumnType("INTEGER");
                b.Property<string>("Name").HasColumnType("TEXT");
                b.Property<string>("SerialNo").HasColumnType("TEXT");
                b.Property<byte[]>("ZoneId").IsRequired().HasColumnType("BLOB");
                b.HasKey("ID");
                b.HasIndex("AccessTokenId");
                b.HasIndex("CustomerId");
                b.HasIndex("FacilityId");
                b.HasIndex("ZoneId");
                b.ToTable("SensorReaders");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Tag", b =>
            {
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                b.Property<string>("DateCreated").IsRequired().HasColumnType("TEXT");
                b.Property<string>("DateDeleted").HasColumnType("TEXT");
                b.Property<bool>("IsDeleted").HasColumnType("INTEGER");
                b.Property<string>("Value").HasColumnType("TEXT");
                b.HasKey("ID");
                // Tag text is unique, but SQLite lets several rows have a null Value.
                b.HasIndex("Value").IsUnique();
                b.ToTable("Tags");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.User", b =>
            {
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                b.Property<string>("CellPhoneNumber").HasColumnType("TEXT");
                b.Property<byte[]>("CustomerId").HasColumnType("BLOB");
                b.Property<string>("DateCreated").IsRequired().HasColumnType("TEXT");
                b.Property<string>("DateDeleted").HasColumnType("TEXT");
                b.Property<DateTime?>("DoB").HasColumnType("TEXT");
                b.Property<byte[]>("DomainId").IsRequired().HasColumnType("BLOB");
                b.Property<byte[]>("DoseLimitId").HasColumnType("BLOB");
                b.Property<string>("EmailAddress").HasColumnType("TEXT");
                b.Property<byte[]>("FacilityId").HasColumnType("BLOB");
                b.Property<string>("FirstName").HasColumnType("TEXT");
                b.Property<int>("Gender").HasColumnType("INTEGER");
                b.Property<bool>("IsDeleted").HasColumnType("INTEGER");
                b.Property<bool>("IsEnabled").HasColumnType("INTEGER");
                b.Property<string>("LastName").HasColumnType("TEXT");
                b.Property<int>("NotificationOption").HasColumnType("INTEGER");
                b.Property<string>("Pin").HasColumnType("TEXT");
                b.Property<string>("UserNumber").HasColumnType("TEXT");
                b.HasKey("ID");
                b.HasIndex("CustomerId");
                b.HasIndex("DoseLimitId");
                b.HasIndex("FacilityId");
                b.ToTable("Users");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Zone", b =>
            {
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                b.Property<byte[]>("CustomerId").HasColumnType("BLOB");
                b.Property<string>("DateCreated").IsRequired().HasColumnType("TEXT");
                b.Property<string>("DateDeleted").HasColumnType("TEXT");
                b.Property<byte[]>("DomainId").IsRequired().HasColumnType("BLOB");
                b.Property<byte[]>("FacilityId").HasColumnType("BLOB");
                b.Property<bool>("IsDeleted").HasColumnType("INTEGER");
                b.Property<string>("Name").HasColumnType("TEXT");
                b.Property<double?>("latitude").HasColumnType("REAL").HasColumnName("Latitude");
                b.Property<double?>("longitude").HasColumnType("REAL").HasColumnName("Longitude");
                b.HasKey("ID");
                b.HasIndex("CustomerId");
                b.HasIndex("FacilityId");
                b.ToTable("issuereturn_Zones");
            });

            // Module has no soft-delete columns, and ScopedModule restricts deleting a module
            // while it is scoped.
            modelBuilder.Entity("QualaNor.Modules.Module", b =>
            {
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                b.Property<string>("Name").HasColumnType("TEXT");
                b.Property<string>("TypeName").HasColumnType("TEXT");
                b.HasKey("ID");
                b.ToTable("Modules");
            });

            modelBuilder.Entity("QualaNor.SensorTypes.SensorResult", b =>
            {
                // SensorResult has no DateCreated or IsDeleted columns, so removing a result is
                // always a physical delete subject to the Restrict links that point at it.
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                b.Property<string>("SensorResultType").IsRequired().HasColumnType("TEXT");
                b.Property<string>("SerialNo").HasColumnType("TEXT");
                b.Property<string>("Timestamp").IsRequired().HasColumnType("TEXT");
                b.HasKey("ID");
                b.ToTable("SensorResults");
                b.HasDiscriminator<string>("SensorResultType").HasValue("SensorResult");
            });

            modelBuilder.Entity("QualaNor.SensorTypes.SensorResultAmendment", b =>
            {
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                // AmendedById, NewResultsId and OldResultsId have no relationships set up, so no
                // foreign key checks them. OldResultsId may be null.
                b.Property<byte[]>("AmendedById").IsRequired().HasColumnType("BLOB");
                b.Property<DateTime>("AmendmentDate").HasColumnType("TEXT");
                b.Property<string>("Description").HasColumnType("TEXT");
                b.Property<byte[]>("NewResultsId").IsRequired().HasColumnType("BLOB");
                b.Property<byte[]>("OldResultsId").HasColumnType("BLOB");
                b.HasKey("ID");
                b.ToTable("SensorResultAmendments");
            });

            modelBuilder.Entity("QualaNor.SensorTypes.SensorSettings", b =>
            {
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                b.Property<string>("DateCreated").IsRequired().HasColumnType("TEXT");
                b.Property<string>("DateDeleted").HasColumnType("TEXT");
                b.Property<string>("GroupName").HasColumnType("TEXT");
                b.Property<bool>("IsDeleted").HasColumnType("INTEGER");
                b.Property<string>("SensorSettingsType").IsRequired().HasColumnType("TEXT");
                b.HasKey("ID");
                b.ToTable("SensorSettings");
                b.HasDiscriminator<string>("SensorSettingsType").HasValue("SensorSettings");
            });

            // SensorType has no soft-delete columns and is referenced under Restrict by triggers,
            // activities, thresholds, checklists, rules and sensors.
            modelBuilder.Entity("QualaNor.SensorTypes.SensorType", b =>
            {
                b.Property<byte[]>("ID").HasColumnType("BLOB");
                // DisplayName is stored in a column named FullName, so raw SQL must use FullName.
                b.Property<string>("DisplayName").HasColumnType("TEXT").HasColumnName("FullName");
                // This must agree with the column added in Up; otherwise the next diff would add
                // or drop it again.
                b.Property<bool>("IsAutoTrimEnabled").HasColumnType("INTEGER");
                b.Property<string>("MeasurementTypeName").HasColumnType("TEXT");
                b.Property<string>("Name").HasColumnType("TEXT");
                b.Property<string>("TypeName").HasColumnType("TEXT");
                b.HasKey("ID");
                b.ToTable("SensorTypes");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Endpoints.HttpEndpoint", b =>
            {
                // Derived endpoints share the Endpoints table. Their properties become nullable
                // columns there, so Port is null on HttpEndpoint rows even though it is a
                // non-nullable int.
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.Endpoint");
                b.Property<string>("Template").HasColumnType("TEXT");
                // The authenticationType member maps to the AuthenticationType column. It is
                // nullable, so a row may have no value.
                b.Property<int?>("authenticationType").HasColumnType("INTEGER").HasColumnName("AuthenticationType");
                b.HasDiscriminator().HasValue("HttpEndpoint");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Endpoints.TcpEndpoint", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.Endpoint");
                b.Property<string>("EncryptionKey").HasColumnType("TEXT");
                b.Property<int>("Port").HasColumnType("INTEGER");
                // The encryptionType member maps to the EncryptionType column, which is nullable
                // and used only by TCP endpoints.
                b.Property<int?>("encryptionType").HasColumnType("INTEGER").HasColumnName("EncryptionType");
                b.HasDiscriminator().HasValue("TcpEndpoint");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.SensorIdleEventTrigger", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.EventTrigger");
                b.Property<TimeSpan>("SensorIdleTimeout").HasColumnType("TEXT");
                b.HasDiscriminator().HasValue("SensorIdleEventTrigger");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTrigger", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.EventTrigger");
                b.HasDiscriminator().HasValue("ThresholdEventTrigger");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchMoveOperationRule", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.MoveOperationRule");
                b.HasDiscriminator().HasValue("BatchMoveOperationRule");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorMoveOperationRule", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.MoveOperationRule");
                b.HasDiscriminator().HasValue("SensorMoveOperationRule");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.EmailTarget", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");
                // EmailAddress is filled only on email target rows.
                b.Property<string>("EmailAddress").HasColumnType("TEXT");
                b.HasDiscriminator().HasValue("EmailTarget");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.GroupTarget", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");
                // No relationship is set up for UserGroupID, so the database holds it without any
                // foreign-key check. It is required only for group targets; other rows in the
                // shared table leave it null.
                b.Property<byte[]>("UserGroupID").IsRequired().HasColumnType("BLOB");
                b.HasDiscriminator().HasValue("GroupTarget");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.PersonTarget", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");
                // UserId is required only for person targets; other target rows leave the column
                // null.
                b.Property<byte[]>("UserId").IsRequired().HasColumnType("BLOB");
                b.HasIndex("UserId");
                b.HasDiscriminator().HasValue("PersonTarget");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.SmsTarget", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");
                // SmsNumber is filled only on SMS target rows.
                b.Property<string>("SmsNumber").HasColumnType("TEXT");
                b.HasDiscriminator().HasValue("SmsTarget");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.DashboardViewSettings", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");
                // This uses the same column name as IssueReturnTeamViewSettings, so both subtypes
                // share one SelectedZoneId column in ViewSettings, which is why it is marked as
                // generated on update sometimes. Name and type must stay identical in both.
                b.Property<byte[]>("SelectedZoneId").ValueGeneratedOnUpdateSometimes().HasColumnType("BLOB").HasColumnName("SelectedZoneId");
                b.HasDiscriminator().HasValue("DashboardViewSettings");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.IssueReturnTeamViewSettings", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");
                b.Property<bool>("IsAudibleAlarmEnabled").HasColumnType("INTEGER");
                b.Property<bool>("IsFlashOnAlarmEnabled").HasColumnType("INTEGER");
                b.Property<bool>("IsHideOnIdleEnabled").HasColumnType("INTEGER");
                b.Property<bool>("IsLogScaleEnabled").HasColumnType("INTEGER");
                b.Property<bool>("IsMaxValueMarkerVisible").HasColumnType("INTEGER");
                b.Property<bool>("IsValueVisible").HasColumnType("INTEGER");
                // This column is shared with DashboardViewSettings, so changing this mapping means
                // changing that one as well.
                b.Property<byte[]>("SelectedZoneId").ValueGeneratedOnUpdateSometimes().HasColumnType("BLOB").HasColumnName("SelectedZoneId");
                b.HasDiscriminator().HasValue("IssueReturnTeamViewSettings");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.IssueReturnWizardViewSettings", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");
                // SelectedReaderId has no relationship set up, so no foreign key checks it.
                b.Property<byte[]>("SelectedReaderId").HasColumnType("BLOB");
                b.HasDiscriminator().HasValue("IssueReturnWizardViewSettings");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.MapHomeViewSettings", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");
                b.Property<bool>("IsAutoZoomEnabled").HasColumnType("INTEGER");
                b.Property<bool>("IsDataHistoryVisible").HasColumnType("INTEGER");
                // The selected map is stored as text, not as a key.
                b.Property<string>("SelectedMapId").HasColumnType("TEXT");
                b.HasDiscriminator().HasValue("MapHomeViewSettings");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.AlarmFlagEventTriggerCriterion", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion");
                // AlarmValue is null on threshold criterion rows in the shared table.
                b.Property<bool>("AlarmValue").HasColumnType("INTEGER");
                b.HasDiscriminator().HasValue("AlarmFlagEventTriggerCriterion");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTriggerCriterion", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion");
                b.Property<int>("ComparisonType").HasColumnType("INTEGER");
                // ThresholdValue is a non-null double in the model, but
                // AlarmFlagEventTriggerCriterion rows in the same table leave the column null.
                b.Property<double>("ThresholdValue").HasColumnType("REAL");
                b.HasDiscriminator().HasValue("ThresholdEventTriggerCriterion");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.SingleSensorTypeBatchMoveCriterion", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.Abstractions.BatchMoveCriterion");
                b.HasDiscriminator().HasValue("SingleSensorTypeBatchMoveCriterion");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.BooleanSensorMoveCriterion", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.Abstractions.SensorMoveCriterion");
                // ComparisonValue is filled only for boolean criteria and is null for the other
                // subtypes.
                b.Property<bool>("ComparisonValue").HasColumnType("INTEGER");
                b.HasDiscriminator().HasValue("BooleanSensorMoveCriterion");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.RelativeDateTimeSensorMoveCriterion", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.Abstractions.SensorMoveCriterion");
                b.Property<int>("ComparisonType").HasColumnType("INTEGER");
                // Offset is a non-null TimeSpan stored as TEXT, and it is null on other criterion
                // subtypes in the shared table.
                b.Property<TimeSpan>("Offset").HasColumnType("TEXT");
                b.HasDiscriminator().HasValue("RelativeDateTimeSensorMoveCriterion");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.TagsSensorMoveCriterion", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.Abstractions.SensorMoveCriterion");
                // This separate column name keeps the tags comparison apart from the
                // ComparisonType column that RelativeDateTimeSensorMoveCriterion writes in the
                // same SensorMoveCriteria table. Renaming either mapping would merge or move
                // stored values.
                b.Property<int>("ComparisonType").HasColumnType("INTEGER").HasColumnName("TagsSensorMoveCriterion_ComparisonType");
                b.Property<string>("Value").HasColumnType("TEXT");
                b.HasDiscriminator().HasValue("TagsSensorMoveCriterion");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.BooleanMovePrompt", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt");
                b.HasDiscriminator().HasValue("BooleanMovePrompt");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.OptionMovePrompt", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt");
                // The optionsJson member maps to the Options column, which only option prompts
                // fill in the shared MovePrompts table.
                b.Property<string>("optionsJson").HasColumnType("TEXT").HasColumnName("Options");
                b.HasDiscriminator().HasValue("OptionMovePrompt");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.TextMovePrompt", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt");
                b.HasDiscriminator().HasValue("TextMovePrompt");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.BooleanMovePromptValue", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue");
                // Both prompt-value subtypes have a member called "value" in one table. The
                // BooleanValue and TextValue column names stop them colliding.
                b.Property<bool>("value").HasColumnType("INTEGER").HasColumnName("BooleanValue");
                b.HasDiscriminator().HasValue("BooleanMovePromptValue");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.OptionMovePromptValue", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue");
                // SelectedOption is stored as text with no link to the prompt's Options column.
                b.Property<string>("SelectedOption").HasColumnType("TEXT");
                b.HasDiscriminator().HasValue("OptionMovePromptValue");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.TextMovePromptValue", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue");
                // TextValue keeps this "value" apart from the boolean one in the shared
                // MovePromptValues table.
                b.Property<string>("value").HasColumnType("TEXT").HasColumnName("TextValue");
                b.HasDiscriminator().HasValue("TextMovePromptValue");
            });

            // EPD and TLD results share SensorResults. The EPD columns are null on TLD rows, and
            // Dose1 to Dose4 are null on EPD rows.
            modelBuilder.Entity("QualaNor.SensorTypes.Epd.EpdResult", b =>
            {
                b.HasBaseType("QualaNor.SensorTypes.SensorResult");
                b.Property<int?>("An1Counts").HasColumnType("INTEGER");
                b.Property<int?>("BcCounts").HasColumnType("INTEGER");
                b.Property<int>("EepromBadsectors").HasColumnType("INTEGER");
                b.Property<int>("EpdClock").HasColumnType("INTEGER");
                // EpdType is a nullable short stored as INTEGER.
                b.Property<short?>("EpdType").HasColumnType("INTEGER");
                b.Property<int?>("Fb2Counts").HasColumnType("INTEGER");
                b.Property<int?>("FbCounts").HasColumnType("INTEGER");
                b.Property<int?>("Fn2Counts").HasColumnType("INTEGER");
                b.Property<int?>("FnCounts").HasColumnType("INTEGER");
                b.Property<int>("FuncFlags").HasColumnType("INTEGER");
                b.Property<int?>("Hg2Counts").HasColumnType("INTEGER");
                b.Property<int?>("HgCounts").HasColumnType("INTEGER");
                b.Property<double>("Hp07Dose").HasColumnType("REAL");
                b.Property<double>("Hp07DoseAlarm").HasColumnType("REAL");
                b.Property<double>("Hp07PeakRate").HasColumnType("REAL");
                // The peak times are non-null DateTime values stored as TEXT.
                b.Property<DateTime>("Hp07PeakTime").HasColumnType("TEXT");
                b.Property<double>("Hp07RateOffAlarm").HasColumnType("REAL");
                b.Property<double>("Hp07RateOnAlarm").HasColumnType("REAL");
                b.Property<double>("Hp07TotalDose").HasColumnType("REAL");
                b.Property<double>("Hp10Dose").HasColumnType("REAL");
                b.Property<double>("Hp10DoseAlarm").HasColumnType("REAL");
                b.Property<double>("Hp10PeakRate").HasColumnType("REAL");
                b.Property<DateTime>("Hp10PeakTime").HasColumnType("TEXT");
                b.Property<double>("Hp10RateOffAlarm").HasColumnType("REAL");
                b.Property<double>("Hp10RateOffWarning").HasColumnType("REAL");
                b.Property<double>("Hp10RateOnAlarm").HasColumnType("REAL");
                b.Property<double>("Hp10RateOnWarning").HasColumnType("REAL");
                b.Property<double>("Hp10TotalDose").HasColumnType("REAL");
                b.Property<double>("HpGPlusHpNDoseAlarm").HasColumnType("REAL");
                b.Property<int>("HwVer").HasColumnType("INTEGER");
                b.Property<bool>("IsTelemetryEnabled").HasColumnType("INTEGER");
                b.Property<int>("IssueCount").HasColumnType("INTEGER");
                b.Property<int>("Knocks").HasColumnType("INTEGER");
                b.Property<int>("OffTime").HasColumnType("INTEGER");
                b.Property<int>("OtherAlarms").HasColumnType("INTEGER");
                b.Property<int>("QualityData").HasColumnType("INTEGER");
                b.Property<int>("RealTime").HasColumnType("INTEGER");
                b.Property<int>("Resets").HasColumnType("INTEGER");
                b.Property<int?>("Sg2Counts").HasColumnType("INTEGER");
                b.Property<int?>("Sg3Counts").HasColumnType("INTEGER");
                b.Property<int?>("SgCounts").HasColumnType("INTEGER");
                b.Property<int>("SwVer").HasColumnType("INTEGER");
                b.Property<string>("TaskId").HasColumnType("TEXT");
                b.Property<string>("WearerId").HasColumnType("TEXT");
                b.Property<string>("WearerName").HasColumnType("TEXT");
                // The status members map to capitalised columns AlarmStatus, ErrorStatus and
                // OperatingStatus, stored as integers.
                b.Property<int>("alarmStatus").HasColumnType("INTEGER").HasColumnName("AlarmStatus");
                b.Property<int>("errorStatus").HasColumnType("INTEGER").HasColumnName("ErrorStatus");
                b.Property<int>("operatingStatus").HasColumnType("INTEGER").HasColumnName("OperatingStatus");
                b.HasDiscriminator().HasValue("EpdResult");
            });

            modelBuilder.Entity("QualaNor.SensorTypes.Tld.TldResult", b =>
            {
                b.HasBaseType("QualaNor.SensorTypes.SensorResult");
                // Each of the four doses may be null independently.
                b.Property<double?>("Dose1").HasColumnType("REAL");
                b.Property<double?>("Dose2").HasColumnType("REAL");
                b.Property<double?>("Dose3").HasColumnType("REAL");
                b.Property<double?>("Dose4").HasColumnType("REAL");
                b.HasDiscriminator().HasValue("TldResult");
            });

            // ADR1500 and EPD settings share the SensorSettings table, and GroupName and the
            // soft-delete columns are common to both.
            modelBuilder.Entity("QualaNor.SensorTypes.Adr1500.Adr1500Settings", b =>
            {
                b.HasBaseType("QualaNor.SensorTypes.SensorSettings");
                b.Property<double>("AlarmLevel").HasColumnType("REAL");
                // AlarmType is an integer enum, and CalibrationFactor is a REAL with no range
                // constraint.
                b.Property<int>("AlarmType").HasColumnType("INTEGER");
                b.Property<double>("CalibrationFactor").HasColumnType("REAL");
                b.Property<bool>("RhCorrect").HasColumnType("INTEGER");
                b.HasDiscriminator().HasValue("Adr1500Settings");
            });

            modelBuilder.Entity("QualaNor.SensorTypes.Epd.EpdSettings", b =>
            {
                b.HasBaseType("QualaNor.SensorTypes.SensorSettings");
                // The scalars and thresholds are non-null doubles, but the columns are nullable
                // because of the shared table.
                b.Property<double>("Hp07Scalar").HasColumnType("REAL");
                b.Property<double>("Hp10DoseAlarmThreshold").HasColumnType("REAL");
                b.Property<double>("Hp10DoseRateAlarmThreshold").HasColumnType("REAL");
                b.Property<double>("Hp10DoseRateWarningThreshold").HasColumnType("REAL");
                b.Property<double>("HpGPlusHpNDoseAlarmThreshold").HasColumnType("REAL");
                b.Property<double>("HpNScalar").HasColumnType("REAL");
                b.Property<bool>("IsNeutronEpdOnly").HasColumnType("INTEGER");
                // This IsTelemetryEnabled lives in SensorSettings and is a separate column from
                // the EpdResult flag of the same name in SensorResults.
                b.Property<bool>("IsTelemetryEnabled").HasColumnType("INTEGER");
                b.HasDiscriminator().HasValue("EpdSettings");
            });

            // From here on, each block sets up relationships. Restrict makes a physical delete of
            // a parent fail while children still reference it. Rows only flagged through
            // IsDeleted/DateDeleted keep their foreign keys.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.Endpoint", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer").WithMany().HasForeignKey("CustomerId").OnDelete(DeleteBehavior.Restrict);
                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility").WithMany().HasForeignKey("FacilityId").OnDelete(DeleteBehavior.Restrict);
                b.Navigation("Customer");
                b.Navigation("Facility");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.EventTrigger", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer").WithMany("Triggers").HasForeignKey("CustomerId").OnDelete(DeleteBehavior.Restrict);
                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility").WithMany("Triggers").HasForeignKey("FacilityId").OnDelete(DeleteBehavior.Restrict);
                // Each trigger needs a sensor type, and each may also belong to a customer and
                // facility.
                b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType").WithMany().HasForeignKey("SensorTypeId").OnDelete(DeleteBehavior.Restrict).IsRequired();
                b.Navigation("Customer");
                b.Navigation("Facility");
                b.Navigation("SensorType");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.MoveOperationRule", b =>
            {
                b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType").WithMany().HasForeignKey("SensorTypeId").OnDelete(DeleteBehavior.Restrict);
                b.Navigation("SensorType");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.NotificationTarget", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer").WithMany().HasForeignKey("CustomerId").OnDelete(DeleteBehavior.Restrict);
                // Every notification target needs a trigger, and a trigger cannot be physically
                // deleted while targets remain.
                b.HasOne("QualaNor.Core.DbModels.Abstract.EventTrigger", "EventTrigger").WithMany("NotificationTargets").HasForeignKey("EventTriggerId").OnDelete(DeleteBehavior.Restrict).IsRequired();
                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility").WithMany().HasForeignKey("FacilityId").OnDelete(DeleteBehavior.Restrict);
                b.Navigation("Customer");
                b.Navigation("EventTrigger");
                b.Navigation("Facility");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.ViewSetting", b =>
            {
                // The token and user links are both optional, and either one blocks deleting its
                // parent.
                b.HasOne("QualaNor.Core.DbModels.AccessToken", "Token").WithMany().HasForeignKey("TokenId").OnDelete(DeleteBehavior.Restrict);
                b.HasOne("QualaNor.Core.DbModels.User", "User").WithMany().HasForeignKey("UserId").OnDelete(DeleteBehavior.Restrict);
                b.Navigation("Token");
                b.Navigation("User");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.AccessToken", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer").WithMany().HasForeignKey("CustomerId").OnDelete(DeleteBehavior.Restrict);
                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility").WithMany().HasForeignKey("FacilityId").OnDelete(DeleteBehavior.Restrict);
                b.Navigation("Customer");
                b.Navigation("Facility");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Activity", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer").WithMany().HasForeignKey("CustomerId").OnDelete(DeleteBehavior.Restrict);
                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility").WithMany().HasForeignKey("FacilityId").OnDelete(DeleteBehavior.Restrict);
                b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType").WithMany().HasForeignKey("SensorTypeId").OnDelete(DeleteBehavior.Restrict).IsRequired();
                // The zone is optional for an activity, and Zone.Activities is the inverse.
                b.HasOne("QualaNor.Core.DbModels.Zone", "Zone").WithMany("Activities").HasForeignKey("ZoneId").OnDelete(DeleteBehavior.Restrict);
                b.Navigation("Customer");
                b.Navigation("Facility");
                b.Navigation("SensorType");
                b.Navigation("Zone");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.ActivityThreshold", b =>
            {
                // Thresholds need their activity, so deleting an activity fails while thresholds
                // exist.
                b.HasOne("QualaNor.Core.DbModels.Activity", "Activity").WithMany("Thresholds").HasForeignKey("ActivityId").OnDelete(DeleteBehavior.Restrict).IsRequired();
                b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType").WithMany().HasForeignKey("SensorTypeId").OnDelete(DeleteBehavior.Restrict).IsRequired();
                b.Navigation("Activity");
                b.Navigation("SensorType");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveChecklist", b =>
            {
                b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType").WithMany().HasForeignKey("SensorTypeId").OnDelete(DeleteBehavior.Restrict).IsRequired();
                b.Navigation("SensorType");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveRecord", b =>
            {
                // Each batch move record needs a zone, and zones with records cannot be deleted.
                b.HasOne("QualaNor.Core.DbModels.Zone", "Zone").WithMany().HasForeignKey("ZoneId").OnDelete(DeleteBehavior.Restrict).IsRequired();
                b.Navigation("Zone");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Customer", b =>
            {
                // Customers and facilities may share an address row, and an address in use cannot
                // be deleted.
                b.HasOne("QualaNor.Core.DbModels.Address", "Address").WithMany().HasForeignKey("AddressId").OnDelete(DeleteBehavior.Restrict);
                b.Navigation("Address");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.DbEntityTag", b =>
            {
                // The sensor link is optional while the tag is required. Tags in use cannot be
                // deleted.
                b.HasOne("QualaNor.Core.DbModels.Sensor", "Sensor").WithMany("Tags").HasForeignKey("SensorId").OnDelete(DeleteBehavior.Restrict);
                b.HasOne("QualaNor.Core.DbModels.Tag", "Tag").WithMany("EntityTags").HasForeignKey("TagId").OnDelete(DeleteBehavior.Restrict).IsRequired();
                b.Navigation("Sensor");
                b.Navigation("Tag");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.DisplaySettings", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer").WithMany().HasForeignKey("CustomerId").OnDelete(DeleteBehavior.Restrict);
                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility").WithMany().HasForeignKey("FacilityId").OnDelete(DeleteBehavior.Restrict);
                b.HasOne("QualaNor.Core.DbModels.AccessToken", "Token").WithMany().HasForeignKey("TokenId").OnDelete(DeleteBehavior.Restrict);
                b.Navigation("Customer");
                b.Navigation("Facility");
                b.Navigation("Token");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Event", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer").WithMany("Events").HasForeignKey("CustomerId").OnDelete(DeleteBehavior.Restrict);
                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility").WithMany("Events").HasForeignKey("FacilityId").OnDelete(DeleteBehavior.Restrict);
                // Events may lack a sensor. Sensors with events cannot be physically deleted.
                b.HasOne("QualaNor.Core.DbModels.Sensor", "Sensor").WithMany("Events").HasForeignKey("SensorId").OnDelete(DeleteBehavior.Restrict);
                // Events may lack a trigger. A trigger with events cannot be physically deleted.
                b.HasOne("QualaNor.Core.DbModels.Abstract.EventTrigger", "Trigger").WithMany("Events").HasForeignKey("TriggerId").OnDelete(DeleteBehavior.Restrict);
                b.Navigation("Customer");
                b.Navigation("Facility");
                b.Navigation("Sensor");
                b.Navigation("Trigger");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion", b =>
            {
                // Criteria belong only to ThresholdEventTrigger, but the constraint references the
                // shared EventTriggers table. The database alone therefore accepts the ID of any
                // trigger subtype.
                b.HasOne("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTrigger", "EventTrigger").WithMany("EventTriggerCriteria").HasForeignKey("EventTriggerId").OnDelete(DeleteBehavior.Restrict).IsRequired();
                b.Navigation("EventTrigger");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Facility", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Address", "Address").WithMany().HasForeignKey("AddressId").OnDelete(DeleteBehavior.Restrict);
                // Facility.Customer is optional, and Customer.Facilities holds the inverse.
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer").WithMany("Facilities").HasForeignKey("CustomerId").OnDelete(DeleteBehavior.Restrict);
                b.Navigation("Address");
                b.Navigation("Customer");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.InstrumentMoveRecord", b =>
            {
                // Batch records cannot be deleted while instrument move records reference them.
                b.HasOne("QualaNor.Core.DbModels.BatchMoveRecord", "BatchMoveRecord").WithMany("MoveRecords").HasForeignKey("BatchMoveRecordId").OnDelete(DeleteBehavior.Restrict).IsRequired();
                // Each instrument move record needs both its batch and its sensor, and both
                // parents are protected by Restrict.
                b.HasOne("QualaNor.Core.DbModels.Sensor", "Sensor").WithMany("InstrumentMoveRecords").HasForeignKey("SensorId").OnDelete(DeleteBehavior.Restrict).IsRequired();
                b.HasOne("QualaNor.SensorTypes.SensorResult", "SensorResult").WithMany().HasForeignKey("SensorResultId").OnDelete(DeleteBehavior.Restrict);
                b.Navigation("BatchMoveRecord");
                b.Navigation("Sensor");
                b.Navigation("SensorResult");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.IssueReturnRecord", b =>
            {
                // The activity link is optional, and Activity.Records lists the records that set
                // it.
                b.HasOne("QualaNor.Core.DbModels.Activity", "Activity").WithMany("Records").HasForeignKey("ActivityId").OnDelete(DeleteBehavior.Restrict);
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer").WithMany().HasForeignKey("CustomerId").OnDelete(DeleteBehavior.Restrict);
                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility").WithMany().HasForeignKey("FacilityId").OnDelete(DeleteBehavior.Restrict);
                b.HasOne("QualaNor.SensorTypes.SensorResult", "IssueResult").WithMany().HasForeignKey("IssueResultId").OnDelete(DeleteBehavior.Restrict);
                b.HasOne("QualaNor.SensorTypes.SensorResult", "ReturnResult").WithMany().HasForeignKey("ReturnResultId").OnDelete(DeleteBehavior.Restrict);
                b.HasOne("QualaNor.Core.DbModels.Sensor", "Sensor").WithMany().HasForeignKey("SensorId").OnDelete(DeleteBehavior.Restrict);
                b.HasOne("QualaNor.Core.DbModels.User", "User").WithMany("IssueReturnRecords").HasForeignKey("UserId").OnDelete(DeleteBehavior.Restrict);
                b.HasOne("QualaNor.Core.DbModels.Zone", "Zone").WithMany().HasForeignKey("ZoneId").OnDelete(DeleteBehavior.Restrict);
                b.Navigation("Activity");
                b.Navigation("Customer");
                b.Navigation("Facility");
                b.Navigation("IssueResult");
                b.Navigation("ReturnResult");
                b.Navigation("Sensor");
                b.Navigation("User");
                b.Navigation("Zone");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.Abstractions.BatchMoveCriterion", b =>
            {
                // Batch criteria point at BatchMoveOperationRule, but the key lands in the
                // MoveOperationRules table shared with sensor rules. The database does not check
                // the subtype.
                b.HasOne("QualaNor.Core.DbModels.MoveOperationRules.BatchMoveOperationRule", "MoveOperationRule").WithMany("Criteria").HasForeignKey("MoveOperationRuleId").OnDelete(DeleteBehavior.Restrict).IsRequired();
                b.Navigation("MoveOperationRule");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.Abstractions.SensorMoveCriterion", b =>
            {
                // Sensor criteria also point into the shared MoveOperationRules table; only the
                // model limits them to SensorMoveOperationRule.
                b.HasOne("QualaNor.Core.DbModels.MoveOperationRules.SensorMoveOperationRule", "MoveOperationRule").WithMany("Criteria").HasForeignKey("MoveOperationRuleId").OnDelete(DeleteBehavior.Restrict).IsRequired();
                b.Navigation("MoveOperationRule");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt", b =>
            {
                // This is one of only two cascades. Deleting a checklist deletes its prompts, but
                // the delete still fails if any prompt has values, because MovePromptValue
                // restricts on MovePrompt.
                b.HasOne("QualaNor.Core.DbModels.BatchMoveChecklist", "BatchMoveChecklist").WithMany("AllPrompts").HasForeignKey("BatchMoveChecklistId").OnDelete(DeleteBehavior.Cascade).IsRequired();
                b.Navigation("BatchMoveChecklist");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue", b =>
            {
                // Deleting a batch or instrument move record fails while prompt values reference
                // it.
                b.HasOne("QualaNor.Core.DbModels.BatchMoveRecord", "BatchMoveRecord").WithMany("PromptValues").HasForeignKey("BatchMoveRecordId").OnDelete(DeleteBehavior.Restrict);
                b.HasOne("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt", "MovePrompt").WithMany().HasForeignKey("MovePromptId").OnDelete(DeleteBehavior.Restrict).IsRequired();
                b.HasOne("QualaNor.Core.DbModels.InstrumentMoveRecord", "MoveRecord").WithMany("PromptValues").HasForeignKey("MoveRecordId").OnDelete(DeleteBehavior.Restrict);
                b.Navigation("BatchMoveRecord");
                b.Navigation("MovePrompt");
                b.Navigation("MoveRecord");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.ScopedModule", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer").WithMany().HasForeignKey("CustomerId").OnDelete(DeleteBehavior.Restrict);
                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility").WithMany().HasForeignKey("FacilityId").OnDelete(DeleteBehavior.Restrict);
                // Each scoped module must name a module.
                b.HasOne("QualaNor.Modules.Module", "Module").WithMany().HasForeignKey("ModuleId").OnDelete(DeleteBehavior.Restrict).IsRequired();
                b.Navigation("Customer");
                b.Navigation("Facility");
                b.Navigation("Module");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.ScopedSensorSettings", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer").WithMany().HasForeignKey("CustomerId").OnDelete(DeleteBehavior.Restrict);
                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility").WithMany().HasForeignKey("FacilityId").OnDelete(DeleteBehavior.Restrict);
                // Scoped settings must point at a settings row, which cannot be deleted while
                // scoped.
                b.HasOne("QualaNor.SensorTypes.SensorSettings", "SensorSettings").WithMany().HasForeignKey("SensorSettingsId").OnDelete(DeleteBehavior.Restrict).IsRequired();
                b.Navigation("Customer");
                b.Navigation("Facility");
                b.Navigation("SensorSettings");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Sensor", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer").WithMany("Sensors").HasForeignKey("CustomerId").OnDelete(DeleteBehavior.Restrict);
                // Sensor has no navigation for this link; only EventTrigger.Sensors exposes it.
                // The key column keeps the spelling EventTriggerID.
                b.HasOne("QualaNor.Core.DbModels.Abstract.EventTrigger", null).WithMany("Sensors").HasForeignKey("EventTriggerID").OnDelete(DeleteBehavior.Restrict);
                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility").WithMany("Sensors").HasForeignKey("FacilityId").OnDelete(DeleteBehavior.Restrict);
                // A sensor may have no scoped settings. Settings with sensors cannot be deleted.
                b.HasOne("QualaNor.Core.DbModels.ScopedSensorSettings", "ScopedSensorSettings").WithMany("Sensors").HasForeignKey("ScopedSensorSettingsId").OnDelete(DeleteBehavior.Restrict);
                // Every sensor needs a sensor type.
                b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType").WithMany().HasForeignKey("SensorTypeId").OnDelete(DeleteBehavior.Restrict).IsRequired();
                b.Navigation("Customer");
                b.Navigation("Facility");
                b.Navigation("ScopedSensorSettings");
                b.Navigation("SensorType");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.SensorReader", b =>
            {
                // Readers require an access token and a zone, and both are protected by Restrict.
                b.HasOne("QualaNor.Core.DbModels.AccessToken", "AccessToken").WithMany().HasForeignKey("AccessTokenId").OnDelete(DeleteBehavior.Restrict).IsRequired();
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer").WithMany().HasForeignKey("CustomerId").OnDelete(DeleteBehavior.Restrict);
                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility").WithMany().HasForeignKey("FacilityId").OnDelete(DeleteBehavior.Restrict);
                b.HasOne("QualaNor.Core.DbModels.Zone", "Zone").WithMany("SensorReaders").HasForeignKey("ZoneId").OnDelete(DeleteBehavior.Restrict).IsRequired();
                b.Navigation("AccessToken");
                b.Navigation("Customer");
                b.Navigation("Facility");
                b.Navigation("Zone");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.User", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer").WithMany("Users").HasForeignKey("CustomerId").OnDelete(DeleteBehavior.Restrict);
                // A dose limit is optional per user, and limits in use cannot be deleted.
                b.HasOne("QualaNor.Core.DbModels.DoseLimit", "DoseLimit").WithMany().HasForeignKey("DoseLimitId").OnDelete(DeleteBehavior.Restrict);
                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility").WithMany("Users").HasForeignKey("FacilityId").OnDelete(DeleteBehavior.Restrict);
                b.Navigation("Customer");
                b.Navigation("DoseLimit");
                b.Navigation("Facility");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Zone", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer").WithMany().HasForeignKey("CustomerId").OnDelete(DeleteBehavior.Restrict);
                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility").WithMany().HasForeignKey("FacilityId").OnDelete(DeleteBehavior.Restrict);
                b.Navigation("Customer");
                b.Navigation("Facility");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.PersonTarget", b =>
            {
                // Deleting a user also deletes its person targets. View settings and issue/return
                // records that point at the user still block the delete under Restrict.
                b.HasOne("QualaNor.Core.DbModels.User", "User").WithMany().HasForeignKey("UserId").OnDelete(DeleteBehavior.Cascade).IsRequired();
                b.Navigation("User");
            });

            // These blocks register inverse collections. Their names must match the collection
            // properties on the entity classes.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.EventTrigger", b =>
            {
                b.Navigation("Events");
                b.Navigation("NotificationTargets");
                b.Navigation("Sensors");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Activity", b =>
            {
                b.Navigation("Records");
                b.Navigation("Thresholds");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveChecklist", b =>
            {
                // AllPrompts holds prompts of every subtype for the checklist.
                b.Navigation("AllPrompts");
            });

            // MoveRecords and PromptValues on a batch come from two separate foreign keys.
            modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveRecord", b =>
            {
                b.Navigation("MoveRecords");
                b.Navigation("PromptValues");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Customer", b =>
            {
                b.Navigation("Events");
                b.Navigation("Facilities");
                b.Navigation("Sensors");
                b.Navigation("Triggers");
                b.Navigation("Users");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Facility", b =>
            {
                b.Navigation("Events");
                b.Navigation("Sensors");
                b.Navigation("Triggers");
                b.Navigation("Users");
            });

            // PromptValues lists only values that set MoveRecordId.
            modelBuilder.Entity("QualaNor.Core.DbModels.InstrumentMoveRecord", b =>
            {
                b.Navigation("PromptValues");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.ScopedSensorSettings", b =>
            {
                b.Navigation("Sensors");
            });

            // Sensor.Tags holds link rows from DbEntityTags rather than Tag rows directly.
            modelBuilder.Entity("QualaNor.Core.DbModels.Sensor", b =>
            {
                b.Navigation("Events");
                b.Navigation("InstrumentMoveRecords");
                b.Navigation("Tags");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Tag", b =>
            {
                b.Navigation("EntityTags");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.User", b =>
            {
                b.Navigation("IssueReturnRecords");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Zone", b =>
            {
                b.Navigation("Activities");
                b.Navigation("SensorReaders");
            });

            // Only ThresholdEventTrigger holds criteria, matching the relationship set up earlier.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTrigger", b =>
            {
                b.Navigation("EventTriggerCriteria");
            });

            // Batch and sensor rules each expose their own Criteria collection, backed by
            // different tables.
            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchMoveOperationRule", b =>
            {
                b.Navigation("Criteria");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorMoveOperationRule", b =>
            {
                b.Navigation("Criteria");
            });
        }
    }
}
