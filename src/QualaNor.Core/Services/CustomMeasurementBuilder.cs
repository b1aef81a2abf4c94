/*
 * Creates runtime subclasses of Measurement from a CustomSensorType. It emits them into a run-only
 * dynamic assembly named "CustomMeasurements". Each configured property becomes a private backing
 * field plus a public property with emitted get/set accessors. The property also gets unit, order
 * and display attributes, which code reading Measurement properties can find through reflection.
 * The constructor hooks AppDomain.AssemblyResolve so that lookups by the dynamic assembly's name
 * resolve to it. Dispose unhooks the handler, so one instance serves for the life of its host. All
 * types from one instance share one module, so their names must differ.
 */
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Attributes;
using QualaNor.Providers;
using System;
using System.Reflection.Emit;
using System.Reflection;

namespace QualaNor.Core.Services
{
    public class CustomMeasurementBuilder : IDisposable
    {
        private AssemblyBuilder assemblyBuilder;
        private ModuleBuilder moduleBuilder;
        /// <summary>
        /// The delegate is kept in a field so Dispose can remove this exact handler from the event.
        /// </summary>
        private readonly ResolveEventHandler assemblyResolve;
        public CustomMeasurementBuilder()
        {
            var n = new AssemblyName("CustomMeasurements");
            assemblyBuilder = AssemblyBuilder.DefineDynamicAssembly(
                n,
                AssemblyBuilderAccess.Run);

            moduleBuilder = assemblyBuilder.DefineDynamicModule("MainModule");

            assemblyResolve =
                delegate (object sender, ResolveEventArgs args)
                {
                    var name = new AssemblyName(args.Name);

                    // Only the simple name is compared, so a request for "CustomMeasurements" with
                    // any version or culture matches.
                    if (name.Name == assemblyBuilder.GetName().Name)
                        return assemblyBuilder;

                    // Returning null leaves the lookup to other handlers or lets it fail as
                    // normal.
                    return null;
                };
            AppDomain.CurrentDomain.AssemblyResolve += assemblyResolve;
        }

        /// <summary>
        /// The handler goes with this instance, so a builder made later in the process (by a restarted
        /// host) answers for the name instead.
        /// </summary>
        public void Dispose() => AppDomain.CurrentDomain.AssemblyResolve -= assemblyResolve;

        public Type CreateMeasurementType(CustomSensorType sensorTypeConfiguration, string overrideName = "")
        {
            // A non-empty overrideName replaces the configured MeasurementTypeName. Defining a
            // second type with the same name in this module throws.
            TypeBuilder builder = moduleBuilder.DefineType(string.IsNullOrEmpty(overrideName) ? sensorTypeConfiguration.MeasurementTypeName : overrideName,
                TypeAttributes.Public, typeof(Measurement));

            foreach (var stp in sensorTypeConfiguration.CustomMeasurementConfiguration.CustomMeasurementProperties)
            {
                // For example, a property named "Dose" gets field "_Dose" and accessors "get_Dose"
                // and "set_Dose", since the "_" is shared with the accessor names.
                var fieldName = "_" + stp.Name;
                // TypeName must be the bare name of a type in the System namespace; for example,
                // "Double" resolves to System.Double. Type.GetType returns null when no such type
                // exists.
                var t = Type.GetType("System." + stp.TypeName);

                // Create private backing field.
                FieldBuilder fieldBlder = builder.DefineField(fieldName, t, FieldAttributes.Private);

                // Create public property.
                PropertyBuilder custNamePropBldr = builder.DefineProperty(stp.Name, PropertyAttributes.None, t, null);

                // Unit Type
                if (!string.IsNullOrEmpty(stp.UnitTypeName))
                {
                    // A unit name with no matching type under QualaNor.SensorTypes.Units is
                    // skipped, and the property gets no unit attribute.
                    var unitType = typeof(UnitTypeAttribute).Assembly.GetType("QualaNor.SensorTypes.Units." + stp.UnitTypeName);
                    if (unitType != null)
                    {
                        // The attribute constructor is chosen by its single Type parameter, and
                        // the found unit type is passed as the argument.
                        var unitAttConstructor = typeof(UnitTypeAttribute).GetConstructor(new[] { typeof(Type) });
                        var unitAttributeBuilder = new CustomAttributeBuilder(unitAttConstructor,
                            new object[] { unitType });
                        custNamePropBldr.SetCustomAttribute(unitAttributeBuilder);
                    }
                }

                // Order Attribute
                var orderAttConstructor = typeof(OrderAttribute).GetConstructor(new[] { typeof(double) });
                // Order is cast to double because CustomAttributeBuilder needs arguments that
                // match the constructor's parameter types; for example, Order 3 is passed as 3.0.
                var orderAttributeBuilder = new CustomAttributeBuilder(orderAttConstructor,
                    new object[] { (double)stp.Order });
                custNamePropBldr.SetCustomAttribute(orderAttributeBuilder);

                // Display Name Attribute
                if (!string.IsNullOrWhiteSpace(stp.DisplayName))
                {
                    // Names that are empty or only whitespace are skipped, so such properties
                    // carry no display attribute.
                    var displayAttConstructor = typeof(DisplayAttribute).GetConstructor(new[] { typeof(string) });
                    var displayAttributeBuilder = new CustomAttributeBuilder(displayAttConstructor, new object[] { stp.DisplayName });
                    custNamePropBldr.SetCustomAttribute(displayAttributeBuilder);
                }

                // GET method for property.
                MethodBuilder custNameGetPropMthdBldr = builder.DefineMethod("get" + fieldName, MethodAttributes.Public |
                        MethodAttributes.SpecialName | MethodAttributes.HideBySig, t, Type.EmptyTypes);

                // The getter takes no arguments and returns the field's value.
                ILGenerator custNameGetIL = custNameGetPropMthdBldr.GetILGenerator();

                custNameGetIL.Emit(OpCodes.Ldarg_0);                // Load Me
                custNameGetIL.Emit(OpCodes.Ldfld, fieldBlder);          // Load Me.[fieldBlder]
                custNameGetIL.Emit(OpCodes.Ret);                    // Return the property value that is now at the top of the stack

                // SET method for property.
                MethodBuilder custNameSetPropMthdBldr = builder.DefineMethod("set" + fieldName, MethodAttributes.Public |
                        MethodAttributes.SpecialName | MethodAttributes.HideBySig, null, new[] { t });

                // The setter takes one argument of the property's type and stores it in the
                // backing field.
                ILGenerator custNameSetIL = custNameSetPropMthdBldr.GetILGenerator();

                custNameSetIL.Emit(OpCodes.Ldarg_0);                // Load Me
                custNameSetIL.Emit(OpCodes.Ldarg_1);                // Load the input value onto the stack
                custNameSetIL.Emit(OpCodes.Stfld, fieldBlder);          // Set fieldBlder to the input value
                custNameSetIL.Emit(OpCodes.Ret);                    // Return

                // These calls bind the accessors to the property. Without them, the property would
                // exist but have no getter or setter.
                custNamePropBldr.SetGetMethod(custNameGetPropMthdBldr);
                custNamePropBldr.SetSetMethod(custNameSetPropMthdBldr);
            }

            // CreateType finishes the type, and after this the builder can no longer be changed.
            // The returned Type is public and derives from Measurement.
            var measurementType = builder.CreateType();

            return measurementType;
        }
    }
}
