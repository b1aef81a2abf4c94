/*
 * Names the SensorResult type that goes with a class, and rejects any other type when the
 * attribute is constructed.
 */
using Sylenix.CS.Attributes;
using System;

namespace QualaNor.SensorTypes.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ResultsTypeAttribute : Attribute
    {
        public ResultsTypeAttribute(Type sensorResultsType)
        {
            if (sensorResultsType == null)
            {
                throw new ArgumentNullException("sensorResultsType", "The results type attribute cannot have a null sensor results type.");
            }

            // The check builds a throwaway instance, so the type needs a public parameterless
            // constructor, or Activator throws before this cast test runs.
            if (!(Activator.CreateInstance(sensorResultsType) is SensorResult))
            {
                throw new InvalidCastException("The sensor results type must inherit the SensorResult class.");
            }

            ResultsType = sensorResultsType;
        }

        public Type ResultsType { get; set; }
    }
}
