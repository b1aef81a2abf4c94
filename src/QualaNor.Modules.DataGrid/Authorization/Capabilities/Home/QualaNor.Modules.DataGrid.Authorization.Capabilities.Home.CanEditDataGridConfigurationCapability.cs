using System;
using QualaNor.Core.Authentication;
using QualaNor.Modules.DataGrid.Controllers;
using QualaNor.Modules.DataGrid.Resources;
using Sylenix.CS.Attributes;

namespace QualaNor.Modules.DataGrid.Authorization.Capabilities.Home
{
	/// <summary>
	/// A capability that grants the user the ability to save or delete DataGrid Configurations
	/// </summary>
	[JSViewModel]
	public class CanEditDataGridConfigurationCapability : CanViewHomeCapability
	{
		/// <summary>
		/// The base constructor runs first, so this right holds every view permission plus Remove,
		/// Save and DeleteConfiguration.
		/// </summary>
		public CanEditDataGridConfigurationCapability()
		{
			// This replaces the ID set by the base constructor. Keep the value unchanged, because
			// it is this right's fixed identifier.
			ID = new Guid( "696cf715-9051-4916-b9aa-a7e2b18f7c92" );

			// Remove
			//
			permissionsBuilder.AddActionPermission<DataGridController>( "Remove" );

			// Save
			//
			permissionsBuilder.AddActionPermission<DataGridController>( "Save" );

			// DeleteConfiguration
			//
			permissionsBuilder.AddActionPermission<DataGridController>( "DeleteConfiguration" );
		}

		/// <summary>
		/// The display name and description come from localized resources, so their text follows
		/// the current culture.
		/// </summary>
		public override string DisplayName
		{
			get { return LocalizedText.CanEditDataGridConfigurationCapability_DisplayName; }
		}

		public override string Description
		{
			get { return LocalizedText.CanEditDataGridConfigurationCapability_Description; }
		}
	}
}
