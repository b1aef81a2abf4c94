using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Video.Resources;
using QualaNor.Modules.Video.Services;
using QualaNor.Modules.Video.Validation.EntityValidators;

namespace QualaNor.Modules.Video;

/// <summary>
/// Live feeds on MediaMTX media servers, with PTZ control of the cameras behind them.
/// </summary>
public class VideoModule : IModuleRegistration
{
    private static readonly Module moduleInfo = new()
    {
        ID = new Guid("B8815D82-4EF6-452E-82BA-1C05F1284CB0"),
        Name = "Video",
        DisplayName = "Video",
        TypeName = "QualaNor.Modules.Video",
        Version = typeof(VideoModule).GetTypeInfo().Assembly.GetName().Version
    };

    public Module ModuleInfo => moduleInfo;

    public void ConfigureServices(IServiceCollection services)
    {
        services.AddEntityValidator<MediaServerValidator>();

        // Each monitor keeps one manager per row (media server / live feed) for the life of the process.
        services.AddSingleton<MediaServerMonitor>();
        services.AddSingleton<LiveFeedMonitor>();
    }

    /// <summary>
    /// The monitors start their managers when they are created, so they are resolved here.
    /// </summary>
    public void OnStartup(IServiceProvider serviceProvider)
    {
        serviceProvider.GetRequiredService<MediaServerMonitor>();
        serviceProvider.GetRequiredService<LiveFeedMonitor>();
    }

    public void UpdateMainMenu(MenuGroupBuilder mainMenu)
    {
    }

    public void UpdateSystemMenu(MenuBuilder systemMenu)
    {
        systemMenu.AddOrUpdateGroup(new GroupMenuItem(LocalizedText.Video_MenuGroupItem)
        {
            Items = [
                new UrlMenuItem(LocalizedText.LiveFeed_MenuItem)
                {
                    Url = "#/Video/LiveFeed/Index"
                },
                new UrlMenuItem(LocalizedText.MediaServer_MenuItem)
                {
                    Url = "#/Video/MediaServer/Index"
                }
            ]
        });
    }
}
