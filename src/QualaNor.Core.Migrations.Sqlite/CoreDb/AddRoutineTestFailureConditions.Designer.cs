using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230117120018_AddRoutineTestFailureConditions")]
    partial class AddRoutineTestFailureConditions
    {
        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasAnnotation("ProductVersion", "7.0.2");

            modelBuilder.Entity("QualaNor.Core.Database.CalibratableProperty", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    SqlitePropertyBuilderExtensions.UseAutoincrement(b.Property<int>("Id"));

                    b.Property<bool>("HasBeenConvertedToLocalCalibration")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime?>("LastUpdatedTimestamp")
                        .HasColumnType("TEXT");

                    b.Property<bool>("LastUpdatedTimestampHasValue")
                        .HasColumnType("INTEGER");

                    b.Property<int>("Precision")
                        .HasColumnType("INTEGER");

                    b.Property<int>("SensorCalibratablePropertyID")
                        .HasColumnType("INTEGER");

                    b.Property<long>("SensorSerialNumber")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime?>("SentToRdsTimestamp")
                        .HasColumnType("TEXT");

                    b.Property<string>("SentToRdsUser")
                        .HasColumnType("TEXT");

                    b.Property<bool>("Synchronized")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Value")
                        .HasColumnType("TEXT");

                    b.Property<int>("ValueType")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.ToTable("CalibratableProperties");
                });

            modelBuilder.Entity("QualaNor.Core.Database.CalibrationPreset", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    SqlitePropertyBuilderExtensions.UseAutoincrement(b.Property<int>("Id"));

                    b.Property<DateTime?>("LastUpdated")
                        .HasColumnType("TEXT");

                    b.Property<bool>("LastUpdatedHasValue")
                        .HasColumnType("INTEGER");

                    b.Property<int>("Units")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.ToTable("CalibrationPresets");
                });

            modelBuilder.Entity("QualaNor.Core.Database.FunctionalTestStep", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    SqlitePropertyBuilderExtensions.UseAutoincrement(b.Property<int>("Id"));

                    b.Property<string>("AccessKey")
                        .HasMaxLength(255)
                        .HasColumnType("TEXT");

                    b.Property<string>("IgnoreConditions")
                        .HasColumnType("TEXT");

                    b.Property<string>("SensorType")
                        .HasMaxLength(255)
                        .HasColumnType("TEXT");

                    b.Property<int>("StorageType")
                        .HasColumnType("INTEGER");

                    b.Property<string>("ToleranceMax")
                        .HasMaxLength(255)
                        .HasColumnType("TEXT");

                    b.Property<string>("ToleranceMin")
                        .HasMaxLength(255)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.ToTable("FunctionalTestSteps");
                });

            modelBuilder.Entity("QualaNor.Core.Database.FunctionalTestStepData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    SqlitePropertyBuilderExtensions.UseAutoincrement(b.Property<int>("Id"));

                    b.Property<string>("NumberValue")
                        .HasMaxLength(255)
                        .HasColumnType("TEXT");

                    b.Property<string>("SensorType")
                        .HasColumnType("TEXT");

                    b.Property<string>("StringValue")
                        .HasMaxLength(255)
                        .HasColumnType("TEXT");

                    b.Property<string>("TimestampNewValue")
                        .HasMaxLength(255)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.ToTable("FunctionalTestStepData");
                });

            modelBuilder.Entity("QualaNor.Core.Database.MqttTimberlineMessage", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    SqlitePropertyBuilderExtensions.UseAutoincrement(b.Property<int>("Id"));

                    b.Property<string>("Details")
                        .HasColumnType("TEXT");

                    b.Property<double>("MessageId")
                        .HasColumnType("REAL");

                    b.Property<double>("Received")
                        .HasColumnType("REAL");

                    b.Property<bool>("Synced")
                        .HasColumnType("INTEGER");

                    b.Property<int>("Type")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.ToTable("MqttTimberlineMessages");
                });

            modelBuilder.Entity("QualaNor.Core.Database.RoutineTestFailureConditions", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    SqlitePropertyBuilderExtensions.UseAutoincrement(b.Property<int>("Id"));

                    b.Property<bool>("ContainsNa")
                        .HasColumnType("INTEGER");

                    b.Property<bool?>("ExpectEpdOn")
                        .HasColumnType("INTEGER");

                    b.Property<bool?>("ExpectGammaAlarm")
                        .HasColumnType("INTEGER");

                    b.Property<bool?>("ExpectLevel1Alarm")
                        .HasColumnType("INTEGER");

                    b.Property<bool?>("ExpectLevel2Alarm")
                        .HasColumnType("INTEGER");

                    b.Property<bool?>("ExpectNeutronAlarm")
                        .HasColumnType("INTEGER");

                    b.Property<bool?>("ExpectPeerTest100Pass")
                        .HasColumnType("INTEGER");

                    b.Property<bool?>("ExpectPeerTest25Pass")
                        .HasColumnType("INTEGER");

                    b.Property<bool?>("ExpectShieldClosed")
                        .HasColumnType("INTEGER");

                    b.Property<bool?>("ExpectShieldOpen")
                        .HasColumnType("INTEGER");

                    b.Property<bool?>("ExpectSourceIdentified")
                        .HasColumnType("INTEGER");

                    b.Property<bool?>("ExpectSourceIdentifiedNone")
                        .HasColumnType("INTEGER");

                    b.Property<bool?>("ExpectSourceMotionDetected")
                        .HasColumnType("INTEGER");

                    b.Property<string>("IsotopesToExpect")
                        .HasColumnType("TEXT");

                    b.Property<int?>("MaxGammaCps")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("MaxNeutronCps")
                        .HasColumnType("INTEGER");

                    b.Property<int>("MaxParsTimeInSeconds")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("MaxSourceDistance")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("MinGammaCps")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("MinNeutronCps")
                        .HasColumnType("INTEGER");

                    b.Property<int>("SourceIdentifiedCount")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("WaitForSourceMotion")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.ToTable("RoutineTestFailConditions");
                });
#pragma warning restore 612, 618
        }
    }
}
