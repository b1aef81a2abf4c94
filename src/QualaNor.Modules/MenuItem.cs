/*
 * Base type for stored menu entries, holding the display text, icon, nesting level, sort position
 * and sys-admin flag; ToString returns the Title.
 */
using QualaNor.Observable.Models;

namespace QualaNor.Modules
{
    [Sylenix.CS.Attributes.JSViewModel]
    public abstract class MenuItem : DbEntity
        {
            protected MenuItem()
            { }

            protected MenuItem(string title, string? hint)
            {
                Title = title;
                Hint  = hint;
            }

            [Sylenix.CS.Attributes.Display(name: "MenuItem_Title", typeof(Resources.LocalizedText))]
            public string                   Title           { get; set; } = null!;

            public string?                  Hint            { get; set; }

            [Sylenix.CS.Attributes.Display(name: "MenuItem_Icon", typeof(Resources.LocalizedText))]
            public string?                  Icon            { get; set; }

            public int                      Level           { get; set; }

            /// <summary>
            /// Null means unordered; MenuBuilder.Build puts such entries last, while
            /// MenuGroupBuilder.Build puts them first.
            /// </summary>
            public int?                     Order           { get; set; }

            /// <summary>
            /// For URL items this restricts visibility to system admins; when groups merge, the
            /// flag is combined with OR.
            /// </summary>
            public bool                     IsSysAdminOnly  { get; set; }

            public override string ToString()
                => Title;
        }
}
