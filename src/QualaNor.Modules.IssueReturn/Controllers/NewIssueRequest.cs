using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;

namespace QualaNor.Modules.IssueReturn.Controllers
{
    /// <summary>
    /// New issue request view model.
    /// </summary>
    [JSViewModel]
    public class NewIssueRequest
    {
        /// <summary>
        /// Gets or sets the assets to issue.
        /// </summary>
        /// <value>
        /// The assets to issue.
        /// </value>
        public Asset[]? Assets { get; set; }

        /// <summary>
        /// Gets or sets the Asset ids.
        /// </summary>
        /// <value>
        /// The assets Asset ids.
        /// </value>
        public Guid[]? AssetIds { get; set; }

        /// <summary>
        /// Gets or sets the activity.
        /// </summary>
        /// <value>
        /// The activity.
        /// </value>
        public Activity? Activity { get; set; }

        /// <summary>
        /// Gets or sets the activity ID.
        /// </summary>
        /// <value>
        /// The activity ID.
        /// </value>
        public Guid? ActivityId { get; set; }

        /// <summary>
        /// Gets or sets the zone.
        /// </summary>
        /// <value>
        /// The zone.
        /// </value>
        public Zone? Zone { get; set; }

        /// <summary>
        /// Gets or sets the zone ID.
        /// </summary>
        /// <value>
        /// The zone ID.
        /// </value>
        public Guid? ZoneId { get; set; }

        /// <summary>
        /// Gets or sets the user to issue.
        /// </summary>
        /// <value>
        /// The user to issue.
        /// </value>
        public User? User { get; set; }

        /// <summary>
        /// Gets or sets the user ID to issue.
        /// </summary>
        /// <value>
        /// The user ID to issue.
        /// </value>
        public Guid? UserId { get; set; }
    }
}
