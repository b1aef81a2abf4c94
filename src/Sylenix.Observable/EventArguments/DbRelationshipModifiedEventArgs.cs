/*
 * Describes one change to a link between two entities, with its state.
 */
namespace Sylenix.Observable.EventArguments
{
	public class DbRelationshipModifiedEventArgs
	{
		public object Entity1 { get; set; }
		public object Entity2 { get; set; }

		public RelationshipState State { get; set; }
	}
}
