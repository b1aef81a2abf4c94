/*
 * Serves grid layout configurations over HTTP, covering saving, duplicating, deleting, reading,
 * listing as select options, and uploading or removing the photos that image widgets show. A
 * configuration whose UserId is null is shared, and one with a UserId is personal to that user;
 * ownership and capability checks gate every change. Photo files live in db.Files and are found by
 * scanning each configuration's layers for image widgets. Changes are queued on the context and
 * committed by one SaveChanges per action, so a photo is removed only when no other configuration
 * still points to it.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Models;
using Sylenix.Mvc.Authorization;
using Sylenix.Mvc.Builders;
using Sylenix.Observable.Models;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;

using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.DataGrid;
using QualaNor.Modules.DataGrid.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using QualaNor.Mvc.Models.Filters;

using System.Threading;
using System.Threading.Tasks;

using Sylenix.Linq;

using QualaNor.Core.DbModels.Abstract;
using QualaNor.Modules.DataGrid.Models;

namespace QualaNor.Modules.DataGrid.Controllers;

[Authorize]
public class DataGridController : Select2OptionsApiController<DataGridConfiguration, DataGridConfigurationFilter>
{
	private readonly ICapabilityAuthorizationHandler capabilityAuthorizationHandler;

	public DataGridController(CoreDbContext CoreDbContext, ICapabilityAuthorizationHandler capabilityAuthorizationHandler) : base(CoreDbContext)
	{
		this.capabilityAuthorizationHandler = capabilityAuthorizationHandler;
	}

	/// <summary>
	/// Base class queries such as option paging read through this set.
	/// </summary>
	protected override IQueryable<DataGridConfiguration> DbSet => db.DataGridConfigurations;

	[HttpPost]
	public ApiResponse<DataGridConfiguration> Save(DataGridConfiguration configuration)
	{
		return ApiResponseBuilder.Create(() =>
		{
			return SaveInternal(configuration);
		});
	}

	[HttpPost]
	public ApiResponse DeleteConfiguration(DataGridConfiguration configuration)
	{
		return ApiResponseBuilder.Create(() =>
		{
			var model = DbSet.Where(x => x.ID == configuration.ID).SingleOrDefault();
			if (model is not null)
			{
				if (!CanChange(model))
					throw new Exception(Resources.LocalizedText.DataGrid_Exception_UnauthorizedDelete);

				// Photo ids are collected before removal, and this configuration's own ID is
				// excluded from the reference scan because its row remains in the database until
				// SaveChanges commits the delete.
				var photos = GetPhotoIds(model.Layers);

				db.DataGridConfigurations.Remove(model);
				RemoveUnusedPhotos(photos, model.ID);

				db.SaveChanges();
			}
		});
	}

	[HttpPost]
	public ApiResponse DuplicateConfiguration(DataGridConfiguration configuration)
	{
		return ApiResponseBuilder.Create(() =>
		{
			// Single throws when no configuration has the ID, unlike Delete, which treats a
			// missing row as nothing to do.
			var model = DbSet.Single(x => x.ID == configuration.ID);

			if (!CanChange(model))
				throw new Exception(Resources.LocalizedText.DataGrid_Exception_UnauthorizedDuplicate);

			var newConfig = new DataGridConfiguration
			{
				Name = model.Name,
				Layers = model.Layers,
				UserId = model.UserId
			};

			// Suffixes are tried in order until the name is free for that owner: with "Sales" and
			// "Sales - Copy (1)" taken, the copy becomes "Sales - Copy (2)".
			int offset = 1;
			while(DbSet.Any(x => x.Name == newConfig.Name && x.UserId == newConfig.UserId))
			{
				newConfig.Name = $"{model.Name} - Copy ({offset})";
				offset++;
			}


			SaveInternal(newConfig);
		});
	}

	[HttpPost]
	public ApiResponse<ObservableResponse<DataGridConfiguration>> GetConfiguration(ApiObservableGetter getter)
	{
		return ApiResponseBuilder.Create(() =>
		{
			var model = getter.GetResponseAndSubscribe(db, m => m.DataGridConfigurations, m => m.ID == getter.EntityId);

			if (model.Items.Any(out var item))
			{
				// Another user's personal configuration is refused even when the caller has
				// capabilities that would allow viewing it.
				if (item.UserId is not null && item.UserId != db.Auth.Id)
					throw new Exception(Resources.LocalizedText.DataGrid_Exception_UnauthorizedRequest);

				if (!capabilityAuthorizationHandler.CanView(item))
					throw new Exception(Resources.LocalizedText.DataGrid_Exception_UnauthorizedRequest);
			}

			return model;
		});
	}

	[HttpPost]
	public ApiResponse<ObservableResponse<DataGridConfiguration>> GetAllOptions(ApiObservableGetter getter)
	{
		return ApiResponseBuilder.Create(() =>
		{
			var property = typeof(CoreDbContext).GetProperty(nameof(CoreDbContext.DataGridConfigurations));
			var userId = db.Auth.Id;
			// Shared rows are listed with either shared capability, and personal rows only with
			// the personal capability and only the caller's own, so a caller with just the
			// view-shared capability sees no personal rows.
			var hasSharedAccess = capabilityAuthorizationHandler.HasCapability("CanViewSharedDataGridConfigurationsCapability") || capabilityAuthorizationHandler.HasCapability("CanEditSharedDataGridConfigurationsCapability");
			var hasPersonalAccess = capabilityAuthorizationHandler.HasCapability("CanEditPersonalDataGridConfigurationsCapability");

			return getter.GetResponseAndSubscribe<CoreDbContext, DataGridConfiguration>(db, property, x => (hasSharedAccess && x.UserId == null) || (hasPersonalAccess && x.UserId == userId));
		});
	}

	[HttpPost]
	public ApiResponse SavePhoto(IFormCollection formData, Guid photoId)
	{
		return ApiResponseBuilder.Create(() =>
		{
			// A replaced photo is dropped only if no configuration references it, and the ID is
			// reset so that a request without a file returns Guid.Empty.
			if (photoId != Guid.Empty)
			{
				RemoveUnusedPhotos([photoId]);
				photoId = Guid.Empty;
			}

			// SingleOrDefault throws when more than one file is posted.
			var file = formData?.Files.SingleOrDefault();
			if (file is not null)
			{
				var newFile = DbEntityFileEntity.FromFile(file);
				photoId = newFile.ID;
				db.Files.Add(newFile);
			}

			db.SaveChanges();
			return photoId;
		});
	}

	[HttpPost]
	public ApiResponse DeletePhoto(Guid id)
	{
		return ApiResponseBuilder.Create(() =>
		{
			// The ID is returned even when the file is kept because a configuration still uses it.
			RemoveUnusedPhotos([id]);
			db.SaveChanges();
			return id;
		});
	}

	public override Task<ApiResponse<Select2QueryResponse>> GetOptions(PagingRequest<DataGridConfiguration, DataGridConfigurationFilter> request, CancellationToken cancellationToken)
	{
		// The caller's ID overwrites any UserId sent in the filter.
		request.Filter.UserId = db.Auth.Id;
		return base.GetOptions(request, cancellationToken);
	}

	protected override void RemoveItem(DataGridConfiguration entity)
	{
		if (!CanChange(entity))
			throw new Exception(Resources.LocalizedText.DataGrid_Exception_UnauthorizedDelete);

		base.RemoveItem(entity);
	}

	/// <summary>
	/// Another user's own configuration, or one the caller's capabilities may not edit, cannot be changed.
	/// </summary>
	private bool CanChange(DataGridConfiguration configuration) =>
		(configuration.UserId is null || configuration.UserId == db.Auth.Id) && capabilityAuthorizationHandler.CanEdit(configuration);

	protected override Select2Option GetOption(DataGridConfiguration item)
	{
		return new Select2Option
		{
			id = item.ID,
			text = item.Name,
		};
	}

	private DataGridConfiguration SaveInternal(DataGridConfiguration viewModel)
	{
		// The incoming model is checked first, then the stored row, so a caller cannot take over a
		// row it may not change by sending different values.
		if (!capabilityAuthorizationHandler.CanEdit(viewModel))
			throw new Exception(Resources.LocalizedText.DataGrid_Exception_UnauthorizedSave);

		var model = DbSet.Where(x => x.ID == viewModel.ID).SingleOrDefault();
		if (model is not null && !CanChange(model))
			throw new Exception(Resources.LocalizedText.DataGrid_Exception_UnauthorizedSave);

		// A personal configuration is always reassigned to the caller, while a null UserId stays
		// shared.
		if (viewModel.UserId is not null)
			viewModel.UserId = db.Auth.Id;

		// Names are unique per owner, and the check runs after the owner is rewritten: a personal
		// "Sales" may exist beside a shared "Sales".
		if (DbSet.Any(x => x.Name == viewModel.Name && x.UserId == viewModel.UserId && x.ID != viewModel.ID))
			throw new Exception(Resources.LocalizedText.NameInUse_Exception);

		if (model is null)
		{
			db.DataGridConfigurations.Add(viewModel);
		}
		else
		{
			// Only Name and Layers are updated, so a stored row keeps its owner. Photos in the old
			// layers that are absent from the new ones are released: old {A,B} and new {B,C}
			// release A.
			var removed = GetPhotoIds(model.Layers).Except(GetPhotoIds(viewModel.Layers)).ToArray();

			model.Name = viewModel.Name;
			model.Layers = viewModel.Layers;

			RemoveUnusedPhotos(removed);
		}

		db.SaveChanges();
		return viewModel;
	}

	private static Guid[] GetPhotoIds(GridLayer[] layers)
	{
		// Null layers, widgets or view models are skipped, and an empty result is returned when
		// layers is null.
		return layers?.Where(x => x?.Widgets is not null).SelectMany(x => x.Widgets).Select(x => x?.ViewModel).OfType<ImageViewModel>().Select(x => x.PhotoId).Where(x => x != Guid.Empty).Distinct().ToArray() ?? [];
	}

	private void RemoveUnusedPhotos(Guid[] photoIds, Guid? configurationId = null)
	{
		// An empty list returns before any configuration is loaded.
		if (!photoIds.Any())
			return;

		// Layers are scanned in memory because GetPhotoIds is a C# method, so every configuration
		// except the excluded one is loaded.
		var referencedPhotoIds = DbSet.Where(x => configurationId == null || x.ID != configurationId.Value).AsEnumerable().SelectMany(x => GetPhotoIds(x.Layers)).ToHashSet();
		var photoIdsToRemove = photoIds.Where(x => !referencedPhotoIds.Contains(x));

		foreach(var photoId in photoIdsToRemove)
		{
			// Only an image file that no asset or user shows as its photo can be a grid photo, so
			// other features' files are never removed here.
			var photo = db.Files.OfType<DbEntityFileEntity>().FirstOrDefault(x => x.ID == photoId && !db.Set<Asset>().Any(m => m.PhotoId == x.ID) && !db.Set<User>().Any(m => m.PhotoId == x.ID));
			// Removal is only queued, and the caller's SaveChanges commits it.
			if (photo is not null)
				db.Files.Remove(photo);
		}
	}
}
