using System;
using System.Linq.Expressions;
using Sylenix.Observable;
using QualaNor.Core.Database.Configuration.Abstractions;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Interfaces;
using QualaNor.Observable.Models;

namespace QualaNor.Core.Database
{
	/// <summary>
	/// Restricts every query to the caller's scope, chosen once at construction from the context's
	/// Auth; an Auth change afterwards does not re-scope this set.
	/// </summary>
	public class ScopedDbSet<TContext, TEntity> : ManagedDbSet<TContext, TEntity>
		where TContext : DbContext, IScopedDbContext, IManagedDbContext
		where TEntity : DbEntity, IScopeManagedEntity
	{
		public ScopedDbSet(TContext context)
			: this(context, context.Set<TEntity>())
		{
		}

		private ScopedDbSet(TContext context, DbSet<TEntity> set)
			: base(context, set, GetFilter(context))
		{
		}

		private static Expression<Func<TEntity, bool>> GetFilter(TContext context)
		{
			// With no Auth, nothing is visible, not everything.
			if (context.Auth is null)
				return m => false;

			// Facility takes precedence over customer and domain when several IDs are set.
			if (context.Auth.FacilityId.HasValue)
			{
				var id = context.Auth.FacilityId.Value;

				// Facility lookup is by ID
				if (typeof(TEntity) == typeof(Facility))
					return m => m.ID == id;
				// Customer can't look up facility
				else if (typeof(TEntity) == typeof(Customer))
					return m => false;
				// Other scoped entities are scoped through facility.
				else
					return m => m.FacilityId == id;
			}
			else if (context.Auth.CustomerId.HasValue)
			{
				var id = context.Auth.CustomerId.Value;

				// Customer lookup is by ID
				if (typeof(TEntity) == typeof(Customer))
					return m => m.ID == id;
				// Scoped by Customer directly
				else
					return m => m.CustomerId == id;
			}
			else if (context.Auth.DomainId.HasValue)
			{
				// Reads Auth when the filter runs rather than capturing the value, unlike the
				// facility and customer branches.
				return m => m.DomainId == context.Auth!.DomainId;
			}
			// System user can look up everything
			else
				return m => true;
		}
	}
}
