/*
 * Names the SensorSettings type that goes with a class, and checks it when the attribute is
 * constructed.
 */
using Sylenix.CS.Attributes;
using System;

namespace QualaNor.SensorTypes.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class SettingsTypeAttribute : Attribute
    {
        public SettingsTypeAttribute(Type settingsType)
        {
            if (settingsType == null)
            {
                throw new ArgumentNullException("settingsType", "The settings type attribute cannot have a null settings type.");
            }

            // The check creates an instance, so a type without a public parameterless constructor
            // fails here rather than with InvalidCastException.
            if (!(Activator.CreateInstance(settingsType) is SensorSettings))
            {
                throw new InvalidCastException("The settings type must inherit the SensorSettings class.");
            }

            SettingsType = settingsType;
        }

        public Type SettingsType { get; set; }
    }
}
