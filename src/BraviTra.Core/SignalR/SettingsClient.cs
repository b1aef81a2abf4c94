/*
 * Keeps the shared Settings.Instance in step with the server's SettingsHub over SignalR.
 * PropertyChanged messages from the hub are applied to Settings.Instance by property name. When
 * IsSettingsSyncEnabled changes, the client either subscribes, loading the server's settings and
 * copying the settings interface's properties onto the local instance, or unsubscribes. Dispose
 * detaches the property-changed hook before the base class disposes the connection.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Sylenix;
using Sylenix.CS.Universal.Classes;
using Sylenix.Logging;
using Sylenix.Observable;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Logging;
using BraviTra.Core;
using BraviTra.Core.Models;
using QualaNor.Client.Shared.Interfaces;


namespace BraviTra.Core.SignalR;

public class SettingsClient : SignalRClient
{
    static ILogger log => LogHelper.GetLogger<SettingsClient>();

    public SettingsClient(Uri serverUri, string? authState, string? allowCertificateWithThumbprint) : base(serverUri, "SettingsHub", authState, allowCertificateWithThumbprint)
    {
        // A failing update is logged here instead of being thrown out of the SignalR callback.
        this.handlers.Add(connection.On<string, object>("PropertyChanged", (propertyName, newValue) =>
        {
            try
            {
                log.Debug(m => m("A PropertyChanged event has been received for '{0}'.", propertyName));

                Settings.Instance.Update(propertyName, newValue);
            }
            catch (Exception ex)
            {
                log.Error(m => m("An error occurred when processing a PropertyChanged event for '{0}'.", propertyName), ex);
            }
        }));

        // Settings.Instance is shared, so this hook must be detached in Dispose or it keeps
        // calling into a disposed client.
        Settings.Instance.AttachPropertyChanged<Settings>(m => m.IsSettingsSyncEnabled, OnIsSettingsSyncEnabledChanged, true);
    }

    public override void Dispose()
    {
        Settings.Instance.DetachPropertyChanged<Settings>(m => m.IsSettingsSyncEnabled, OnIsSettingsSyncEnabledChanged);
        base.Dispose();
    }

    /// <summary>
    /// Being async void, this handler gives callers no task, so exceptions are caught and logged
    /// here rather than escaping.
    /// </summary>
    async void OnIsSettingsSyncEnabledChanged(Settings settings, PropertyChangedEventArgs args)
    {
        try
        {
            if (settings.IsSettingsSyncEnabled)
            {
                await Subscribe().ConfigureAwait(false);
            }
            else
            {
                await Unsubscribe().ConfigureAwait(false);
            }
        }
        catch (Exception ex)
        {
            log.Error(m => m("A error occurred in the IsSettingsSyncEnabled property changed handler."), ex);
        }
    }

    async Task Subscribe()
    {
        // The server's full settings are fetched, and then only properties declared on
        // IBraviTraSettings are copied, overwriting the local values.
        var settings = await Invoke<ApiResponse<Settings>>("Subscribe").GetResult<Settings>();
        var props = typeof(IBraviTraSettings<Models.Settings.DisplayPropertyConfig>).GetInterfaceProperties();
        foreach (var p in props)
        {
            var value = p.GetValue(settings);
            p.SetValue(Settings.Instance, value);
        }
        return;
    }

    /// <summary>
    /// Only ends the subscription on the hub; local settings keep their current values.
    /// </summary>
    Task Unsubscribe() => Invoke<ApiResponse>("Unsubscribe");
}
