/*
 * Adds a required integer FullSyncQueueStatus column to the Domains table, and removes it again
 * when the migration is rolled back. Entity Framework Core runs Up when it moves the database
 * forward past this migration and Down when it reverts it. BuildTargetModel records the full
 * Domain entity as it stands once Up has run, so later migrations can be diffed against it. This
 * target model matches the model snapshot property for property, including the new column.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.DomainDb
{
    [DbContext(typeof(DomainDbContext))]
    [Migration("20260717095354_AddFullSyncQueueStatus")]
    public partial class AddFullSyncQueueStatus : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so rows already in Domains need a value; defaultValue 0
            // gives every existing row that value as the column is added.
            migrationBuilder.AddColumn<int>(
                name: "FullSyncQueueStatus",
                table: "Domains",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);
        }

        /// <summary>
        /// Reverses Up by dropping the column, which discards whatever status each row held, so
        /// rolling forward again resets every row to 0.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "FullSyncQueueStatus",
                table: "Domains");
        }

        /// <summary>
        /// Describes every mapped column of Domain after Up has run, using SQLite storage classes:
        /// BLOB for byte arrays, INTEGER for ints and bools, TEXT for strings and time spans.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Only the version of the tooling that generated this model is recorded here, and it
            // has no effect on the schema.
            modelBuilder
                .HasAnnotation("ProductVersion", "10.0.8");

            modelBuilder.Entity("QualaNor.Core.DbModels.Domain", b =>
                {
                    // ID is the byte-array primary key declared at the end, and no value
                    // generation is configured for it here.
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<int>("CertificateMode")
                        .HasColumnType("INTEGER");

                    b.Property<string>("CertificateSubjectName")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("ClientSyncId")
                        .HasColumnType("BLOB");

                    b.Property<int?>("ClientToHostConnectionState")
                        .HasColumnType("INTEGER");

                    // Required, with a database default of the minimum date-time-offset text, so a
                    // row inserted without a creation date still gets a non-null value; the other
                    // three required date columns follow the same pattern.
                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateModified")
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateSyncCreated")
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DateSyncModified")
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT")
                        .HasDefaultValue("0001-01-01 00:00:00+00:00");

                    b.Property<string>("DomainName")
                        .HasColumnType("TEXT");

                    // The property backing the column that Up creates; it is a non-nullable int,
                    // so existing rows read back as 0 after the migration.
                    b.Property<int>("FullSyncQueueStatus")
                        .HasColumnType("INTEGER");

                    b.Property<string>("HostDateConnected")
                        .HasColumnType("TEXT");

                    b.Property<string>("HostDateDisconnected")
                        .HasColumnType("TEXT");

                    // Booleans are stored as INTEGER, since SQLite has no separate boolean type.
                    b.Property<bool>("IsClientOffline")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsDefault")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<string>("LicenseKey")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<bool>("RequireHttpsConnection")
                        .HasColumnType("INTEGER");

                    b.Property<string>("StyleSheetUrl")
                        .HasColumnType("TEXT");

                    b.Property<string>("SyncHostAccessToken")
                        .HasColumnType("TEXT");

                    b.Property<string>("SyncHostCertificateThumbprint")
                        .HasColumnType("TEXT");

                    b.Property<string>("SyncHostUrl")
                        .HasColumnType("TEXT");

                    // A nullable TimeSpan stored as TEXT, so a null here means no interval is set.
                    b.Property<TimeSpan?>("SyncInterval")
                        .HasColumnType("TEXT");

                    b.Property<int>("SyncMode")
                        .HasColumnType("INTEGER");

                    b.Property<byte[]>("SyncSourceCreatedId")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("SyncSourceModifiedId")
                        .HasColumnType("BLOB");

                    // ID alone forms the key, and the entity maps to the same Domains table that
                    // Up and Down change.
                    b.HasKey("ID");

                    b.ToTable("Domains");
                });
#pragma warning restore 612, 618
        }
    }
}
