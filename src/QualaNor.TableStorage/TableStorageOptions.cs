namespace QualaNor.TableStorage
{
    using QualaNor.TableStorage.Retention;

    /// <summary>
    /// The three retention settings are independent. Only LogRetention has a default, and replacing
    /// it with a new object drops both the 365-day and "10Gb" values unless they are set again.
    /// </summary>
    public class TableStorageOptions
    {
        public string TypeName { get; set; }

        public string ConnectionString { get; set; }

        public string Path { get; set; }

        /// <summary>
        /// Retention for non-log telemetry/measurement tables.
        /// </summary>
        public RetentionOptions TelemetryRetention { get; set; }

        /// <summary>
        /// Retention for Average_* tables. If unset, Average_* follow TelemetryRetention.
        /// </summary>
        public RetentionOptions AverageRetention { get; set; }

        /// <summary>
        /// Retention for the LogsMessages table. Defaults to 365 days and 10Gb.
        /// </summary>
        public RetentionOptions LogRetention { get; set; } = new RetentionOptions
        {
            DaysLimit = 365,
            SizeLimit = "10Gb",
        };
    }
}
