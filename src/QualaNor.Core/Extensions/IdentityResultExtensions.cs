/*
 * Turns a failed Identity result into a thrown exception, a ValidationException per error, and
 * does nothing when the result succeeded.
 */
using Microsoft.AspNetCore.Identity;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace QualaNor.Core.Extensions
{
    public static class IdentityResultExtensions
    {
        public static void ThrowIfFailed(this IdentityResult identityResult)
        {
            if (!identityResult.Succeeded)
            {
                // The Select is lazy, so Count and First each build new exception objects.
                var exceptions = identityResult.Errors.Select(m => new ValidationException(m.Description));
                // Two or more errors give one AggregateException whose message joins the
                // descriptions with commas; a failed result with no errors reaches First and
                // throws InvalidOperationException.
                if (exceptions.Count() > 1)
                {
                    throw new AggregateException(string.Join(",", exceptions.Select(m => m.Message)), exceptions);
                }

                throw exceptions.First();
            }
        }
    }
}
