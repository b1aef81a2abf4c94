/*
 * Builds shared pieces for a settings page's sections: a localized list of log level choices and
 * one control template per settings section. Each template creates a fresh section view whose
 * binding context follows the binding context of the control it is applied to.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Sylenix;
using BraviTra.Pages.DetailPages.Abstractions;
using BraviTra.Pages.DetailPages.SettingsPages;
using BraviTra.Core.ViewModels;


namespace BraviTra.Pages.DetailPages;


    public partial class SettingsPage : DetailPage
    {
        /// <summary>
        /// Pairs every LogLevel value with its localized label, in enum order; a value without a
        /// label throws NotSupportedException while the static fields initialize.
        /// </summary>
        private static readonly List<KeyValuePair<LogLevel, string>> LOG_LEVEL_OPTIONS = Enum.GetValues(typeof(LogLevel)).Cast<LogLevel>().ToDictionary(m => m, m => m switch {
            LogLevel.Trace => BraviTra.Resources.LocalizedText.LogLevel_Trace,
            LogLevel.Debug => BraviTra.Resources.LocalizedText.LogLevel_Debug,
            LogLevel.Information => BraviTra.Resources.LocalizedText.LogLevel_Information,
            LogLevel.Warning => BraviTra.Resources.LocalizedText.LogLevel_Warning,
            LogLevel.Error => BraviTra.Resources.LocalizedText.LogLevel_Error,
            LogLevel.Critical => BraviTra.Resources.LocalizedText.LogLevel_Critical,
            LogLevel.None => BraviTra.Resources.LocalizedText.LogLevel_None,

            _ => throw new NotSupportedException($"Localization of {nameof(LogLevel)}.{m.ToDisplayString()} isn't supported.")
        }).ToList();


        /// <summary>
        /// Backing store for MasterViewModel, typed as MasterPageViewModel, with no default value
        /// or change callback.
        /// </summary>
        public static readonly BindableProperty MasterViewModelProperty = BindableProperty.Create(nameof(MasterViewModel), typeof(MasterPageViewModel), typeof(SettingsPage));


        /// <summary>
        /// These templates are created once per page instance, but each one builds a new section
        /// view every time it is applied.
        /// </summary>
        private readonly ControlTemplate GeneralSettingsTemplate = CreateSettingsTemplate<GeneralSettingsPage>();

        private readonly ControlTemplate EpdReaderSettingsTemplate = CreateSettingsTemplate<EpdReaderSettingsPage>();

        private readonly ControlTemplate TelemetryReceiverSettingsTemplate = CreateSettingsTemplate<TelemetryReceiverSettingsPage>();

        private readonly ControlTemplate DisplaySettingsTemplate = CreateSettingsTemplate<DisplaySettingsPage>();

        private readonly ControlTemplate SecuritySettingsTemplate = CreateSettingsTemplate<SecuritySettingsPage>();

        private readonly ControlTemplate DiagnosticsSettingsTemplate = CreateSettingsTemplate<DiagnosticsSettingsPage>();


        private static ControlTemplate CreateSettingsTemplate<TSettingsPage>() where TSettingsPage : BindableObject, new()
        {
            return new ControlTemplate(() =>
            {
                var settingsPage = new TSettingsPage();
                // The section's BindingContext follows the templated parent's BindingContext, so
                // replacing the parent's context also updates the section.
                settingsPage.SetBinding(BindingContextProperty, new TemplateBinding("BindingContext"));
                return settingsPage;
            });
        }
    }
