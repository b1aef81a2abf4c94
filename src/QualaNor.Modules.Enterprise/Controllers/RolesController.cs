/*
 * Manages roles stored in the core database context: paging them, offering them as options keyed
 * by ID, saving them with capabilities chosen by name, copying them under a new name and deleting
 * them. Save and Duplicate load the stored role together with its capabilities. Remove refuses
 * fixed roles and moves the role's users to a fixed role ID before the base class deletes the row.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Attributes;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using QualaNor.Mvc.Models.Filters;

namespace QualaNor.Modules.Enterprise.Controllers;

[JSViewModel]
public class RoleSaveRequest
{
	public string[] CapabilityNames { get; set; }
	public Role Role { get; set; }
}

[JSViewModel]
public class DuplicateRoleRequest
{
	public Guid RoleId { get; set; }
	public string NewRoleName { get; set; }
}

public class RolesController : Select2OptionsApiController<Role, RoleIndexFilter>
{
	public RolesController(Core.Database.CoreDbContext dbContext) : base(dbContext) { }

	protected override DbSet<Role> DbSet => db.Roles;

	protected override Select2Option GetOption(Role item) => new ()
	{
		id = item.ID,
		text = item.Name
	};

	[HttpPost]
	public Task<ApiResponse<PagingResponse<Role>>> GetFilteredRoles(PagingRequest<Role, RoleIndexFilter> request, CancellationToken cancellationToken) => ApiResponseBuilder.Create(async () =>
	{
		Func<Core.Database.CoreDbContext, PagingQueryable <Role>> func = dbContext => dbContext.Roles.Page(request);
		return await this.BuildDbQuery(func).Subscribe<Role>().Execute(cancellationToken).ConfigureAwait(false);
	});

	[HttpPost]
	public ApiResponse Save(RoleSaveRequest request) => ApiResponseBuilder.Create(() =>
	{
		var viewModel = request.Role;
		// A null name list is treated as empty. First throws if a name matches no capability,
		// which aborts the whole save.
		foreach (var capabilityName in request.CapabilityNames ?? Array.Empty<string>())
		{
			var capability = db.Capabilities.First(m => m.Name == capabilityName);
			viewModel.Capabilities.Add(capability);
		}

		var role = DbSet.Include(m => m.Capabilities).FirstOrDefault(m => m.ID == viewModel.ID);
		// If no stored role has this ID, the request becomes a new role, and its incoming ID is
		// replaced with a fresh one.
		if (role is null)
		{
			viewModel.ID = Guid.NewGuid();
			DbSet.Add(viewModel);
			role = viewModel;
		}
		else
		{
			role.Update(viewModel);
		}

		// The fixed-role check runs after the insert or update is staged, but throwing here means
		// SaveChanges is never reached in this call.
		if (role.IsFixed) throw new InvalidOperationException("Fixed roles are immutable.");

		db.SaveChanges();
	});

	[HttpPost]
	public ApiResponse<Role> Duplicate(DuplicateRoleRequest request) => ApiResponseBuilder.Create(() =>
	{
		var role = DbSet.Include(m => m.Capabilities).First(m => m.ID == request.RoleId);
		var newRole = new Role();
		// The source role must exist, because First throws otherwise; Update copies its values
		// before the name is replaced.
		newRole.Update(role);
		newRole.Name = request.NewRoleName;

		DbSet.Add(newRole);
		db.SaveChanges();
		return newRole;
	});

	[HttpPost]
	public override ApiResponse Remove(Guid id) => ApiResponseBuilder.Create(() =>
	{
		// Ensure fixed roles can not be removed.
		var fixedRoles = FixedRoleProvider.Instance.AllFixedRoles;
		if (fixedRoles.Any(m => m.ID == id)) throw new InvalidOperationException("Can not remove fixed roles.");

		// Reassign any user who has this role ID to the default role
		var users = this.db.Users.Where(m => m.RoleId == id);
		// Every user on this role gets the same fixed role ID, and that change is saved before
		// base.Remove deletes the role.
		foreach (var user in users)
		{
			user.RoleId = Guid.Parse("F8480B0B-CA29-4C2F-9FD1-A5F7BADB38DA");
		}

		db.SaveChanges();
		base.Remove(id);
	});
}
