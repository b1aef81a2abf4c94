/*
 * Classifies handlers by an ordinal substring match on the name or by their storage type.
 */
using System;

namespace QualaNor.TableStorage
{
    public static class HandlerInfoExtensions
    {
        private const string Token = "_Average_";

        public static bool IsAverageHandler(this HandlerInfo handlerInfo)
        {
            // The match is case-sensitive, and a null Name throws.
            return handlerInfo.Name.IndexOf(Token, StringComparison.Ordinal) >= 0;
        }

        public static bool IsLogMessage(this HandlerInfo handlerInfo)
        {
            return handlerInfo.StorageType == typeof(LogMessage);
        }
    }
}
