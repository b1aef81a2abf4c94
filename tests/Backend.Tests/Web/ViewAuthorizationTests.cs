/*
 * Calls the static ViewAuthorizationHandler.HasAccess with a minimal read permission. The tests
 * check that different spellings of one view grant each other (tilde, leading slash, "#//" route,
 * trailing slash), while other views, deeper paths and Action permissions do not.
 */
using QualaNor.Authentication;
using QualaNor.Authentication.Permissions;
using QualaNor.Mvc;
using Xunit;

namespace Backend.Tests.Web;

public class ViewAuthorizationTests
{
    /// <summary>
    /// The stub takes a path and a type that defaults to View, and always grants Read.
    /// </summary>
    private sealed class Permission(string path, AclResourceType type = AclResourceType.View) : IResourcePermission
    {
        public string ResourcePath => path;
        public AclResourceType ResourceType => type;
        public AccessLevel Permissions => AccessLevel.Read;
    }

    /// <summary>
    /// Each case pairs one spelling with another, such as a file path under Views against its
    /// "#//Sensor/Index" route.
    /// </summary>
    [Theory]
    [InlineData("/#//ScopedSensorSettings/Edit", "#//ScopedSensorSettings/Edit/")]
    [InlineData("~/Views/ScopedSensorSettings/Index.cshtml", "~/Views/ScopedSensorSettings/Index.cshtml")]
    [InlineData("/Map/Views/Home/Index.cshtml", "~/Map/Views/Home/Index.cshtml")]
    [InlineData("~/Views/Sensor/Index.cshtml", "#//Sensor/Index")]
    public void A_view_permission_grants_the_same_view_however_it_is_written(string permission, string page)
    {
        // HasAccess is expected to treat the permission's path and the page as the same view.
        Assert.True(ViewAuthorizationHandler.HasAccess(new Permission(permission), page));
    }

    /// <summary>
    /// The denied cases are a different action in the same folder, a route with an extra Map
    /// segment, and a path one level deeper.
    /// </summary>
    [Theory]
    [InlineData("~/Views/ScopedSensorSettings/Index.cshtml", "~/Views/ScopedSensorSettings/Edit.cshtml")]
    [InlineData("~/Views/Sensor/Index.cshtml", "#/Map/Sensor/Index")]
    [InlineData("~/Views/ScopedSensorSettings/Index.cshtml", "~/Views/ScopedSensorSettings/Index/Extra.cshtml")]
    public void A_view_permission_does_not_grant_another_view(string permission, string page)
    {
        Assert.False(ViewAuthorizationHandler.HasAccess(new Permission(permission), page));
    }

    [Fact]
    public void An_action_permission_never_grants_a_view()
    {
        // The same path with the Action type must not open the view.
        Assert.False(ViewAuthorizationHandler.HasAccess(new Permission("~/Views/User/Index.cshtml", AclResourceType.Action), "~/Views/User/Index.cshtml"));
    }
}
