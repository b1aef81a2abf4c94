/*
 * Adds to ApiTypeSummary an indented JSON sample of the documented type, built from an instance
 * whose public properties are filled with placeholder values.
 */
using System;
using Sylenix;
using Newtonsoft.Json;

namespace QualaNor.Mvc.Models.Documentation.Abstractions
{
    public abstract class ApiTypeDetail : ApiTypeSummary
    {
        protected ApiTypeDetail(Type type) : base(type)
        {
            var instance = CreateSampleInstance(type);

            SampleJson = JsonConvert.SerializeObject(instance, Formatting.Indented);
        }

        public string SampleJson { get; protected set; }

        /// <summary>
        /// Needs a public parameterless constructor and a setter on each public property. DateTime
        /// gets the current time, GpsLocation a new instance, and everything else its type's
        /// default, so the sample shows shape, not real data.
        /// </summary>
        protected object CreateSampleInstance(Type type)
        {
            var instance = Activator.CreateInstance(type);
            var properties = type.GetProperties();
            
            foreach (var propertyInfo in properties)
            {
                object value;

                if (propertyInfo.PropertyType == typeof(DateTime))
                    value = DateTime.Now;
                else if (propertyInfo.PropertyType == typeof(QualaNor.SensorTypes.Models.GpsLocation))
                    value = new QualaNor.SensorTypes.Models.GpsLocation();

                else value = propertyInfo.PropertyType.GetDefaultValue();

                propertyInfo.SetValue(instance, value);
            }

            return instance;
        }
    }
}
