/*
 * Entity Framework context for ASP.NET Core Identity using ApplicationUser. It renames each
 * Identity table with the identity_ prefix and keeps two types out of the model. Connection setup
 * follows the domain context: injected options are used as they are, otherwise the connection
 * comes from environment variables, and injected interceptors are always added. Seeding inserts
 * nothing; it only queries the users table, so a connection or mapping failure is logged and
 * surfaces at startup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sylenix.EntityFrameworkCore.Extensions;
using Sylenix.Linq;
using Sylenix.Logging;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Authentication;
using QualaNor.Core.Extensions;
using QualaNor.SensorTypes.Models;

namespace QualaNor.Core.Database
{
    public class IdentityDbContext : IdentityDbContext<ApplicationUser>
    {
        /// <summary>
        /// Prepended to each table name below; for example, Users becomes identity_Users. It is
        /// part of the table name, not a database schema.
        /// </summary>
        private const string IDENTITYSCHEMANAME = "identity_";
        private readonly IInterceptor[] interceptors;

        private static ILogger log => LogHelper.GetLogger<IdentityDbContext>();

        public IdentityDbContext(DbContextOptions<IdentityDbContext> options, IEnumerable<IInterceptor> interceptors)
            : base(options)
        {
            // A null sequence becomes an empty array.
            this.interceptors = interceptors?.ToArray() ?? Array.Empty<IInterceptor>();
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // Only an unconfigured builder reads the connection from environment variables.
            if (!optionsBuilder.IsConfigured)
            {
                var config = new ConfigurationBuilder()
                    .AddEnvironmentVariables()
                    .Build();
                optionsBuilder.ConfigureDatabaseConnection(config);
            }

            optionsBuilder.AddInterceptors(interceptors);

            base.OnConfiguring(optionsBuilder);
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // The base builds the Identity model first; the ToTable calls below then replace its
            // default table names.
            base.OnModelCreating(modelBuilder);

            modelBuilder.Entity<ApplicationUser>().ToTable(IDENTITYSCHEMANAME + "Users");
            modelBuilder.Entity<IdentityRole>().ToTable(IDENTITYSCHEMANAME + "Roles");
            modelBuilder.Entity<IdentityUserRole<string>>().ToTable(IDENTITYSCHEMANAME + "UserRoles");
            modelBuilder.Entity<IdentityUserLogin<string>>().ToTable(IDENTITYSCHEMANAME + "UserLogins");
            modelBuilder.Entity<IdentityUserClaim<string>>().ToTable(IDENTITYSCHEMANAME + "UserClaims");
            modelBuilder.Entity<IdentityRoleClaim<string>>().ToTable(IDENTITYSCHEMANAME + "RoleClaims");
            modelBuilder.Entity<IdentityUserToken<string>>().ToTable(IDENTITYSCHEMANAME + "UserTokens");

            // These two types are ignored so they are not mapped as entities.
            modelBuilder.Ignore<GpsLocation>();

            modelBuilder.Ignore<IdentityPasskeyData>();

            this.ConfigureValueConverters(modelBuilder);
        }

        public void Seed(IServiceProvider container)
        {
            try
            {
                // The result is discarded; the call only forces a query on the users table so that
                // a failure is logged and rethrown here.
                Users.Exists();
            }
            catch (Exception ex)
            {
                log.Error("An error occurred when seeding the database.", ex);
                throw;
            }
        }
    }
}
