/*
 * Abstract event trigger whose subclasses evaluate a stored measurement and write a description of
 * the resulting event.
 */
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Classes.Enums;
using QualaNor.Core.Resources;
using QualaNor.SensorTypes;
using QualaNor.TableStorage;
using Newtonsoft.Json;

namespace QualaNor.Core.DbModels.Abstract
{
    [JSViewModel]
    public abstract class TelemetryEventTrigger : EventTrigger
    {
        public TelemetryEventTrigger()
        {
        }

        /// <summary>
        /// The nullable result lets an implementation answer true, false or no verdict.
        /// </summary>
        public abstract bool? Evaluate(IStorageEntity measurement);

        public abstract string WriteEventDescription(IStorageEntity measurement);
    }
}
