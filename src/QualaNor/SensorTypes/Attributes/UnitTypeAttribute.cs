/*
 * Ties a property or field to a units type, which must implement some closed form of IUnitType<>.
 * The check runs when the attribute is built.
 */
using QualaNor.SensorTypes.Units;
using System;
using System.Linq;
using System.Reflection;

namespace QualaNor.SensorTypes.Attributes
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class UnitTypeAttribute : Attribute
    {
        public UnitTypeAttribute(Type unitsType)
        {
            if (unitsType == null)
            {
                throw new ArgumentNullException("unitsType", "The units type passed in to the UnitTypeAttribute cannot be null.");
            }

            var interfaces = unitsType.GetTypeInfo().ImplementedInterfaces;
            var targetType = typeof(IUnitType<>);

            // Each implemented interface is reduced to its open generic form and compared with
            // IUnitType<>, so a type implementing IUnitType<T> passes for any T.
            if (!interfaces.Select(m => m.GetGenericTypeDefinition()).Contains(targetType.GetGenericTypeDefinition()))
            {
                throw new ArgumentException("The units type passed in to the UnitTypeAttribute must inherit Units.IUnitType<>.", nameof(unitsType));
            }

            UnitsType = unitsType;
        }

        public Type UnitsType { get; set; }

        /// <summary>
        /// The short type name, without the namespace.
        /// </summary>
        public string UnitsTypeName => UnitsType.Name;
    }
}
