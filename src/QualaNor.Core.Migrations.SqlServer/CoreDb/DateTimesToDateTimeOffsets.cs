/*
 * Converts the date columns of the core schema from DateTime to DateTimeOffset on SQL Server, and
 * converts them back when the migration is reverted. Up and Down each issue one AlterColumn per
 * column, 46 in all across 19 tables. Each call changes only the column type and keeps the
 * column's name, table and nullability. Both methods return without doing anything when the active
 * provider is SQLite. BuildTargetModel describes the whole model as it stands after Up, with every
 * altered column typed DateTimeOffset.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <summary>
    /// Entity Framework finds migrations through these two attributes. DbContext limits this
    /// migration to CoreDbContext's database. The Migration identifier orders it among that
    /// context's migrations, which sort by identifier, and it is the value written to the
    /// migrations history table once the migration is applied. If the identifier changed after
    /// deployment, a database that was already migrated would see this migration as pending again.
    /// </summary>
    [DbContext(typeof(CoreDbContext))]
    [Migration("20170421140346_DateTimesToDateTimeOffsets")]
    public class DateTimesToDateTimeOffsets : Migration
    {
        /// <summary>
        /// Alters each column in place, so no rows are dropped or copied and SQL Server converts
        /// every stored value. Each call gives the new CLR type as the generic argument and the
        /// previous type as oldClrType, and every nullable matches its oldNullable. The SQLite
        /// check is an exact, case-sensitive string comparison, so every other provider runs all
        /// the alters. Under SQLite, Up issues no operations, yet the migration is still recorded
        /// as applied and those columns keep their existing type.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // SqlLite doesn't support altering columns, even though SQL Server and others do.
            if(migrationBuilder.ActiveProvider == "Microsoft.EntityFrameworkCore.Sqlite")
                return;
            
            // When SQL Server converts datetime2 to datetimeoffset, it keeps the clock time and
            // attaches an offset of +00:00. A stored 09:30 therefore becomes 09:30 +00:00,
            // whatever zone it was originally written in. Because nullable and oldNullable are
            // both true, rows holding NULL stay NULL.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateDeleted",
                table: "SensorSettings",
                nullable: true,
                oldClrType: typeof(DateTime),
                oldNullable: true);

            // oldNullable is left out here, and AlterColumn defaults it to false, so this column
            // is NOT NULL both before and after. Every DateCreated alter takes this form. Every
            // DateDeleted alter sets both flags to true.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "SensorSettings",
                nullable: false,
                oldClrType: typeof(DateTime));

            // Zone rows are stored in issuereturn_Zones, the table the Zone entity maps to further
            // down. The table name given here has to match the database table exactly, or SQL
            // Server rejects the ALTER.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateDeleted",
                table: "issuereturn_Zones",
                nullable: true,
                oldClrType: typeof(DateTime),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "issuereturn_Zones",
                nullable: false,
                oldClrType: typeof(DateTime));

            // Only DateCreated and DateDeleted change in Users. DoB is declared DateTime? in the
            // target model, and no alter here touches it, so it keeps its DateTime mapping.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateDeleted",
                table: "Users",
                nullable: true,
                oldClrType: typeof(DateTime),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "Users",
                nullable: false,
                oldClrType: typeof(DateTime));

            // SensorReaders also holds required Guid keys to AccessTokens and issuereturn_Zones.
            // Those foreign-key columns are not altered, so only the two date columns change.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateDeleted",
                table: "SensorReaders",
                nullable: true,
                oldClrType: typeof(DateTime),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "SensorReaders",
                nullable: false,
                oldClrType: typeof(DateTime));

            // Sensors also has CalibrationDueDate and LastCalibratedDate, which stay DateTime? in
            // the target model and are not altered. After Up, this table therefore holds both
            // DateTimeOffset and DateTime columns, and code that compares them must convert one
            // side.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateDeleted",
                table: "Sensors",
                nullable: true,
                oldClrType: typeof(DateTime),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "Sensors",
                nullable: false,
                oldClrType: typeof(DateTime));

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateDeleted",
                table: "ScopedSensorSettings",
                nullable: true,
                oldClrType: typeof(DateTime),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "ScopedSensorSettings",
                nullable: false,
                oldClrType: typeof(DateTime));

            // Every call targets a different column, and none of these columns is a key or has an
            // index in the target model. No alter therefore depends on an earlier one, and the
            // order of the tables carries no meaning.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateDeleted",
                table: "ScopedModules",
                nullable: true,
                oldClrType: typeof(DateTime),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "ScopedModules",
                nullable: false,
                oldClrType: typeof(DateTime));

            // issuereturn_Records has four converted columns. DateReturned stays nullable and
            // DateIssued stays NOT NULL, matching the DateTimeOffset? and DateTimeOffset
            // properties of IssueReturnRecord in the target model.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateReturned",
                table: "issuereturn_Records",
                nullable: true,
                oldClrType: typeof(DateTime),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateIssued",
                table: "issuereturn_Records",
                nullable: false,
                oldClrType: typeof(DateTime));

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateDeleted",
                table: "issuereturn_Records",
                nullable: true,
                oldClrType: typeof(DateTime),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "issuereturn_Records",
                nullable: false,
                oldClrType: typeof(DateTime));

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateDeleted",
                table: "Facilities",
                nullable: true,
                oldClrType: typeof(DateTime),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "Facilities",
                nullable: false,
                oldClrType: typeof(DateTime));

            // This is the only alter that names store types. type and oldType fix the column at
            // datetimeoffset(7), coming from datetime2(7), matching the SqlServer:ColumnType
            // annotation on Event.Timestamp in the target model. The other alters leave the store
            // type to the provider's default mapping. Precision 7 on both sides keeps
            // 100-nanosecond fractions, so the conversion loses no sub-second digits.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "Timestamp",
                table: "Events",
                type: "datetimeoffset(7)",
                nullable: false,
                oldClrType: typeof(DateTime),
                oldType: "datetime2(7)");

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateDeleted",
                table: "Events",
                nullable: true,
                oldClrType: typeof(DateTime),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "Events",
                nullable: false,
                oldClrType: typeof(DateTime));

            // DateClosed stays nullable, so an event with no close time keeps NULL instead of
            // receiving a converted value.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateClosed",
                table: "Events",
                nullable: true,
                oldClrType: typeof(DateTime),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateDeleted",
                table: "DisplaySettings",
                nullable: true,
                oldClrType: typeof(DateTime),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "DisplaySettings",
                nullable: false,
                oldClrType: typeof(DateTime));

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateDeleted",
                table: "Customers",
                nullable: true,
                oldClrType: typeof(DateTime),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "Customers",
                nullable: false,
                oldClrType: typeof(DateTime));

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateDeleted",
                table: "Addresses",
                nullable: true,
                oldClrType: typeof(DateTime),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "Addresses",
                nullable: false,
                oldClrType: typeof(DateTime));

            // NULL start and end dates pass through unchanged. Non-null values all gain the same
            // +00:00 offset, so comparing StartDate with EndDate gives the same result before and
            // after Up.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "StartDate",
                table: "issuereturn_Activities",
                nullable: true,
                oldClrType: typeof(DateTime),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "EndDate",
                table: "issuereturn_Activities",
                nullable: true,
                oldClrType: typeof(DateTime),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateDeleted",
                table: "issuereturn_Activities",
                nullable: true,
                oldClrType: typeof(DateTime),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "issuereturn_Activities",
                nullable: false,
                oldClrType: typeof(DateTime));

            // DateExpires and LastUsed stay nullable, so a token with no expiry keeps NULL. After
            // conversion, a stored value is read as a UTC instant because of its +00:00 offset. An
            // expiry written as local 10:00 on a server at +02:00 becomes 10:00 +00:00, which is
            // 12:00 in that server's local time.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "LastUsed",
                table: "AccessTokens",
                nullable: true,
                oldClrType: typeof(DateTime),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateExpires",
                table: "AccessTokens",
                nullable: true,
                oldClrType: typeof(DateTime),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateDeleted",
                table: "AccessTokens",
                nullable: true,
                oldClrType: typeof(DateTime),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "AccessTokens",
                nullable: false,
                oldClrType: typeof(DateTime));

            // The entities behind ViewSettings, NotificationTargets, EventTriggers and Endpoints
            // have derived types, and none of those types adds a date property. One pair of alters
            // on each base table therefore covers every date property of these hierarchies.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateDeleted",
                table: "ViewSettings",
                nullable: true,
                oldClrType: typeof(DateTime),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "ViewSettings",
                nullable: false,
                oldClrType: typeof(DateTime));

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateDeleted",
                table: "NotificationTargets",
                nullable: true,
                oldClrType: typeof(DateTime),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "NotificationTargets",
                nullable: false,
                oldClrType: typeof(DateTime));

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateDeleted",
                table: "EventTriggers",
                nullable: true,
                oldClrType: typeof(DateTime),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "EventTriggers",
                nullable: false,
                oldClrType: typeof(DateTime));

            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateDeleted",
                table: "Endpoints",
                nullable: true,
                oldClrType: typeof(DateTime),
                oldNullable: true);

            // This is the last Up alter. Taken together, the alters cover every DateTimeOffset
            // property declared in the target model below, so on SQL Server the column types and
            // that model agree once Up has run.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "Endpoints",
                nullable: false,
                oldClrType: typeof(DateTime));
        }

        /// <summary>
        /// Reverses Up column by column, in the same order of tables and with the same nullability,
        /// now with DateTime as the new type and DateTimeOffset as oldClrType. Converting
        /// datetimeoffset to datetime2 drops the offset and keeps the clock time without shifting
        /// it to UTC. For example, 10:00 +02:00 (08:00 UTC) becomes 10:00, while 09:00 +00:00
        /// becomes 09:00, so two values written with different offsets can swap order after Down.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // SqlLite doesn't support altering columns, even though SQL Server and others do.
            if(migrationBuilder.ActiveProvider == "Microsoft.EntityFrameworkCore.Sqlite")
                return;

            // The only thing lost is the offset. A value that Up produced with +00:00 returns to
            // exactly the datetime2 value it had before, so running Down straight after Up
            // restores data that existed before Up unchanged.
            migrationBuilder.AlterColumn<DateTime>(
                name: "DateDeleted",
                table: "SensorSettings",
                nullable: true,
                oldClrType: typeof(DateTimeOffset),
                oldNullable: true);

            // Up never let these columns hold NULL, so no row can block the conversion back to a
            // NOT NULL datetime2 column.
            migrationBuilder.AlterColumn<DateTime>(
                name: "DateCreated",
                table: "SensorSettings",
                nullable: false,
                oldClrType: typeof(DateTimeOffset));

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateDeleted",
                table: "issuereturn_Zones",
                nullable: true,
                oldClrType: typeof(DateTimeOffset),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateCreated",
                table: "issuereturn_Zones",
                nullable: false,
                oldClrType: typeof(DateTimeOffset));

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateDeleted",
                table: "Users",
                nullable: true,
                oldClrType: typeof(DateTimeOffset),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateCreated",
                table: "Users",
                nullable: false,
                oldClrType: typeof(DateTimeOffset));

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateDeleted",
                table: "SensorReaders",
                nullable: true,
                oldClrType: typeof(DateTimeOffset),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateCreated",
                table: "SensorReaders",
                nullable: false,
                oldClrType: typeof(DateTimeOffset));

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateDeleted",
                table: "Sensors",
                nullable: true,
                oldClrType: typeof(DateTimeOffset),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateCreated",
                table: "Sensors",
                nullable: false,
                oldClrType: typeof(DateTimeOffset));

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateDeleted",
                table: "ScopedSensorSettings",
                nullable: true,
                oldClrType: typeof(DateTimeOffset),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateCreated",
                table: "ScopedSensorSettings",
                nullable: false,
                oldClrType: typeof(DateTimeOffset));

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateDeleted",
                table: "ScopedModules",
                nullable: true,
                oldClrType: typeof(DateTimeOffset),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateCreated",
                table: "ScopedModules",
                nullable: false,
                oldClrType: typeof(DateTimeOffset));

            // DateReturned returns to a nullable column. Records that were issued but not yet
            // returned keep NULL through both Up and Down.
            migrationBuilder.AlterColumn<DateTime>(
                name: "DateReturned",
                table: "issuereturn_Records",
                nullable: true,
                oldClrType: typeof(DateTimeOffset),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateIssued",
                table: "issuereturn_Records",
                nullable: false,
                oldClrType: typeof(DateTimeOffset));

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateDeleted",
                table: "issuereturn_Records",
                nullable: true,
                oldClrType: typeof(DateTimeOffset),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateCreated",
                table: "issuereturn_Records",
                nullable: false,
                oldClrType: typeof(DateTimeOffset));

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateDeleted",
                table: "Facilities",
                nullable: true,
                oldClrType: typeof(DateTimeOffset),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateCreated",
                table: "Facilities",
                nullable: false,
                oldClrType: typeof(DateTimeOffset));

            // type and oldType are swapped from Up, so Timestamp returns to datetime2(7) at the
            // same precision. The datetimeoffset(7) annotation in BuildTargetModel describes the
            // state after Up only.
            migrationBuilder.AlterColumn<DateTime>(
                name: "Timestamp",
                table: "Events",
                type: "datetime2(7)",
                nullable: false,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset(7)");

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateDeleted",
                table: "Events",
                nullable: true,
                oldClrType: typeof(DateTimeOffset),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateCreated",
                table: "Events",
                nullable: false,
                oldClrType: typeof(DateTimeOffset));

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateClosed",
                table: "Events",
                nullable: true,
                oldClrType: typeof(DateTimeOffset),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateDeleted",
                table: "DisplaySettings",
                nullable: true,
                oldClrType: typeof(DateTimeOffset),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateCreated",
                table: "DisplaySettings",
                nullable: false,
                oldClrType: typeof(DateTimeOffset));

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateDeleted",
                table: "Customers",
                nullable: true,
                oldClrType: typeof(DateTimeOffset),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateCreated",
                table: "Customers",
                nullable: false,
                oldClrType: typeof(DateTimeOffset));

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateDeleted",
                table: "Addresses",
                nullable: true,
                oldClrType: typeof(DateTimeOffset),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateCreated",
                table: "Addresses",
                nullable: false,
                oldClrType: typeof(DateTimeOffset));

            migrationBuilder.AlterColumn<DateTime>(
                name: "StartDate",
                table: "issuereturn_Activities",
                nullable: true,
                oldClrType: typeof(DateTimeOffset),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTime>(
                name: "EndDate",
                table: "issuereturn_Activities",
                nullable: true,
                oldClrType: typeof(DateTimeOffset),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateDeleted",
                table: "issuereturn_Activities",
                nullable: true,
                oldClrType: typeof(DateTimeOffset),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateCreated",
                table: "issuereturn_Activities",
                nullable: false,
                oldClrType: typeof(DateTimeOffset));

            // LastUsed and DateExpires come back as nullable datetime2 values holding the clock
            // time they were written with. These values equal UTC only where the stored offset was
            // +00:00.
            migrationBuilder.AlterColumn<DateTime>(
                name: "LastUsed",
                table: "AccessTokens",
                nullable: true,
                oldClrType: typeof(DateTimeOffset),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateExpires",
                table: "AccessTokens",
                nullable: true,
                oldClrType: typeof(DateTimeOffset),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateDeleted",
                table: "AccessTokens",
                nullable: true,
                oldClrType: typeof(DateTimeOffset),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateCreated",
                table: "AccessTokens",
                nullable: false,
                oldClrType: typeof(DateTimeOffset));

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateDeleted",
                table: "ViewSettings",
                nullable: true,
                oldClrType: typeof(DateTimeOffset),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateCreated",
                table: "ViewSettings",
                nullable: false,
                oldClrType: typeof(DateTimeOffset));

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateDeleted",
                table: "NotificationTargets",
                nullable: true,
                oldClrType: typeof(DateTimeOffset),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateCreated",
                table: "NotificationTargets",
                nullable: false,
                oldClrType: typeof(DateTimeOffset));

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateDeleted",
                table: "EventTriggers",
                nullable: true,
                oldClrType: typeof(DateTimeOffset),
                oldNullable: true);

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateCreated",
                table: "EventTriggers",
                nullable: false,
                oldClrType: typeof(DateTimeOffset));

            migrationBuilder.AlterColumn<DateTime>(
                name: "DateDeleted",
                table: "Endpoints",
                nullable: true,
                oldClrType: typeof(DateTimeOffset),
                oldNullable: true);

            // This is the final Down alter. Afterwards every column has the DateTime type named as
            // oldClrType in Up. Properties that stayed DateTime in the target model, such as DoB
            // and the calibration dates on Sensor, are touched in neither direction.
            migrationBuilder.AlterColumn<DateTime>(
                name: "DateCreated",
                table: "Endpoints",
                nullable: false,
                oldClrType: typeof(DateTimeOffset));
        }

        /// <summary>
        /// Builds the complete model, after Up, out of string entity and property names rather than
        /// CLR types, so renaming a class later does not change what is described here. It runs no
        /// SQL. Entity types are declared first with their properties, keys, indexes, tables and
        /// discriminators, and a second pass further down adds the relationships between them.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // IdentityColumn is the SQL Server strategy for generated integer keys. Every key in
            // this model is a Guid, so no column here receives an IDENTITY.
            modelBuilder
                .HasAnnotation("ProductVersion", "1.1.1")
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            // Endpoint is the base of a hierarchy told apart by the EndpointType discriminator.
            // HttpEndpoint and TcpEndpoint are declared further down with HasBaseType and add
            // Template and Port.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.Endpoint", b =>
                {
                    // Every root entity in this model has a Guid ID marked ValueGeneratedOnAdd.
                    // For Guid keys, Entity Framework creates the value itself when the entity is
                    // added instead of the database assigning it.
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    // CustomerId and FacilityId are nullable Guids, so the Customer and Facility
                    // relationships set up in the second pass are optional. DomainId is a
                    // non-nullable Guid, but no relationship in this model uses it, so it is a
                    // plain required column.
                    b.Property<Guid?>("CustomerId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<Guid>("DomainId");

                    // IsRequired makes the discriminator column NOT NULL, so every Endpoints row
                    // must name its type.
                    b.Property<string>("EndpointType")
                        .IsRequired();

                    b.Property<Guid?>("FacilityId");

                    // IsDeleted is a bool, separate from the nullable DateDeleted, and nothing in
                    // this model ties the two values together.
                    b.Property<bool>("IsAutoCreateSensorsEnabled");

                    b.Property<bool>("IsDeleted");

                    b.Property<string>("ProviderName");

                    b.Property<string>("SensorType");

                    b.Property<string>("SerialNo");

                    b.HasKey("ID");

                    // The two indexes cover the foreign-key columns of the Customer and Facility
                    // relationships configured for Endpoint in the second pass.
                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.ToTable("Endpoints");

                    // Rows of the base Endpoint type store "Endpoint" in EndpointType. When
                    // reading rows, Entity Framework uses this column to decide which CLR type to
                    // create.
                    b.HasDiscriminator<string>("EndpointType").HasValue("Endpoint");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.EventTrigger", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    // AutoCloseTimeout is a nullable TimeSpan. SQL Server maps TimeSpan to the
                    // time type by default, and time only holds values under 24 hours.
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

                    // SensorTypeId is a non-nullable Guid, so every trigger must reference a
                    // SensorType. The second pass gives that relationship no collection on the
                    // SensorType side.
                    b.Property<Guid>("SensorTypeId");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("SensorTypeId");

                    b.ToTable("EventTriggers");

                    // The EventTrigger hierarchy has three discriminator values in this model:
                    // EventTrigger here, and SensorIdleEventTrigger and ThresholdEventTrigger
                    // further down.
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

                    // EventTriggerId is required. The second pass links it to EventTrigger's
                    // NotificationTargets collection, so every target belongs to exactly one
                    // trigger.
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

                    // Four derived types share this discriminator: EmailTarget, GroupTarget,
                    // PersonTarget and SmsTarget, each registered further down with its own value.
                    b.HasDiscriminator<string>("NotificationTargetType").HasValue("NotificationTarget");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.ViewSetting", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<bool>("IsDeleted");

                    // TokenId and UserId are both optional, so as far as this model is concerned a
                    // view setting may reference a token, a user, both, or neither.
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

            // AccessToken is the only entity here with four DateTimeOffset properties apart from
            // Activity, Event and IssueReturnRecord. These four match the four AccessTokens alters
            // in Up and Down.
            modelBuilder.Entity("QualaNor.Core.DbModels.AccessToken", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid?>("CustomerId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    // DateExpires and LastUsed are nullable DateTimeOffset values, matching the
                    // nullable columns left by Up.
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

            // Activity maps to issuereturn_Activities, not a table named after the class. ZoneId
            // is optional and SensorTypeId is required. In the second pass, Zone gains an
            // Activities collection.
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

            // ActivityThreshold has no date properties, which is why Up and Down leave
            // issuereturn_ActivityThresholds alone. ActivityId is required and feeds Activity's
            // Thresholds collection.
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

            // Address has no customer or facility columns of its own. Customer and Facility each
            // point to it through an optional AddressId, and Address has no collection back to
            // either.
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

                    // The CLR property is lowercase street, while HasColumnName stores it in a
                    // column named Street. LINQ queries use the property name and raw SQL uses the
                    // column name.
                    b.Property<string>("street")
                        .HasColumnName("Street");

                    b.HasKey("ID");

                    b.ToTable("Addresses");
                });

            // Customer has no foreign keys other than the optional AddressId. The second pass
            // gives it the Triggers, Events, Facilities, Sensors and Users collections through
            // relationships declared on those other entities.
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

            // DisplaySettings can be linked to a customer, a facility and an access token, all
            // optional, with no collection on any of them.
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

            // Event keeps four DateTimeOffset properties: Timestamp and DateCreated required,
            // DateClosed and DateDeleted nullable. These match the four Events alters.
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

                    // This annotation records datetimeoffset(7) as the SQL Server column type, the
                    // same type Up names explicitly for this column.
                    b.Property<DateTimeOffset>("Timestamp")
                        .HasAnnotation("SqlServer:ColumnType", "datetimeoffset(7)");

                    b.Property<Guid?>("TriggerId");

                    // The lowercase latitude and longitude properties map to the Latitude and
                    // Longitude columns. Both are nullable doubles, so an event can have no
                    // position.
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

            // Criteria are stored in EventTriggerCriteria, with EventTriggerCriterionType as a
            // required discriminator. AlarmFlagEventTriggerCriterion and
            // ThresholdEventTriggerCriterion derive from this entity further down. There are no
            // date columns, so the migration leaves the table alone.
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

            // Facility has an optional CustomerId and an optional AddressId. The second pass adds
            // a Facilities collection on Customer, so facilities are reachable from their
            // customer.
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

            // IssueReturnRecord requires SensorId and UserId, which are non-nullable Guids, while
            // ActivityId, SensorResultId and ZoneId are optional. Each of these has its own index
            // further down.
            modelBuilder.Entity("QualaNor.Core.DbModels.IssueReturnRecord", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid?>("ActivityId");

                    // ApprovalBatchNo and ApprovalStatus are plain int columns. No relationship or
                    // constraint in this model restricts their values.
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

            // ScopedModule requires ModuleId, which points to the Modules table, and optionally
            // scopes the module to a customer or facility.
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

            // ScopedSensorSettings requires a SensorSettings row. In the second pass, Sensors
            // reference it through ScopedSensorSettingsId and form its Sensors collection.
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

                    // CalibrationDueDate and LastCalibratedDate stay DateTime?, so this migration
                    // does not touch these columns.
                    b.Property<DateTime?>("CalibrationDueDate");

                    b.Property<Guid?>("CustomerId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<Guid>("DomainId");

                    // This foreign key is spelled EventTriggerID, with capital ID, unlike the
                    // other keys, and it has no navigation property on Sensor. Its relationship is
                    // declared in the second pass with only the collection name on EventTrigger.
                    b.Property<Guid?>("EventTriggerID");

                    b.Property<Guid?>("FacilityId");

                    // IdleTimeout is a non-nullable TimeSpan, so under the default SQL Server time
                    // mapping it is a NOT NULL column that only holds values under 24 hours.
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

            // SensorReader requires both an AccessTokenId and a ZoneId. In the second pass, Zone
            // gains a SensorReaders collection from this relationship.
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

                    // DoB is a nullable DateTime, unlike DateCreated and DateDeleted on this
                    // entity, and it keeps its type through this migration.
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

            // Zone maps to issuereturn_Zones. Its latitude and longitude properties are renamed to
            // capitalised columns, the same way as on Event and Sensor.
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

            // Module comes from a different namespace from the core models. Its table has no date
            // columns and no foreign keys, and ScopedModule references it.
            modelBuilder.Entity("QualaNor.Modules.Module", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Name");

                    b.Property<string>("TypeName");

                    b.HasKey("ID");

                    b.ToTable("Modules");
                });

            // SensorResult is the base of a hierarchy with SensorResultType as its required
            // discriminator. EpdResult, declared further down, is the only derived type in this
            // model.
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

            // No HasOne in this model uses AmendedById, NewResultsId or OldResultsId, so here they
            // are plain Guid columns. AmendmentDate is a DateTime, and this migration leaves it
            // alone.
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

            // SensorSettings is the base of the Adr1500Settings and EpdSettings types. Its own
            // DateCreated and DateDeleted are the columns altered in the SensorSettings table.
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

            // SensorType declares no foreign keys. EventTrigger, Activity, ActivityThreshold and
            // Sensor each reference it by a required SensorTypeId, and none of them has a
            // collection on SensorType.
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
                    // HasBaseType places HttpEndpoint in the Endpoint hierarchy, so it inherits
                    // ID, the scoping columns, the date columns and the EndpointType
                    // discriminator.
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.Endpoint");

                    b.Property<string>("Template");

                    b.ToTable("HttpEndpoint");

                    // HasDiscriminator() with no property name reuses the base type's
                    // discriminator, EndpointType. Rows of this type store "HttpEndpoint" in it.
                    b.HasDiscriminator().HasValue("HttpEndpoint");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Endpoints.TcpEndpoint", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.Endpoint");

                    // Port is a non-nullable int on TcpEndpoint only. Rows of other Endpoint types
                    // have no value for it.
                    b.Property<int>("Port");

                    b.ToTable("TcpEndpoint");

                    b.HasDiscriminator().HasValue("TcpEndpoint");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.SensorIdleEventTrigger", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.EventTrigger");

                    // SensorIdleTimeout is a non-nullable TimeSpan, so the same under-24-hour
                    // range of the SQL Server time type applies.
                    b.Property<TimeSpan>("SensorIdleTimeout");

                    b.ToTable("SensorIdleEventTrigger");

                    b.HasDiscriminator().HasValue("SensorIdleEventTrigger");
                });

            // ThresholdEventTrigger adds no columns. The second pass gives it the
            // EventTriggerCriteria collection, so criteria link to this derived type rather than
            // to EventTrigger.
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

                    // UserGroupID is a required Guid with no relationship in this model.
                    b.Property<Guid>("UserGroupID");

                    b.ToTable("GroupTarget");

                    b.HasDiscriminator().HasValue("GroupTarget");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.PersonTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                    // Unlike the other NotificationTarget types, PersonTarget has a required
                    // UserId with its own index. Its cascading relationship to User is set at the
                    // end of the second pass.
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

                    // DashboardViewSettings and IssueReturnTeamViewSettings both declare
                    // SelectedZoneId and map it explicitly to a column with that same name.
                    // Neither property has a relationship to Zone in this model.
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

                    // SelectedReaderId is an optional Guid with no relationship to SensorReader in
                    // this model.
                    b.Property<Guid?>("SelectedReaderId");

                    b.ToTable("IssueReturnWizardViewSettings");

                    b.HasDiscriminator().HasValue("IssueReturnWizardViewSettings");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.MapHomeViewSettings", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                    b.Property<bool>("IsAutoZoomEnabled");

                    b.Property<bool>("IsDataHistoryVisible");

                    // SelectedMapId is a string, unlike the Guid selections on the other view
                    // settings.
                    b.Property<string>("SelectedMapId");

                    b.ToTable("MapHomeViewSettings");

                    b.HasDiscriminator().HasValue("MapHomeViewSettings");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.AlarmFlagEventTriggerCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion");

                    // AlarmValue is the only column this criterion adds. PropertyName and
                    // EventTriggerId come from the base EventTriggerCriterion.
                    b.Property<bool>("AlarmValue");

                    b.ToTable("AlarmFlagEventTriggerCriterion");

                    b.HasDiscriminator().HasValue("AlarmFlagEventTriggerCriterion");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTriggerCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion");

                    // ComparisonType is stored as an int and ThresholdValue as a non-nullable
                    // double.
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

                    // Hp07PeakTime and Hp10PeakTime are DateTime values, and NeutronPeakTime is a
                    // DateTime?. None of them is among the columns this migration converts.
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

                    // The Neutron values are all nullable, while the Hp07 and Hp10 values are all
                    // required. An EpdResult row can therefore omit every Neutron figure but none
                    // of the others.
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

                    // Adr1500Settings adds four columns to the SensorSettings hierarchy. AlarmType
                    // is stored as an int.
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

                    // EpdSettings adds four required double columns to the SensorSettings
                    // hierarchy.
                    b.Property<double>("Hp07Scalar");

                    b.Property<double>("Hp10DoseAlarmThreshold");

                    b.Property<double>("Hp10DoseRateAlarmThreshold");

                    b.Property<double>("Hp10DoseRateWarningThreshold");

                    b.ToTable("EpdSettings");

                    b.HasDiscriminator().HasValue("EpdSettings");
                });

            // The second pass repeats Entity with the same names. Each call adds to the
            // configuration already built for that type instead of replacing it, and every entity
            // referenced by name below has already been declared above.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.Endpoint", b =>
                {
                    // HasOne names the target entity and the navigation on this side, WithMany()
                    // with no argument leaves the principal without a collection, and
                    // HasForeignKey names the column. Because CustomerId is a Guid?, the
                    // relationship is optional.
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany()
                        .HasForeignKey("CustomerId");

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany()
                        .HasForeignKey("FacilityId");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.EventTrigger", b =>
                {
                    // WithMany("Triggers") gives Customer a Triggers collection holding the
                    // triggers that reference it. Facility gets its own Triggers collection just
                    // below.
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

                    // Because EventTriggerId is a non-nullable Guid, this relationship is
                    // required. EventTrigger's NotificationTargets collection is its inverse.
                    b.HasOne("QualaNor.Core.DbModels.Abstract.EventTrigger", "EventTrigger")
                        .WithMany("NotificationTargets")
                        .HasForeignKey("EventTriggerId");

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany()
                        .HasForeignKey("FacilityId");
                });

            // ViewSetting references AccessToken and User through optional keys, with no
            // collection on either principal.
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

                    // Zone's Activities collection is the inverse of this optional ZoneId
                    // relationship.
                    b.HasOne("QualaNor.Core.DbModels.Zone", "Zone")
                        .WithMany("Activities")
                        .HasForeignKey("ZoneId");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ActivityThreshold", b =>
                {
                    // ActivityId is required, and it makes each threshold part of Activity's
                    // Thresholds collection.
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

                    b.HasOne("QualaNor.Core.DbModels.Abstract.EventTrigger", "Trigger")
                        .WithMany("Events")
                        .HasForeignKey("TriggerId");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion", b =>
                {
                    // The principal here is ThresholdEventTrigger, not the base EventTrigger, so
                    // EventTriggerId links each criterion to a trigger of that derived type
                    // through its EventTriggerCriteria collection.
                    b.HasOne("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTrigger", "EventTrigger")
                        .WithMany("EventTriggerCriteria")
                        .HasForeignKey("EventTriggerId");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Facility", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Address", "Address")
                        .WithMany()
                        .HasForeignKey("AddressId");

                    // Customer's Facilities collection is the inverse of Facility's optional
                    // CustomerId.
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany("Facilities")
                        .HasForeignKey("CustomerId");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.IssueReturnRecord", b =>
                {
                    // Activity's Records collection is the inverse here. The record's other six
                    // relationships have no collection on their principals.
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

                    // This HasOne gives no navigation name, so Sensor has no EventTrigger
                    // property. EventTriggerID is filled only through EventTrigger's Sensors
                    // collection or by setting the key directly.
                    b.HasOne("QualaNor.Core.DbModels.Abstract.EventTrigger")
                        .WithMany("Sensors")
                        .HasForeignKey("EventTriggerID");

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany("Sensors")
                        .HasForeignKey("FacilityId");

                    // ScopedSensorSettings' Sensors collection is the inverse of the optional
                    // ScopedSensorSettingsId.
                    b.HasOne("QualaNor.Core.DbModels.ScopedSensorSettings", "ScopedSensorSettings")
                        .WithMany("Sensors")
                        .HasForeignKey("ScopedSensorSettingsId");

                    b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                        .WithMany()
                        .HasForeignKey("SensorTypeId");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.SensorReader", b =>
                {
                    // AccessTokenId is required, so every sensor reader has an access token.
                    // AccessToken has no collection of readers.
                    b.HasOne("QualaNor.Core.DbModels.AccessToken", "AccessToken")
                        .WithMany()
                        .HasForeignKey("AccessTokenId");

                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany()
                        .HasForeignKey("CustomerId");

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany()
                        .HasForeignKey("FacilityId");

                    // ZoneId on SensorReader is required, and Zone's SensorReaders collection is
                    // its inverse.
                    b.HasOne("QualaNor.Core.DbModels.Zone", "Zone")
                        .WithMany("SensorReaders")
                        .HasForeignKey("ZoneId");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.User", b =>
                {
                    // Customer and Facility each get a Users collection from these optional keys.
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
                    // This is the only relationship in this model with an explicit OnDelete. With
                    // Cascade, deleting a User also deletes every PersonTarget whose UserId points
                    // to that user.
                    b.HasOne("QualaNor.Core.DbModels.User", "User")
                        .WithMany()
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.Cascade);
                });
        }
    }
}
