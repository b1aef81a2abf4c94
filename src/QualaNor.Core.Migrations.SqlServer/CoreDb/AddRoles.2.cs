/*
 * Adds a required Roles text column of up to 200 characters to the DevicePermissions table, and
 * removes it again when the migration is rolled back. Up and Down mirror each other, so applying
 * and then reverting leaves the table's columns as they were, but any Roles values are lost.
 * BuildTargetModel describes the model state that EF Core treats as current once this migration is
 * applied. That state covers the Device entity's column types, one seeded device row, and four
 * owned types. Three of the owned types share the Devices table, and remote check-in history gets
 * its own table.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [global::Microsoft.EntityFrameworkCore.Infrastructure.DbContextAttribute(typeof(global::QualaNor.Core.Database.CoreDbContext))]
    [global::Microsoft.EntityFrameworkCore.Migrations.MigrationAttribute("20220704125116_AddRoles")]
    public partial class AddRoles : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so existing DevicePermissions rows need a value when it
            // is added. The empty-string default supplies it, which means every pre-existing row
            // starts with Roles equal to "" rather than failing the ALTER. nvarchar(200) and
            // maxLength 200 must agree, or later model diffs would see a type change.
            migrationBuilder.AddColumn<string>(
                name: "Roles",
                table: "DevicePermissions",
                type: "nvarchar(200)",
                maxLength: 200,
                nullable: false,
                defaultValue: "");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Reverses Up by dropping the column outright, which discards every stored Roles value
            // with no copy kept. Reapplying Up afterwards brings the column back with empty
            // strings only.
            migrationBuilder.DropColumn(
                name: "Roles",
                table: "DevicePermissions");
        }

        /// <summary>Builds the target model.</summary>
        /// <param name="modelBuilder">The Modelbuilder.</param>
        protected override void BuildTargetModel(global::Microsoft.EntityFrameworkCore.ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // These model-level annotations go with the snapshot. The identifier limit of 128
            // matches the maximum length SQL Server allows for names such as tables, columns and
            // constraints.
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.3")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // First configuration block for the Device entity, keyed by its CLR type name as a
            // string. It holds the scalar columns, the key, the table mapping and the seed row.
            modelBuilder.Entity("QualaNor.Core.Entities.Device", b =>
                {
                    // ValueGeneratedOnAdd on an int key maps to a SQL Server identity column. The
                    // seed row below still supplies its own Id, because HasData requires explicit
                    // key values.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    // The CLR type is a nullable bool, but IsRequired makes the bit column NOT
                    // NULL, so saving a Device with this left null is rejected by the database.
                    // The same pattern repeats on the other bool?, int? and decimal? properties
                    // marked IsRequired below.
                    b.Property<bool?>("ActiveAqsLogging")
                        .IsRequired()
                        .HasColumnType("bit");

                    // Without IsRequired, this reference-type string maps to a nullable column.
                    // Values longer than 100 characters do not fit nvarchar(100).
                    b.Property<string>("AlertEmailAddress")
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    // Unbounded nvarchar(max) text; the seed row stores a JSON object of named
                    // flags and numeric settings here as a single string.
                    b.Property<string>("AlertRules")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<bool?>("AlertWhenOffline")
                        .IsRequired()
                        .HasColumnType("bit");

                    // Required and capped at 50 characters, so an empty string passes but null
                    // does not.
                    b.Property<string>("DeviceType")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    // Nullable because it is a string with no IsRequired; the seed row sets it to
                    // the literal text "undefined" rather than leaving it null.
                    b.Property<string>("EngineStatus")
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    // The database fills this column with getdate() when an insert does not send a
                    // value. ValueGeneratedOnAdd tells EF to leave it out of inserts when the
                    // property still holds its CLR default.
                    b.Property<DateTime>("FirstSighting")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("getdate()");

                    b.Property<string>("FriendlyName")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    // decimal(18,2) keeps 18 digits in total, with 2 after the point. The seeded
                    // 55m is therefore stored as 55.00, and any third decimal place would be
                    // rounded by SQL Server.
                    b.Property<decimal?>("FuelRemaining")
                        .IsRequired()
                        .HasColumnType("decimal(18,2)");

                    b.Property<bool?>("Generator")
                        .IsRequired()
                        .HasColumnType("bit");

                    b.Property<int?>("GeneratorRuntimeHours")
                        .IsRequired()
                        .HasColumnType("int");

                    // JSON text holding an array of pin descriptors. Each entry has a column
                    // index, a GPIO number, a name, an output flag, a key, a detail string and two
                    // availability lists.
                    b.Property<string>("GpioMappings")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // Not marked IsRequired, yet it is still NOT NULL because DateTime is a
                    // non-nullable value type.
                    b.Property<DateTime>("LastSighting")
                        .HasColumnType("datetime2");

                    b.Property<int?>("MaintenanceSilencedHours")
                        .IsRequired()
                        .HasColumnType("int");

                    b.Property<int?>("MinutesBetweenAqsLogging")
                        .IsRequired()
                        .HasColumnType("int");

                    b.Property<bool?>("PowerControlActiveHigh")
                        .IsRequired()
                        .HasColumnType("bit");

                    b.Property<int?>("PowerControlPinNumber")
                        .IsRequired()
                        .HasColumnType("int");

                    b.Property<int?>("SoftShutdownGpio")
                        .IsRequired()
                        .HasColumnType("int");

                    b.Property<string>("SoftwareVersion")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    // TimeSpan maps to SQL Server time, which holds a time of day below 24 hours.
                    // The seeded value of 33 seconds and 879 milliseconds fits in that range.
                    b.Property<TimeSpan>("SpanSinceLastSighting")
                        .HasColumnType("time");

                    b.Property<string>("SystemName")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    // The database default of -5 applies whenever EF omits the column on insert.
                    // With ValueGeneratedOnAdd, EF omits it when the property equals the int
                    // default of 0. An explicit 0 is therefore stored as -5.
                    b.Property<int>("TimeZoneOffset")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasDefaultValue(-5);

                    b.Property<string>("VpnIpv4Address")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    // Single-column primary key. The owned types configured in the second Device
                    // block reuse it as their DeviceId.
                    b.HasKey("Id");

                    b.ToTable("Devices");

                    // Seed data is written by migrations rather than at runtime. The fixed Id lets
                    // later migrations find this row, and editing any of these values in the model
                    // produces an update of that same row. Properties left out of the anonymous
                    // object are not given explicit values here.
                    b.HasData(
                        new
                        {
                            Id = 1947379908,
                            ActiveAqsLogging = false,
                            AlertRules = "{\"powerOfflineHours\":24,\"nefsAlert\":true,\"disableNetworkTrafficGraphs\":false,\"disableBatteryLevelIndicator\":false,\"remoteEngineStart\":false,\"restartSensor\":false,\"shutdownSensor\":true,\"adjustAmbientBrightness\":false,\"adjustDisplayBrightness\":false,\"adjustMainboardFan\":false,\"resetWifi\":false,\"forceFirmwareRefresh\":false,\"testForFirmwareRefresh\":false,\"trendArrows\":false,\"allowDataTransmit\":false,\"allowDataDownload\":false,\"allowDataUpload\":false,\"allowDataReview\":false,\"bypassNoDataGap\":false,\"maximumDataAgeHours\":24,\"allowPmParticles\":true,\"allowAqi\":true,\"allowCo2Levels\":false,\"useCO2internal\":false,\"allowNo2Levels\":true,\"allowOzoneLevels\":true,\"allowRadiativeActivity\":true,\"useGeigerMiller\":true,\"allowRateOfSignalChange\":true,\"useLink\":true,\"useUsets\":true,\"useConfusedLine\":true,\"useConfusedSavitzkyGolay\":true,\"applyFilter\":true,\"allowAdvisories\":true,\"allowWarnings\":true,\"allowAlarms\":true,\"allowSignals\":true,\"allowMeterReadings\":true,\"allowAdvancedGraphs\":true,\"allowBasicGraphs\":true,\"disableMetricSymbols\":false,\"disableMetricLabels\":false,\"disableMetricValues\":false,\"disableBarGraphs\":false,\"flipAmbientReadings\":false,\"overrideClock\":false,\"clockOffset\":0}",
                            DeviceType = "Sensor",
                            EngineStatus = "undefined",
                            FriendlyName = "No Name",
                            FuelRemaining = 55m,
                            GpioMappings = "[{\"Column\":1,\"GpioNumber\":13,\"GpioName\":\"Fan Speed\",\"OutputPin\":true,\"Key\":\"fan\",\"Detail\":\"This is a pulse width modulated signal, that when sent to the MOS-FET, controls how fast the cooling fan mounted to the main board turns.\",\"AvailableOnIcs\":[0,1],\"AvailableOnEngines\":[\"2.3L, 4v Dual Overhead Cam Chevy V6\",\"6.45 Liter Hemi-Goodnuts\",\"Titanium 36\",\"X-1000000\"]},{\"Column\":2,\"GpioNumber\":5,\"GpioName\":\"General Purpose #2\",\"OutputPin\":true,\"Key\":\"gp0\",\"Detail\":\"This is the second GPIO on the header, attached to is a LED10 controller.\",\"AvailableOnIcs\":[0,1],\"AvailableOnEngines\":[\"2.3L, 4v Dual Overhead Cam Chevy V6\",\"6.45 Liter Hemi-Goodnuts\",\"Titanium 36\",\"X-1000000\"]},{\"Column\":3,\"GpioNumber\":6,\"GpioName\":\"General Purpose #3\",\"OutputPin\":true,\"Key\":\"gp1\",\"Detail\":\"This is the third GPIO on the header, attached to is a LED11 controller.\",\"AvailableOnIcs\":[0,1],\"AvailableOnEngines\":[\"2.3L, 4v Dual Overhead Cam Chevy V6\",\"6.45 Liter Hemi-Goodnuts\",\"Titanium 36\",\"X-1000000\"]},{\"Column\":4,\"GpioNumber\":22,\"GpioName\":\"General Purpose #4\",\"OutputPin\":true,\"Key\":\"gp2\",\"Detail\":\"This is the fourth GPIO on the header, attached to is a LED12 controller.\",\"AvailableOnIcs\":[0,1],\"AvailableOnEngines\":[\"2.3L, 4v Dual Overhead Cam Chevy V6\",\"6.45 Liter Hemi-Goodnuts\",\"Titanium 36\",\"X-1000000\"]},{\"Column\":5,\"GpioNumber\":11,\"GpioName\":\"General Purpose #5\",\"OutputPin\":true,\"Key\":\"gp6\",\"Detail\":\"This is the fifth GPIO on the header, attached to is a LED13 controller.\",\"AvailableOnIcs\":[0,1],\"AvailableOnEngines\":[\"2.3L, 4v Dual Overhead Cam Chevy V6\",\"6.45 Liter Hemi-Goodnuts\",\"Titanium 36\",\"X-1000000\"]},{\"Column\":6,\"GpioNumber\":23,\"GpioName\":\"GPIO_7\",\"OutputPin\":false,\"Key\":\"gp3\",\"Detail\":\"This is the sixth GPIO on the header, attached to is a LED14 controller.\",\"AvailableOnIcs\":[0,1],\"AvailableOnEngines\":[\"2.3L, 4v Dual Overhead Cam Chevy V6\",\"6.45 Liter Hemi-Goodnuts\",\"Titanium 36\",\"X-1000000\"]},{\"Column\":7,\"GpioNumber\":27,\"GpioName\":\"General Purpose #7\",\"OutputPin\":true,\"Key\":\"gp4\",\"Detail\":\"This is the seventh GPIO on the header, attached to is a LED15 controller.\",\"AvailableOnIcs\":[0,1],\"AvailableOnEngines\":[\"2.3L, 4v Dual Overhead Cam Chevy V6\",\"6.45 Liter Hemi-Goodnuts\",\"Titanium 36\",\"X-1000000\"]},{\"Column\":8,\"GpioNumber\":26,\"GpioName\":\"General Purpose #8\",\"OutputPin\":true,\"Key\":\"gp5\",\"Detail\":\"This is the eighth GPIO on the header, attached to is a LED16 controller.\",\"AvailableOnIcs\":[0,1],\"AvailableOnEngines\":[\"2.3L, 4v Dual Overhead Cam Chevy V6\",\"6.45 Liter Hemi-Goodnuts\",\"Titanium 36\",\"X-1000000\"]},{\"Column\":9,\"GpioNumber\":3,\"GpioName\":\"Soft shutdown\",\"OutputPin\":false,\"Key\":\"softPower\",\"Detail\":\"This pin shutdowns a SBC without power, cutting power to the RPI. Make sure that you completely load the RPI first, if you happen to shut it down, too soon.\",\"AvailableOnIcs\":[0,1],\"AvailableOnEngines\":[\"2.3L, 4v Dual Overhead Cam Chevy V6\",\"6.45 Liter Hemi-Goodnuts\",\"Titanium 36\",\"X-1000000\"]},{\"Column\":10,\"GpioNumber\":24,\"GpioName\":\"Green LED\",\"OutputPin\":true,\"Key\":\"greenLed\",\"Detail\":\"This pin controls the green led.\",\"AvailableOnIcs\":[0,1],\"AvailableOnEngines\":[\"2.3L, 4v Dual Overhead Cam Chevy V6\",\"6.45 Liter Hemi-Goodnuts\",\"Titanium 36\",\"X-1000000\"]},{\"Column\":11,\"GpioNumber\":25,\"GpioName\":\"Red LED\",\"OutputPin\":true,\"Key\":\"redLed\",\"Detail\":\"This pin controls the red LED.\",\"AvailableOnIcs\":[0,1],\"AvailableOnEngines\":[\"2.3L, 4v Dual Overhead Cam Chevy V6\",\"6.45 Liter Hemi-Goodnuts\",\"Titanium 4 Eva\",\"X-1000000\"]},{\"Column\":12,\"GpioNumber\":16,\"GpioName\":\"LED 17\",\"OutputPin\":true,\"Key\":\"led17\",\"Detail\":\"This pin controls the diode LED17.\",\"AvailableOnIcs\":[0,1],\"AvailableOnEngines\":[\"2.3L, 4v Dual Overhead Cam Chevy V6\",\"6.45 Liter Hemi-Goodnuts\",\"Titanium 36\",\"X-1000000\"]},{\"Column\":13,\"GpioNumber\":20,\"GpioName\":\"LED 18\",\"OutputPin\":false,\"Key\":\"led18\",\"Detail\":\"This pin controls the diode LED18.\",\"AvailableOnIcs\":[0,1],\"AvailableOnEngines\":[\"2.3L, 4v Dual Overhead Cam Chevy V6\",\"6.45 Liter Hemi-Goodnuts\",\"Titanium 36\",\"X-1000000\"]},{\"Column\":14,\"GpioNumber\":21,\"GpioName\":\"LED 19\",\"OutputPin\":true,\"Key\":\"led19\",\"Detail\":\"This pin controls the diode LED19.\",\"AvailableOnIcs\":[0,1],\"AvailableOnEngines\":[\"2.3L, 4v Dual Overhead Cam Chevy V6\",\"6.45 Liter Hemi-Goodnuts\",\"Titanium 36\",\"X-1000000\"]},{\"Column\":15,\"GpioNumber\":12,\"GpioName\":\"LED 20\",\"OutputPin\":true,\"Key\":\"led20\",\"Detail\":\"This pin controls the diode LED20.\",\"AvailableOnIcs\":[0,1],\"AvailableOnEngines\":[\"2.3L, 4v Dual Overhead Cam Chevy V6\",\"6.45 Liter Hemi-Goodnuts\",\"Titanium 36\",\"X-1000000\"]},{\"Column\":16,\"GpioNumber\":26,\"GpioName\":\"LED 21\",\"OutputPin\":false,\"Key\":\"led21\",\"Detail\":\"This pin controls the diode LED21.\",\"AvailableOnIcs\":[0,1],\"AvailableOnEngines\":[\"2.3L, 4v Dual Overhead Cam Chevy V6\",\"6.45 Liter Hemi-Goodnuts\",\"Titanium 4 Eva\",\"X-1000000\"]},{\"Column\":17,\"GpioNumber\":23,\"GpioName\":\"LED 22\",\"OutputPin\":true,\"Key\":\"led22\",\"Detail\":\"This pin controls the diode LED22.\",\"AvailableOnIcs\":[0,1],\"AvailableOnEngines\":[\"2.3L, 4v Dual Overhead Cam Chevy V6\",\"6.45 Liter Hemi-Goodnuts\",\"Titanium 36\",\"X-1000000\"]},{\"Column\":18,\"GpioNumber\":15,\"GpioName\":\"Body temperature\",\"OutputPin\":true,\"Key\":\"bodyTemp\",\"Detail\":\"This MCP23017 chip input channel is specifically for reading the body temperature of the encapsulated sensor.\",\"AvailableOnIcs\":[0,1],\"AvailableOnEngines\":[\"2.3L, 4v Dual Overhead Cam Chevy V6\",\"6.45 Liter Hemi-Goodnuts\",\"Titanium 36\",\"X-1000000\"]},{\"Column\":19,\"GpioNumber\":24,\"GpioName\":\"GPIO_19\",\"OutputPin\":true,\"Key\":\"gp7\",\"Detail\":\"This is the ninth GPIO on the header, attached to is a LED19 controller.\",\"AvailableOnIcs\":[0,1],\"AvailableOnEngines\":[\"2.3L, 4v Dual Overhead Cam Chevy V6\",\"6.45 Liter Hemi-Goodnuts\",\"Titanium 4 Eva\",\"X-1000000\"]},{\"Column\":20,\"GpioNumber\":2,\"GpioName\":\"I2C SDA\",\"OutputPin\":false,\"Key\":\"encapsulatedSDA\",\"Detail\":\"This specific GPIO pin goes to the MCP23017 SDA pin.\",\"AvailableOnIcs\":[0,1],\"AvailableOnEngines\":[\"2.3L, 4v Dual Overhead Cam Chevy V6\",\"6.45 Liter Hemi-Goodnuts\",\"Titanium 36\",\"X-1000000\"]},{\"Column\":21,\"GpioNumber\":3,\"GpioName\":\"I2C SCL\",\"OutputPin\":true,\"Key\":\"encapsulatedSCL\",\"Detail\":\"This specific GPIO pin goes to the MCP23017 SCL pin.\",\"AvailableOnIcs\":[0,1],\"AvailableOnEngines\":[\"2.3L, 4v Dual Overhead Cam Chevy V6\",\"6.45 Liter Hemi-Goodnuts\",\"Titanium 36\",\"X-1000000\"]}]",
                            LastSighting = new DateTime(2022, 7, 4, 19, 48, 35, 157, DateTimeKind.Unspecified).AddTicks(9992),
                            MinutesBetweenAqsLogging = 240,
                            PowerControlActiveHigh = true,
                            PowerControlPinNumber = 6,
                            SoftShutdownGpio = 3,
                            SoftwareVersion = "2.63.3",
                            SpanSinceLastSighting = new TimeSpan(0, 0, 0, 33, 879)
                        });
                });

            // Second block for the same Device entity; EF merges it with the first. It configures
            // only the owned types and their navigations.
            modelBuilder.Entity("QualaNor.Core.Entities.Device", b =>
                {
                    // OwnsMany gives each check-in its own row in the RemoteHistory table. The
                    // rows belong to a single Device and are loaded and deleted with it.
                    b.OwnsMany("QualaNor.General.RemoteHistory", "RemoteHistories", b1 =>
                        {
                            b1.Property<int>("DeviceId")
                                .HasColumnType("int");

                            // The identity Id alone numbers the rows. It is combined with DeviceId
                            // in the key below.
                            b1.Property<int>("Id")
                                .ValueGeneratedOnAdd()
                                .HasColumnType("int");

                            b1.Property<DateTime>("Checkin")
                                .HasColumnType("datetime2");

                            // Required text of up to 50 characters, enough for a dotted IPv4
                            // address or most written IPv6 forms.
                            b1.Property<string>("IpAddress")
                                .IsRequired()
                                .HasMaxLength(50)
                                .HasColumnType("nvarchar(50)");

                            // Composite key: DeviceId identifies the owning device and Id
                            // separates its entries. A history row is never shared between
                            // devices.
                            b1.HasKey("DeviceId", "Id");

                            b1.ToTable("RemoteHistory");

                            // The foreign key points back at Devices.Id, which ties each history
                            // row's lifetime to its owner.
                            b1.WithOwner()
                                .HasForeignKey("DeviceId");
                        });

                    // A single owned SwitchState mapped to the Devices table itself (table
                    // splitting). Its int columns sit in the same row as the device and share its
                    // key.
                    b.OwnsOne("QualaNor.General.SwitchState", "SwitchState", b1 =>
                        {
                            b1.Property<int>("DeviceId")
                                .HasColumnType("int");

                            // Each switch value is a non-nullable int column. Once a SwitchState
                            // is saved, all eight columns carry numbers in the device row.
                            b1.Property<int>("Fan0")
                                .HasColumnType("int");

                            b1.Property<int>("Fan1")
                                .HasColumnType("int");

                            b1.Property<int>("Gp0")
                                .HasColumnType("int");

                            b1.Property<int>("Gp1")
                                .HasColumnType("int");

                            b1.Property<int>("Gp2")
                                .HasColumnType("int");

                            b1.Property<int>("Gp3")
                                .HasColumnType("int");

                            b1.Property<int>("Gp4")
                                .HasColumnType("int");

                            b1.Property<int>("Gp5")
                                .HasColumnType("int");

                            // The owned type's key equals the owner's key, which is how one
                            // Devices row serves both the device and its switch state.
                            b1.HasKey("DeviceId");

                            b1.ToTable("Devices");

                            b1.WithOwner()
                                .HasForeignKey("DeviceId");
                        });

                    // The Users type is owned here under the Owners navigation and again below
                    // under UsersAllowed. EF keeps each navigation as its own owned entity type in
                    // the Devices table.
                    b.OwnsOne("QualaNor.General.Users", "Owners", b1 =>
                        {
                            b1.Property<int>("DeviceId")
                                .HasColumnType("int");

                            // As with SwitchState, the key is just DeviceId, so each device has at
                            // most one Owners instance.
                            b1.HasKey("DeviceId");

                            b1.ToTable("Devices");

                            b1.WithOwner()
                                .HasForeignKey("DeviceId");
                        });

                    // Same CLR type as Owners but a separate navigation. Its data lives apart from
                    // Owners' even though both map to Devices.
                    b.OwnsOne("QualaNor.General.Users", "UsersAllowed", b1 =>
                        {
                            b1.Property<int>("DeviceId")
                                .HasColumnType("int");

                            b1.HasKey("DeviceId");

                            b1.ToTable("Devices");

                            b1.WithOwner()
                                .HasForeignKey("DeviceId");
                        });

                    // Declares RemoteHistories as the collection navigation from Device to its
                    // owned history rows.
                    b.Navigation("RemoteHistories");

                    // Left optional, so a Device row may exist without switch-state values being
                    // populated.
                    b.Navigation("SwitchState");

                    // Marking this owned navigation required tells EF to expect an Owners instance
                    // on every Device, not null.
                    b.Navigation("Owners")
                        .IsRequired();

                    // Required in the same way as Owners: every Device is expected to carry a
                    // UsersAllowed instance.
                    b.Navigation("UsersAllowed")
                        .IsRequired();
                });
#pragma warning restore 612, 618
        }
    }
}
