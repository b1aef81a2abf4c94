/*
 * Base for stored return checks tied to a sensor type. Subclasses decide through CheckCanReturn
 * whether a return may go ahead.
 */
using QualaNor.Core.Database;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks.Interfaces;
using QualaNor.SensorTypes;
using QualaNor.Observable.Models;
using Newtonsoft.Json.Linq;
using QualaNor.Core.Classes;
using QualaNor.Core.Classes.Exceptions;

namespace QualaNor.Core.DbModels.EventTriggers.ReturnChecks
{
    public abstract class ReturnCheck : DbEntity, IReturnCheck
    {
        /// <summary>
        /// Kept out of JSON; SensorTypeId carries the link when serialized.
        /// </summary>
        [JsonIgnore]
        public virtual SensorType SensorType { get; set; }
        public Guid SensorTypeId { get; set; }

        protected ReturnCheck()
        {

        }

        public abstract CheckResult CheckCanReturn(CoreDbContext coreDbContext, ReturnCheckParameters returnCheckParameters);
    }
}
