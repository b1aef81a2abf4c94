using System;

namespace QualaNor.Core.Extensions
{
    public static class GuidExtensions
    {
        /// <summary>
        /// True for null and for Guid.Empty.
        /// </summary>
        public static bool IsNullOrEmpty(this Guid? value) => value is null || value.Value == Guid.Empty;
    }
}
