using Sylenix.Observable;
using Sylenix.Observable.EventArguments;

namespace QualaNor.Core.DbQuerying;

/// <summary>
/// Decides whether a save should rerun a subscribed query, using entities of one type and optional
/// selected values.
/// </summary>
public class DbPagingSubscriptionFilter<TSubscriptionEntity> : IDbPagingSubscriptionFilter
{
    private readonly Func<TSubscriptionEntity, object>[] selectors;

    public DbPagingSubscriptionFilter(params Func<TSubscriptionEntity, object>[] selectors)
    {
        this.selectors = selectors;
    }

    public bool IsApplicable(SavedChangesEventArgs args)
    {
        if (selectors.Length == 0)
        {
            // Any changes to an entity of the target type are enough to trigger an update,
            // because we don't know what the result set might have been changed.
            return args.AllChangedEntities.Any(e => e is TSubscriptionEntity);
        }

        // Only modified entries are compared by their selected values. When selectors are given,
        // adds and deletes alone do not match.
        var entities = args.ModifiedItems.Where(m => m.Entity is TSubscriptionEntity);
        if (entities.Any())
        {
            // Check if any of the subscribed properties on the updated entity have changed.
            // If only unsubscribed properties were changed, updates won't be sent to the client.
            foreach (var entity in entities)
            {
                var oldEntity = (TSubscriptionEntity)entity.OriginalEntity;
                var newEntity = (TSubscriptionEntity)entity.Entity;
                foreach (var selector in selectors)
                {
                    var oldValue = selector(oldEntity);
                    var newValue = selector(newEntity);
                    // Object.Equals is used so that boxed value types compare by value and nulls
                    // compare safely.
                    var hasChanged = !Equals(oldValue, newValue);
                    if (hasChanged)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }
}
