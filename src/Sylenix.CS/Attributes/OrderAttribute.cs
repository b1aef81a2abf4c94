/*
 * Attaches a numeric sort position to any target; a double allows 1.5 between 1 and 2.
 */
using System;

namespace Sylenix.CS.Attributes
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class OrderAttribute : Attribute
    {
        public OrderAttribute(double order)
        {
            Order = order;
        }

        public double Order { get; set; }
    }
}
