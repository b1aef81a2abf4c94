/*
 * Keeps the separate identity store consistent when User entities with an email address are
 * deleted through CoreDbContext. If an added User in the same save has the same email, the
 * identity user is re-pointed to the new user's ID; otherwise it is removed. In either case, the
 * deleted user's login is ended through AuthContext.Logout. The identity edits, the main save
 * (next) and the identity SaveChanges all run inside one ExecuteTransaction delegate on a scoped
 * identity context.
 */
using Sylenix.Logging;
using Sylenix.Linq;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database.SavePipeline.Middleware.Interfaces;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Core.Database.SavePipeline.Middleware
{
   public sealed class UserLoginSaveMiddleware(IServiceProvider serviceProvider) : ISaveChangesMiddleware
   {
      static Microsoft.Extensions.Logging.ILogger log => Sylenix.Logging.LogHelper.GetLogger<UserLoginSaveMiddleware>();

      private readonly IServiceProvider serviceProvider = serviceProvider;

      public async ValueTask<int> InvokeAsync(SaveChangesContext context, SaveChangesDelegate next, CancellationToken cancellationToken)
      {
         // Saves on any other context type pass straight through.
         if(context.DbContext is not CoreDbContext)
            return await next(cancellationToken).ConfigureAwait(false);

         int result = 0;
         var userEntries = context.DbContext.ChangeTracker.Entries<User>();

         // Users without an email address are ignored. ToList takes the snapshot before next runs
         // and the deleted entries change state.
         List<User> deletedUsers = userEntries.Where(e => e.State == Microsoft.EntityFrameworkCore.EntityState.Deleted && !string.IsNullOrEmpty(e.Entity.EmailAddress)).Select(e => e.Entity).ToList();

         if(!deletedUsers.Any())
            return await next(cancellationToken).ConfigureAwait(false);

         log.Debug(m => m("Deleted users found: {0}", deletedUsers.Count));
         // The scope provides a separate IdentityDbContext instance, which is disposed when the
         // method returns.
         using var scope = serviceProvider.CreateScope();
         var identityDb = scope?.ServiceProvider.GetService<IdentityDbContext>();

         await identityDb.ExecuteTransaction(async () =>
         {
            foreach(var user in deletedUsers)
            {
               if(identityDb.Users.Any(m => m.UserId == user.ID, out var applicationUser))
               {
                  // A replacement is recognised only by an exact email match with a User added in
                  // the same change set.
                  if(userEntries.Any(e => e.State == Microsoft.EntityFrameworkCore.EntityState.Added && e.Entity.EmailAddress == user.EmailAddress, out var addedUser))
                  {
                     log.Trace(m => m("User is being replaced. Updating Identity user with new user id."));
                     applicationUser.UserId = addedUser.Entity.ID;
                  }
                  else
                  {
                     log.Trace(m => m("User is being deleted. Removing Identity user."));
                     identityDb.Users.Remove(applicationUser);
                  }
                  // Logout is called with the deleted user's ID on both the replace path and the
                  // remove path.
                  AuthContext.Logout(user.ID);
               }
            }

            // The main save runs after the identity edits are staged but before they are saved, so
            // if it throws, the identity SaveChanges is never reached.
            result = await next(cancellationToken).ConfigureAwait(false);

            identityDb.SaveChanges();

         }).ConfigureAwait(false);
         return result;
      }
   }
}
