/*
 * Relationship states as separate bit values; the shown code only compares them for equality.
 */
namespace Sylenix.Observable.EventArguments
{
	public enum RelationshipState
	{
		Detached = 1,
		Unchanged = 2,
		Added = 4,
		Deleted = 8,
		Modified = 16
	}
}
