/*
 * Adds a required Timestamp column to SensorResults and fills it from dates already stored on the
 * rows that point at each result. It then records the full entity model as it stands afterwards.
 * Up creates the column with a fixed default so that existing rows satisfy NOT NULL. It then runs
 * three UPDATE passes in a set order: return dates, then issue dates, then move dates. Down only
 * drops the column. BuildTargetModel describes tables, keys, indexes, inheritance and foreign keys
 * without touching any data.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;
using QualaNor.SensorTypes.Epd;
using QualaNor.SensorTypes.RadioactiveSource;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <summary>
    /// Binds the migration to CoreDbContext, so EF Core applies it only to that context's database.
    /// EF Core sorts migrations by the id string in the Migration attribute and writes it to its
    /// history table once Up succeeds.
    /// </summary>
    [DbContext(typeof(CoreDbContext))]
    [Migration("20210511103011_AddSensorResultTimestamp")]
    public class AddSensorResultTimestamp : Migration
    {
        /// <summary>
        /// Each UPDATE sets Timestamp from a correlated subquery and repeats the same subquery
        /// under WHERE EXISTS, so only results with a matching source row are touched. Without that
        /// guard, an unmatched result would get NULL and the NOT NULL column would fail the whole
        /// statement. The subquery must yield at most one row per result; if two source rows name
        /// the same result, SQL Server raises a subquery-returned-more-than-one-value error.
        /// Passing false as suppressTransaction keeps each statement inside the migration's
        /// transaction. The order matters: a result that is both a ReturnResultId and a MoveRecords
        /// SensorResultId ends with the move date, because that pass runs last.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // SQL Server must give every existing row a value for a NOT NULL column, so this
            // default fills all current rows before the UPDATE passes run. It equals
            // default(DateTimeOffset): year one at midnight with zero offset. Rows that no pass
            // matches keep exactly this value, so comparing Timestamp with DateTimeOffset.MinValue
            // finds them. The value is also kept as a column default, so an INSERT that omits
            // Timestamp gets it too.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "Timestamp",
                table: "SensorResults",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));
            
            /*
             *   Set the timestamp for return sensor results
             */
            migrationBuilder.Sql(
                    @"UPDATE [SensorResults]
SET [Timestamp] = (SELECT [DateReturned] FROM [issuereturn_Records] WHERE [ReturnResultId] = [SensorResults].[ID] AND [DateReturned] IS NOT NULL) 
WHERE EXISTS (SELECT [DateReturned] FROM [issuereturn_Records] WHERE [ReturnResultId] = [SensorResults].[ID] AND [DateReturned] IS NOT NULL)", false);
            
            /*
             *   Set the timestamp for issue sensor results
             */
            migrationBuilder.Sql(
                    @"UPDATE [SensorResults]
SET [Timestamp] = (SELECT [DateIssued] FROM [issuereturn_Records] WHERE [IssueResultId] = [SensorResults].[ID]) 
WHERE EXISTS (SELECT [DateIssued] FROM [issuereturn_Records] WHERE [IssueResultId] = [SensorResults].[ID])", false);
            
            /*
             *   Set the timestamp for move sensor results
             */
            migrationBuilder.Sql(
                @"UPDATE [SensorResults]
SET [Timestamp] = (SELECT [SensorResultDateUpdated] FROM [MoveRecords] WHERE [SensorResultId] = [SensorResults].[ID] AND [SensorResultDateUpdated] IS NOT NULL) 
WHERE EXISTS (SELECT [SensorResultDateUpdated] FROM [MoveRecords] WHERE [SensorResultId] = [SensorResults].[ID] AND [SensorResultDateUpdated] IS NOT NULL)", false);
            
        }

        /// <summary>
        /// Removes Timestamp, and with it every value the passes in Up copied or that was written
        /// since. Running Up again rebuilds only what the issue, return and move tables can supply,
        /// and resets every other result to the default.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Name and table must match the AddColumn call in Up. EF Core's SQL Server generator
            // first drops the default constraint that AddColumn created, because that constraint
            // would otherwise block dropping the column.
            migrationBuilder.DropColumn(
                name: "Timestamp",
                table: "SensorResults");
        }

        /// <summary>
        /// Describes the whole model as it stands once this migration has run, exposed to EF Core
        /// as the migration's target model; it issues no SQL. Each entity appears twice. First come
        /// its properties, key, indexes, table and discriminator; later come its relationships, so
        /// every entity a relationship names has already been declared. Entities are referred to by
        /// string, so this description does not depend on the current CLR classes.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Annotation naming the EF Core build that produced this model; it is metadata only
            // and affects no table or column.
            modelBuilder
                .HasAnnotation("ProductVersion", "2.2.6-servicing-10079");

            // Table-per-hierarchy root: Endpoint, HttpEndpoint and TcpEndpoint rows all sit in
            // Endpoints, and the string in EndpointType says which type a row is. The derived
            // types add their own columns to this same table further down. Those columns stay
            // empty on rows of the other types.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.Endpoint", b =>
            {
                // EF Core fills a Guid key marked ValueGeneratedOnAdd when an entity is added with
                // an empty ID, so callers need not assign one. Every root entity in this model
                // declares its key this way.
                b.Property<Guid>("ID")
                    .ValueGeneratedOnAdd();

                b.Property<Guid?>("CustomerId");

                b.Property<DateTimeOffset>("DateCreated");

                // DateDeleted is nullable and sits beside a separate IsDeleted flag. The model
                // links the two in no way, so a row can be flagged deleted with no date, or carry
                // a date without the flag. Most entities below repeat the same pair.
                b.Property<DateTimeOffset?>("DateDeleted");

                b.Property<Guid>("DomainId");

                b.Property<string>("EndpointType")
                    .IsRequired();

                b.Property<Guid?>("FacilityId");

                b.Property<bool>("IsAutoCreateSensorsEnabled");

                b.Property<bool>("IsDeleted");

                b.Property<bool>("IsEnabled");

                b.Property<string>("ProviderName");

                b.Property<string>("SensorType");

                b.Property<string>("SerialNo");

                b.HasKey("ID");

                // Plain, non-unique indexes on the foreign key columns back the relationships
                // declared in the second half of this method. Many endpoints may share one
                // CustomerId or FacilityId, or leave it NULL.
                b.HasIndex("CustomerId");

                b.HasIndex("FacilityId");

                b.ToTable("Endpoints");

                // Rows of the root type itself store Endpoint in the discriminator. Each derived
                // type below sets its own value through HasDiscriminator().HasValue.
                b.HasDiscriminator<string>("EndpointType").HasValue("Endpoint");
            });

            // Second hierarchy root: EventTrigger, SensorIdleEventTrigger and
            // ThresholdEventTrigger share the EventTriggers table. SensorTypeId is a required
            // Guid, so every trigger names a sensor type, while Customer and Facility scope is
            // optional.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.EventTrigger", b =>
            {
                b.Property<Guid>("ID")
                    .ValueGeneratedOnAdd();

                // By default TimeSpan maps to SQL Server's time type, which only holds values
                // under one day. An AutoCloseTimeout of 25 hours cannot be saved, while 23 hours
                // 59 minutes can. The same limit applies to every TimeSpan column in this model.
                b.Property<TimeSpan?>("AutoCloseTimeout");

                b.Property<Guid?>("CustomerId");

                b.Property<DateTimeOffset>("DateCreated");

                b.Property<DateTimeOffset?>("DateDeleted");

                b.Property<Guid>("DomainId");

                b.Property<string>("EventTriggerType")
                    .IsRequired();

                b.Property<Guid?>("FacilityId");

                b.Property<bool>("IsDeleted");

                b.Property<string>("Name");

                b.Property<int>("Priority");

                b.Property<Guid>("SensorTypeId");

                b.HasKey("ID");

                b.HasIndex("CustomerId");

                b.HasIndex("FacilityId");

                b.HasIndex("SensorTypeId");

                b.ToTable("EventTriggers");

                b.HasDiscriminator<string>("EventTriggerType").HasValue("EventTrigger");
            });

            // Root of BatchMoveOperationRule and SensorMoveOperationRule in MoveOperationRules.
            // Unlike the other SensorTypeId columns in this model, this one is nullable, so a rule
            // can exist with no sensor type. The relationship declared later still refuses to
            // delete a sensor type that a rule points at.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.MoveOperationRule", b =>
            {
                b.Property<Guid>("ID")
                    .ValueGeneratedOnAdd();

                b.Property<DateTimeOffset>("DateCreated");

                b.Property<DateTimeOffset?>("DateDeleted");

                b.Property<bool>("IsCompulsory");

                b.Property<bool>("IsDeleted");

                b.Property<string>("MoveOperationRuleType")
                    .IsRequired();

                // MoveType is stored as a plain int. Int columns of the same name appear on
                // BatchMoveChecklist and BatchMoveRecord, and the schema does not check their
                // values against each other.
                b.Property<int>("MoveType");

                b.Property<string>("Name");

                b.Property<Guid?>("SensorTypeId");

                b.HasKey("ID");

                b.HasIndex("SensorTypeId");

                b.ToTable("MoveOperationRules");

                b.HasDiscriminator<string>("MoveOperationRuleType").HasValue("MoveOperationRule");
            });

            // Root of EmailTarget, GroupTarget, PersonTarget and SmsTarget in NotificationTargets.
            // EventTriggerId is a required Guid, so each target belongs to exactly one trigger.
            // NotifyOnCreate and NotifyOnClose are independent flags, and a target may have both,
            // one or neither set.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.NotificationTarget", b =>
            {
                b.Property<Guid>("ID")
                    .ValueGeneratedOnAdd();

                b.Property<Guid?>("CustomerId");

                b.Property<DateTimeOffset>("DateCreated");

                b.Property<DateTimeOffset?>("DateDeleted");

                b.Property<Guid>("DomainId");

                b.Property<Guid>("EventTriggerId");

                b.Property<Guid?>("FacilityId");

                b.Property<bool>("IsDeleted");

                b.Property<string>("NotificationTargetType")
                    .IsRequired();

                b.Property<bool>("NotifyOnClose");

                b.Property<bool>("NotifyOnCreate");

                b.HasKey("ID");

                b.HasIndex("CustomerId");

                b.HasIndex("EventTriggerId");

                b.HasIndex("FacilityId");

                b.ToTable("NotificationTargets");

                b.HasDiscriminator<string>("NotificationTargetType").HasValue("NotificationTarget");
            });

            // Root of four view-setting types in ViewSettings. TokenId and UserId are both
            // nullable and neither is required, so a row may point at a token, a user, both or
            // neither.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.ViewSetting", b =>
            {
                b.Property<Guid>("ID")
                    .ValueGeneratedOnAdd();

                b.Property<DateTimeOffset>("DateCreated");

                b.Property<DateTimeOffset?>("DateDeleted");

                b.Property<bool>("IsDeleted");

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

            // Each access token has a required DomainId and an optional Customer and Facility
            // scope. DateExpires and LastUsed are nullable, so a row with NULL DateExpires has no
            // expiry stored at all.
            modelBuilder.Entity("QualaNor.Core.DbModels.AccessToken", b =>
            {
                b.Property<Guid>("ID")
                    .ValueGeneratedOnAdd();

                b.Property<Guid?>("CustomerId");

                b.Property<DateTimeOffset>("DateCreated");

                b.Property<DateTimeOffset?>("DateDeleted");

                b.Property<DateTimeOffset?>("DateExpires");

                b.Property<Guid>("DomainId");

                b.Property<Guid?>("FacilityId");

                b.Property<bool>("IsDeleted");

                b.Property<DateTimeOffset?>("LastUsed");

                b.Property<string>("Name");

                b.Property<string>("SourceAddress");

                b.Property<string>("Token");

                b.Property<string>("URL");

                b.HasKey("ID");

                b.HasIndex("CustomerId");

                b.HasIndex("FacilityId");

                b.ToTable("AccessTokens");
            });

            // Activity is stored in issuereturn_Activities, a table name that differs from the
            // entity name; raw SQL must use the table name. StartDate and EndDate are both
            // nullable, and no constraint orders one before the other.
            modelBuilder.Entity("QualaNor.Core.DbModels.Activity", b =>
            {
                b.Property<Guid>("ID")
                    .ValueGeneratedOnAdd();

                b.Property<string>("ActivityCode");

                b.Property<Guid?>("CustomerId");

                b.Property<DateTimeOffset>("DateCreated");

                b.Property<DateTimeOffset?>("DateDeleted");

                b.Property<Guid>("DomainId");

                b.Property<int>("DoseProfileConfiguration");

                b.Property<DateTimeOffset?>("EndDate");

                b.Property<Guid?>("FacilityId");

                b.Property<bool>("IsDeleted");

                b.Property<bool>("IsEnabled");

                b.Property<string>("Name");

                b.Property<Guid>("SensorTypeId");

                b.Property<DateTimeOffset?>("StartDate");

                b.Property<Guid?>("ZoneId");

                b.HasKey("ID");

                b.HasIndex("CustomerId");

                b.HasIndex("FacilityId");

                b.HasIndex("SensorTypeId");

                b.HasIndex("ZoneId");

                b.ToTable("issuereturn_Activities");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.ActivityThreshold", b =>
            {
                b.Property<Guid>("ID")
                    .ValueGeneratedOnAdd();

                b.Property<Guid>("ActivityId");

                b.Property<string>("Name");

                b.Property<string>("PropertyName");

                b.Property<Guid>("SensorTypeId");

                // The property thresholdValueJson is stored in a column named ThresholdValue. EF
                // queries use the property name, while raw SQL must use the column name. The
                // column is an unbounded string whose content the database does not check.
                b.Property<string>("thresholdValueJson")
                    .HasColumnName("ThresholdValue");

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

                b.Property<DateTimeOffset>("DateCreated");

                b.Property<DateTimeOffset?>("DateDeleted");

                b.Property<bool>("IsDeleted");

                b.Property<string>("State");

                b.Property<string>("ZipCode");

                // Same renaming as above: street is the model property and Street is the column.
                b.Property<string>("street")
                    .HasColumnName("Street");

                b.HasKey("ID");

                b.ToTable("Addresses");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveChecklist", b =>
            {
                b.Property<Guid>("ID")
                    .ValueGeneratedOnAdd();

                b.Property<DateTimeOffset>("DateCreated");

                b.Property<DateTimeOffset?>("DateDeleted");

                b.Property<bool>("IsActive");

                b.Property<bool>("IsDeleted");

                b.Property<int>("MoveType");

                b.Property<string>("Name");

                b.Property<Guid>("SensorTypeId");

                b.HasKey("ID");

                b.HasIndex("SensorTypeId");

                b.ToTable("BatchMoveChecklists");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveRecord", b =>
            {
                b.Property<Guid>("ID")
                    .ValueGeneratedOnAdd();

                b.Property<string>("BatchNo");

                b.Property<DateTimeOffset>("DateCreated");

                b.Property<DateTimeOffset?>("DateDeleted");

                b.Property<bool>("IsDeleted");

                b.Property<int>("MoveType");

                // BatchMoveRecord has its own required Timestamp in BatchMoveRecords. It is
                // separate from SensorResults.Timestamp, and Up's move pass reads
                // SensorResultDateUpdated from MoveRecords rather than this value.
                b.Property<DateTimeOffset>("Timestamp");

                b.Property<Guid>("ZoneId");

                b.HasKey("ID");

                b.HasIndex("ZoneId");

                b.ToTable("BatchMoveRecords");
            });

            // Customer has an optional AddressId with a non-unique index. Facility also points at
            // Addresses, so nothing stops several customers and facilities from sharing one
            // address row.
            modelBuilder.Entity("QualaNor.Core.DbModels.Customer", b =>
            {
                b.Property<Guid>("ID")
                    .ValueGeneratedOnAdd();

                b.Property<Guid?>("AddressId");

                b.Property<string>("ContactName");

                b.Property<DateTimeOffset>("DateCreated");

                b.Property<DateTimeOffset?>("DateDeleted");

                b.Property<Guid>("DomainId");

                b.Property<string>("EmailAddress");

                b.Property<bool>("IsDeleted");

                b.Property<string>("Name");

                b.Property<string>("Telephone");

                b.HasKey("ID");

                b.HasIndex("AddressId");

                b.ToTable("Customers");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.DbEntityTag", b =>
            {
                b.Property<Guid>("ID")
                    .ValueGeneratedOnAdd();

                b.Property<DateTimeOffset>("DateCreated");

                b.Property<DateTimeOffset?>("DateDeleted");

                b.Property<bool>("IsDeleted");

                b.Property<Guid?>("SensorId");

                b.Property<Guid>("TagId");

                b.HasKey("ID");

                b.HasIndex("SensorId");

                b.HasIndex("TagId");

                b.ToTable("DbEntityTags");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.DisplaySettings", b =>
            {
                b.Property<Guid>("ID")
                    .ValueGeneratedOnAdd();

                b.Property<Guid?>("CustomerId");

                b.Property<DateTimeOffset>("DateCreated");

                b.Property<DateTimeOffset?>("DateDeleted");

                b.Property<Guid>("DomainId");

                b.Property<string>("DoseRateUnit");

                b.Property<string>("DoseUnit");

                b.Property<string>("ExposureRateUnit");

                b.Property<Guid?>("FacilityId");

                b.Property<bool>("IsAnonymousIssueEnabled");

                b.Property<bool>("IsClientUserCreationEnabled");

                b.Property<bool>("IsDeleted");

                b.Property<bool>("IsDemoModeEnabled");

                b.Property<bool>("IsEpdBeepEnabled");

                b.Property<bool>("IsInstrumentCreationDuringIssueEnabled");

                b.Property<bool>("IsLightControlEnabled");

                b.Property<bool>("IsLogScaleEnabled");

                b.Property<bool>("IsMappingEnabled");

                b.Property<bool>("IsPinEntryEnabled");

                b.Property<bool>("IsShowUserNameEnabled");

                b.Property<bool>("IsSparklineEnabled");

                b.Property<bool>("IsTaskCreationDuringIssueEnabled");

                b.Property<bool>("IsTelemetryForwardingEnabled");

                b.Property<bool>("IsTransferTerminal");

                b.Property<bool>("PlaySoundOnAlarm");

                b.Property<string>("SupervisorPin");

                // TelemetryTimeout is nullable, so NULL means no value is stored, which is
                // different from a stored zero. Any stored value is still bounded by the time
                // type's one-day limit.
                b.Property<TimeSpan?>("TelemetryTimeout");

                b.Property<string>("TemperatureUnit");

                b.Property<Guid?>("TokenId");

                // displayPropertiesJson is stored in the DisplayProperties column as an unbounded
                // string.
                b.Property<string>("displayPropertiesJson")
                    .HasColumnName("DisplayProperties");

                b.HasKey("ID");

                b.HasIndex("CustomerId");

                b.HasIndex("FacilityId");

                b.HasIndex("TokenId");

                b.ToTable("DisplaySettings");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.DoseLimit", b =>
            {
                b.Property<Guid>("ID")
                    .ValueGeneratedOnAdd();

                b.Property<DateTimeOffset>("DateCreated");

                b.Property<DateTimeOffset?>("DateDeleted");

                // Both limits are nullable doubles, so a DoseLimit can hold neither, one or both.
                // NULL is distinct from a stored 0.
                b.Property<double?>("Hp07DoseLimit");

                b.Property<double?>("Hp10DoseLimit");

                // IsDefault has no unique index or filter, so the database allows any number of
                // rows with IsDefault set.
                b.Property<bool>("IsDefault");

                b.Property<bool>("IsDeleted");

                b.Property<string>("Name");

                b.HasKey("ID");

                b.ToTable("DoseLimits");
            });

            // Each Event has a required Timestamp, plus an optional DateClosed next to the IsOpen
            // flag. As with IsDeleted, nothing in the schema keeps IsOpen and DateClosed
            // consistent. SensorId and TriggerId are both optional.
            modelBuilder.Entity("QualaNor.Core.DbModels.Event", b =>
            {
                b.Property<Guid>("ID")
                    .ValueGeneratedOnAdd();

                b.Property<Guid?>("CustomerId");

                b.Property<DateTimeOffset?>("DateClosed");

                b.Property<DateTimeOffset>("DateCreated");

                b.Property<DateTimeOffset?>("DateDeleted");

                b.Property<string>("Description");

                b.Property<Guid>("DomainId");

                b.Property<Guid?>("FacilityId");

                b.Property<bool>("IsDeleted");

                b.Property<bool>("IsOpen");

                b.Property<string>("Name");

                b.Property<int>("Priority");

                b.Property<Guid?>("SensorId");

                b.Property<DateTimeOffset>("Timestamp");

                b.Property<Guid?>("TriggerId");

                // latitude and longitude are nullable doubles stored in Latitude and Longitude
                // columns. Sensor and Zone declare the same pair.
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

            // Root of the alarm-flag and threshold criteria in EventTriggerCriteria. Its required
            // EventTriggerId is tied to ThresholdEventTrigger in the relationships below.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion", b =>
            {
                b.Property<Guid>("ID")
                    .ValueGeneratedOnAdd();

                b.Property<string>("EventTriggerCriterionType")
                    .IsRequired();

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

                b.Property<DateTimeOffset>("DateCreated");

                b.Property<DateTimeOffset?>("DateDeleted");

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

            // InstrumentMoveRecord is stored in MoveRecords, the table that Up's third pass reads.
            // Each row needs a BatchMoveRecordId and a SensorId, while its link to a sensor result
            // is optional.
            modelBuilder.Entity("QualaNor.Core.DbModels.InstrumentMoveRecord", b =>
            {
                b.Property<Guid>("ID")
                    .ValueGeneratedOnAdd();

                b.Property<Guid>("BatchMoveRecordId");

                b.Property<DateTimeOffset>("DateCreated");

                b.Property<DateTimeOffset?>("DateDeleted");

                b.Property<bool>("IsDeleted");

                b.Property<Guid>("SensorId");

                // Up copies this value for every move record whose SensorResultId is set and whose
                // value here is not NULL. A NULL here leaves the result at the default Timestamp.
                b.Property<DateTimeOffset?>("SensorResultDateUpdated");

                // The move pass joins MoveRecords to SensorResults through this nullable column,
                // so rows with NULL here match no result. Because that pass runs last, a result
                // also reached by the return or issue pass ends up with SensorResultDateUpdated
                // whenever that value is present.
                b.Property<Guid?>("SensorResultId");

                b.HasKey("ID");

                b.HasIndex("BatchMoveRecordId");

                b.HasIndex("SensorId");

                b.HasIndex("SensorResultId");

                b.ToTable("MoveRecords");
            });

            // IssueReturnRecord is stored in issuereturn_Records, the source of Up's first two
            // passes. Each row must name a sensor, and it may point at two different sensor
            // results: one for issue and one for return.
            modelBuilder.Entity("QualaNor.Core.DbModels.IssueReturnRecord", b =>
            {
                b.Property<Guid>("ID")
                    .ValueGeneratedOnAdd();

                b.Property<Guid?>("ActivityId");

                b.Property<int>("ApprovalBatchNo");

                b.Property<int>("ApprovalStatus");

                b.Property<Guid?>("CustomerId");

                b.Property<DateTimeOffset>("DateCreated");

                b.Property<DateTimeOffset?>("DateDeleted");

                // DateIssued is a non-nullable DateTimeOffset, so the issue pass in Up needs no IS
                // NOT NULL filter: every record with an IssueResultId has a date to copy. Its type
                // matches SensorResults.Timestamp, so the copy needs no conversion.
                b.Property<DateTimeOffset>("DateIssued");

                // Up copies this value for every record whose ReturnResultId is set and whose value
                // here is not NULL. A NULL here leaves the result at the default Timestamp.
                b.Property<DateTimeOffset?>("DateReturned");

                b.Property<Guid>("DomainId");

                b.Property<Guid?>("FacilityId");

                b.Property<bool>("IsDeleted");

                b.Property<bool>("IsManual");

                b.Property<bool>("IsTransfer");

                // The issue pass matches SensorResults.ID against this nullable column. Its index
                // is not unique, so the schema itself does not stop two records from naming the
                // same result.
                b.Property<Guid?>("IssueResultId");

                // The return pass matches on this column and runs first. When the same result is
                // also the IssueResultId of some record, the issue date overwrites the return
                // date. For example, a record whose IssueResultId and ReturnResultId are equal
                // ends with DateIssued.
                b.Property<Guid?>("ReturnResultId");

                b.Property<Guid>("SensorId");

                b.Property<Guid?>("UserId");

                b.Property<Guid?>("ZoneId");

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

            // Root of SingleSensorTypeBatchMoveCriterion in BatchMoveCriteria. Its required
            // MoveOperationRuleId is tied to BatchMoveOperationRule below.
            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.Abstractions.BatchMoveCriterion", b =>
            {
                b.Property<Guid>("ID")
                    .ValueGeneratedOnAdd();

                b.Property<string>("BatchMoveCriterionType")
                    .IsRequired();

                b.Property<Guid>("MoveOperationRuleId");

                b.HasKey("ID");

                b.HasIndex("MoveOperationRuleId");

                b.ToTable("BatchMoveCriteria");

                b.HasDiscriminator<string>("BatchMoveCriterionType").HasValue("BatchMoveCriterion");
            });

            // Root of the Boolean and RelativeDateTime criteria in SensorMoveCriteria. Each
            // criterion names a PropertyName and a required rule.
            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.Abstractions.SensorMoveCriterion", b =>
            {
                b.Property<Guid>("ID")
                    .ValueGeneratedOnAdd();

                b.Property<Guid>("MoveOperationRuleId");

                b.Property<string>("PropertyName");

                b.Property<string>("SensorMoveCriterionType")
                    .IsRequired();

                b.HasKey("ID");

                b.HasIndex("MoveOperationRuleId");

                b.ToTable("SensorMoveCriteria");

                b.HasDiscriminator<string>("SensorMoveCriterionType").HasValue("SensorMoveCriterion");
            });

            // Root of the Boolean, Option and Text prompts in MovePrompts, each owned through a
            // required BatchMoveChecklistId. IsPerInstrument and IsRequired are independent flags.
            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt", b =>
            {
                b.Property<Guid>("ID")
                    .ValueGeneratedOnAdd();

                b.Property<Guid>("BatchMoveChecklistId");

                b.Property<DateTimeOffset>("DateCreated");

                b.Property<DateTimeOffset?>("DateDeleted");

                b.Property<string>("Description");

                b.Property<bool>("IsDeleted");

                b.Property<bool>("IsPerInstrument");

                b.Property<bool>("IsRequired");

                b.Property<string>("MovePromptType")
                    .IsRequired();

                b.Property<string>("Name");

                b.HasKey("ID");

                b.HasIndex("BatchMoveChecklistId");

                b.ToTable("MovePrompts");

                b.HasDiscriminator<string>("MovePromptType").HasValue("MovePrompt");
            });

            // Each value answers one required MovePrompt. It may hang off a BatchMoveRecord, an
            // InstrumentMoveRecord, both or neither, since both keys are nullable and nothing
            // constrains one against the other.
            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue", b =>
            {
                b.Property<Guid>("ID")
                    .ValueGeneratedOnAdd();

                b.Property<Guid?>("BatchMoveRecordId");

                b.Property<DateTimeOffset>("DateCreated");

                b.Property<DateTimeOffset?>("DateDeleted");

                b.Property<bool>("IsDeleted");

                b.Property<Guid>("MovePromptId");

                b.Property<string>("MovePromptValueType")
                    .IsRequired();

                b.Property<Guid?>("MoveRecordId");

                b.HasKey("ID");

                b.HasIndex("BatchMoveRecordId");

                b.HasIndex("MovePromptId");

                b.HasIndex("MoveRecordId");

                b.ToTable("MovePromptValues");

                b.HasDiscriminator<string>("MovePromptValueType").HasValue("MovePromptValue");
            });

            // ScopedModule attaches a required ModuleId within a DomainId, with an optional
            // Customer and Facility scope.
            modelBuilder.Entity("QualaNor.Core.DbModels.ScopedModule", b =>
            {
                b.Property<Guid>("ID")
                    .ValueGeneratedOnAdd();

                b.Property<Guid?>("CustomerId");

                b.Property<DateTimeOffset>("DateCreated");

                b.Property<DateTimeOffset?>("DateDeleted");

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

            // ScopedSensorSettings ties one required SensorSettings row to an optional Customer or
            // Facility scope. Sensors then point at it through their nullable
            // ScopedSensorSettingsId.
            modelBuilder.Entity("QualaNor.Core.DbModels.ScopedSensorSettings", b =>
            {
                b.Property<Guid>("ID")
                    .ValueGeneratedOnAdd();

                b.Property<Guid?>("CustomerId");

                b.Property<DateTimeOffset>("DateCreated");

                b.Property<DateTimeOffset?>("DateDeleted");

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

            // Sensor rows carry a required SensorTypeId and DomainId, plus optional scope and
            // settings links. DateDisabled is a required DateTimeOffset and is also part of the
            // unique index below.
            modelBuilder.Entity("QualaNor.Core.DbModels.Sensor", b =>
            {
                b.Property<Guid>("ID")
                    .ValueGeneratedOnAdd();

                // CalibrationDueDate and LastCalibratedDate are DateTime without an offset, unlike
                // the DateTimeOffset columns around them, so the stored values carry no offset.
                b.Property<DateTime?>("CalibrationDueDate");

                b.Property<Guid?>("CustomerId");

                b.Property<DateTimeOffset>("DateCreated");

                b.Property<DateTimeOffset?>("DateDeleted");

                b.Property<DateTimeOffset>("DateDisabled");

                b.Property<Guid>("DomainId");

                b.Property<Guid?>("EventTriggerID");

                b.Property<Guid?>("FacilityId");

                // IdleTimeout is a required TimeSpan, so it maps to time and must stay under one
                // day.
                b.Property<TimeSpan>("IdleTimeout");

                b.Property<bool>("IsDeleted");

                b.Property<bool>("IsEnabled");

                b.Property<bool>("IsStatic");

                b.Property<DateTime?>("LastCalibratedDate");

                b.Property<string>("Name");

                b.Property<Guid?>("ScopedSensorSettingsId");

                b.Property<Guid>("SensorTypeId");

                b.Property<string>("SerialNo");

                b.Property<bool>("SettingsInSync");

                // hexColor is stored in a Color column capped at nine characters. SQL Server
                // rejects a ten-character string when it is saved.
                b.Property<string>("hexColor")
                    .HasColumnName("Color")
                    .HasMaxLength(9);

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

                // Unique over SensorTypeId, SerialNo and DateDisabled, so two sensors of one type
                // may share a serial number only if their DateDisabled values differ. Two rows
                // with type T, serial A1 and equal DateDisabled collide; changing DateDisabled on
                // one of them lets both exist.
                b.HasIndex("SensorTypeId", "SerialNo", "DateDisabled")
                    .IsUnique();

                b.ToTable("Sensors");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.SensorReader", b =>
            {
                b.Property<Guid>("ID")
                    .ValueGeneratedOnAdd();

                b.Property<Guid>("AccessTokenId");

                b.Property<Guid?>("CustomerId");

                b.Property<DateTimeOffset>("DateCreated");

                b.Property<DateTimeOffset?>("DateDeleted");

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

            modelBuilder.Entity("QualaNor.Core.DbModels.Tag", b =>
            {
                b.Property<Guid>("ID")
                    .ValueGeneratedOnAdd();

                b.Property<DateTimeOffset>("DateCreated");

                b.Property<DateTimeOffset?>("DateDeleted");

                b.Property<bool>("IsDeleted");

                b.Property<string>("Value");

                b.HasKey("ID");

                // Tag values are unique, so adding a second tag with an existing Value fails in
                // the database. Sensors reach tags through DbEntityTags rather than directly.
                b.HasIndex("Value")
                    .IsUnique();

                b.ToTable("Tags");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.User", b =>
            {
                b.Property<Guid>("ID")
                    .ValueGeneratedOnAdd();

                b.Property<string>("CellPhoneNumber");

                b.Property<Guid?>("CustomerId");

                b.Property<DateTimeOffset>("DateCreated");

                b.Property<DateTimeOffset?>("DateDeleted");

                b.Property<DateTime?>("DoB");

                b.Property<Guid>("DomainId");

                b.Property<Guid?>("DoseLimitId");

                b.Property<string>("EmailAddress");

                b.Property<Guid?>("FacilityId");

                b.Property<string>("FirstName");

                b.Property<int>("Gender");

                b.Property<bool>("IsDeleted");

                b.Property<bool>("IsEnabled");

                b.Property<string>("LastName");

                b.Property<int>("NotificationOption");

                b.Property<string>("Pin");

                b.Property<string>("UserNumber");

                b.HasKey("ID");

                b.HasIndex("CustomerId");

                b.HasIndex("DoseLimitId");

                b.HasIndex("FacilityId");

                b.ToTable("Users");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Zone", b =>
            {
                b.Property<Guid>("ID")
                    .ValueGeneratedOnAdd();

                b.Property<Guid?>("CustomerId");

                b.Property<DateTimeOffset>("DateCreated");

                b.Property<DateTimeOffset?>("DateDeleted");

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

            // Root of EpdResult and TldResult, all stored in SensorResults, with SensorResultType
            // naming the kind. Results carry no IsDeleted flag and no scope columns.
            modelBuilder.Entity("QualaNor.SensorTypes.SensorResult", b =>
            {
                b.Property<Guid>("ID")
                    .ValueGeneratedOnAdd();

                b.Property<string>("SensorResultType")
                    .IsRequired();

                b.Property<string>("SerialNo");

                // This is the column Up adds and fills. As a required DateTimeOffset on the root
                // type, it is shared by every result kind, EPD and TLD alike.
                b.Property<DateTimeOffset>("Timestamp");

                b.HasKey("ID");

                b.ToTable("SensorResults");

                b.HasDiscriminator<string>("SensorResultType").HasValue("SensorResult");
            });

            // AmendedById, NewResultsId and OldResultsId are plain Guid columns. No relationship
            // below links them to SensorResults or Users, so the database does not check that they
            // point at existing rows, and they have no indexes.
            modelBuilder.Entity("QualaNor.SensorTypes.SensorResultAmendment", b =>
            {
                b.Property<Guid>("ID")
                    .ValueGeneratedOnAdd();

                b.Property<Guid>("AmendedById");

                // AmendmentDate is a DateTime with no offset, unlike the Timestamp on the results
                // it refers to.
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

                b.Property<DateTimeOffset>("DateCreated");

                b.Property<DateTimeOffset?>("DateDeleted");

                b.Property<string>("GroupName");

                b.Property<bool>("IsDeleted");

                b.Property<string>("SensorSettingsType")
                    .IsRequired();

                b.HasKey("ID");

                b.ToTable("SensorSettings");

                b.HasDiscriminator<string>("SensorSettingsType").HasValue("SensorSettings");
            });

            // The DisplayName property is stored in a FullName column, so raw SQL must use
            // FullName.
            modelBuilder.Entity("QualaNor.SensorTypes.SensorType", b =>
            {
                b.Property<Guid>("ID")
                    .ValueGeneratedOnAdd();

                b.Property<string>("DisplayName")
                    .HasColumnName("FullName");

                b.Property<string>("MeasurementTypeName");

                b.Property<string>("Name");

                b.Property<string>("TypeName");

                b.HasKey("ID");

                b.ToTable("SensorTypes");
            });

            // HttpEndpoint adds Template and a nullable int AuthenticationType column to
            // Endpoints. On TcpEndpoint rows and base rows these columns stay NULL.
            modelBuilder.Entity("QualaNor.Core.DbModels.Endpoints.HttpEndpoint", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.Endpoint");

                b.Property<string>("Template");

                b.Property<int?>("authenticationType")
                    .HasColumnName("AuthenticationType");

                b.HasDiscriminator().HasValue("HttpEndpoint");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Endpoints.TcpEndpoint", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.Endpoint");

                b.Property<string>("EncryptionKey");

                // Port is a non-nullable int on TcpEndpoint. Other endpoint types share the table,
                // though, so EF Core makes the column accept NULL for their rows.
                b.Property<int>("Port");

                b.Property<int?>("encryptionType")
                    .HasColumnName("EncryptionType");

                b.HasDiscriminator().HasValue("TcpEndpoint");
            });

            // Adds a required SensorIdleTimeout on top of the shared AutoCloseTimeout; both map to
            // time.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.SensorIdleEventTrigger", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.EventTrigger");

                b.Property<TimeSpan>("SensorIdleTimeout");

                b.HasDiscriminator().HasValue("SensorIdleEventTrigger");
            });

            // ThresholdEventTrigger adds no columns. Its criteria live in EventTriggerCriteria and
            // link back through EventTriggerId.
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

                b.Property<string>("EmailAddress");

                b.HasDiscriminator().HasValue("EmailTarget");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.GroupTarget", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                b.Property<Guid>("UserGroupID");

                b.HasDiscriminator().HasValue("GroupTarget");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.PersonTarget", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                b.Property<Guid>("UserId");

                b.HasIndex("UserId");

                b.HasDiscriminator().HasValue("PersonTarget");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.SmsTarget", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                b.Property<string>("SmsNumber");

                b.HasDiscriminator().HasValue("SmsTarget");
            });

            // DashboardViewSettings and IssueReturnTeamViewSettings both give SelectedZoneId the
            // same explicit column name. As a result, both types read and write one shared
            // SelectedZoneId column in ViewSettings.
            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.DashboardViewSettings", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                b.Property<Guid?>("SelectedZoneId")
                    .HasColumnName("SelectedZoneId");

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

                b.HasDiscriminator().HasValue("IssueReturnTeamViewSettings");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.IssueReturnWizardViewSettings", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                b.Property<Guid?>("SelectedReaderId");

                b.HasDiscriminator().HasValue("IssueReturnWizardViewSettings");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.MapHomeViewSettings", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                b.Property<bool>("IsAutoZoomEnabled");

                b.Property<bool>("IsDataHistoryVisible");

                b.Property<string>("SelectedMapId");

                b.HasDiscriminator().HasValue("MapHomeViewSettings");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.AlarmFlagEventTriggerCriterion", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion");

                b.Property<bool>("AlarmValue");

                b.HasDiscriminator().HasValue("AlarmFlagEventTriggerCriterion");
            });

            // Stores a ComparisonType int and a double ThresholdValue. Both columns are NULL on
            // the alarm-flag rows that share EventTriggerCriteria.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTriggerCriterion", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion");

                b.Property<int>("ComparisonType");

                b.Property<double>("ThresholdValue");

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

                b.Property<bool>("ComparisonValue");

                b.HasDiscriminator().HasValue("BooleanSensorMoveCriterion");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.RelativeDateTimeSensorMoveCriterion", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.Abstractions.SensorMoveCriterion");

                // This ComparisonType and Offset live in SensorMoveCriteria, separate from the
                // ComparisonType in EventTriggerCriteria. Offset is a TimeSpan, so it is limited
                // to under one day.
                b.Property<int>("ComparisonType");

                b.Property<TimeSpan>("Offset");

                b.HasDiscriminator().HasValue("RelativeDateTimeSensorMoveCriterion");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.BooleanMovePrompt", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt");

                b.HasDiscriminator().HasValue("BooleanMovePrompt");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.OptionMovePrompt", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt");

                // optionsJson is stored in an Options column as an unbounded string.
                b.Property<string>("optionsJson")
                    .HasColumnName("Options");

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

                // BooleanMovePromptValue and TextMovePromptValue both call their property value
                // but map it to different columns, BooleanValue and TextValue. The bool and the
                // string therefore sit in separate columns of MovePromptValues.
                b.Property<bool>("value")
                    .HasColumnName("BooleanValue");

                b.HasDiscriminator().HasValue("BooleanMovePromptValue");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.OptionMovePromptValue", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue");

                b.Property<string>("SelectedOption");

                b.HasDiscriminator().HasValue("OptionMovePromptValue");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.TextMovePromptValue", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue");

                b.Property<string>("value")
                    .HasColumnName("TextValue");

                b.HasDiscriminator().HasValue("TextMovePromptValue");
            });

            // EpdResult has more columns than TldResult, both in SensorResults. Its non-nullable
            // properties, such as Hp10Dose, still map to columns that accept NULL, because
            // TldResult rows in the same table carry no value for them.
            modelBuilder.Entity("QualaNor.SensorTypes.Epd.EpdResult", b =>
            {
                b.HasBaseType("QualaNor.SensorTypes.SensorResult");

                b.Property<int?>("An1Counts");

                b.Property<int?>("BcCounts");

                b.Property<int>("EepromBadsectors");

                b.Property<int>("EpdClock");

                b.Property<short?>("EpdType");

                b.Property<int?>("Fb2Counts");

                b.Property<int?>("FbCounts");

                b.Property<int?>("Fn2Counts");

                b.Property<int?>("FnCounts");

                b.Property<int>("FuncFlags");

                b.Property<int?>("Hg2Counts");

                b.Property<int?>("HgCounts");

                b.Property<double>("Hp07Dose");

                b.Property<double>("Hp07DoseAlarm");

                b.Property<double>("Hp07PeakRate");

                // Hp07PeakTime and Hp10PeakTime are DateTime, not DateTimeOffset, so they hold no
                // offset, unlike the Timestamp that Up adds to the same row.
                b.Property<DateTime>("Hp07PeakTime");

                b.Property<double>("Hp07RateOffAlarm");

                b.Property<double>("Hp07RateOnAlarm");

                b.Property<double>("Hp07TotalDose");

                b.Property<double>("Hp10Dose");

                b.Property<double>("Hp10DoseAlarm");

                b.Property<double>("Hp10PeakRate");

                b.Property<DateTime>("Hp10PeakTime");

                b.Property<double>("Hp10RateOffAlarm");

                b.Property<double>("Hp10RateOffWarning");

                b.Property<double>("Hp10RateOnAlarm");

                b.Property<double>("Hp10RateOnWarning");

                b.Property<double>("Hp10TotalDose");

                b.Property<double>("HpGPlusHpNDoseAlarm");

                b.Property<int>("HwVer");

                b.Property<bool>("IsTelemetryEnabled");

                b.Property<int>("IssueCount");

                b.Property<int>("Knocks");

                b.Property<int>("OffTime");

                b.Property<int>("OtherAlarms");

                b.Property<int>("QualityData");

                b.Property<int>("RealTime");

                b.Property<int>("Resets");

                b.Property<int?>("Sg2Counts");

                b.Property<int?>("Sg3Counts");

                b.Property<int?>("SgCounts");

                b.Property<int>("SwVer");

                b.Property<string>("TaskId");

                b.Property<string>("WearerId");

                b.Property<string>("WearerName");

                // alarmStatus, errorStatus and operatingStatus are int properties stored under
                // capitalised column names.
                b.Property<int>("alarmStatus")
                    .HasColumnName("AlarmStatus");

                b.Property<int>("errorStatus")
                    .HasColumnName("ErrorStatus");

                b.Property<int>("operatingStatus")
                    .HasColumnName("OperatingStatus");

                b.HasDiscriminator().HasValue("EpdResult");
            });

            // TldResult adds four nullable doses, which stay NULL on EPD rows.
            modelBuilder.Entity("QualaNor.SensorTypes.Tld.TldResult", b =>
            {
                b.HasBaseType("QualaNor.SensorTypes.SensorResult");

                b.Property<double?>("Dose1");

                b.Property<double?>("Dose2");

                b.Property<double?>("Dose3");

                b.Property<double?>("Dose4");

                b.HasDiscriminator().HasValue("TldResult");
            });

            // Adr1500Settings and EpdSettings share the SensorSettings table, told apart by
            // SensorSettingsType, and each adds its own columns.
            modelBuilder.Entity("QualaNor.SensorTypes.Adr1500.Adr1500Settings", b =>
            {
                b.HasBaseType("QualaNor.SensorTypes.SensorSettings");

                b.Property<double>("AlarmLevel");

                b.Property<int>("AlarmType");

                b.Property<double>("CalibrationFactor");

                b.Property<bool>("RhCorrect");

                b.HasDiscriminator().HasValue("Adr1500Settings");
            });

            // This IsTelemetryEnabled sits in SensorSettings, while EpdResult's property of the
            // same name sits in SensorResults; they are separate columns.
            modelBuilder.Entity("QualaNor.SensorTypes.Epd.EpdSettings", b =>
            {
                b.HasBaseType("QualaNor.SensorTypes.SensorSettings");

                b.Property<double>("Hp07Scalar");

                b.Property<double>("Hp10DoseAlarmThreshold");

                b.Property<double>("Hp10DoseRateAlarmThreshold");

                b.Property<double>("Hp10DoseRateWarningThreshold");

                b.Property<double>("HpGPlusHpNDoseAlarmThreshold");

                b.Property<double>("HpNScalar");

                b.Property<bool>("IsNeutronEpdOnly");

                b.Property<bool>("IsTelemetryEnabled");

                b.HasDiscriminator().HasValue("EpdSettings");
            });

            // From here on, each entity is declared again for its relationships. Restrict means
            // the database refuses to delete a Customer or Facility while an Endpoint still refers
            // to it. Every relationship below uses Restrict except two that use Cascade.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.Endpoint", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                    .WithMany()
                    .HasForeignKey("CustomerId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                    .WithMany()
                    .HasForeignKey("FacilityId")
                    .OnDelete(DeleteBehavior.Restrict);
            });

            // The Customer and Facility links have inverse collections named Triggers, while
            // SensorType has none. A sensor type still referenced by a trigger cannot be deleted.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.EventTrigger", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                    .WithMany("Triggers")
                    .HasForeignKey("CustomerId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                    .WithMany("Triggers")
                    .HasForeignKey("FacilityId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                    .WithMany()
                    .HasForeignKey("SensorTypeId")
                    .OnDelete(DeleteBehavior.Restrict);
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.MoveOperationRule", b =>
            {
                b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                    .WithMany()
                    .HasForeignKey("SensorTypeId")
                    .OnDelete(DeleteBehavior.Restrict);
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.NotificationTarget", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                    .WithMany()
                    .HasForeignKey("CustomerId")
                    .OnDelete(DeleteBehavior.Restrict);

                // Each target's required link to its trigger means deleting a trigger fails while
                // any of its targets remain.
                b.HasOne("QualaNor.Core.DbModels.Abstract.EventTrigger", "EventTrigger")
                    .WithMany("NotificationTargets")
                    .HasForeignKey("EventTriggerId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                    .WithMany()
                    .HasForeignKey("FacilityId")
                    .OnDelete(DeleteBehavior.Restrict);
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.ViewSetting", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.AccessToken", "Token")
                    .WithMany()
                    .HasForeignKey("TokenId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.User", "User")
                    .WithMany()
                    .HasForeignKey("UserId")
                    .OnDelete(DeleteBehavior.Restrict);
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.AccessToken", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                    .WithMany()
                    .HasForeignKey("CustomerId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                    .WithMany()
                    .HasForeignKey("FacilityId")
                    .OnDelete(DeleteBehavior.Restrict);
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Activity", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                    .WithMany()
                    .HasForeignKey("CustomerId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                    .WithMany()
                    .HasForeignKey("FacilityId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                    .WithMany()
                    .HasForeignKey("SensorTypeId")
                    .OnDelete(DeleteBehavior.Restrict);

                // Zone exposes Activities as the inverse of this optional link.
                b.HasOne("QualaNor.Core.DbModels.Zone", "Zone")
                    .WithMany("Activities")
                    .HasForeignKey("ZoneId")
                    .OnDelete(DeleteBehavior.Restrict);
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.ActivityThreshold", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Activity", "Activity")
                    .WithMany("Thresholds")
                    .HasForeignKey("ActivityId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                    .WithMany()
                    .HasForeignKey("SensorTypeId")
                    .OnDelete(DeleteBehavior.Restrict);
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveChecklist", b =>
            {
                b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                    .WithMany()
                    .HasForeignKey("SensorTypeId")
                    .OnDelete(DeleteBehavior.Restrict);
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveRecord", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Zone", "Zone")
                    .WithMany()
                    .HasForeignKey("ZoneId")
                    .OnDelete(DeleteBehavior.Restrict);
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Customer", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Address", "Address")
                    .WithMany()
                    .HasForeignKey("AddressId")
                    .OnDelete(DeleteBehavior.Restrict);
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.DbEntityTag", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Sensor", "Sensor")
                    .WithMany("Tags")
                    .HasForeignKey("SensorId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Tag", "Tag")
                    .WithMany("EntityTags")
                    .HasForeignKey("TagId")
                    .OnDelete(DeleteBehavior.Restrict);
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.DisplaySettings", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                    .WithMany()
                    .HasForeignKey("CustomerId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                    .WithMany()
                    .HasForeignKey("FacilityId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.AccessToken", "Token")
                    .WithMany()
                    .HasForeignKey("TokenId")
                    .OnDelete(DeleteBehavior.Restrict);
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Event", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                    .WithMany("Events")
                    .HasForeignKey("CustomerId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                    .WithMany("Events")
                    .HasForeignKey("FacilityId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Sensor", "Sensor")
                    .WithMany("Events")
                    .HasForeignKey("SensorId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Abstract.EventTrigger", "Trigger")
                    .WithMany("Events")
                    .HasForeignKey("TriggerId")
                    .OnDelete(DeleteBehavior.Restrict);
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion", b =>
            {
                // The principal here is ThresholdEventTrigger rather than the EventTrigger root,
                // but the foreign key still targets the shared EventTriggers table.
                b.HasOne("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTrigger", "EventTrigger")
                    .WithMany("EventTriggerCriteria")
                    .HasForeignKey("EventTriggerId")
                    .OnDelete(DeleteBehavior.Restrict);
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Facility", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Address", "Address")
                    .WithMany()
                    .HasForeignKey("AddressId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                    .WithMany("Facilities")
                    .HasForeignKey("CustomerId")
                    .OnDelete(DeleteBehavior.Restrict);
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.InstrumentMoveRecord", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.BatchMoveRecord", "BatchMoveRecord")
                    .WithMany("MoveRecords")
                    .HasForeignKey("BatchMoveRecordId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Sensor", "Sensor")
                    .WithMany("InstrumentMoveRecords")
                    .HasForeignKey("SensorId")
                    .OnDelete(DeleteBehavior.Restrict);

                // Up's move pass follows this link from MoveRecords.SensorResultId to
                // SensorResults.ID. SensorResult exposes no inverse collection.
                b.HasOne("QualaNor.SensorTypes.SensorResult", "SensorResult")
                    .WithMany()
                    .HasForeignKey("SensorResultId")
                    .OnDelete(DeleteBehavior.Restrict);
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.IssueReturnRecord", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Activity", "Activity")
                    .WithMany("Records")
                    .HasForeignKey("ActivityId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                    .WithMany()
                    .HasForeignKey("CustomerId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                    .WithMany()
                    .HasForeignKey("FacilityId")
                    .OnDelete(DeleteBehavior.Restrict);

                // IssueResult and ReturnResult are two separate links into SensorResults, the ones
                // Up's first two passes follow. Neither has an inverse collection on SensorResult.
                b.HasOne("QualaNor.SensorTypes.SensorResult", "IssueResult")
                    .WithMany()
                    .HasForeignKey("IssueResultId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.SensorTypes.SensorResult", "ReturnResult")
                    .WithMany()
                    .HasForeignKey("ReturnResultId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Sensor", "Sensor")
                    .WithMany()
                    .HasForeignKey("SensorId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.User", "User")
                    .WithMany("IssueReturnRecords")
                    .HasForeignKey("UserId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Zone", "Zone")
                    .WithMany()
                    .HasForeignKey("ZoneId")
                    .OnDelete(DeleteBehavior.Restrict);
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.Abstractions.BatchMoveCriterion", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.MoveOperationRules.BatchMoveOperationRule", "MoveOperationRule")
                    .WithMany("Criteria")
                    .HasForeignKey("MoveOperationRuleId")
                    .OnDelete(DeleteBehavior.Restrict);
            });

            // Sensor criteria belong to SensorMoveOperationRule and batch criteria to
            // BatchMoveOperationRule, but both keys point into the shared MoveOperationRules
            // table.
            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.Abstractions.SensorMoveCriterion", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.MoveOperationRules.SensorMoveOperationRule", "MoveOperationRule")
                    .WithMany("Criteria")
                    .HasForeignKey("MoveOperationRuleId")
                    .OnDelete(DeleteBehavior.Restrict);
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt", b =>
            {
                // First of the two cascading relationships: deleting a BatchMoveChecklist deletes
                // its prompts. MovePromptValues refer to prompts with Restrict, so deleting a
                // checklist whose prompts already have values fails as a whole.
                b.HasOne("QualaNor.Core.DbModels.BatchMoveChecklist", "BatchMoveChecklist")
                    .WithMany("AllPrompts")
                    .HasForeignKey("BatchMoveChecklistId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.BatchMoveRecord", "BatchMoveRecord")
                    .WithMany("PromptValues")
                    .HasForeignKey("BatchMoveRecordId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt", "MovePrompt")
                    .WithMany()
                    .HasForeignKey("MovePromptId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.InstrumentMoveRecord", "MoveRecord")
                    .WithMany("PromptValues")
                    .HasForeignKey("MoveRecordId")
                    .OnDelete(DeleteBehavior.Restrict);
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.ScopedModule", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                    .WithMany()
                    .HasForeignKey("CustomerId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                    .WithMany()
                    .HasForeignKey("FacilityId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Modules.Module", "Module")
                    .WithMany()
                    .HasForeignKey("ModuleId")
                    .OnDelete(DeleteBehavior.Restrict);
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.ScopedSensorSettings", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                    .WithMany()
                    .HasForeignKey("CustomerId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                    .WithMany()
                    .HasForeignKey("FacilityId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.SensorTypes.SensorSettings", "SensorSettings")
                    .WithMany()
                    .HasForeignKey("SensorSettingsId")
                    .OnDelete(DeleteBehavior.Restrict);
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Sensor", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                    .WithMany("Sensors")
                    .HasForeignKey("CustomerId")
                    .OnDelete(DeleteBehavior.Restrict);

                // This link has no navigation on Sensor, only the Sensors collection on
                // EventTrigger. It uses the EventTriggerID column, with that casing, declared on
                // Sensor.
                b.HasOne("QualaNor.Core.DbModels.Abstract.EventTrigger")
                    .WithMany("Sensors")
                    .HasForeignKey("EventTriggerID")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                    .WithMany("Sensors")
                    .HasForeignKey("FacilityId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.ScopedSensorSettings", "ScopedSensorSettings")
                    .WithMany("Sensors")
                    .HasForeignKey("ScopedSensorSettingsId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                    .WithMany()
                    .HasForeignKey("SensorTypeId")
                    .OnDelete(DeleteBehavior.Restrict);
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.SensorReader", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.AccessToken", "AccessToken")
                    .WithMany()
                    .HasForeignKey("AccessTokenId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                    .WithMany()
                    .HasForeignKey("CustomerId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                    .WithMany()
                    .HasForeignKey("FacilityId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Zone", "Zone")
                    .WithMany("SensorReaders")
                    .HasForeignKey("ZoneId")
                    .OnDelete(DeleteBehavior.Restrict);
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.User", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                    .WithMany("Users")
                    .HasForeignKey("CustomerId")
                    .OnDelete(DeleteBehavior.Restrict);

                // A user may point at one DoseLimit, and a DoseLimit in use by any user cannot be
                // deleted.
                b.HasOne("QualaNor.Core.DbModels.DoseLimit", "DoseLimit")
                    .WithMany()
                    .HasForeignKey("DoseLimitId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                    .WithMany("Users")
                    .HasForeignKey("FacilityId")
                    .OnDelete(DeleteBehavior.Restrict);
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Zone", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                    .WithMany()
                    .HasForeignKey("CustomerId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                    .WithMany()
                    .HasForeignKey("FacilityId")
                    .OnDelete(DeleteBehavior.Restrict);
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.PersonTarget", b =>
            {
                // Second cascading relationship: deleting a User removes its PersonTarget rows.
                // View settings and issue-return records point at users with Restrict, so a user
                // still referenced by them cannot be deleted at all.
                b.HasOne("QualaNor.Core.DbModels.User", "User")
                    .WithMany()
                    .HasForeignKey("UserId")
                    .OnDelete(DeleteBehavior.Cascade);
            });
#pragma warning restore 612, 618
        }
    }
}
