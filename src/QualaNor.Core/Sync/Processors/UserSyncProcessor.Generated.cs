/*
 * Syncs User rows and keeps the identity store in step when a user's key changes. Users are
 * matched by first name, last name, user number and email instead of ID, so a modified entry can
 * carry an EntityId different from its entity's ID. Each response entry is handled inside the
 * delegate given to ExecuteTransaction on the identity context. There the identity record is moved
 * to the new key first, and then the base handling runs.
 */
using Sylenix.Mvc.Antipattern;
using Sylenix.Observable.Interfaces;
using QualaNor.Core.Authentication;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.DbModels;
using QualaNor.Core.Database;
using QualaNor.Core.Extensions;
using QualaNor.Core.Sync.Processors.Abstractions;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;
using System;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;

namespace QualaNor.Core.Sync.Processors;

public class UserSyncProcessor : DbSetSyncProcessor<User>
{
	protected override ISyncEqualityComparer<User> EntityComparer { get; } = new EntityEqualityComparer<User>(m => new
	{
		m.FirstName,
		m.LastName,
		m.UserNumber,
		m.EmailAddress
	});

	public UserSyncProcessor(CoreDbContext dbContext)
		: base(dbContext)
	{
	}

	protected override IQueryable<User> DbSet => db.Users;

	protected override void ProcessResponseEntry(Guid? syncSourceId, ISyncEntry<User> entry)
	{
		// A DI scope is created from the service locator so that the identity context is resolved
		// and disposed for this entry only.
		using (var scope = Sylenix.Mvc.Antipattern.CallContextServiceLocator.Locator?.ServiceProvider.CreateScope())
		{
			var identityDb = scope?.ServiceProvider.GetService<IdentityDbContext>();
			identityDb.ExecuteTransaction(() =>
			{
                // A mismatch means the matched user has a different key. The identity user is
                // moved to the new key and saved, and sessions under the old ID are logged out.
                if (entry.ChangeType == SyncChangeType.Modify && entry.EntityId != entry.Entity.ID)
                {
                    var user = identityDb.Users.FirstOrDefault(m => m.UserId == entry.EntityId);
                    if (user != null)
                    {
                        user.UserId = entry.Entity.ID;
                        identityDb.SaveChanges();
                        AuthContext.Logout(entry.EntityId);
                    }
                }

                base.ProcessResponseEntry(syncSourceId, entry);
			});
		}
	}
}
