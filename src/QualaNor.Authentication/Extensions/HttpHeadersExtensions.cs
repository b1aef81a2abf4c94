/*
 * Writes a token into outgoing HttpHeaders and reads it back from an incoming header dictionary,
 * both under the same single-character header name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using Microsoft.Extensions.Primitives;

namespace QualaNor.Authentication.Extensions {
    public static class HttpHeadersExtensions {
        private const string TOKEN_HEADER_NAME = "T";

        public static void AddToken(this HttpHeaders headers, string token) {
            headers.Add(TOKEN_HEADER_NAME, token);
        }
        
        public static string GetToken(this IDictionary<string, StringValues> headers)
        {
            string token = null;

            // A missing header yields null, and when the header has several values only the first
            // is returned.
            if (headers.TryGetValue(TOKEN_HEADER_NAME, out var strings)) {
                token = strings.FirstOrDefault();
            }

            return token;
        }
    }
}
