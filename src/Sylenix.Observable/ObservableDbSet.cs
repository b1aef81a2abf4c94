/*
 * Gives a live, filtered view of one entity set. A subscription holds a reflected context property
 * and a predicate, and builds query responses from a context. On every save event it works out
 * which entities entered, left or changed within its filter. Each instance attaches to
 * ObservableDbTracker.SavedChanges when constructed and detaches only in Dispose, so an undisposed
 * instance keeps handling every save. AsQueryable lets both IQueryable and plain IEnumerable
 * collections serve as the query source.
 */
using Sylenix.Linq.Expressions;
using Sylenix.Logging;
using Sylenix.Observable.EventArguments;
using Sylenix.Observable.Interfaces;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Sylenix.Observable
{
    public static class ObservableDbSet
    {
        /// <summary>
        /// Returns the value as is if it already is an IQueryable of T, otherwise wraps an
        /// IEnumerable of T. A null input returns null. A non-null value of any other shape throws
        /// InvalidCastException.
        /// </summary>
        public static IQueryable<T> AsQueryable<T>(this object collection)
        {
            var result = collection as IQueryable<T> ?? (collection as IEnumerable<T>)?.AsQueryable();

            if (collection != null && result == null)
                throw new InvalidCastException($"Unable to convert a collection of type {collection.GetType().FullName} to a queryable of type {typeof(IQueryable<T>).FullName}.");

            return result;

        }
    }

    public class ObservableDbSet<TDbContext, TEntity> : IServerObservable
        where TEntity : class
    {
        public Guid SubscriptionID { get; set; } = Guid.NewGuid();
        public Type ItemType => typeof(TEntity);
        public int UsageCount { get; set; } = 1;


        /// <summary>
        /// A null predicate becomes one that accepts everything, so the subscription then covers
        /// the whole set. UsageCount starts at 1 for the first caller.
        /// </summary>
        public ObservableDbSet(PropertyInfo dbSetPropertyInfo, string descriptionKey, Expression<Func<TEntity, bool>> predicate = null)
        {
            this.DbSetPropertyInfo = dbSetPropertyInfo ?? throw new ArgumentNullException(nameof(dbSetPropertyInfo));
            expression = predicate ?? (m => true);
            this.description = descriptionKey;
            this.UsageCount = 1;

            // The handler stays attached to the static event until Dispose(true) removes it.
            ObservableDbTracker.SavedChanges += this.DataContext_SavedChanges;
        }

        private readonly string description;
        private readonly Expression<Func<TEntity, bool>> expression;

        public readonly PropertyInfo DbSetPropertyInfo;

        public string Description { get { return this.description; } }


        public Sylenix.CS.Universal.Models.ObservableResponse<TEntity> ToObservableResponse()
        {
            // Activator needs a public parameterless constructor on TDbContext and throws if there
            // is none.
            var context = Activator.CreateInstance<TDbContext>();
            return ToObservableResponse(context);
        }

        /// <summary>
        /// Reads the set from the given context through reflection. The optional include shaping
        /// runs before the filter, and the composed query is handed to the response as is.
        /// </summary>
        public Sylenix.CS.Universal.Models.ObservableResponse<TEntity> ToObservableResponse(TDbContext context, Func<IQueryable<TEntity>, IQueryable<TEntity>> include = null)
        {
            var collection = DbSetPropertyInfo.GetValue(context);
            var query = ObservableDbSet.AsQueryable<TEntity>(collection);

            if (include != null)
                query = include(query);

            var result = query.Where(expression);

            var serverResponse = new Sylenix.CS.Universal.Models.ObservableResponse<TEntity>(SubscriptionID, result);

            return serverResponse;
        }


        void DataContext_SavedChanges(object sender, SavedChangesEventArgs e)
        {
            // Compiled once per save so the before-and-after checks can run the predicate on
            // in-memory objects.
            var compiledExpression = expression.Compile();
            // Added entities of this type are kept only if they pass the filter; removed ones are
            // filtered the same way below.
            var newItemsToNotify = e.NewItems.OfType<TEntity>().AsQueryable().Where(expression);

            // An entity that failed the filter before the save and passes after it has entered
            // this view and is reported as new. With filter x => x.Active, an entity switched from
            // false to true lands in NewItems.
            var modifiedItemsToNotify = e.ModifiedItems.Where(m => m.Entity is TEntity && compiledExpression((TEntity)m.Entity) && !compiledExpression((TEntity)m.OriginalEntity))
                .Select(m => (TEntity)m.Entity);

            var oldItemsToNotify = e.OldItems.OfType<TEntity>().AsQueryable().Where(expression);

            // The mirror case: passed before, fails now, so it has left the view and is reported
            // as removed.
            var notModifiedInCache = e.ModifiedItems.Where(m => m.Entity is TEntity && !compiledExpression((TEntity)m.Entity) && compiledExpression((TEntity)m.OriginalEntity))
                .Select(m => (TEntity)m.Entity);

            // Passing both before and after means it stays in the view and counts as modified. An
            // entity that fails both times is ignored.
            var allRelatedModifications = e.ModifiedItems.Where(m => m.Entity is TEntity && compiledExpression((TEntity)m.Entity) && compiledExpression((TEntity)m.OriginalEntity));

            var eventArgs = new SavedChangesEventArgs
            {
                NewItems = newItemsToNotify.Concat(modifiedItemsToNotify).ToList(),
                OldItems = oldItemsToNotify.Concat(notModifiedInCache).ToList(),
                ModifiedItems = allRelatedModifications.ToList()
            };

            // CollectionModified is raised only when some list has entries, so saves that don't
            // touch this filter raise nothing.
            if (eventArgs.NewItems.Any() || eventArgs.OldItems.Any() || eventArgs.ModifiedItems.Any())
                ObservableDbTracker.InvokeCollectionModified(this, eventArgs);
        }




        #region IDisposable Support
        private bool isDisposed = false; // To detect redundant calls

        /// <summary>
        /// isDisposed makes repeat calls do nothing, and the event is only detached when disposing
        /// is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    ObservableDbTracker.SavedChanges -= this.DataContext_SavedChanges;
                }

                isDisposed = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            this.Dispose(true);
        }
        #endregion

        /// <summary>
        /// Gives the text that log messages use for this subscription.
        /// </summary>
        public override string ToString()
        {
            return $"'{Description}' (id: {SubscriptionID})";
        }
    }
}
