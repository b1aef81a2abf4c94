/*
 * Checks how the Settings singleton reads and writes through the ISettings found in
 * ServiceLocator. The store used is MemorySettings, which keeps each value by key as the object it
 * was given. One test sets properties and inspects the raw stored values. The other seeds a legacy
 * flag and checks that loading turns it into a TerminalMode. MemorySettings is internal so that
 * IssueReturnSessionTests can use it too.
 */
using BraviTra.Core;
using BraviTra.Core.Models.Settings;
using Microsoft.Extensions.DependencyInjection;
using Plugin.Settings.Abstractions;
using Sylenix.CS.Models;
using Xunit;

namespace Backend.Tests.Client;

/// <summary>
/// Shares the Client collection with IssueReturnSessionTests, so xUnit does not run the two in
/// parallel over the static ServiceLocator.
/// </summary>
[Collection("Client")]
public class SettingsStorageTests
{
    /// <summary>Marks no thread as the GUI thread, as a host without a dispatcher would; the platform host sets it before App starts.</summary>
    public SettingsStorageTests() => NotifyPropertyChanged.IsGuiThreadFunc = () => false;

    /// <summary>Keeps what the settings write, by key, as the platform store would.</summary>
    internal class MemorySettings : ISettings
    {
        public Dictionary<string, object> Values { get; } = new();

        /// <summary>
        /// Values come back by unboxing, which needs the exact stored type. A key written as int
        /// and read through the long overload throws InvalidCastException rather than converting.
        /// </summary>
        private T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out var v) ? (T)v : defaultValue;
        private bool Set(string key, object value) { Values[key] = value; return true; }

        public decimal GetValueOrDefault(string key, decimal defaultValue, string fileName = null) => Get(key, defaultValue);
        public bool GetValueOrDefault(string key, bool defaultValue, string fileName = null) => Get(key, defaultValue);
        public long GetValueOrDefault(string key, long defaultValue, string fileName = null) => Get(key, defaultValue);
        public string GetValueOrDefault(string key, string defaultValue, string fileName = null) => Get(key, defaultValue);
        public int GetValueOrDefault(string key, int defaultValue, string fileName = null) => Get(key, defaultValue);
        public float GetValueOrDefault(string key, float defaultValue, string fileName = null) => Get(key, defaultValue);
        public DateTime GetValueOrDefault(string key, DateTime defaultValue, string fileName = null) => Get(key, defaultValue);
        public Guid GetValueOrDefault(string key, Guid defaultValue, string fileName = null) => Get(key, defaultValue);
        public double GetValueOrDefault(string key, double defaultValue, string fileName = null) => Get(key, defaultValue);
        public bool AddOrUpdateValue(string key, decimal value, string fileName = null) => Set(key, value);
        public bool AddOrUpdateValue(string key, bool value, string fileName = null) => Set(key, value);
        public bool AddOrUpdateValue(string key, long value, string fileName = null) => Set(key, value);
        public bool AddOrUpdateValue(string key, string value, string fileName = null) => Set(key, value);
        public bool AddOrUpdateValue(string key, int value, string fileName = null) => Set(key, value);
        public bool AddOrUpdateValue(string key, float value, string fileName = null) => Set(key, value);
        public bool AddOrUpdateValue(string key, DateTime value, string fileName = null) => Set(key, value);
        public bool AddOrUpdateValue(string key, Guid value, string fileName = null) => Set(key, value);
        public bool AddOrUpdateValue(string key, double value, string fileName = null) => Set(key, value);
        /// <summary>
        /// fileName is ignored throughout, and every key lives in the one dictionary.
        /// </summary>
        public void Clear(string fileName = null) => Values.Clear();
    }

    [Fact]
    public void A_changed_setting_is_stored_under_its_key_and_enums_as_numbers()
    {
        var store = new MemorySettings();
        // Registered before Settings.Instance is touched, so the property writes below are
        // expected to land in this store.
        ServiceLocator.ServiceProvider = new ServiceCollection().AddSingleton<ISettings>(store).BuildServiceProvider();

        Settings.Instance.SupervisorPin = "4711";
        Settings.Instance.TerminalMode = TerminalMode.ClearDose;
        Settings.Instance.TelemetryReceiverSelection = new DeviceSelection { Mode = DeviceSelectionMode.Disabled };

        Assert.Equal("4711", store.Values["SupervisorPin"]);
        Assert.Equal((int)TerminalMode.ClearDose, store.Values["TerminalMode"]);
        // The receiver selection keeps the key older terminals saved it under, as JSON.
        Assert.False(store.Values.ContainsKey("TelemetryReceiverSelection"));
        // DeviceSelectionMode.Disabled is expected to appear in that JSON as the number 2, not as
        // its name.
        Assert.Contains("\"Mode\":2", (string)store.Values["DataForwardSelection"]);
    }

    /// <summary>Settings as a terminal set up before TerminalMode existed loads them: flagged as a transfer terminal.</summary>
    private class LegacyTransferTerminalSettings : Settings
    {
        public LegacyTransferTerminalSettings()
        {
            // Stored before LoadFromStorage, so the load finds the legacy flag as an old terminal
            // would have it.
            AddOrUpdateValue("IsTransferTerminal", true);
            LoadFromStorage();
        }
    }

    [Fact]
    public void A_legacy_transfer_terminal_is_loaded_and_stored_in_the_transfer_mode()
    {
        var store = new MemorySettings();
        ServiceLocator.ServiceProvider = new ServiceCollection().AddSingleton<ISettings>(store).BuildServiceProvider();

        Assert.Equal(TerminalMode.Transfer, new LegacyTransferTerminalSettings().TerminalMode);
        Assert.Equal((int)TerminalMode.Transfer, store.Values["TerminalMode"]);
        // Loading turns the flag into TerminalMode.Transfer and writes the flag back as false. The
        // cast works because the value is stored as a bool.
        Assert.False((bool)store.Values["IsTransferTerminal"]);
    }
}
