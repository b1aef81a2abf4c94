/*
 * Tests the data grid module's access rules and photo cleanup. The tests cover the capability
 * checks for viewing and editing shared or personal grid configurations, the filter that picks the
 * views offered to one user, and the controller's photo deletion. Capabilities answers yes only
 * for the capability names it is built with. It is used both by the CanView and CanEdit extension
 * calls and by the controller.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.DataGrid.Controllers;
using QualaNor.Modules.DataGrid.Extensions;
using QualaNor.Modules.DataGrid.Models;
using QualaNor.SensorTypes.Epd;
using Sylenix.Mvc.Authorization;
using Xunit;

namespace Backend.Tests.Modules;

public class DataGridModuleTests
{
    /// <summary>
    /// Contains on the array compares names exactly and case-sensitively, so only the listed
    /// capabilities are granted.
    /// </summary>
    private sealed class Capabilities(params string[] granted) : ICapabilityAuthorizationHandler
    {
        public bool HasCapability(string capabilityName) => granted.Contains(capabilityName);
    }

    [Fact]
    public void Shared_and_personal_views_each_need_their_own_capability()
    {
        // A configuration without a UserId counts as shared; setting UserId makes it personal to
        // that user.
        var shared = new DataGridConfiguration { Name = "Control room" };
        var personal = new DataGridConfiguration { Name = "Mine", UserId = Guid.NewGuid() };

        var sharedViewer = new Capabilities("CanViewSharedDataGridConfigurationsCapability");
        Assert.True(sharedViewer.CanView(shared));
        // Viewing shared views does not allow editing them, nor seeing personal ones.
        Assert.False(sharedViewer.CanEdit(shared));
        Assert.False(sharedViewer.CanView(personal));

        var sharedEditor = new Capabilities("CanEditSharedDataGridConfigurationsCapability");
        Assert.True(sharedEditor.CanEdit(shared));
        Assert.False(sharedEditor.CanEdit(personal));

        var personalEditor = new Capabilities("CanEditPersonalDataGridConfigurationsCapability");
        Assert.True(personalEditor.CanEdit(personal));
        // Editing personal views also allows viewing them, but gives no rights over shared ones.
        Assert.True(personalEditor.CanView(personal));
        Assert.False(personalEditor.CanEdit(shared));
    }

    [Fact]
    public void The_view_picker_offers_the_shared_views_and_the_users_own()
    {
        var userId = Guid.NewGuid();
        var views = new[]
        {
            new DataGridConfiguration { Name = "Shared" },
            new DataGridConfiguration { Name = "Own", UserId = userId },
            new DataGridConfiguration { Name = "Someone else's", UserId = Guid.NewGuid() },
        };

        var filter = new DataGridConfigurationFilter { UserId = userId };

        // Evaluated in memory; the filter keeps shared views (no UserId) and the user's own, in
        // their original order, and drops another user's personal view.
        Assert.Equal(new[] { "Shared", "Own" }, views.AsQueryable().Where(filter.GetExpression()).Select(m => m.Name));
    }

    [Fact]
    public void Deleting_an_unused_grid_photo_leaves_an_assets_photo_alone()
    {
        using var connection = new SqliteConnection("Data Source=:memory:;Foreign Keys=False");
        connection.Open();
        using var db = new CoreDbContext(AuthContext.FullSystemAccess, null, new DbContextOptionsBuilder<CoreDbContext>().UseSqlite(connection).Options, null, false, null);
        db.Database.EnsureCreated();
        db.SaveChangesOptions.SuppressValidation = true;
        var assetPhoto = new DbEntityFileEntity { Name = "asset.png", Content = [1], Size = 1 };
        var gridPhoto = new DbEntityFileEntity { Name = "grid.png", Content = [1], Size = 1 };
        db.Files.AddRange(assetPhoto, gridPhoto);
        // The asset photo is referenced through the sensor's PhotoId; the grid photo is referenced
        // by nothing.
        db.Assets.Add(new Sensor { SerialNo = "EPD-1", AssetType = new EpdSensorType().SensorTypes.First(), PhotoId = assetPhoto.ID });
        db.SaveChanges();

        var controller = new DataGridController(db, new Capabilities("CanEditPersonalDataGridConfigurationsCapability"));
        // Both calls report success, yet only the unreferenced grid photo is expected to go; the
        // referenced one stays without an error being returned.
        Assert.True(controller.DeletePhoto(assetPhoto.ID).Successful);
        Assert.True(controller.DeletePhoto(gridPhoto.ID).Successful);

        // Clears tracked entities so the query reads the files table as saved rather than anything
        // the context still holds.
        db.ChangeTracker.Clear();
        Assert.Equal(new[] { assetPhoto.ID }, db.Files.Select(m => m.ID).ToArray());
    }
}
