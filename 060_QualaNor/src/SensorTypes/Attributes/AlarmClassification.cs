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

        /// <summary>
        /// Needle should shoot past limit, max limit below 5 broom handles, yellow alert (slower than alarm)
        /// </summary>
        Warning = 1000,

        /// <summary>
        /// Needle should shoot past limit, max limit below 5 broom handles, orange alert (faster than alert)
        /// </summary>
        Alarm = 2000,

        /// <summary>
        /// Needle should shoot past limit all the way to 5 broom handles (max), red alert
        /// </summary>
        Failure = 3000 // Do NOT rename W/A/F without talking to the DeltaHub team, as these exact strings are hard-coded in the application and modifying them will cause a bug.
    }
}
