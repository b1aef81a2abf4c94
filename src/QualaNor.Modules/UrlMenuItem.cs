/*
 * A menu entry that links to a URL. Two entries are equal when their Title and Url match, which
 * lets Union drop duplicates when MenuBuilder merges groups.
 */
namespace QualaNor.Modules
{
    [Sylenix.CS.Attributes.JSViewModel]
    public class UrlMenuItem : MenuItem
    {
        public UrlMenuItem()
        { }
        
        public UrlMenuItem(string title, string? hint = null) : base(title, hint)
        { }

        [Sylenix.CS.Attributes.Display(name: "UrlMenuItem_Url", typeof(Resources.LocalizedText))]
        public string? Url { get; set; }

        /// <summary>
        /// Hint, Icon, Order and the sys-admin flag are ignored, so an entry that differs only in
        /// these still counts as a duplicate.
        /// </summary>
        public override bool Equals(object? obj)
            => obj is UrlMenuItem u
                    && Title == u.Title
                    && Url == u.Url;
         
        public override int GetHashCode()
            => HashCode.Combine(Title, Url);
    }
}
