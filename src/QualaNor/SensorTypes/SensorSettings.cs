/*
 * Base for sensor settings grouped by GroupName, which ToString returns. Validate has an empty
 * body, so validation always passes.
 */
using Sylenix.CS.Attributes;
using Newtonsoft.Json;
using QualaNor.Observable.Models;

namespace QualaNor.SensorTypes
{
    [JSViewModel]
    public abstract class SensorSettings : DbEntity, Sylenix.Observable.Validation.IValidatableEntity
    {
        public string GroupName { get; set; }

        public override string ToString()
        {
            return GroupName;
        }

        public void Validate()
        {

        }
    }
}
