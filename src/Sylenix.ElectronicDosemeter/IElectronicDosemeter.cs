using System;
using System.Threading.Tasks;
using System.Threading;
using System.Collections.Concurrent;
using QualaNor.SensorTypes;
using QualaNor.Providers;

namespace Sylenix.ElectronicDosemeter
{
    /// <summary>
    /// Represents an electronic dosemeter with functionality for reading, configuring, issuing, and returning.
    /// </summary>
    public interface IElectronicDosemeter : IDisposable
    {
        /// <summary>
        /// Gets a value indicating whether the device is connected.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Gets the serial number of the electronic dosemeter.
        /// </summary>
        string SerialNumber { get; }

        /// <summary>
        /// Gets the connection information of the electronic dosemeter.
        /// </summary>
        IDosemeterConnectionInfo ConnectionInfo { get; }

        /// <summary>
        /// Gets the device's display name.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Occurs when the dosemeter is removed from its power source after successfully connecting to one.
        /// </summary>
        event EventHandler Removed;

        /// <summary>
        /// Processes data read from a charged electronic dosemeter.
        /// </summary>
        /// <param name="token">The cancellation token to cancel operation.</param>
        /// <returns>
        /// A task representing the result of the read operation.
        /// The result contains data read from the device.
        /// </returns>
        Task<SensorResult> Read(CancellationToken token);

        /// <summary>
        /// Issues the EPD to a user so it can start dosimetering.
        /// </summary>
        /// <param name="wearerId">The wearer id the EPD is issued to.</param>
        /// <param name="wearerName">The wearer name the EPD is issued to.</param>
        /// <param name="activityCode">The activity code for the activity being performed with this EPD.</param>
        /// <param name="settings">The default settings to set in the EPD.</param>
        /// <param name="token">The cancellation token to cancel operation.</param>
        /// <param name="zoneId">The zone id of the EPD. When null, this parameter is not used.</param>
        /// <param name="doseRateUnit">Optional dose rate unit.</param>
        /// <returns>
        /// A task representing the result of the issue operation.
        /// The result indicates if the device was prepared for issue correctly.
        /// </returns>
        Task<EpdIssueReturnResponse> Issue(
            string wearerId,
            string wearerName,
            string activityCode,
            SensorSettings settings,
            CancellationToken token,
            byte? zoneId = null,
            global::QualaNor.SensorTypes.Units.Unit<global::QualaNor.SensorTypes.Units.DoseRate>? doseRateUnit = null);

        /// <summary>
        /// Transfers settings to the device to send back to SVS during monitoring.
        /// </summary>
        /// <param name="settings">The default settings to set in the EPD.</param>
        /// <param name="token">The cancellation token to cancel operation.</param>
        /// <param name="setThresholds">Set alarm thresholds at the time of the transfer. Defaults to false.</param>
        /// <returns>
        /// A task representing the transfer operation.
        /// </returns>
        Task Transfer(SensorSettings settings, CancellationToken token, bool setThresholds = false);

        /// <summary>
        /// Returns the EPD back to SVS so it stops dosimetering.
        /// </summary>
        /// <param name="token">The cancellation token to cancel operation.</param>
        /// <returns>
        /// A task representing the result of the return operation.
        /// The result indicates if the device was returned to a inactive state correctly.
        /// </returns>
        Task<EpdIssueReturnResponse> Return(CancellationToken token);

        /// <summary>
        /// Configures the EPD.
        /// </summary>
        /// <param name="options">The configuration options.</param>
        /// <param name="clock">When null, the clock will be set to the reader current date and time.</param>
        /// <param name="settings">The default settings to set in the EPD.</param>
        /// <param name="token">The cancellation token to cancel operation.</param>
        /// <returns>
        /// A task representing the result of the configure operation.
        /// The result contains the configuration was carried out correctly.
        /// </returns>
        Task<EpdIssueReturnResponse> Configure(
            ConfigureOptions options,
            DateTimeOffset? clock,
            SensorSettings settings,
            CancellationToken token);

        /// <summary>
        /// Sets the calibration due date of the dosemeter.
        /// </summary>
        /// <param name="calibrationDueDate">The calibration due date to set in the time segment of 0.168 seconds per cycle, up to a period of 16.3158 days.</param>
        /// <param name="token">The cancellation token to cancel the operation.</param>
        /// <param name="accessLevel">The access level required to perform the operation. If not specified, it will set 0xFF as access level for CDUP and OSL dosimeters, else 0x00.</param>
        /// <param name="password">The password required to perform the operation. If not specified, a device default password is used.</param>
        /// <returns>
        /// A task representing the result of the configure operation.
        /// The result contains the configuration was carried out correctly.
        /// </returns>
        Task<EpdIssueReturnResponse> SetCalibrationDueDate(DateTime calibrationDueDate, CancellationToken token, byte? accessLevel = null, string password = null);

        /// <summary>
        /// Gets the device supported features.
        /// </summary>
        GetSupportedFeaturesResponse GetSupportedFeatures();

        /// <summary>
        /// Gets the device configuration status - Device Alarm Status, Info Status, Dose Status.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token to cancel the operation.</param>
        /// <returns>
        /// A task representing the result of the configure operation.
        /// The result contains the protocol mode is alternate.
        /// </returns>
        Task<GetConfigurationStatusResponse> GetConfigurationStatus(CancellationToken cancellationToken);

        /// <summary>
        /// Reads the dose profile for a specified date/time range.
        /// The last dose profile (current calendar hour dose) is not transmitted.
        /// Please note OSLD profiles are stored by percentage of the alarm value.
        /// For dose profiles, it is read out from the EPD in timestamps. Each timestamp is 2048 seconds long (34min 8sec)
        /// </summary>
        /// <param name="startTime">Start time, where the number of timestamps back from reading time.</param>
        /// <param name="endTime">End time, where the number of timestamps back from reading time.</param>
        /// <param name="readTime">The date time when the reading is performed.</param>
        /// <param name="timeOffset">The timezone of the issuing station. This is only attached to the profile response.</param>
        /// <param name="onMeasurementReceived">The callback for each measurement received.</param>
        /// <param name="onProgressPercent">The callback for every progress percent.</param>
        /// <param name="cancellationToken">The cancellation token to cancel the operation.</param>
        /// <returns>The result of the read profile operation.</returns>
        Task ReadDoseProfile(
            DateTime startTime,
            DateTime endTime,
            DateTime readTime,
            TimeSpan timeOffset,
            Func<MeasurementReceivedEventArgs, Task> onMeasurementReceived,
            Func<double, Task> onProgressPercent, 
            CancellationToken cancellationToken);

        /// <summary>
        /// Starts a display test on the device.
        /// Note: Only works for Mirion, Polimaster and TracerCo, this is no-op for Brimerel.
        /// </summary>
        /// <param name="token">The cancellation token to cancel the operation.</param>
        /// <param name="testDuration">The test duration in seconds to enable display test. Maximum of 1800. Default is 30.</param>
        Task StartDisplayTest(CancellationToken token, int? testDuration);

        /// <summary>
        /// Set access level.
        /// </summary>
        /// <param name="levelId">Access level Id.</param>
        /// <param name="password">Passowrd required to set access level</param>
        /// <param name="token">The cancellation token to cancel operation.</param>
        Task SetAccessLevel(byte levelId, string password, CancellationToken token);
    }
}
