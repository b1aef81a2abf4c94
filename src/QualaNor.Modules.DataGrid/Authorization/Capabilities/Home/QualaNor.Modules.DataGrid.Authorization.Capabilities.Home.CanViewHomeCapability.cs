/*
 * Defines the read-only DataGrid home right: the constructor gives it a fixed ID and, through the
 * inherited permissionsBuilder, grants the Index view plus five DataGridController read actions. A
 * derived capability's constructor runs after this one, so it adds its own actions on top of
 * these. Display name and description are read from localized resources.
 */
using System;
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Core.Authentication;
using QualaNor.Modules.DataGrid.Controllers;
using QualaNor.Modules.DataGrid.Resources;

namespace QualaNor.Modules.DataGrid.Authorization.Capabilities.Home
{
	/// <summary>
	/// A capability that allows the user to view the DataGrid home page
	/// </summary>
	[JSViewModel]
	public class CanViewHomeCapability : CanViewCapability
	{
		public CanViewHomeCapability()
		{
			// A literal Guid, so every instance carries the same ID.
			ID = new Guid( "1bf79da8-5da5-4311-88a5-3ec56836bf93" );

			// Index View
			//
			permissionsBuilder.AddViewPermission( "DataGrid/Views/Home/Index.cshtml" );

			// GetOne
			//
			permissionsBuilder.AddActionPermission<DataGridController>( "GetOne" );

			// GetMany
			//
			permissionsBuilder.AddActionPermission<DataGridController>( "GetMany" );

			// GetOption
			//
			permissionsBuilder.AddActionPermission<DataGridController>( "GetOption" );

			// GetOptions
			//
			permissionsBuilder.AddActionPermission<DataGridController>( "GetOptions" );

			// GetConfiguration
			//
			permissionsBuilder.AddActionPermission<DataGridController>( "GetConfiguration" );
		}

		public override string DisplayName
		{
			// Read from LocalizedText on each get, not cached.
			get { return LocalizedText.CanViewHomeCapability_DisplayName; }
		}

		public override string Description
		{
			get { return LocalizedText.CanViewHomeCapability_Description; }
		}
	}
}
