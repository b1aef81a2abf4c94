/*
 * Lists the compiled Razor views by asking the MVC application part manager to fill a new views
 * feature each time ViewDescriptors is read.
 */
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.AspNetCore.Mvc.Razor.Compilation;

namespace QualaNor.Mvc.Services;

public interface IViewDescriptorProvider
{
    IReadOnlyCollection<CompiledViewDescriptor> ViewDescriptors { get; }
}

/// <summary>
/// The Razor views compiled into the application parts of MVC.
/// </summary>
public class ViewDescriptorProvider : IViewDescriptorProvider
{
    private readonly ApplicationPartManager applicationPartManager;

    public ViewDescriptorProvider(ApplicationPartManager applicationPartManager)
    {
        this.applicationPartManager = applicationPartManager;
    }

    public IReadOnlyCollection<CompiledViewDescriptor> ViewDescriptors
    {
        get
        {
            // Because the feature is new on every read, parts added later are seen, but every call
            // scans again; the array returned is a snapshot.
            var feature = new ViewsFeature();
            applicationPartManager.PopulateFeature(feature);
            return feature.ViewDescriptors.ToArray();
        }
    }
}
