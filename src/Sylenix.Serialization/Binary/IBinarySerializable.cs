namespace Sylenix.Serialization.Binary
{
    /// <summary>
    /// Interface used to override custom serialization/deserialization methods on classes.
    /// Will be called instead of standard reflection to gather class fields
    /// </summary>
    public interface IBinarySerializable
    {
        /// <summary>
        /// Writes this instance to byteWriter; depth gives the nesting level and the return value
        /// reports success.
        /// </summary>
        bool Serialize(ByteWriter byteWriter, object context, int depth);
        /// <summary>
        /// Fills this instance from reader and returns whether it succeeded.
        /// </summary>
        bool Deserialize(ByteReader reader, object context);
    }
}
