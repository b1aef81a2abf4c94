/*
 * Tests the map layer controller on an in-memory SQLite core context. Two new layers are saved
 * with empty IDs, and one of them is saved again under its own ID with a new name, token and layer
 * ID. A paged options request filtered by "plan" must then return only the renamed layer as an id
 * and text pair. The stored token is read back to confirm the edit replaced the row instead of
 * adding one.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Map.Controllers;
using QualaNor.Modules.Map.Models.Filters;
using QualaNor.Modules.Paging;
using Sylenix.CS.Universal.Classes;
using Xunit;

namespace Backend.Tests.Modules;

public class MapModuleTests
{
    /// <summary>The core context on an in-memory SQLite database; saves skip validation.</summary>
    private static CoreDbContext Db(SqliteConnection connection)
    {
        // The connection is opened before the context is built so the in-memory database and its
        // schema survive until the test disposes the connection.
        connection.Open();
        var db = new CoreDbContext(AuthContext.FullSystemAccess, null, new DbContextOptionsBuilder<CoreDbContext>().UseSqlite(connection).Options, null, false, null);
        db.Database.EnsureCreated();
        db.SaveChangesOptions.SuppressValidation = true;
        return db;
    }

    private static void Ok(ApiResponse response) => Assert.True(response.Successful, response.Message);

    [Fact]
    public async Task A_map_layer_is_saved_edited_in_place_and_offered_by_its_name()
    {
        using var connection = new SqliteConnection("Data Source=:memory:;Foreign Keys=False");
        using var db = Db(connection);
        var controller = new MapLayerController(db);
        var layer = new MapLayer { ID = Guid.Empty, Name = "Site plan", MapType = MapServerType.Mapbox, Token = "tk.1", LayerId = "site/plan" };

        Ok(controller.Save(layer));
        // Reusing layer.ID relies on the first Save having written the assigned ID back into
        // layer.
        Ok(controller.Save(new MapLayer { ID = layer.ID, Name = "Site plan 2025", MapType = MapServerType.Mapbox, Token = "tk.2", LayerId = "site/plan-2025" }));
        Ok(controller.Save(new MapLayer { ID = Guid.Empty, Name = "Roads", MapType = MapServerType.Mapbox, Token = "tk.3", LayerId = "roads" }));

        // Only the renamed layer's name contains "plan", so exactly one option is expected; Take
        // limits the page to ten.
        var request = new PagingRequest<MapLayer, MapLayerIndexFilter> { Take = 10, Filter = new MapLayerIndexFilter { SearchTerm = "plan" } };
        var options = await controller.GetOptions(request, CancellationToken.None);

        var option = Assert.Single(options.Data.results);
        Assert.Equal((layer.ID, "Site plan 2025"), (option.id, option.text));
        // The tracker is cleared so the token is read from the stored row, not from a tracked
        // instance.
        db.ChangeTracker.Clear();
        Assert.Equal("tk.2", db.MapLayers.Single(m => m.ID == layer.ID).Token);
    }
}
