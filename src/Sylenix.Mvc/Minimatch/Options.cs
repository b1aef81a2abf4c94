using System.Text.RegularExpressions;

namespace Minimatch
{
    /// <summary>
    /// Minimatch options
    /// </summary>
    public class Options
    {
        /// <summary>
        /// Don't treat a pattern as a comment when the first character is a # character.
        /// <para>Default = <see langword="false" />.</para>
        /// </summary>
        /// <value>The value of NoComment.</value>
        public bool NoComment { get; set; }

        /// <summary>
        /// Disables "negation" options.
        /// <para>Default = <see langword="false" />.</para>
        /// </summary>
        /// <value>The value of NoNegate.</value>
        public bool NoNegate { get; set; }

        /// <summary>
        /// Disable brace expansion.
        /// <para>Default = <see langword="false" />.</para>
        /// </summary>
        /// <value>The value of NoBrace.</value>
        public bool NoBrace { get; set; }

        /// <summary>
        /// Disable "globstar" option.
        /// <para>Default = <see langword="false" />.</para>
        /// </summary>
        /// <value>The value of NoGlobStar.</value>
        public bool NoGlobStar { get; set; }

        /// <summary>
        /// Perform case-insensitive matching.
        /// <para>Default = <see langword="false" />.</para>
        /// </summary>
        /// <value>The value of NoCase.</value>
        public bool NoCase { get; set; }

        /// <summary>
        /// Disable "extglob" style parenthetical expressions.
        /// <para>Default = <see langword="false" />.</para>
        /// </summary>
        /// <value>The value of NoExt.</value>
        public bool NoExt { get; set; }

        /// <summary>
        /// Dot files and travel are not skipped during repetition operators.
        /// <para>Default = <see langword="false" />.</para>
        /// </summary>
        /// <value>The value of Dot.</value>
        public bool Dot { get; set; }

        /// <summary>
        /// Disables pattern/path supplied as null throws exception option to ensure backwards compatablitiy.
        /// <para>Default = <see langword="false" />.</para>
        /// </summary>
        /// <value>The value of NoNull.</value>
        public bool NoNull { get; set; }

        /// <summary>
        /// Treat a negated pattern as if the negation were not present.
        /// <para>Default = <see langword="false" />.</para>
        /// </summary>
        /// <value>The value of FlipNegate.</value>
        public bool FlipNegate { get; set; }

        /// <summary>
        /// If set, then patterns without slashes will be matched
        /// against the basename of the path if it contains slashes.  For example,
        /// "a?b" would match the path "/xyz/123/acb", but not "/xyz/acb/123".
        /// <para>Default = <see langword="false" />.</para>
        /// </summary>
        /// <value>The value of MatchBase.</value>
        public bool MatchBase { get; set; }

        /// <summary>
        /// Gets the regex options of current configuration.
        /// </summary>
        /// <value>The regex options.</value>
        internal RegexOptions RegexOptions
        {
            // Only NoCase feeds the regex options; every other flag here has no effect on them.
            // IgnoreCase reads and writes NoCase, so setting either one switches this to
            // IgnoreCase. The value is computed on each read, so a change to NoCase or IgnoreCase
            // is picked up the next time it is read.
            get
            {
                // No other RegexOptions are ever combined in, so callers get exactly IgnoreCase or
                // None. For example, NoCase = true with Dot = true and MatchBase = true still
                // yields only IgnoreCase. With every flag at its default of false the result is
                // None.
                if (NoCase) return RegexOptions.IgnoreCase;
                else return RegexOptions.None;
            }
        }

        /// <summary>
        /// Allow search patterns to contain windows paths.
        /// <para>Default = <see langword="false" />.</para>
        /// </summary>
        /// <value>The value of AllowWindowsPaths.</value>
        public bool AllowWindowsPaths { get; set; }

        /// <summary>
        /// Ignores the case.
        /// </summary>
        /// <value><c>true</c> if ignore case; otherwise, <c>false</c>.</value>
        public bool IgnoreCase { get { return NoCase; } set { NoCase = value; } }
    }
}
