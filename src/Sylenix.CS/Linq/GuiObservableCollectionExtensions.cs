/*
 * Builds a projected collection from a source and keeps it in step by replaying each source change
 * on it through the selector. The source holds the subscription, so updates continue as long as
 * the source raises events.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

using Sylenix.CS.Models;

namespace Sylenix.Linq
{
    public static class GuiObservableCollectionExtensions
    {
        public static GuiObservableCollection<TResult> ObservableSelect<TSource, TResult>(this GuiObservableCollection<TSource> source, System.Func<TSource, TResult> selector)
        {
            IEnumerable<TResult> selection = source.Select(selector);
            GuiObservableCollection<TResult> enumerable = new GuiObservableCollection<TResult>(selection);

            source.CollectionChanged += (sender, e) =>
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Reset:
                        enumerable.Clear();
                        break;
                    default:
                        if (e.OldItems != null)
                        {
                            foreach (TSource item in e.OldItems)
                            {
                                // The selector runs again on each old item and Remove drops the
                                // first equal element, so the mirrored element is found only when
                                // selector results compare equal.
                                enumerable.Remove(selector(item));
                            }
                        }

                        if (e.NewItems != null)
                        {
                            int index = e.NewStartingIndex;
                            foreach (TSource item in e.NewItems)
                            {
                                // Inserting c at index 1 of [a, b] puts selector(c) at 1 and moves
                                // on to 2 for the next item; an index of -1 or past the end
                                // appends instead.
                                if (index >= 0 && index <= enumerable.Count)
                                {
                                    enumerable.Insert(index++, selector(item));
                                }
                                else
                                {
                                    enumerable.Add(selector(item));
                                }
                            }
                        }
                        break;
                }
            };

            return enumerable;
        }
    }
}
