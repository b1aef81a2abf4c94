/*
 * Pairs a value with its uncertainty, filled from the first two numbers of a sequence; [12.5, 0.3]
 * gives Value 12.5 and Uncertainty 0.3.
 */
using System.Collections.Generic;
using System.Linq;

namespace Sylenix.N42
{
    public class doubleUnc
    {
        public doubleUnc()
        {

        }

        public doubleUnc(IEnumerable<double> doubleList)
        {
            if (doubleList != null)
            {
                // A missing second number leaves Uncertainty at 0, and a null sequence leaves both
                // fields at 0.
                this.Value = doubleList.ElementAtOrDefault(0);
                this.Uncertainty = doubleList.ElementAtOrDefault(1);
            }
        }

        public double Uncertainty { get; set; }
        public double Value { get; set; }
    }
}
