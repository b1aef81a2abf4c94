/*
 * Decides from a SavedChangesEventArgs whether this paging subscription applies, returning a bool.
 */
using Sylenix.Observable.EventArguments;

namespace QualaNor.Core.DbQuerying;
public interface IDbPagingSubscriptionFilter
{
    bool IsApplicable(SavedChangesEventArgs args);
}
