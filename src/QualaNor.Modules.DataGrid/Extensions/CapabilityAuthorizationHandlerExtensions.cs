/*
 * Decides from capabilities whether a data grid configuration may be edited or viewed, treating
 * one with a UserId as personal and one without as shared.
 */
using Sylenix.Mvc.Authorization;

using QualaNor.Core.DbModels;

namespace QualaNor.Modules.DataGrid.Extensions;

public static class CapabilityAuthorizationHandlerExtensions
{
	public static bool CanEdit(this ICapabilityAuthorizationHandler capabilityAuthorizationHandler, DataGridConfiguration configuration)
	{
		if (!configuration.UserId.HasValue && !capabilityAuthorizationHandler.HasCapability("CanEditSharedDataGridConfigurationsCapability"))
			return false;

		if (configuration.UserId.HasValue && !capabilityAuthorizationHandler.HasCapability("CanEditPersonalDataGridConfigurationsCapability"))
			return false;

		return true;
	}

	public static bool CanView(this ICapabilityAuthorizationHandler capabilityAuthorizationHandler, DataGridConfiguration configuration)
	{
		// A shared configuration is viewable with either the shared view or the shared edit
		// capability.
		if (!configuration.UserId.HasValue && !capabilityAuthorizationHandler.HasCapability("CanViewSharedDataGridConfigurationsCapability") && !capabilityAuthorizationHandler.HasCapability("CanEditSharedDataGridConfigurationsCapability"))
			return false;

		// Viewing a personal configuration needs the personal edit capability, the same check
		// CanEdit uses.
		if (configuration.UserId.HasValue && !capabilityAuthorizationHandler.HasCapability("CanEditPersonalDataGridConfigurationsCapability"))
			return false;

		return true;
	}
}
