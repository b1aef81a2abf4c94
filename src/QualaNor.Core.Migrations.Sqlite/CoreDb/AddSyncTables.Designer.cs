using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    public partial class AddSyncTables : Migration
    {
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder.HasAnnotation("ProductVersion", "6.0.2");

            modelBuilder.Entity("ActivityIssueReturnPrompt", b =>
                {
                    b.Property<byte[]>("ActivitiesID")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("IssueReturnPromptsID")
                        .HasColumnType("BLOB");

                    b.HasKey("ActivitiesID", "IssueReturnPromptsID");

                    b.HasIndex("IssueReturnPromptsID");

                    b.ToTable("ActivityIssueReturnPrompt");
                });

            modelBuilder.Entity("ActivityQualificationType", b =>
                {
                    b.Property<byte[]>("ActivitiesID")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("RequiredQualificationTypesID")
                        .HasColumnType("BLOB");

                    b.HasKey("ActivitiesID", "RequiredQualificationTypesID");

                    b.HasIndex("RequiredQualificationTypesID");

                    b.ToTable("ActivityQualificationType");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.Endpoint", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("CustomerId")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<byte[]>("DomainId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<string>("EndpointType")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("FacilityId")
                        .HasColumnType("BLOB");

                    b.Property<bool>("IsAutoCreateSensorsEnabled")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsEnabled")
                        .HasColumnType("INTEGER");

                    b.Property<string>("ProviderName")
                        .HasColumnType("TEXT");

                    b.Property<string>("SensorType")
                        .HasColumnType("TEXT");

                    b.Property<string>("SerialNo")
                        .HasColumnType("TEXT");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.ToTable("Endpoints", (string)null);

                    b.HasDiscriminator<string>("EndpointType").HasValue("Endpoint");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.EventTrigger", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<TimeSpan?>("AutoCloseTimeout")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("CustomerId")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<byte[]>("DomainId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<string>("EventTriggerType")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("FacilityId")
                        .HasColumnType("BLOB");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<int>("Priority")
                        .HasColumnType("INTEGER");

                    b.Property<byte[]>("SensorTypeId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("SensorTypeId");

                    b.ToTable("EventTriggers", (string)null);

                    b.HasDiscriminator<string>("EventTriggerType").HasValue("EventTrigger");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.MoveOperationRule", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<bool>("IsCompulsory")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<string>("MoveOperationRuleType")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int>("MoveType")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("SensorTypeId")
                        .HasColumnType("BLOB");

                    b.HasKey("ID");

                    b.HasIndex("SensorTypeId");

                    b.ToTable("MoveOperationRules", (string)null);

                    b.HasDiscriminator<string>("MoveOperationRuleType").HasValue("MoveOperationRule");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.NotificationTarget", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("CustomerId")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<byte[]>("DomainId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("EventTriggerId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("FacilityId")
                        .HasColumnType("BLOB");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<string>("NotificationTargetType")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<bool>("NotifyOnClose")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("NotifyOnCreate")
                        .HasColumnType("INTEGER");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("EventTriggerId");

                    b.HasIndex("FacilityId");

                    b.ToTable("NotificationTargets", (string)null);

                    b.HasDiscriminator<string>("NotificationTargetType").HasValue("NotificationTarget");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.ViewSetting", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<byte[]>("TokenId")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("UserId")
                        .HasColumnType("BLOB");

                    b.Property<string>("ViewSettingType")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.HasKey("ID");

                    b.HasIndex("TokenId");

                    b.HasIndex("UserId");

                    b.ToTable("ViewSettings", (string)null);

                    b.HasDiscriminator<string>("ViewSettingType").HasValue("ViewSetting");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.AccessToken", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("CustomerId")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateExpires")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<byte[]>("DomainId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("FacilityId")
                        .HasColumnType("BLOB");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<string>("LastUsed")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("SourceAddress")
                        .HasColumnType("TEXT");

                    b.Property<string>("Token")
                        .HasColumnType("TEXT");

                    b.Property<string>("URL")
                        .HasColumnType("TEXT");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.ToTable("AccessTokens");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Activity", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<string>("ActivityCode")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("CustomerId")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<byte[]>("DomainId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<int>("DoseProfileConfiguration")
                        .HasColumnType("INTEGER");

                    b.Property<string>("EndDate")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("FacilityId")
                        .HasColumnType("BLOB");

                    b.Property<double?>("Hp07DoseLimit")
                        .HasColumnType("REAL");

                    b.Property<double?>("Hp10DoseLimit")
                        .HasColumnType("REAL");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsEnabled")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("SensorTypeId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<string>("StartDate")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("ZoneId")
                        .HasColumnType("BLOB");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("SensorTypeId");

                    b.HasIndex("ZoneId");

                    b.ToTable("issuereturn_Activities", (string)null);
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ActivityThreshold", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("ActivityId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("PropertyName")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("SensorTypeId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<string>("thresholdValueJson")
                        .HasColumnType("TEXT")
                        .HasColumnName("ThresholdValue");

                    b.HasKey("ID");

                    b.HasIndex("ActivityId");

                    b.HasIndex("SensorTypeId");

                    b.ToTable("issuereturn_ActivityThresholds", (string)null);
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Address", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<string>("City")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<string>("State")
                        .HasColumnType("TEXT");

                    b.Property<string>("ZipCode")
                        .HasColumnType("TEXT");

                    b.Property<string>("street")
                        .HasColumnType("TEXT")
                        .HasColumnName("Street");

                    b.HasKey("ID");

                    b.ToTable("Addresses");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveChecklist", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<bool>("IsActive")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<int>("MoveType")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("SensorTypeId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.HasKey("ID");

                    b.HasIndex("SensorTypeId");

                    b.ToTable("BatchMoveChecklists");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveRecord", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<string>("BatchNo")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<string>("IssuePeriod")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<int>("MoveType")
                        .HasColumnType("INTEGER");

                    b.Property<byte[]>("ZoneId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.HasKey("ID");

                    b.HasIndex("ZoneId");

                    b.ToTable("BatchMoveRecords");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Customer", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("AddressId")
                        .HasColumnType("BLOB");

                    b.Property<string>("ContactName")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<byte[]>("DomainId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<string>("EmailAddress")
                        .HasColumnType("TEXT");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("Telephone")
                        .HasColumnType("TEXT");

                    b.HasKey("ID");

                    b.HasIndex("AddressId");

                    b.ToTable("Customers");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.CustomResource", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Key")
                        .HasColumnType("TEXT");

                    b.Property<string>("Value")
                        .HasColumnType("TEXT");

                    b.HasKey("ID");

                    b.HasIndex("Key")
                        .IsUnique();

                    b.ToTable("CustomResources");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.DbEntityTag", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<byte[]>("SensorId")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("TagId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.HasKey("ID");

                    b.HasIndex("SensorId");

                    b.HasIndex("TagId");

                    b.ToTable("DbEntityTags");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.DisplaySettings", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<string>("CountRateUnit")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("CustomerId")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<int>("DisplayBrightnessPercent")
                        .HasColumnType("INTEGER");

                    b.Property<int>("DisplayIdleBrightnessPercent")
                        .HasColumnType("INTEGER");

                    b.Property<TimeSpan?>("DisplayIdleTimeout")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("DomainId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<string>("DoseRateUnit")
                        .HasColumnType("TEXT");

                    b.Property<string>("DoseUnit")
                        .HasColumnType("TEXT");

                    b.Property<string>("ExposureRateUnit")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("FacilityId")
                        .HasColumnType("BLOB");

                    b.Property<bool>("IsAnonymousIssueEnabled")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsBrightnessControlEnabled")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsClientUserCreationEnabled")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsDemoModeEnabled")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsEpdBeepEnabled")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsInstrumentCreationDuringIssueEnabled")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsLightControlEnabled")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsLogScaleEnabled")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsMappingEnabled")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsPinEntryEnabled")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsShowUserNameEnabled")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsSparklineEnabled")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsTaskCreationDuringIssueEnabled")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsTelemetryForwardingEnabled")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsTransferTerminal")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("PlaySoundOnAlarm")
                        .HasColumnType("INTEGER");

                    b.Property<string>("RadioactivityUnit")
                        .HasColumnType("TEXT");

                    b.Property<string>("SupervisorPin")
                        .HasColumnType("TEXT");

                    b.Property<int>("TelemetryFilterMode")
                        .HasColumnType("INTEGER");

                    b.Property<int>("TelemetrySignalStrengthFilter")
                        .HasColumnType("INTEGER");

                    b.Property<TimeSpan?>("TelemetryTimeout")
                        .HasColumnType("TEXT");

                    b.Property<string>("TemperatureUnit")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("TokenId")
                        .HasColumnType("BLOB");

                    b.Property<string>("displayPropertiesJson")
                        .HasColumnType("TEXT")
                        .HasColumnName("DisplayProperties");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("TokenId");

                    b.ToTable("DisplaySettings");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.DoseLimit", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<double?>("Hp07DoseLimit")
                        .HasColumnType("REAL");

                    b.Property<double?>("Hp10DoseLimit")
                        .HasColumnType("REAL");

                    b.Property<bool>("IsDefault")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<int>("Period")
                        .HasColumnType("INTEGER");

                    b.Property<string>("PeriodStartTime")
                        .HasColumnType("TEXT");

                    b.HasKey("ID");

                    b.ToTable("DoseLimits");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Event", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("CustomerId")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateClosed")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("Description")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("DomainId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("FacilityId")
                        .HasColumnType("BLOB");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsOpen")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<int>("Priority")
                        .HasColumnType("INTEGER");

                    b.Property<byte[]>("SensorId")
                        .HasColumnType("BLOB");

                    b.Property<string>("Timestamp")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<byte[]>("TriggerId")
                        .HasColumnType("BLOB");

                    b.Property<double?>("latitude")
                        .HasColumnType("REAL")
                        .HasColumnName("Latitude");

                    b.Property<double?>("longitude")
                        .HasColumnType("REAL")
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
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("EventTriggerCriterionType")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("EventTriggerId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<string>("PropertyName")
                        .HasColumnType("TEXT");

                    b.HasKey("ID");

                    b.HasIndex("EventTriggerId");

                    b.ToTable("EventTriggerCriteria", (string)null);

                    b.HasDiscriminator<string>("EventTriggerCriterionType").HasValue("EventTriggerCriterion");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Facility", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("AddressId")
                        .HasColumnType("BLOB");

                    b.Property<string>("ContactName")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("CustomerId")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<byte[]>("DomainId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<string>("EmailAddress")
                        .HasColumnType("TEXT");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("Telephone")
                        .HasColumnType("TEXT");

                    b.HasKey("ID");

                    b.HasIndex("AddressId");

                    b.HasIndex("CustomerId");

                    b.ToTable("Facilities");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.InstrumentMoveRecord", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("BatchMoveRecordId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<byte[]>("SensorId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<string>("SensorResultDateUpdated")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("SensorResultId")
                        .HasColumnType("BLOB");

                    b.HasKey("ID");

                    b.HasIndex("BatchMoveRecordId");

                    b.HasIndex("SensorId");

                    b.HasIndex("SensorResultId");

                    b.ToTable("MoveRecords");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.IssueReturnPrompt", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsShownToAllElectronicIssue")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("Text")
                        .HasColumnType("TEXT");

                    b.HasKey("ID");

                    b.ToTable("IssueReturnPrompts");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.IssueReturnRecord", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("ActivityId")
                        .HasColumnType("BLOB");

                    b.Property<int>("ApprovalBatchNo")
                        .HasColumnType("INTEGER");

                    b.Property<int>("ApprovalStatus")
                        .HasColumnType("INTEGER");

                    b.Property<byte[]>("CustomerId")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateIssued")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateReturned")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("DomainId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("FacilityId")
                        .HasColumnType("BLOB");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsTransfer")
                        .HasColumnType("INTEGER");

                    b.Property<byte[]>("IssueResultId")
                        .HasColumnType("BLOB");

                    b.Property<string>("Reason")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("ReturnResultId")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("SensorId")
                        .HasColumnType("BLOB");

                    b.Property<int>("Type")
                        .HasColumnType("INTEGER");

                    b.Property<byte[]>("UserId")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("ZoneId")
                        .HasColumnType("BLOB");

                    b.HasKey("ID");

                    b.HasIndex("ActivityId");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("IssueResultId");

                    b.HasIndex("ReturnResultId");

                    b.HasIndex("SensorId");

                    b.HasIndex("UserId");

                    b.HasIndex("ZoneId");

                    b.ToTable("issuereturn_Records", (string)null);
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.Abstractions.BatchMoveCriterion", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<string>("BatchMoveCriterionType")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<byte[]>("MoveOperationRuleId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.HasKey("ID");

                    b.HasIndex("MoveOperationRuleId");

                    b.ToTable("BatchMoveCriteria", (string)null);

                    b.HasDiscriminator<string>("BatchMoveCriterionType").HasValue("BatchMoveCriterion");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.Abstractions.SensorMoveCriterion", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<byte[]>("MoveOperationRuleId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<string>("PropertyName")
                        .HasColumnType("TEXT");

                    b.Property<string>("SensorMoveCriterionType")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.HasKey("ID");

                    b.HasIndex("MoveOperationRuleId");

                    b.ToTable("SensorMoveCriteria", (string)null);

                    b.HasDiscriminator<string>("SensorMoveCriterionType").HasValue("SensorMoveCriterion");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("BatchMoveChecklistId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("Description")
                        .HasColumnType("TEXT");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsPerInstrument")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsRequired")
                        .HasColumnType("INTEGER");

                    b.Property<string>("MovePromptType")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.HasKey("ID");

                    b.HasIndex("BatchMoveChecklistId");

                    b.ToTable("MovePrompts", (string)null);

                    b.HasDiscriminator<string>("MovePromptType").HasValue("MovePrompt");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("BatchMoveRecordId")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<byte[]>("MovePromptId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<string>("MovePromptValueType")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("MoveRecordId")
                        .HasColumnType("BLOB");

                    b.HasKey("ID");

                    b.HasIndex("BatchMoveRecordId");

                    b.HasIndex("MovePromptId");

                    b.HasIndex("MoveRecordId");

                    b.ToTable("MovePromptValues", (string)null);

                    b.HasDiscriminator<string>("MovePromptValueType").HasValue("MovePromptValue");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.QualificationType", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<string>("Code")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<int?>("ExpirationPeriodInMonths")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsRequiredForAllElectronicIssue")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.HasKey("ID");

                    b.ToTable("QualificationTypes");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ScopedModule", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("CustomerId")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<byte[]>("DomainId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("FacilityId")
                        .HasColumnType("BLOB");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<byte[]>("ModuleId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("ModuleId");

                    b.ToTable("ScopedModules");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ScopedSensorSettings", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("CustomerId")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<byte[]>("DomainId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("FacilityId")
                        .HasColumnType("BLOB");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<byte[]>("SensorSettingsId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("SensorSettingsId");

                    b.ToTable("ScopedSensorSettings");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Sensor", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<DateTime?>("CalibrationDueDate")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("CustomerId")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateDisabled")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<byte[]>("DomainId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("EventTriggerID")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("FacilityId")
                        .HasColumnType("BLOB");

                    b.Property<TimeSpan>("IdleTimeout")
                        .HasColumnType("TEXT");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsEnabled")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsStatic")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime?>("LastCalibratedDate")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("ScopedSensorSettingsId")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("SensorTypeId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<string>("SerialNo")
                        .HasColumnType("TEXT");

                    b.Property<bool>("SettingsInSync")
                        .HasColumnType("INTEGER");

                    b.Property<string>("hexColor")
                        .HasMaxLength(9)
                        .HasColumnType("TEXT")
                        .HasColumnName("Color");

                    b.Property<double?>("latitude")
                        .HasColumnType("REAL")
                        .HasColumnName("Latitude");

                    b.Property<double?>("longitude")
                        .HasColumnType("REAL")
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
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("AccessTokenId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("CustomerId")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<byte[]>("DomainId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("FacilityId")
                        .HasColumnType("BLOB");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("SerialNo")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("ZoneId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.HasKey("ID");

                    b.HasIndex("AccessTokenId");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("ZoneId");

                    b.ToTable("SensorReaders");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.SensorResultAmendment", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("AmendedById")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<DateTime>("AmendmentDate")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("Description")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("OriginalResultId")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("SensorResultId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.HasKey("ID");

                    b.HasIndex("AmendedById");

                    b.HasIndex("OriginalResultId");

                    b.HasIndex("SensorResultId");

                    b.ToTable("SensorResultAmendments");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.SyncClient", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<string>("ApplicationVersion")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("EfMigrationId")
                        .HasColumnType("TEXT");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<string>("MachineName")
                        .HasColumnType("TEXT");

                    b.HasKey("ID");

                    b.ToTable("SyncClients");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.SyncFailure", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("EntityClrTypeFullName")
                        .HasColumnType("TEXT");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Reason")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("SyncOccurrenceId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<string>("syncEntryPairJson")
                        .HasColumnType("TEXT")
                        .HasColumnName("SyncEntryPair");

                    b.HasKey("ID");

                    b.HasIndex("SyncOccurrenceId");

                    b.ToTable("SyncFailures");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.SyncOccurrence", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<string>("ClientTimestamp")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("ErrorMessage")
                        .HasColumnType("TEXT");

                    b.Property<string>("HostTimestamp")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<int>("RequestModifyCount")
                        .HasColumnType("INTEGER");

                    b.Property<int>("RequestNewCount")
                        .HasColumnType("INTEGER");

                    b.Property<int>("ResponseModifyCount")
                        .HasColumnType("INTEGER");

                    b.Property<int>("ResponseNewCount")
                        .HasColumnType("INTEGER");

                    b.Property<byte[]>("SyncClientId")
                        .HasColumnType("BLOB");

                    b.Property<string>("SyncHostUrl")
                        .HasColumnType("TEXT");

                    b.Property<int>("SyncState")
                        .HasColumnType("INTEGER");

                    b.HasKey("ID");

                    b.HasIndex("SyncClientId");

                    b.ToTable("SyncOccurrences");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Tag", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Value")
                        .HasColumnType("TEXT");

                    b.HasKey("ID");

                    b.HasIndex("Value")
                        .IsUnique();

                    b.ToTable("Tags");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.User", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<string>("CellPhoneNumber")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("CustomerId")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<byte[]>("DayDoseLimitId")
                        .HasColumnType("BLOB");

                    b.Property<DateTime?>("DoB")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("DomainId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<string>("EmailAddress")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("FacilityId")
                        .HasColumnType("BLOB");

                    b.Property<string>("FirstName")
                        .HasColumnType("TEXT");

                    b.Property<int>("Gender")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsEnabled")
                        .HasColumnType("INTEGER");

                    b.Property<string>("LastName")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("MonthDoseLimitId")
                        .HasColumnType("BLOB");

                    b.Property<int>("NotificationOption")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Pin")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("QuarterDoseLimitId")
                        .HasColumnType("BLOB");

                    b.Property<string>("UserNumber")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("YearDoseLimitId")
                        .HasColumnType("BLOB");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("DayDoseLimitId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("MonthDoseLimitId");

                    b.HasIndex("QuarterDoseLimitId");

                    b.HasIndex("YearDoseLimitId");

                    b.ToTable("Users");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.UserQualification", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateQualified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<byte[]>("TypeId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("UserId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.HasKey("ID");

                    b.HasIndex("TypeId");

                    b.HasIndex("UserId");

                    b.ToTable("UserQualifications");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Zone", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("CustomerId")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<byte[]>("DomainId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("FacilityId")
                        .HasColumnType("BLOB");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<double?>("latitude")
                        .HasColumnType("REAL")
                        .HasColumnName("Latitude");

                    b.Property<double?>("longitude")
                        .HasColumnType("REAL")
                        .HasColumnName("Longitude");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.ToTable("issuereturn_Zones", (string)null);
                });

            modelBuilder.Entity("QualaNor.Modules.Module", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("TypeName")
                        .HasColumnType("TEXT");

                    b.HasKey("ID");

                    b.ToTable("Modules");
                });

            modelBuilder.Entity("QualaNor.SensorTypes.SensorResult", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<double?>("Hp07Dose")
                        .HasColumnType("REAL");

                    b.Property<double>("Hp10Dose")
                        .HasColumnType("REAL");

                    b.Property<string>("SensorResultType")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("SerialNo")
                        .HasColumnType("TEXT");

                    b.Property<string>("Timestamp")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.HasKey("ID");

                    b.ToTable("SensorResults", (string)null);

                    b.HasDiscriminator<string>("SensorResultType").HasValue("SensorResult");
                });

            modelBuilder.Entity("QualaNor.SensorTypes.SensorSettings", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("GroupName")
                        .HasColumnType("TEXT");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<string>("SensorSettingsType")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.HasKey("ID");

                    b.ToTable("SensorSettings", (string)null);

                    b.HasDiscriminator<string>("SensorSettingsType").HasValue("SensorSettings");
                });

            modelBuilder.Entity("QualaNor.SensorTypes.SensorType", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DisplayName")
                        .HasColumnType("TEXT")
                        .HasColumnName("FullName");

                    b.Property<bool>("IsAutoTrimEnabled")
                        .HasColumnType("INTEGER");

                    b.Property<string>("MeasurementTypeName")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("TypeName")
                        .HasColumnType("TEXT");

                    b.HasKey("ID");

                    b.ToTable("SensorTypes");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Endpoints.HttpEndpoint", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.Endpoint");

                    b.Property<string>("Template")
                        .HasColumnType("TEXT");

                    b.Property<int?>("authenticationType")
                        .HasColumnType("INTEGER")
                        .HasColumnName("AuthenticationType");

                    b.HasDiscriminator().HasValue("HttpEndpoint");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Endpoints.TcpEndpoint", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.Endpoint");

                    b.Property<string>("EncryptionKey")
                        .HasColumnType("TEXT");

                    b.Property<int>("Port")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("encryptionType")
                        .HasColumnType("INTEGER")
                        .HasColumnName("EncryptionType");

                    b.HasDiscriminator().HasValue("TcpEndpoint");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.AlarmFlagEventTriggerCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion");

                    b.Property<bool>("AlarmValue")
                        .HasColumnType("INTEGER");

                    b.HasDiscriminator().HasValue("AlarmFlagEventTriggerCriterion");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.SensorIdleEventTrigger", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.EventTrigger");

                    b.Property<TimeSpan>("SensorIdleTimeout")
                        .HasColumnType("TEXT");

                    b.HasDiscriminator().HasValue("SensorIdleEventTrigger");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTrigger", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.EventTrigger");

                    b.HasDiscriminator().HasValue("ThresholdEventTrigger");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTriggerCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion");

                    b.Property<int>("ComparisonType")
                        .HasColumnType("INTEGER");

                    b.Property<double>("ThresholdValue")
                        .HasColumnType("REAL");

                    b.HasDiscriminator().HasValue("ThresholdEventTriggerCriterion");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.SingleSensorTypeBatchMoveCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.Abstractions.BatchMoveCriterion");

                    b.HasDiscriminator().HasValue("SingleSensorTypeBatchMoveCriterion");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchMoveOperationRule", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.MoveOperationRule");

                    b.HasDiscriminator().HasValue("BatchMoveOperationRule");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.BooleanSensorMoveCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.Abstractions.SensorMoveCriterion");

                    b.Property<bool>("ComparisonValue")
                        .HasColumnType("INTEGER");

                    b.HasDiscriminator().HasValue("BooleanSensorMoveCriterion");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.RelativeDateTimeSensorMoveCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.Abstractions.SensorMoveCriterion");

                    b.Property<int>("ComparisonType")
                        .HasColumnType("INTEGER");

                    b.Property<TimeSpan>("Offset")
                        .HasColumnType("TEXT");

                    b.HasDiscriminator().HasValue("RelativeDateTimeSensorMoveCriterion");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.TagsSensorMoveCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.Abstractions.SensorMoveCriterion");

                    b.Property<int>("ComparisonType")
                        .HasColumnType("INTEGER")
                        .HasColumnName("TagsSensorMoveCriterion_ComparisonType");

                    b.Property<string>("Value")
                        .HasColumnType("TEXT");

                    b.HasDiscriminator().HasValue("TagsSensorMoveCriterion");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorMoveOperationRule", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.MoveOperationRule");

                    b.HasDiscriminator().HasValue("SensorMoveOperationRule");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.BooleanMovePrompt", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt");

                    b.HasDiscriminator().HasValue("BooleanMovePrompt");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.BooleanMovePromptValue", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue");

                    b.Property<bool>("value")
                        .HasColumnType("INTEGER")
                        .HasColumnName("BooleanValue");

                    b.HasDiscriminator().HasValue("BooleanMovePromptValue");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.OptionMovePrompt", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt");

                    b.Property<string>("optionsJson")
                        .HasColumnType("TEXT")
                        .HasColumnName("Options");

                    b.HasDiscriminator().HasValue("OptionMovePrompt");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.OptionMovePromptValue", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue");

                    b.Property<string>("SelectedOption")
                        .HasColumnType("TEXT");

                    b.HasDiscriminator().HasValue("OptionMovePromptValue");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.TextMovePrompt", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt");

                    b.HasDiscriminator().HasValue("TextMovePrompt");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.TextMovePromptValue", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue");

                    b.Property<string>("value")
                        .HasColumnType("TEXT")
                        .HasColumnName("TextValue");

                    b.HasDiscriminator().HasValue("TextMovePromptValue");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.EmailTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                    b.Property<string>("EmailAddress")
                        .HasColumnType("TEXT");

                    b.HasDiscriminator().HasValue("EmailTarget");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.GroupTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                    b.Property<byte[]>("UserGroupID")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.HasDiscriminator().HasValue("GroupTarget");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.PersonTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                    b.Property<byte[]>("UserId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.HasIndex("UserId");

                    b.HasDiscriminator().HasValue("PersonTarget");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.SmsTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                    b.Property<string>("SmsNumber")
                        .HasColumnType("TEXT");

                    b.HasDiscriminator().HasValue("SmsTarget");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.DashboardViewSettings", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                    b.Property<byte[]>("SelectedZoneId")
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType("BLOB")
                        .HasColumnName("SelectedZoneId");

                    b.HasDiscriminator().HasValue("DashboardViewSettings");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.IssueReturnTeamViewSettings", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                    b.Property<bool>("IsAudibleAlarmEnabled")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsFlashOnAlarmEnabled")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsHideOnIdleEnabled")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsLogScaleEnabled")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsMaxValueMarkerVisible")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsValueVisible")
                        .HasColumnType("INTEGER");

                    b.Property<byte[]>("SelectedZoneId")
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType("BLOB")
                        .HasColumnName("SelectedZoneId");

                    b.HasDiscriminator().HasValue("IssueReturnTeamViewSettings");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.IssueReturnWizardViewSettings", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                    b.Property<byte[]>("SelectedReaderId")
                        .HasColumnType("BLOB");

                    b.HasDiscriminator().HasValue("IssueReturnWizardViewSettings");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.MapHomeViewSettings", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                    b.Property<bool>("IsAutoZoomEnabled")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsDataHistoryVisible")
                        .HasColumnType("INTEGER");

                    b.Property<string>("SelectedMapId")
                        .HasColumnType("TEXT");

                    b.HasDiscriminator().HasValue("MapHomeViewSettings");
                });

            modelBuilder.Entity("QualaNor.SensorTypes.Adr1500.Adr1500Settings", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorSettings");

                    b.Property<double>("AlarmLevel")
                        .HasColumnType("REAL");

                    b.Property<int>("AlarmType")
                        .HasColumnType("INTEGER");

                    b.Property<double>("CalibrationFactor")
                        .HasColumnType("REAL");

                    b.Property<bool>("RhCorrect")
                        .HasColumnType("INTEGER");

                    b.HasDiscriminator().HasValue("Adr1500Settings");
                });

            modelBuilder.Entity("QualaNor.SensorTypes.Epd.EpdResult", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorResult");

                    b.Property<int?>("An1Counts")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("BcCounts")
                        .HasColumnType("INTEGER");

                    b.Property<int>("EepromBadsectors")
                        .HasColumnType("INTEGER");

                    b.Property<int>("EpdClock")
                        .HasColumnType("INTEGER");

                    b.Property<short?>("EpdType")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("Fb2Counts")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("FbCounts")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("Fn2Counts")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("FnCounts")
                        .HasColumnType("INTEGER");

                    b.Property<int>("FuncFlags")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("Hg2Counts")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("HgCounts")
                        .HasColumnType("INTEGER");

                    b.Property<double>("Hp07DoseAlarm")
                        .HasColumnType("REAL");

                    b.Property<double>("Hp07PeakRate")
                        .HasColumnType("REAL");

                    b.Property<DateTime?>("Hp07PeakTime")
                        .HasColumnType("TEXT");

                    b.Property<double>("Hp07RateOffAlarm")
                        .HasColumnType("REAL");

                    b.Property<double>("Hp07RateOnAlarm")
                        .HasColumnType("REAL");

                    b.Property<double>("Hp07TotalDose")
                        .HasColumnType("REAL");

                    b.Property<double>("Hp10DoseAlarm")
                        .HasColumnType("REAL");

                    b.Property<double>("Hp10PeakRate")
                        .HasColumnType("REAL");

                    b.Property<DateTime?>("Hp10PeakTime")
                        .HasColumnType("TEXT");

                    b.Property<double>("Hp10RateOffAlarm")
                        .HasColumnType("REAL");

                    b.Property<double>("Hp10RateOffWarning")
                        .HasColumnType("REAL");

                    b.Property<double>("Hp10RateOnAlarm")
                        .HasColumnType("REAL");

                    b.Property<double>("Hp10RateOnWarning")
                        .HasColumnType("REAL");

                    b.Property<double>("Hp10TotalDose")
                        .HasColumnType("REAL");

                    b.Property<double>("HpGPlusHpNDoseAlarm")
                        .HasColumnType("REAL");

                    b.Property<int>("HwVer")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsTelemetryEnabled")
                        .HasColumnType("INTEGER");

                    b.Property<int>("IssueCount")
                        .HasColumnType("INTEGER");

                    b.Property<int>("Knocks")
                        .HasColumnType("INTEGER");

                    b.Property<int>("OffTime")
                        .HasColumnType("INTEGER");

                    b.Property<int>("OtherAlarms")
                        .HasColumnType("INTEGER");

                    b.Property<int>("QualityData")
                        .HasColumnType("INTEGER");

                    b.Property<int>("RealTime")
                        .HasColumnType("INTEGER");

                    b.Property<int>("Resets")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("Sg2Counts")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("Sg3Counts")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("SgCounts")
                        .HasColumnType("INTEGER");

                    b.Property<int>("SwVer")
                        .HasColumnType("INTEGER");

                    b.Property<string>("TaskId")
                        .HasColumnType("TEXT");

                    b.Property<string>("WearerId")
                        .HasColumnType("TEXT")
                        .HasColumnName("EpdResult_WearerId");

                    b.Property<string>("WearerName")
                        .HasColumnType("TEXT")
                        .HasColumnName("EpdResult_WearerName");

                    b.Property<int>("alarmStatus")
                        .HasColumnType("INTEGER")
                        .HasColumnName("AlarmStatus");

                    b.Property<int>("errorStatus")
                        .HasColumnType("INTEGER")
                        .HasColumnName("ErrorStatus");

                    b.Property<int>("operatingStatus")
                        .HasColumnType("INTEGER")
                        .HasColumnName("OperatingStatus");

                    b.HasDiscriminator().HasValue("EpdResult");
                });

            modelBuilder.Entity("QualaNor.SensorTypes.Epd.EpdSettings", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorSettings");

                    b.Property<double>("Hp07Scalar")
                        .HasColumnType("REAL");

                    b.Property<double>("Hp10DoseAlarmThreshold")
                        .HasColumnType("REAL")
                        .HasColumnName("EpdSettings_Hp10DoseAlarmThreshold");

                    b.Property<double>("Hp10DoseRateAlarmThreshold")
                        .HasColumnType("REAL")
                        .HasColumnName("EpdSettings_Hp10DoseRateAlarmThreshold");

                    b.Property<double>("Hp10DoseRateWarningThreshold")
                        .HasColumnType("REAL")
                        .HasColumnName("EpdSettings_Hp10DoseRateWarningThreshold");

                    b.Property<double>("HpGPlusHpNDoseAlarmThreshold")
                        .HasColumnType("REAL");

                    b.Property<double>("HpNScalar")
                        .HasColumnType("REAL");

                    b.Property<bool>("IsNeutronEpdOnly")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsTelemetryEnabled")
                        .HasColumnType("INTEGER");

                    b.HasDiscriminator().HasValue("EpdSettings");
                });

            modelBuilder.Entity("QualaNor.SensorTypes.RadEye.RadEyeResult", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorResult");

                    b.Property<bool>("BatteryLowAlarm")
                        .HasColumnType("INTEGER")
                        .HasColumnName("RadEyeResult_BatteryLowAlarm");

                    b.Property<int>("BatteryVoltage")
                        .HasColumnType("INTEGER");

                    b.Property<string>("FirmwareVersion")
                        .HasColumnType("TEXT")
                        .HasColumnName("RadEyeResult_FirmwareVersion");

                    b.Property<bool>("Hp10DoseAlarm1")
                        .HasColumnType("INTEGER")
                        .HasColumnName("RadEyeResult_Hp10DoseAlarm1");

                    b.Property<bool>("Hp10DoseAlarm2")
                        .HasColumnType("INTEGER")
                        .HasColumnName("RadEyeResult_Hp10DoseAlarm2");

                    b.Property<double>("Hp10DoseAlarmThreshold")
                        .HasColumnType("REAL")
                        .HasColumnName("RadEyeResult_Hp10DoseAlarmThreshold");

                    b.Property<bool>("Hp10DoseRateAlarm1")
                        .HasColumnType("INTEGER")
                        .HasColumnName("RadEyeResult_Hp10DoseRateAlarm1");

                    b.Property<bool>("Hp10DoseRateAlarm2")
                        .HasColumnType("INTEGER")
                        .HasColumnName("RadEyeResult_Hp10DoseRateAlarm2");

                    b.Property<double>("Hp10DoseRateAlarmThreshold")
                        .HasColumnType("REAL")
                        .HasColumnName("RadEyeResult_Hp10DoseRateAlarmThreshold");

                    b.Property<double>("Hp10DoseRateWarningThreshold")
                        .HasColumnType("REAL")
                        .HasColumnName("RadEyeResult_Hp10DoseRateWarningThreshold");

                    b.Property<bool>("OverrangeAlarm")
                        .HasColumnType("INTEGER")
                        .HasColumnName("RadEyeResult_OverrangeAlarm");

                    b.Property<bool>("UnitFaultAlarm")
                        .HasColumnType("INTEGER")
                        .HasColumnName("RadEyeResult_UnitFaultAlarm");

                    b.Property<string>("WearerId")
                        .HasColumnType("TEXT");

                    b.Property<string>("WearerName")
                        .HasColumnType("TEXT");

                    b.HasDiscriminator().HasValue("RadEyeResult");
                });

            modelBuilder.Entity("QualaNor.SensorTypes.RadEye.RadEyeSettings", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorSettings");

                    b.Property<double>("Hp10DoseAlarmThreshold")
                        .HasColumnType("REAL")
                        .HasColumnName("RadEyeSettings_Hp10DoseAlarmThreshold");

                    b.Property<double>("Hp10DoseRateAlarmThreshold")
                        .HasColumnType("REAL")
                        .HasColumnName("RadEyeSettings_Hp10DoseRateAlarmThreshold");

                    b.Property<double>("Hp10DoseRateWarningThreshold")
                        .HasColumnType("REAL")
                        .HasColumnName("RadEyeSettings_Hp10DoseRateWarningThreshold");

                    b.HasDiscriminator().HasValue("RadEyeSettings");
                });

            modelBuilder.Entity("QualaNor.SensorTypes.RadFlash.RadFlashResult", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorResult");

                    b.Property<int>("BatteryLevel")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("BatteryLowAlarm")
                        .HasColumnType("INTEGER");

                    b.Property<string>("BluetoothVersion")
                        .HasColumnType("TEXT");

                    b.Property<byte>("DaylightSaving")
                        .HasColumnType("INTEGER");

                    b.Property<string>("DeviceTime")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<int>("DoseTimeSeconds")
                        .HasColumnType("INTEGER");

                    b.Property<string>("FirmwareVersion")
                        .HasColumnType("TEXT");

                    b.Property<string>("HardwareVersion")
                        .HasColumnType("TEXT");

                    b.Property<bool>("Hp10DoseAlarm1")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("Hp10DoseAlarm2")
                        .HasColumnType("INTEGER");

                    b.Property<double>("Hp10DoseAlarmThreshold")
                        .HasColumnType("REAL");

                    b.Property<bool>("Hp10DoseRateAlarm1")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("Hp10DoseRateAlarm2")
                        .HasColumnType("INTEGER");

                    b.Property<double>("Hp10DoseRateAlarmThreshold")
                        .HasColumnType("REAL");

                    b.Property<double>("Hp10DoseRateWarningThreshold")
                        .HasColumnType("REAL");

                    b.Property<bool>("OverrangeAlarm")
                        .HasColumnType("INTEGER");

                    b.Property<sbyte>("TimeZone")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("UnitFaultAlarm")
                        .HasColumnType("INTEGER");

                    b.HasDiscriminator().HasValue("RadFlashResult");
                });

            modelBuilder.Entity("QualaNor.SensorTypes.RadFlash.RadFlashSettings", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorSettings");

                    b.Property<double>("Hp10DoseAlarmThreshold")
                        .HasColumnType("REAL");

                    b.Property<double>("Hp10DoseRateAlarmThreshold")
                        .HasColumnType("REAL");

                    b.Property<double>("Hp10DoseRateWarningThreshold")
                        .HasColumnType("REAL");

                    b.HasDiscriminator().HasValue("RadFlashSettings");
                });

            modelBuilder.Entity("QualaNor.SensorTypes.Tld.TldResult", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorResult");

                    b.Property<double?>("Dose1")
                        .HasColumnType("REAL");

                    b.Property<double?>("Dose2")
                        .HasColumnType("REAL");

                    b.Property<double?>("Dose3")
                        .HasColumnType("REAL");

                    b.Property<double?>("Dose4")
                        .HasColumnType("REAL");

                    b.HasDiscriminator().HasValue("TldResult");
                });

            modelBuilder.Entity("ActivityIssueReturnPrompt", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Activity", null)
                        .WithMany()
                        .HasForeignKey("ActivitiesID")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.HasOne("QualaNor.Core.DbModels.IssueReturnPrompt", null)
                        .WithMany()
                        .HasForeignKey("IssueReturnPromptsID")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();
                });

            modelBuilder.Entity("ActivityQualificationType", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Activity", null)
                        .WithMany()
                        .HasForeignKey("ActivitiesID")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.HasOne("QualaNor.Core.DbModels.QualificationType", null)
                        .WithMany()
                        .HasForeignKey("RequiredQualificationTypesID")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();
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

                    b.Navigation("Customer");

                    b.Navigation("Facility");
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
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("Customer");

                    b.Navigation("Facility");

                    b.Navigation("SensorType");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.MoveOperationRule", b =>
                {
                    b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                        .WithMany()
                        .HasForeignKey("SensorTypeId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.Navigation("SensorType");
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
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany()
                        .HasForeignKey("FacilityId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.Navigation("Customer");

                    b.Navigation("EventTrigger");

                    b.Navigation("Facility");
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

                    b.Navigation("Token");

                    b.Navigation("User");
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

                    b.Navigation("Customer");

                    b.Navigation("Facility");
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
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.HasOne("QualaNor.Core.DbModels.Zone", "Zone")
                        .WithMany("Activities")
                        .HasForeignKey("ZoneId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.Navigation("Customer");

                    b.Navigation("Facility");

                    b.Navigation("SensorType");

                    b.Navigation("Zone");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ActivityThreshold", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Activity", "Activity")
                        .WithMany("Thresholds")
                        .HasForeignKey("ActivityId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                        .WithMany()
                        .HasForeignKey("SensorTypeId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("Activity");

                    b.Navigation("SensorType");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveChecklist", b =>
                {
                    b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                        .WithMany()
                        .HasForeignKey("SensorTypeId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("SensorType");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveRecord", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Zone", "Zone")
                        .WithMany()
                        .HasForeignKey("ZoneId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("Zone");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Customer", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Address", "Address")
                        .WithMany()
                        .HasForeignKey("AddressId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.Navigation("Address");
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
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("Sensor");

                    b.Navigation("Tag");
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

                    b.Navigation("Customer");

                    b.Navigation("Facility");

                    b.Navigation("Token");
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

                    b.Navigation("Customer");

                    b.Navigation("Facility");

                    b.Navigation("Sensor");

                    b.Navigation("Trigger");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTrigger", "EventTrigger")
                        .WithMany("EventTriggerCriteria")
                        .HasForeignKey("EventTriggerId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("EventTrigger");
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

                    b.Navigation("Address");

                    b.Navigation("Customer");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.InstrumentMoveRecord", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.BatchMoveRecord", "BatchMoveRecord")
                        .WithMany("MoveRecords")
                        .HasForeignKey("BatchMoveRecordId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.HasOne("QualaNor.Core.DbModels.Sensor", "Sensor")
                        .WithMany("InstrumentMoveRecords")
                        .HasForeignKey("SensorId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.HasOne("QualaNor.SensorTypes.SensorResult", "SensorResult")
                        .WithMany()
                        .HasForeignKey("SensorResultId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.Navigation("BatchMoveRecord");

                    b.Navigation("Sensor");

                    b.Navigation("SensorResult");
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
                    b.HasOne("QualaNor.Core.DbModels.MoveOperationRules.BatchMoveOperationRule", "MoveOperationRule")
                        .WithMany("Criteria")
                        .HasForeignKey("MoveOperationRuleId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("MoveOperationRule");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.Abstractions.SensorMoveCriterion", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.MoveOperationRules.SensorMoveOperationRule", "MoveOperationRule")
                        .WithMany("Criteria")
                        .HasForeignKey("MoveOperationRuleId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("MoveOperationRule");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.BatchMoveChecklist", "BatchMoveChecklist")
                        .WithMany("AllPrompts")
                        .HasForeignKey("BatchMoveChecklistId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("BatchMoveChecklist");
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
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.HasOne("QualaNor.Core.DbModels.InstrumentMoveRecord", "MoveRecord")
                        .WithMany("PromptValues")
                        .HasForeignKey("MoveRecordId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.Navigation("BatchMoveRecord");

                    b.Navigation("MovePrompt");

                    b.Navigation("MoveRecord");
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
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("Customer");

                    b.Navigation("Facility");

                    b.Navigation("Module");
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
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("Customer");

                    b.Navigation("Facility");

                    b.Navigation("SensorSettings");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Sensor", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany("Sensors")
                        .HasForeignKey("CustomerId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.Core.DbModels.Abstract.EventTrigger", null)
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
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("Customer");

                    b.Navigation("Facility");

                    b.Navigation("ScopedSensorSettings");

                    b.Navigation("SensorType");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.SensorReader", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.AccessToken", "AccessToken")
                        .WithMany()
                        .HasForeignKey("AccessTokenId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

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
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("AccessToken");

                    b.Navigation("Customer");

                    b.Navigation("Facility");

                    b.Navigation("Zone");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.SensorResultAmendment", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.User", "AmendedBy")
                        .WithMany()
                        .HasForeignKey("AmendedById")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.HasOne("QualaNor.SensorTypes.SensorResult", "OriginalResult")
                        .WithMany()
                        .HasForeignKey("OriginalResultId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.SensorTypes.SensorResult", "SensorResult")
                        .WithMany()
                        .HasForeignKey("SensorResultId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("AmendedBy");

                    b.Navigation("OriginalResult");

                    b.Navigation("SensorResult");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.SyncFailure", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.SyncOccurrence", "SyncOccurrence")
                        .WithMany("Failures")
                        .HasForeignKey("SyncOccurrenceId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("SyncOccurrence");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.SyncOccurrence", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.SyncClient", "SyncClient")
                        .WithMany()
                        .HasForeignKey("SyncClientId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.Navigation("SyncClient");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.User", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany("Users")
                        .HasForeignKey("CustomerId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.Core.DbModels.DoseLimit", "DayDoseLimit")
                        .WithMany()
                        .HasForeignKey("DayDoseLimitId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany("Users")
                        .HasForeignKey("FacilityId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.Core.DbModels.DoseLimit", "MonthDoseLimit")
                        .WithMany()
                        .HasForeignKey("MonthDoseLimitId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.Core.DbModels.DoseLimit", "QuarterDoseLimit")
                        .WithMany()
                        .HasForeignKey("QuarterDoseLimitId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.Core.DbModels.DoseLimit", "YearDoseLimit")
                        .WithMany()
                        .HasForeignKey("YearDoseLimitId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.Navigation("Customer");

                    b.Navigation("DayDoseLimit");

                    b.Navigation("Facility");

                    b.Navigation("MonthDoseLimit");

                    b.Navigation("QuarterDoseLimit");

                    b.Navigation("YearDoseLimit");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.UserQualification", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.QualificationType", "Type")
                        .WithMany()
                        .HasForeignKey("TypeId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.HasOne("QualaNor.Core.DbModels.User", "User")
                        .WithMany("Qualifications")
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("Type");

                    b.Navigation("User");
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

                    b.Navigation("Customer");

                    b.Navigation("Facility");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.PersonTarget", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.User", "User")
                        .WithMany()
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("User");
                });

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
                    b.Navigation("AllPrompts");
                });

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

            modelBuilder.Entity("QualaNor.Core.DbModels.InstrumentMoveRecord", b =>
                {
                    b.Navigation("PromptValues");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ScopedSensorSettings", b =>
                {
                    b.Navigation("Sensors");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Sensor", b =>
                {
                    b.Navigation("Events");

                    b.Navigation("InstrumentMoveRecords");

                    b.Navigation("Tags");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.SyncOccurrence", b =>
                {
                    b.Navigation("Failures");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Tag", b =>
                {
                    b.Navigation("EntityTags");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.User", b =>
                {
                    b.Navigation("IssueReturnRecords");

                    b.Navigation("Qualifications");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Zone", b =>
                {
                    b.Navigation("Activities");

                    b.Navigation("SensorReaders");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTrigger", b =>
                {
                    b.Navigation("EventTriggerCriteria");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchMoveOperationRule", b =>
                {
                    b.Navigation("Criteria");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorMoveOperationRule", b =>
                {
                    b.Navigation("Criteria");
                });
#pragma warning restore 612, 618
        }
    }
}
