using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;

namespace QualaNor.Core.Database.Validation
{
    /// <summary>
    /// A validation request for a database.
    /// </summary>
    public class DbValidationRequest
    {
        #region - constructor -

        /// <summary>
        /// Initializes a new instance of the <see cref="DbValidationRequest"/> class.
        /// </summary>
        /// <param name="dbContext">The <see cref="DbContext"/> to validate.</param>
        public DbValidationRequest(DbContext dbContext)
            : this(dbContext.ChangeTracker.Entries().ToArray())
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DbValidationRequest"/> class.
        /// </summary>
        /// <param name="entries">The <see cref="EntityEntry"/>s to validate.</param>
        public DbValidationRequest(IReadOnlyCollection<EntityEntry> entries)
            : this(DateTimeOffset.UtcNow, entries)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DbValidationRequest"/> class.
        /// </summary>
        /// <param name="timestamp">The <see cref="DateTimeOffset">date and time</see> when the validation was requested.</param>
        /// <param name="entries">The <see cref="EntityEntry"/>s to validate.</param>
        public DbValidationRequest(DateTimeOffset timestamp, IReadOnlyCollection<EntityEntry> entries)
        {
            // The timestamp is fixed here, so all rules run against this request see one instant;
            // the entries constructor uses the current UTC time.
            Timestamp = timestamp;
            // Entries are stored as given; the DbContext constructor passes an array snapshot, so
            // entries tracked later are not part of this request.
            Entries = entries;
        }
        #endregion

        #region - properties and indexers -

        /// <summary>
        /// Gets the <see cref="DateTimeOffset">date and time</see> when the validation was requested.
        /// </summary>
        public DateTimeOffset Timestamp { get; }

        /// <summary>
        /// Gets the <see cref="EntityEntry"/>s to validate.
        /// </summary>
        public IReadOnlyCollection<EntityEntry> Entries { get; }
        #endregion
    }
}
