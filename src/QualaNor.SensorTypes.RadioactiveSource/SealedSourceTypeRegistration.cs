/*
 * Registers one sealed radioactive source type. The array is built once per registration instance,
 * and the same array is returned on every call.
 */
using System;

namespace QualaNor.SensorTypes.RadioactiveSource
{
    public class SealedSourceTypeRegistration : RadioactiveSourceTypeRegistration
    {
        readonly RadioactiveSourceType[] sourceTypes = new[] {
            new RadioactiveSourceType
            {
                // A fixed literal GUID, so every instance yields the same ID.
                ID = new Guid("8AF8A702-3E69-4838-AF6F-9CB4E6A5855A"),
                Name = "SealedSource",
                DisplayName = "Sealed Source",
                IsSealed = true
            }
        };

        public override RadioactiveSourceType[] SourceTypes => sourceTypes;
    }
}
