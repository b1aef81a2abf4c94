namespace System
{
    public static partial class DateTimeOffsetExtensions
    {
        /// <summary>
        /// Reads a date and time entered by the user in the offset of the stored value, so that
        /// both sides of a comparison share one offset.
        /// </summary>
        public static DateTimeOffset OffsetDateFromDateTime(this DateTimeOffset offsetDate, DateTime dateTime)
            => new DateTimeOffset(DateTime.SpecifyKind(dateTime, DateTimeKind.Unspecified), offsetDate.Offset);
    }
}
