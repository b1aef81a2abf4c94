/*
 * Pairs an identifier with a sequence of items; the constructors take a queryable, which is stored
 * as a plain enumerable without being run.
 */
using System;
 using System.Collections.Generic;
 using System.Linq;

 namespace Sylenix.CS.Universal.Models
{
    public class ObservableResponse<T>
    {

        public ObservableResponse()
        {

        }

        public ObservableResponse(IQueryable<T> items)
            => this.Items = items;

        public ObservableResponse(Guid id, IQueryable<T> items)
            : this(items)
            => this.ID = id;

        public Guid ID { get; set; }

        public IEnumerable<T> Items { get; set; }

    }

}
