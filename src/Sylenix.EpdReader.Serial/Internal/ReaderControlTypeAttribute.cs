/*
 * Attribute on InfraRedReaderType members that names the ReaderControlBase subclass
 * SerialEpdReader creates for that type. At most one is allowed per field.
 */
using System;
using JetBrains.Annotations;

namespace Sylenix.EpdReader.Serial.Internal;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public class ReaderControlTypeAttribute:Attribute
{
    public ReaderControlTypeAttribute([NotNull] Type readerType)
    {
        ReaderType = readerType;
    }

    [NotNull]
    public Type ReaderType { get; private set; }
}
