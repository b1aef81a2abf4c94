/*
 * Hooks the Classified Workers module into the host: ConfigureServices adds one issue check and
 * one passbook-record entity validator to the service collection, UpdateMainMenu adds no entries,
 * and UpdateSystemMenu places three hash-routed links into the Setup and People groups. ModuleInfo
 * exposes a single static Module description whose version is read from this assembly when the
 * type is initialised.
 */
using Sylenix.Mvc;
using QualaNor.Core;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.EventTriggers;
using QualaNor.Core.Extensions;
using QualaNor.Modules;
using QualaNor.Modules.ClassifiedWorkers;
using QualaNor.Modules.IssueReturn.Services;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Attributes;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Interfaces;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace QualaNor.Modules.ClassifiedWorkers
{
    public class ClassifiedWorkersModule : IModuleRegistration
    {
        /// <inheritdoc/>
        public Module ModuleInfo => moduleInfo;

        /// <inheritdoc/>
        public void ConfigureServices(Microsoft.Extensions.DependencyInjection.IServiceCollection services)
        {
            // The check joins the issue-time checks, and the validator handles passbook-record
            // entities; both types live in this module's Validation namespace.
            services.AddIssueCheck<Modules.ClassifiedWorkers.Validation.IssueChecks.PassbookOutCheck>();
            services.AddEntityValidator<Modules.ClassifiedWorkers.Validation.EntityValidator.PassbookRecordValidator>();
        }

        /// <inheritdoc/>
        public void UpdateMainMenu(MenuGroupBuilder mainMenu)
        {
            // An empty array leaves the main menu unchanged; this module's pages are linked from
            // the system menu below.
            mainMenu.AddRange(Array.Empty<UrlMenuItem>());
        }

        /// <inheritdoc/>
        public void UpdateSystemMenu(MenuBuilder systemMenu)
        {
            // Each item's Order value sets its place among the other items in its group; Fitness
            // Categories takes 2 here.
            systemMenu.AddOrUpdateGroup(new GroupMenuItem(QualaNor.Core.Resources.LocalizedText.GroupMenuItem_Setup_Title)
            {
                Items = new[] { new UrlMenuItem(Resources.LocalizedText.MenuItem_FitnessCategories_Title)
                {
                    Url = "#/ClassifiedWorkers/FitnessCategory/Index",
                    Order = 2,
                }},
            });

            systemMenu.AddOrUpdateGroup(new GroupMenuItem(QualaNor.Core.Resources.LocalizedText.GroupMenuItem_People_Title)
            {
                Items = new[]
                {
                    new UrlMenuItem(Resources.LocalizedText.MenuItem_UserMedicals_Title)
                    {
                        Url = "#/ClassifiedWorkers/UserMedical/Index",
                        Order = 2,
                    },
                    new UrlMenuItem(Resources.LocalizedText.MenuItem_PassbookRecords_Title)
                    {
                        Url = "#/ClassifiedWorkers/PassbookRecord/Index",
                        Order = 5,
                    },
                }
            });
        }

        /// <summary>
        /// The GUID is fixed, so the module keeps the same ID on every run, while Version follows
        /// the assembly version.
        /// </summary>
        private static readonly Module moduleInfo = new Module()
        {
            ID = new Guid("9e9b1e5c-76af-4d56-bd8c-7f6d2f12ab5d"),
            Name = nameof(ClassifiedWorkers),
            DisplayName = "Classified Workers",
            TypeName = "QualaNor.Modules.ClassifiedWorkers",
            Version = typeof(ClassifiedWorkersModule).GetTypeInfo().Assembly.GetName().Version,
        };
    }
}
