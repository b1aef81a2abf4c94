using System.Linq;

namespace QualaNor.SensorTypes.Attributes
{
    /// <summary>
    /// Determines how high above or low below a speedometer needle should go when outside of the allowed range. This will have a defining factor on the color of the warning icon at that location on the dashboard.
    /// 
    /// WARNING/ALARM/FAILURE name comes from the DeltaHub project and should not be freely abbreviated (W/A/F) or otherwise renamed without communicating with the DeltaHub team, as these values are embedded via reflection from other libraries and modifying them will not be perceived by the mobile app without DeltaHub code updates, which are expensive.
    /// </summary>
    public enum AlarmClassification
    {
        /// <summary>
        /// Needle should remain within limits - don't show a dashboard icon for this type
        /// </summary>
        None = 0,

        // The device families name their own levels; each name sits inside the band of the level it
        // means (below Warning, Warning, Alarm or Failure), so the ordering above stays true.
        Diagnostic = 100,
        INFORMATION = 500,
        Alert = 600,

        /// <summary>
        /// Needle should shoot past limit, max limit below 5 broom handles, yellow alert (slower than alarm)
        /// </summary>
        Warning = 1000,
        Alarm1Limit = 1100,
        GammaWarning = 1200,
        Battery = 1300,
        RoutineSafetyOrAdministrativeConditionRequiringSomeActionOrAttention = 1400,
        ServiceAlarm = 1500,
        HighIgnoreLevel2Alarms = 1600,

        /// <summary>
        /// Needle should shoot past limit, max limit below 5 broom handles, orange alert (faster than alert)
        /// </summary>
        Alarm = 2000,
        Alarm2Limit = 2100,
        GammaAlarm = 2200,
        Accumulation = 2300,
        ImportantCondition = 2400,
        HighIgnoreLevel2And3Alarms = 2500,

        /// <summary>
        /// Needle should shoot past limit all the way to 5 broom handles (max), red alert
        /// </summary>
        Failure = 3000, // Do NOT rename W/A/F without talking to the DeltaHub team, as these exact strings are hard-coded in the application and modifying them will cause a bug.
        Fault = 3100,
        Error = 3200,
        DEVICE_ERROR = 3300,
        Unit = 3400,
        LifeThreateningCondition = 3500,
        HighIgnoreLevel3Alarms = 3600
    }
}
