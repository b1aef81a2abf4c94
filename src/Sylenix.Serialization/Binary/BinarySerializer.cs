/*
 * Converts objects to and from a flat binary layout by reflecting over their public instance
 * properties in FieldOrder order. Serialize creates a ByteWriter, and SerializeClass and
 * SerializeProperty recurse through nested objects and arrays, writing primitives with
 * ByteWriter.Write. Deserialize creates the target with its parameterless constructor, and
 * DerializeClass and DeserializeProperty fill it from a ByteReader. A type can take over a whole
 * object through IBinarySerializable, or a single property through IBinarySerializeProperty and
 * IBinaryDeserializeProperty; when those hooks return false, the reflective path runs instead.
 * Arrays carry no length in the stream, so reading one needs a FieldCount or FieldLength attribute
 * naming an earlier property.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Sylenix.CS.Universal.Converters;
using Sylenix.Reflection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

using Newtonsoft.Json.Linq;
using LogHelper = Sylenix.Logging.LogHelper;

namespace Sylenix.Serialization.Binary
{
    public static class BinarySerializer
    {
        #region Logging

        /// <summary>
        /// Resolved through LogHelper on every access rather than held in a field.
        /// </summary>
        static ILogger log { get { return LogHelper.GetLogger(typeof(BinarySerializer)); } }

        #endregion Logging

        /// <summary>
        /// Serializes the object to byte array
        /// </summary>
        /// <param name="source"></param>
        /// <param name="context"></param>
        /// <param name="depth"></param>
        /// <returns></returns>
        public static byte[] Serialize(object source, object context = null, int depth = 0)
        {
            var targetType = source?.GetType();

            // A null source yields a null array rather than an empty one, so callers such as
            // SizeOf must not pass null.
            byte[] result = null;
            if (source != null)
            {
                using (ByteWriter byteWriter = new ByteWriter())
                {
                    // The writer starts empty in growable mode, and the whole object graph is
                    // written before ToArray copies the bytes out.
                    Serialize(byteWriter, source, context, depth);
                    result = byteWriter.ToArray();
                }

                log.Trace(m => m("Serialized object of type '{0}' to a byte array. (bytes: {1})", targetType.FullName, HexConverter.ToString(result)));
            }
            
            return result;
        }

        /// <summary>
        /// Serializes the object to byte array
        /// </summary>
        /// <param name="byteWriter"></param>
        /// <param name="source"></param>
        /// <param name="context"></param>
        /// <param name="depth"></param>
        public static void Serialize(ByteWriter byteWriter, object source, object context = null, int depth = 0)
        {
            if (source != null)
            {
                var sourceType = source.GetType();

                log.Trace(m => m("Serializing object of type '{0}' to a byte array...", sourceType.FullName));

                try
                {
                    // When no context is given, the root object itself becomes the context passed
                    // to every hook down the tree. A failure at any depth is rewrapped with the
                    // root type name, so callers see an InvalidOperationException whose inner
                    // exception holds the cause.
                    SerializeClass(byteWriter, context ?? source, source, depth);
                }
                catch (Exception exc)
                {
                    var message = $"An error occurred when serializing an object of type '{sourceType.FullName}'. {exc.Message}";

                    throw new InvalidOperationException(message, exc);
                }
            }
            else
            {
                log.Trace(m => m("Serialized object of type '{0}' to a byte array. The value to be serialized was null, so a null byte array is being returned.", source));
            }
        }

        static int SerializeClass(ByteWriter byteWriter, object context, object source, int depth)
        {
            var bytesWritten = 0;

            var sourceType = source.GetType();

            var startPosition = byteWriter.Position;

            // if the serializeable type object wants read/write so be it
            var customSerializer = source as IBinarySerializable;

            log.Trace(m => m("{0}{1} ({2}){3}", "| ".PadLeft(depth * 2), sourceType.Name, byteWriter.Position, customSerializer != null ? "*" : ""));

            // When the IBinarySerializable hook returns true, the object has written itself. When
            // it returns false, the reflective path below runs from wherever the hook left the
            // writer position.
            if (customSerializer != null && customSerializer.Serialize(byteWriter, context, depth + 1))
            {
                // do nothing
            }
            else
            {
                if (source != null)
                {
                    // length property
                    var properties = sourceType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                        .Where(m => m.CanRead && m.CanWrite)
                        .OrderBy(m => m.GetAttribute<FieldOrderAttribute>()?.Order ?? 0).ToArray();

                    // Only properties with both a getter and a setter are written. They are sorted
                    // by FieldOrder, with unmarked ones counting as 0, and OrderBy is stable, so
                    // ties keep the order reflection returns.
                    string lengthProperty = null;
                    // The first FieldLength attribute that carries a name, in field order, decides
                    // which property is treated as the length field; later named attributes are
                    // not consulted.
                    foreach (var property in properties)
                    {
                        var fieldLength = property.GetCustomAttribute<FieldLength>();
                        if (fieldLength != null && fieldLength.HasName())
                        {
                            lengthProperty = fieldLength.Name;
                            break;
                        }
                    }

                    int lengthStart = 0;
                    int lengthBytes = 0;
                    int lengthValue = 0;

                    foreach (var property in properties)
                    {
                        // Back-filling happens only when the named length property is also the
                        // very first property in field order; elsewhere it is written and counted
                        // as an ordinary field. Its first write here is a placeholder holding
                        // whatever value the object currently has, and its size is kept out of
                        // lengthValue.
                        if (lengthProperty != null && properties[0] == property && property.Name == lengthProperty)
                        {
                            // retain reference back to the first property (length field), save it's starting position and skip it
                            log.Trace(m => m("Detected first property is length, assuming to set it to number of bytes for the rest of the structure."));
                            lengthStart = byteWriter.Position;
                            lengthBytes = SerializeProperty(byteWriter, context, source, property, depth + 1);
                        }
                        else
                        {
                            int byteSize = SerializeProperty(byteWriter, context, source, property, depth + 1);
                            
                            log.Trace(m => m("{0}{1} ({2},+{3})", "| ".PadLeft((depth + 1) * 2), property.Name, byteWriter.Position - byteSize, byteSize));

                            // lengthValue sums the bytes of every property after the length field,
                            // including nested objects and arrays, not only the field that carries
                            // the FieldLength attribute.
                            lengthValue += byteSize;
                        }
                    }

                    // lengthBytes is 0 when the length property was null or of a type Write cannot
                    // encode, and then nothing is patched. Example: a ushort Length first (2
                    // bytes), then an int (4 bytes) and a 3-byte array, gives lengthValue 7, so
                    // Length becomes 7 and its 2 bytes are rewritten in place.
                    if (lengthProperty != null && lengthBytes > 0)
                    {
                        // update Length property and write it to the stream
                        var lengthPropertyInfo = properties[0];

                        // The computed length is stored on the source object itself, so
                        // serializing mutates it; ChangeType throws OverflowException if the total
                        // does not fit the property type.
                        var converted = Convert.ChangeType(lengthValue, lengthPropertyInfo.PropertyType);
                        lengthPropertyInfo.SetValue(source, converted);

                        int currentPos = byteWriter.Position;
                        // For a fixed-size primitive, the rewrite covers exactly the placeholder
                        // bytes. The position is then restored so that later writes continue at
                        // the end.
                        byteWriter.SetPosition(lengthStart);
                        SerializeProperty(byteWriter, context, source, lengthPropertyInfo, depth + 1);
                        byteWriter.SetPosition(currentPos);
                    }
                }
                else
                {
                    log.Trace(m => m("Skipping null value on type '{0}' ", sourceType.FullName));
                }
            }
            return bytesWritten;
        }

        static int SerializeProperty(ByteWriter byteWriter, object context, object source, PropertyInfo property, int depth)
        {
            var bytesWritten = 0;

            var startPosition = byteWriter.Position;

            var sourceType = source.GetType();

            // if the source object wants to read/write the property itself, so be it
            var customSerializer = source as IBinarySerializeProperty;

            // The value is read before the hook runs. A hook that returns true has already written
            // this property, so nothing more is emitted here.
            var sourceProperty = property.GetValue(source);
            if (customSerializer != null && customSerializer.SerializeProperty(byteWriter, context, property))
            {
                // do nothing
            }
            else
            {
                if (sourceProperty != null)
                {
                    Type propertyType = property.PropertyType;

                    if (propertyType.IsEnum)
                    {
                        // Boxed enums match none of ByteWriter.Write's type cases, so they are
                        // converted to the underlying integer type first and take that type's
                        // width.
                        sourceProperty = Convert.ChangeType(sourceProperty, Enum.GetUnderlyingType(propertyType));
                    }

                    // Write returns 0 for any type it cannot encode, which routes arrays and class
                    // objects to the recursive branches below. An empty string also writes 0 bytes
                    // and, being a class, then goes through SerializeClass, which finds no
                    // writable properties on string and adds nothing. A struct Write cannot encode
                    // is neither an array nor a class, so it adds no bytes.
                    var length = byteWriter.Write(sourceProperty);
                    if (length == 0)
                    {
                        if (propertyType.IsArray)
                        {
                            // Array elements get no count or length prefix. Each element Write can
                            // encode is written directly, and any other element is serialized as a
                            // nested object.
                            foreach (var value in (Array)sourceProperty)
                            {
                                // Value elements are written as values, as the reader reads them.
                                if (byteWriter.Write(value) == 0)
                                    SerializeClass(byteWriter, context, value, depth);
                            }
                        }
                        else if (propertyType.IsClass)
                        {
                            SerializeClass(byteWriter, context, sourceProperty, depth);
                        }
                    }
                }
            }

            // The size is measured from the writer position, so it includes every nested byte;
            // SerializeClass relies on this to total the length field.
            bytesWritten = byteWriter.Position - startPosition;

            return bytesWritten;
        }

        /// <summary>
        /// Deserializes a byte array to an instance of <see cref="T"/>.
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static object Deserialize(byte[] bytes, Type targetType, object context = null)
        {
            log.Trace(m => m("Deserializing bytes to an object of type '{0}'... (bytes: {1})", targetType.FullName, HexConverter.ToString(bytes)));

            object result;
            try
            {
                using (var reader = new ByteReader(bytes))
                {
                    // Activator.CreateInstance needs a public parameterless constructor on
                    // targetType. Without a context, this fresh root object is passed as the
                    // context to every hook.
                    result = Activator.CreateInstance(targetType);
                    DerializeClass(context ?? result, result, reader);
                }
            }
            catch (Exception exc)
            {
                // Errors from any depth, including reads that run past the end of the array, are
                // rewrapped with the whole input shown as hex.
                var message = $"An error occurred when deserializing an object of type '{targetType.FullName}' from the following bytes: {HexConverter.ToString(bytes)}";

                throw new InvalidOperationException(message, exc);
            }

            log.Trace(m => m("Deserialized bytes to an object of type '{0}'.", targetType));

            return result;
        }

        /// <summary>
        /// Deserializes a class
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="target"></param>
        /// <param name="depth"></param>
        /// <returns></returns>
        public static bool DerializeClass(object context, object target, ByteReader reader, int depth = 0)
        {
            var type = target.GetType();

            var startPosition = reader.Position;

            // When the IBinarySerializable hook returns true, it has consumed its own bytes and no
            // properties are read by reflection.
            var customDeserizalizer = target as IBinarySerializable;
            if (customDeserizalizer != null && customDeserizalizer.Deserialize(reader, context))
            {
                // do nothing
            }
            else
            {
                // Properties are selected by setter alone, while serialization also requires a
                // getter, so the two sides line up only for properties that have both. The same
                // FieldOrder sort must match the writer's order.
                var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(m => m.CanWrite)
                    .OrderBy(m => m.GetAttribute<FieldOrderAttribute>()?.Order ?? 0);

                foreach (var property in properties)
                {
                    var currentPosition = reader.Position;

                    // DeserializeProperty returns true on every path that does not throw, so each
                    // property read is logged.
                    if (BinarySerializer.DeserializeProperty(context, target, property, reader, depth))
                    {
                        log.Trace(m => m("{0}{1} ({2},+{3})", "| ".PadLeft((depth + 1) * 2), property.Name, reader.Position, reader.Position - currentPosition));
                    }
                }
            }

            log.Trace(m => m("{0}{1} ({2}, +{3}){4}, {5}", "| ".PadLeft(depth * 2), type.Name, reader.Position, reader.Position - startPosition, customDeserizalizer != null ? "*" : "", JsonConvert.SerializeObject(target)));

            return true;
        }

        /// <summary>
        /// Deserizalize a property
        /// </summary>
        /// <param name="context"></param>
        /// <param name="target"></param>
        /// <param name="property"></param>
        /// <param name="reader"></param>
        /// <param name="depth"></param>
        /// <returns></returns>
        static bool DeserializeProperty(object context, object target, PropertyInfo property, ByteReader reader, int depth)
        {
            var customDeserializeProperty = target as IBinaryDeserializeProperty;
            var type = target.GetType();

            object propertyValue = null;

            // A target implementing IBinaryDeserializeProperty may read the property itself; when
            // it returns true, its out value is assigned and reflection is skipped.
            if (customDeserializeProperty != null && customDeserializeProperty.DeserializeProperty(reader, context, property, out propertyValue))
            {
                property.SetValue(target, propertyValue);
            }
            else
            {
                var propertyType = property.PropertyType;

                // deserializing arrays
                if (propertyType.IsArray)
                {
                    var elementType = propertyType.GetElementType();

                    var getFieldCount = property.GetCustomAttribute<FieldCount>();
                    var useCount = getFieldCount != null;

                    var getFieldLength = property.GetCustomAttribute<FieldLength>();

                    // An array property must carry FieldCount, giving an element count, or
                    // FieldLength, giving a byte length. The property it names must come earlier
                    // in field order, so that it already holds its deserialized value.
                    var propertyLength = getFieldCount != null ?
                        Convert.ToInt32(type.GetRuntimeProperty(getFieldCount.Name).GetValue(target)) :
                        Convert.ToInt32(type.GetRuntimeProperty(getFieldLength.Name).GetValue(target));

                    var remainingProperties = new ArrayList();

                    var arrayPosition = reader.Position;

                    var remainingBytes = reader.Length - arrayPosition;
                    // The same byte bound applies in both modes, so even an element count may not
                    // exceed the bytes left. Example: with 16 bytes and the reader at 10, 6
                    // remain, so a declared 6 passes and 7 throws.
                    if (propertyLength < 0 || propertyLength > remainingBytes)
                    {
                        throw new InvalidOperationException(string.Format("Array property {0} on class of type {1} declares {2} {3}, but only {4} bytes remain.", property.Name, type.Name, propertyLength, useCount ? "elements" : "bytes", remainingBytes));
                    }

                    var i = 0;
                    // Count mode reads exactly propertyLength elements; length mode reads until
                    // the reader reaches arrayPosition plus propertyLength. Example: a FieldLength
                    // of 6 over ushort elements reads three of them. An element that straddles the
                    // end is still read whole, so with 4-byte elements the loop reads two and ends
                    // at offset 8.
                    while (useCount ? i < propertyLength : reader.Position < arrayPosition + propertyLength)
                    {
                        var elementPosition = reader.Position;

                        // Strings are excluded because string has no parameterless constructor;
                        // they are read as zero-terminated values by ByteReader instead.
                        if (elementType.IsClass && elementType != typeof(string))
                        {
                            var elementObject = Activator.CreateInstance(elementType);
                            if (DerializeClass(context, elementObject, reader, depth + 1))
                            {
                                remainingProperties.Add(elementObject);
                            }
                        }
                        else if (DeserializeValueType(reader, elementType, out object value))
                        {
                            remainingProperties.Add(value);
                        }

                        // In length mode, an element that consumes no bytes would never move the
                        // reader toward the end, so it throws. An example is a hook that returns
                        // true without reading.
                        if (!useCount && reader.Position == elementPosition)
                        {
                            throw new InvalidOperationException(string.Format("Array property {0} on class of type {1} contains an element that occupies no bytes.", property.Name, type.Name));
                        }
                        i++;
                    }

                    // ToArray(elementType) builds a typed array, so it can be assigned to the
                    // property.
                    property.SetValue(target, remainingProperties.ToArray(elementType));
                }
                // deserizalizing custom classes
                else if (propertyType.IsClass && propertyType != typeof(string))
                {
                    // The new object is assigned before it is filled; being a reference, it is
                    // filled in place through the property afterwards.
                    var newObject = Activator.CreateInstance(propertyType);

                    property.SetValue(target, newObject);
                    DerializeClass(context, newObject, reader, depth + 1);
                }
                // reading basic value types
                else if (DeserializeValueType(reader, propertyType, out propertyValue))
                {
                    property.SetValue(target, propertyValue);
                }
                else
                {
                    throw new NotSupportedException(string.Format("Property type {0} is not supported on class of type {1}", propertyType.Name, type.Name));
                }
            }

            return true;
        }

        /// <summary>
        /// deserializing value types
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="propertyType"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        static bool DeserializeValueType(ByteReader reader, Type propertyType, out object result)
        {
            if (propertyType.IsEnum)
            {
                // otherwise values that are not specified in enum is not deserialized
                propertyType = propertyType.GetEnumUnderlyingType();
            }
            // ByteReader.Read reports true even for types it does not handle, leaving result null
            // and the position unchanged.
            var read = reader.Read(propertyType, out result);
            return read;
        }

        /// <summary>
        /// Serializes the type of object and returns number of bytes it took up
        /// This may not work for objects with length and references to other objects
        /// if the length depends on the serialized objects properties.
        /// e.g. MemoryAddress has an Length that depends on some logic
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static long SizeOf<T>(T obj) where T : class
        {
            // Serializes the whole object to measure it, so obj must not be null, and any
            // back-filled length property on it is updated as a side effect.
            var bytes = BinarySerializer.Serialize(obj);
            return bytes.Length;
        }

        /// <summary>
        /// Deserializes a byte array to an instance of <see cref="T"/>.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static T Deserialize<T>(byte[] bytes) where T : class, new()
        {
            // The new() constraint mirrors the parameterless constructor Deserialize needs to
            // create the root.
            var result = (T)Deserialize(bytes, typeof(T));
            return result;
        }
    }
}
