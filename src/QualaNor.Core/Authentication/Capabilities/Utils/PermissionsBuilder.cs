/*
 * Collects the permissions of a capability, each with Read access, into one list in the order they
 * are added. Every overload returns the builder so calls can be chained, and every overload ends
 * in Add. Action paths take the form "/{controller}/{action}".
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using QualaNor.Authentication;
using QualaNor.Authentication.Permissions;
using QualaNor.Core.DbModels.Acl;

namespace QualaNor.Core.Authentication.Capabilities.Utils;

/// <summary>
/// Collects the action ("/{controller}/{action}") and view (view file path) permissions of a capability.
/// </summary>
public class PermissionsBuilder
{
    private const string CONTROLLER_SUFFIX = "Controller";

    /// <summary>
    /// Add does not check for duplicates, so a path added twice is listed twice.
    /// </summary>
    private readonly List<IResourcePermission> permissions = new();

    public IReadOnlyCollection<IResourcePermission> Permissions => permissions;

    public PermissionsBuilder AddActionPermission(params string[] paths)
    {
        // An empty array adds nothing; a null or empty path throws, but the paths before it stay
        // added.
        foreach (var path in paths)
            Add(path, AclResourceType.Action);
        return this;
    }

    public PermissionsBuilder AddActionPermission(Type controller, string action)
    {
        if (!controller.Name.EndsWith(CONTROLLER_SUFFIX))
            throw new NotSupportedException($"Adding permissions for {controller.Name} is not supported. The name of the controller must end in the word '{CONTROLLER_SUFFIX}'.");
        // Strips the suffix by its length. For example, a type ReportsController with action Index
        // gives "/Reports/Index".
        return AddActionPermission($"/{controller.Name.Remove(controller.Name.Length - CONTROLLER_SUFFIX.Length)}/{action}");
    }

    public PermissionsBuilder AddActionPermission<TController>(Expression<Action<TController>> action)
    {
        // Only the method called at the top of the lambda is used and its arguments are ignored,
        // so c => c.Index(0) gives Index; a property access throws here.
        var call = action.Body as MethodCallExpression
            ?? throw new ArgumentException("The expression must call an action method.", nameof(action));
        return AddActionPermission(typeof(TController), call.Method.Name);
    }

    public PermissionsBuilder AddViewPermission(string path)
    {
        Add(path, AclResourceType.View);
        return this;
    }

    private void Add(string path, AclResourceType type)
    {
        if (string.IsNullOrEmpty(path))
            throw new ArgumentNullException(nameof(path));
        // The access level is fixed at Read.
        permissions.Add(new AclResourcePermission { ResourcePath = path, ResourceType = type, Permissions = AccessLevel.Read });
    }
}
