/*
 * Registers one unsealed radioactive source type. It matches the sealed registration except for
 * its own GUID, its names and IsSealed set to false.
 */
using System;

namespace QualaNor.SensorTypes.RadioactiveSource
{
    public class UnsealedSourceTypeRegistration : RadioactiveSourceTypeRegistration
    {
        /// <summary>
        /// Created per instance, so callers of SourceTypes share this array.
        /// </summary>
        private readonly RadioactiveSourceType[] sourceTypes = new[] {
            new RadioactiveSourceType
            {
                ID = new Guid("DEC1FC9C-168B-471A-A592-374387827184"),
                Name = "UnsealedSource",
                DisplayName = "Unsealed Source",
                IsSealed = false
            }
        };

        public override RadioactiveSourceType[] SourceTypes => sourceTypes;
    }
}
