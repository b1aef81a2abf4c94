/*
 * Registers the Dose Assessment module with the host. It exposes fixed module metadata, with the
 * version read from this assembly. It adds no services and leaves the main menu unchanged. It adds
 * one system-menu group holding a single link to the module's home page.
 */
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Modules;
using QualaNor.Modules.IssueReturn;
using QualaNor.Modules.IssueReturn.Resources;

namespace QualaNor.Modules.IssueReturn.DoseAssessment
{
    public class DoseAssessmentModule : IModuleRegistration
    {
        /// <summary>
        /// Created once on first use of the class and shared by every instance through ModuleInfo.
        /// </summary>
        private static readonly Module moduleInfo = new Module
        {
            ID = new System.Guid("4B377C4B-DEAC-4C3D-93B8-F7FE71D02A4F"),
            // ReSharper disable once AssignNullToNotNullAttribute
            // ReSharper disable once PossibleNullReferenceException
            Name = "IssueReturn.DoseAssessment",
            DisplayName = "Dose Assessment",
            TypeName = "QualaNor.Modules.IssueReturn.DoseAssessment",
            Version = typeof(DoseAssessmentModule).GetTypeInfo().Assembly.GetName().Version,
        };

        public Module ModuleInfo => moduleInfo;

        public void ConfigureServices(IServiceCollection services)
        {

        }

        public void UpdateMainMenu(MenuGroupBuilder mainMenu)
        {
            // An empty array is passed, so the main menu gains no entries.
            mainMenu.AddRange(new UrlMenuItem[0]);
        }

        public void UpdateSystemMenu(MenuBuilder systemMenu)
        {
            // The group and its link share the same localized title; the group gets null as its
            // second argument, where the link gets a hint.
            systemMenu.AddOrUpdateGroup(new GroupMenuItem(LocalizedText.MenuItem_DoseAssessment_Title, null)
            {
                Items = new[]
                {
                    new UrlMenuItem(LocalizedText.MenuItem_DoseAssessment_Title, LocalizedText.MenuItem_DoseAssessment_Hint)
                    {
                        Icon = "fa-eye",
                        Url = "#/IssueReturn.DoseAssessment/Home/Index"
                    }
                }
            });
        }
    }
}
