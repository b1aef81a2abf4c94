/*
 * Holds a nullable command execution threshold, which the constructor sets to 5000, and a flag for
 * including command parameters.
 */
namespace QualaNor.Core.Options
{
    public class SlowCommandOptions
    {
        public const string OPTIONS_NAME = "Logging:SlowCommandOptions";

        public SlowCommandOptions()
        {
            this.CommandExecutionThreshold = 5000;
        }

        public int? CommandExecutionThreshold { get; set; }
        public bool IncludeCommandParameters { get; set; }
    }
}
