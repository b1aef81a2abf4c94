/*
 * Decides whether an exception looks like a passing network problem: cancellations, timeouts,
 * socket and I/O errors, or an HTTP request failure caused by one of the last three.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;

namespace QualaNor.Core.Extensions
{
    public static class ExceptionExtensions
    {
        public static bool IsTransientNetworkFailure(this Exception exception)
        {
            if (exception is OperationCanceledException || exception is TimeoutException || exception is SocketException || exception is IOException)
            {
                return true;
            }

            // Only the direct InnerException is checked, so a socket error wrapped two levels deep
            // returns false.
            return exception is HttpRequestException httpRequestException
                && (httpRequestException.InnerException is SocketException || httpRequestException.InnerException is IOException || httpRequestException.InnerException is TimeoutException);
        }
    }
}
