/*
 * Plugs the survey module into the host. It supplies fixed module metadata and registers the
 * sample point validator with dependency injection. At startup it marks sample points that are
 * still in progress as faulted, and it adds a Survey group with three links to the system menu. It
 * leaves the main menu unchanged.
 */
namespace QualaNor.Modules.Survey
{
    using QualaNor.Core.Extensions;
    using QualaNor.Core.Authentication;
    using QualaNor.Core.Database;
    using QualaNor.Core.SamplePoints;
    using QualaNor.Modules.Survey.Resources;
    using QualaNor.Modules.Survey.Validation.EntityValidators;
    using Microsoft.Extensions.DependencyInjection;
    using System;
    using System.Reflection;

    public class SurveyModule : IModuleRegistration
    {
        /// <summary>
        /// Created once per process and shared by all instances. The ID and names are fixed, while
        /// Version is read from the assembly that contains SurveyModule.
        /// </summary>
        private static readonly QualaNor.Modules.Module moduleInfo = new QualaNor.Modules.Module
        {
            ID = new Guid("edc9c406-ce8a-4abd-ad49-945f7e6b99e0"),
            Name = "Survey",
            DisplayName = "Survey",
            TypeName = "QualaNor.Modules.Survey",
            Version = typeof(SurveyModule).GetTypeInfo().Assembly.GetName().Version
        };

        public QualaNor.Modules.Module ModuleInfo => moduleInfo;

        public void ConfigureServices(IServiceCollection services)
        {
            services.AddEntityValidator<SamplePointValidator>();
        }

        /// <summary>
        /// Builds its own context with full system access instead of resolving one from
        /// serviceProvider. The using declaration disposes that context when the method returns.
        /// </summary>
        public void OnStartup(IServiceProvider serviceProvider)
        {
            using CoreDbContext dbContext = new CoreDbContext(AuthContext.FullSystemAccess);

            // Mark any in progress SamplePoints as faulted
            SamplePointMonitor.FaultAnyInProgressSamplePoints(dbContext);
        }

        public void UpdateMainMenu(MenuGroupBuilder mainMenu) { }

        /// <summary>
        /// The three links are hash fragments pointing to the sample point, reference point and
        /// sample point request index views. Sample points and requests share the clipboard icon.
        /// </summary>
        public void UpdateSystemMenu(MenuBuilder systemMenu)
        {
            systemMenu
                .AddOrUpdateGroup(new GroupMenuItem(LocalizedText.SystemMenuName_Survey)
                {
                    Items = new MenuItem[]
                    {
                        new UrlMenuItem(LocalizedText.MenuItem_SamplePoints_Title) { Icon = "fa-clipboard", Url = "#/Survey/SamplePoint/Index" },
                        new UrlMenuItem(LocalizedText.MenuItem_ReferencePoints_Title) { Icon = "fa-map-marker-alt", Url = "#/Survey/ReferencePoint/Index" },
                        new UrlMenuItem(LocalizedText.MenuItem_SamplePointRequests_Title) { Icon = "fa-clipboard", Url = "#/Survey/SamplePointRequest/Index" }
                    }
                });
        }
    }
}
