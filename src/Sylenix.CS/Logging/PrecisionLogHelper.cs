/*
 * Builds a logger key from a caller key and a type's full name, joined by the separator, after
 * rejecting keys that are null, empty or contain the separator.
 */
using Microsoft.Extensions.Logging;
using System;

namespace Sylenix.Logging
{
    public class PrecisionLogHelper
    {
        public const char seperator = ';';

        public static ILogger GetLogger<T>(string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key", "The key cannot be null.");
            }
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("The key cannot be empty.");
            }
            if (key.Contains(seperator.ToString()))
            {
                var message = string.Format("The key \"{0}\" is invalid. A key must not contain '{1}' because this is a the seperator used to identify the table name.",
                    key,
                    seperator
                );
                throw new ArgumentException(message);
            }

            // For key "Orders" and T as System.String, the inner key is "Orders;System.String".
            var innerKey = string.Join(seperator.ToString(), key, typeof(T).FullName);
            var logger = LogHelper.GetLogger(innerKey);
            return logger;
        }
    }
}
