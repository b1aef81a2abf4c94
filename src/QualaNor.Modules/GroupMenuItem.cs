/*
 * A menu entry that holds child menu items; both constructors start with an empty child list, and
 * the children are left out of JSON serialization.
 */
using Newtonsoft.Json;

namespace QualaNor.Modules
{
    [Sylenix.CS.Attributes.JSViewModel]
    public class GroupMenuItem : MenuItem
    {
        public GroupMenuItem()
        {
            Items = [];
        }

        public GroupMenuItem(string title, string? hint = null) : base(title, hint)
        {
            Items = [];
        }

        [JsonIgnore]
        public virtual ICollection<MenuItem> Items { get; set; }
    }
}
