using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.DomainDb
{
    [DbContext(typeof(DomainDbContext))]
    [Migration("20220809163847_AddSyncCreatedAndModifiiedProperties")]
    partial class AddSyncCreatedAndModifiiedProperties
    {
        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder.HasAnnotation("ProductVersion", "6.0.10");

            modelBuilder.Entity("QualaNor.Core.DbModels.Domain", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<int>("CertificateMode")
                        .HasColumnType("INTEGER");

                    b.Property<string>("CertificateSubjectName")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("ClientSyncId")
                        .HasColumnType("BLOB");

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

                    b.Property<string>("SyncHostUrl")
                        .HasColumnType("TEXT");

                    b.Property<TimeSpan?>("SyncInterval")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("SyncSourceCreatedId")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("SyncSourceModifiedId")
                        .HasColumnType("BLOB");

                    b.HasKey("ID");

                    b.ToTable("Domains");
                });
#pragma warning restore 612, 618
        }
    }
}
