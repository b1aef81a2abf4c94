/*
 * Abstract notification target addressed by a URL, which also serves as its display text.
 */
using Sylenix.CS.Attributes;

namespace QualaNor.Core.DbModels.Abstract
{
    [JSViewModel]
    public abstract class HttpTarget : NotificationTarget
    {
        protected HttpTarget()
        {
        }

        public virtual string Url { get; set; }

        public override string ToString()
        {
            return Url;
        }
    }
}
