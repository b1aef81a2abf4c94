using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20190307135913_MakeIssueReturnRecordUserNullable")]
    public class MakeIssueReturnRecordUserNullable : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            if (migrationBuilder.ActiveProvider == "Microsoft.EntityFrameworkCore.Sqlite")
            {
                migrationBuilder.Sql((
                    "-- rename existing table\r\n" +
                    "ALTER TABLE issuereturn_Records RENAME TO issuereturn_Records_TEMP;\r\n" +
                    "\r\n" +
                    "-- create new table\r\n" +
                    "CREATE TABLE 'issuereturn_Records' (\r\n" +
                    "    'ID' BLOB NOT NULL CONSTRAINT 'PK_issuereturn_Records' PRIMARY KEY,\r\n" +
                    "    'ActivityId' BLOB NULL,\r\n" +
                    "    'ApprovalBatchNo' INTEGER NOT NULL,\r\n" +
                    "    'ApprovalStatus' INTEGER NOT NULL,\r\n" +
                    "    'CustomerId' BLOB NULL,\r\n" +
                    "    'DateCreated' TEXT NOT NULL,\r\n" +
                    "    'DateDeleted' TEXT NULL,\r\n" +
                    "    'DateIssued' TEXT NOT NULL,\r\n" +
                    "    'DateReturned' TEXT NULL,\r\n" +
                    "    'DomainId' BLOB NOT NULL,\r\n" +
                    "    'FacilityId' BLOB NULL,\r\n" +
                    "    'IsDeleted' INTEGER NOT NULL,\r\n" +
                    "    'IsManual' INTEGER NOT NULL,\r\n" +
                    "    'SensorId' BLOB NOT NULL,\r\n" +
                    "    'SensorResultId' BLOB NULL,\r\n" +
                    "    'UserId' BLOB NULL,\r\n" +
                    "    'ZoneId' BLOB NULL,\r\n" +
                    "    CONSTRAINT 'FK_issuereturn_Records_issuereturn_Activities_ActivityId' FOREIGN KEY ('ActivityId') REFERENCES 'issuereturn_Activities' ('ID') ON DELETE RESTRICT,\r\n" +
                    "    CONSTRAINT 'FK_issuereturn_Records_Customers_CustomerId' FOREIGN KEY ('CustomerId') REFERENCES 'Customers' ('ID') ON DELETE RESTRICT,\r\n" +
                    "    CONSTRAINT 'FK_issuereturn_Records_Facilities_FacilityId' FOREIGN KEY ('FacilityId') REFERENCES 'Facilities' ('ID') ON DELETE RESTRICT,\r\n" +
                    "    CONSTRAINT 'FK_issuereturn_Records_Sensors_SensorId' FOREIGN KEY ('SensorId') REFERENCES 'Sensors' ('ID') ON DELETE RESTRICT,\r\n" +
                    "    CONSTRAINT 'FK_issuereturn_Records_SensorResults_SensorResultId' FOREIGN KEY ('SensorResultId') REFERENCES 'SensorResults' ('ID') ON DELETE RESTRICT,\r\n" +
                    "    CONSTRAINT 'FK_issuereturn_Records_Users_UserId' FOREIGN KEY ('UserId') REFERENCES 'Users' ('ID') ON DELETE RESTRICT,\r\n" +
                    "    CONSTRAINT 'FK_issuereturn_Records_issuereturn_Zones_ZoneId' FOREIGN KEY ('ZoneId') REFERENCES 'issuereturn_Zones' ('ID') ON DELETE RESTRICT\r\n" +
                    ");\r\n" +
                    "\r\n" +
                    "-- copy data to new tables\r\n" +
                    "INSERT INTO issuereturn_Records SELECT * FROM issuereturn_Records_TEMP;\r\n" +
                    "\r\n" +
                    "-- drop the old tables\r\n" +
                    "DROP TABLE issuereturn_Records_TEMP;").Replace("'", "\""), false);
                return;
            }

            migrationBuilder.AlterColumn<Guid>(
                name: "UserId",
                table: "issuereturn_Records",
                nullable: true,
                oldClrType: typeof(Guid));
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AlterColumn<Guid>(
                name: "UserId",
                table: "issuereturn_Records",
                nullable: false,
                oldClrType: typeof(Guid),
                oldNullable: true);
        }

        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            modelBuilder
                .HasAnnotation("ProductVersion", "2.0.3-rtm-10026");
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.Endpoint", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();
                    b.Property<Guid?>("CustomerId");
                    b.Property<DateTimeOffset>("DateCreated");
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
                    b.HasIndex("CustomerId");
                    b.HasIndex("FacilityId");
                    b.ToTable("Endpoints");
                    b.HasDiscriminator<string>("EndpointType").HasValue("Endpoint");
                });
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.EventTrigger", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();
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
            modelBuilder.Entity("QualaNor.Core.DbModels.Activity", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();
                    b.Property<string>("ActivityCode");
                    b.Property<Guid?>("CustomerId");
                    b.Property<DateTimeOffset>("DateCreated");
                    b.Property<DateTimeOffset?>("DateDeleted");
                    b.Property<Guid>("DomainId");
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
                    b.Property<DateTimeOffset>("DateCreated");
                    b.Property<DateTimeOffset?>("DateDeleted");
                    b.Property<bool>("IsDeleted");
                    b.Property<string>("State");
                    b.Property<string>("ZipCode");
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
                    b.Property<DateTimeOffset>("DateIssued");
                    b.Property<DateTimeOffset?>("DateReturned");
                    b.Property<Guid>("DomainId");
                    b.Property<Guid?>("FacilityId");
                    b.Property<bool>("IsDeleted");
                    b.Property<bool>("IsManual");
                    b.Property<Guid>("SensorId");
                    b.Property<Guid?>("SensorResultId");
                    b.Property<Guid?>("UserId");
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
            modelBuilder.Entity("QualaNor.Core.DbModels.Sensor", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();
                    b.Property<DateTime?>("CalibrationDueDate");
                    b.Property<Guid?>("CustomerId");
                    b.Property<DateTimeOffset>("DateCreated");
                    b.Property<DateTimeOffset?>("DateDeleted");
                    b.Property<DateTimeOffset>("DateDisabled");
                    b.Property<Guid>("DomainId");
                    b.Property<Guid?>("EventTriggerID");
                    b.Property<Guid?>("FacilityId");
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
            modelBuilder.Entity("QualaNor.SensorTypes.SensorResult", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();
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
            modelBuilder.Entity("QualaNor.Core.DbModels.Endpoints.HttpEndpoint", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.Endpoint");
                    b.Property<string>("Template");
                    b.Property<int?>("authenticationType")
                        .HasColumnName("AuthenticationType");
                    b.ToTable("HttpEndpoint");
                    b.HasDiscriminator().HasValue("HttpEndpoint");
                });
            modelBuilder.Entity("QualaNor.Core.DbModels.Endpoints.TcpEndpoint", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.Endpoint");
                    b.Property<string>("EncryptionKey");
                    b.Property<int>("Port");
                    b.Property<int?>("encryptionType")
                        .HasColumnName("EncryptionType");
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
                    b.Property<Guid>("UserGroupID");
                    b.ToTable("GroupTarget");
                    b.HasDiscriminator().HasValue("GroupTarget");
                });
            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.PersonTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");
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
                    b.Property<int>("ComparisonType");
                    b.Property<double>("ThresholdValue");
                    b.ToTable("ThresholdEventTriggerCriterion");
                    b.HasDiscriminator().HasValue("ThresholdEventTriggerCriterion");
                });
            modelBuilder.Entity("QualaNor.SensorTypes.Epd.EpdResult", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorResult");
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
                    b.Property<double>("Hp07Scalar");
                    b.Property<double>("Hp10DoseAlarmThreshold");
                    b.Property<double>("Hp10DoseRateAlarmThreshold");
                    b.Property<double>("Hp10DoseRateWarningThreshold");
                    b.ToTable("EpdSettings");
                    b.HasDiscriminator().HasValue("EpdSettings");
                });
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
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.NotificationTarget", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany()
                        .HasForeignKey("CustomerId")
                        .OnDelete(DeleteBehavior.Restrict);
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
            modelBuilder.Entity("QualaNor.Core.DbModels.Customer", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Address", "Address")
                        .WithMany()
                        .HasForeignKey("AddressId")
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
                    b.HasOne("QualaNor.Core.DbModels.Sensor", "Sensor")
                        .WithMany()
                        .HasForeignKey("SensorId")
                        .OnDelete(DeleteBehavior.Restrict);
                    b.HasOne("QualaNor.SensorTypes.SensorResult", "SensorResult")
                        .WithMany()
                        .HasForeignKey("SensorResultId")
                        .OnDelete(DeleteBehavior.Restrict);
                    b.HasOne("QualaNor.Core.DbModels.User", "User")
                        .WithMany()
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.Restrict);
                    b.HasOne("QualaNor.Core.DbModels.Zone", "Zone")
                        .WithMany()
                        .HasForeignKey("ZoneId")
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
                    b.HasOne("QualaNor.Core.DbModels.User", "User")
                        .WithMany()
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.Cascade);
                });
        }
    }
}
