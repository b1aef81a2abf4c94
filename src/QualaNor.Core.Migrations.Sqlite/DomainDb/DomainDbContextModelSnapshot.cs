/*
 * Holds the current shape of the Domain entity as stored in SQLite. Entity Framework Core compares
 * it with the live model when it scaffolds a new migration, to work out which schema changes that
 * migration must contain. Its contents are identical to the target model of
 * AddFullSyncQueueStatus, so a newly generated migration will not try to add the
 * FullSyncQueueStatus column a second time.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.DomainDb
{
    [DbContext(typeof(DomainDbContext))]
    partial class DomainDbContextModelSnapshot : ModelSnapshot
    {
        /// <summary>
        /// Builds the snapshot model; changing it by hand without a matching migration would make
        /// the next scaffolded migration leave out, or repeat, schema changes.
        /// </summary>
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasAnnotation("ProductVersion", "10.0.8");

            modelBuilder.Entity("QualaNor.Core.DbModels.Domain", b =>
                {
                    // The primary key column, stored as a raw BLOB with no generation strategy
                    // configured.
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<int>("CertificateMode")
                        .HasColumnType("INTEGER");

                    b.Property<string>("CertificateSubjectName")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("ClientSyncId")
                        .HasColumnType("BLOB");

                    // The only nullable integer column among the mapped properties, so a null here
                    // is distinct from 0.
                    b.Property<int?>("ClientToHostConnectionState")
                        .HasColumnType("INTEGER");

                    // Required TEXT column that defaults to the minimum date-time-offset text when
                    // a row is inserted without a value, and the same holds for DateModified,
                    // DateSyncCreated and DateSyncModified.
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

                    // Present here so that the snapshot agrees with the migration that introduced
                    // it; removing it would make the next scaffolded migration drop the column.
                    b.Property<int>("FullSyncQueueStatus")
                        .HasColumnType("INTEGER");

                    b.Property<string>("HostDateConnected")
                        .HasColumnType("TEXT");

                    b.Property<string>("HostDateDisconnected")
                        .HasColumnType("TEXT");

                    // Stored as INTEGER because SQLite has no boolean type.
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

                    // TimeSpan values are kept as TEXT, and null means no interval is stored.
                    b.Property<TimeSpan?>("SyncInterval")
                        .HasColumnType("TEXT");

                    b.Property<int>("SyncMode")
                        .HasColumnType("INTEGER");

                    b.Property<byte[]>("SyncSourceCreatedId")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("SyncSourceModifiedId")
                        .HasColumnType("BLOB");

                    // ID is the single-column key, and every property above maps to the Domains
                    // table.
                    b.HasKey("ID");

                    b.ToTable("Domains");
                });
#pragma warning restore 612, 618
        }
    }
}
