using QualaNor.Core.DbModels;
using QualaNor.Modules.DataGrid.Extensions;
using QualaNor.Modules.DataGrid.Models;
using Sylenix.Mvc.Authorization;
using Xunit;

namespace Backend.Tests.Modules;

public class DataGridModuleTests
{
    private sealed class Capabilities(params string[] granted) : ICapabilityAuthorizationHandler
    {
        public bool HasCapability(string capabilityName) => granted.Contains(capabilityName);
    }

    [Fact]
    public void Shared_and_personal_views_each_need_their_own_capability()
    {
        // A view with no UserId is shared.
        var shared = new DataGridConfiguration { Name = "Control room" };
        var personal = new DataGridConfiguration { Name = "Mine", UserId = Guid.NewGuid() };

        // Viewing shared views does not allow editing them, nor viewing personal ones.
        var sharedViewer = new Capabilities("CanViewSharedDataGridConfigurationsCapability");
        Assert.True(sharedViewer.CanView(shared));
        Assert.False(sharedViewer.CanEdit(shared));
        Assert.False(sharedViewer.CanView(personal));

        var sharedEditor = new Capabilities("CanEditSharedDataGridConfigurationsCapability");
        Assert.True(sharedEditor.CanEdit(shared));
        Assert.False(sharedEditor.CanEdit(personal));

        // Editing personal views also allows viewing them, but gives nothing on shared ones.
        var personalEditor = new Capabilities("CanEditPersonalDataGridConfigurationsCapability");
        Assert.True(personalEditor.CanEdit(personal));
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

        // The filter keeps shared views and this user's own views, in their original order.
        var filter = new DataGridConfigurationFilter { UserId = userId };

        Assert.Equal(new[] { "Shared", "Own" }, views.AsQueryable().Where(filter.GetExpression()).Select(m => m.Name));
    }
}
