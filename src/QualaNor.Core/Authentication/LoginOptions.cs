/*
 * Login settings. Default returns a new instance on each call, so changing one copy never affects
 * another.
 */
using System;

namespace QualaNor.Core.Authentication
{
    public class LoginOptions
    {
        public bool IsSessionEnabled { get; set; } = true;
        public DateTimeOffset? OverrideSessionDateExpiry { get; set; }

        public static LoginOptions Default {
            get { return new LoginOptions(); }
        }
    }
}
