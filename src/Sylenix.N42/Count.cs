/*
 * Holds count-rate values with their unit and converts them between counts per second and counts
 * per minute by a factor of 60.
 */
using System;
using System.Xml;
using System.Linq;
using System.Collections.Generic;

namespace Sylenix.N42
{
    public class Count
    {
        public CountRateUnits Units { get; set; }
        public List<double> Data { get; set; }
        public static Count FromXml(XmlElement xml)
        {
            Count out_Count = null;

            if (xml != null)
            {
                out_Count = new Count();

                if (Enum.TryParse(xml.GetAttribute("Units"), out CountRateUnits cps))
                {
                    out_Count.Units = cps;
                }

                out_Count.Data = N42XmlHelper.GetData(xml).ToList();
            }

            return out_Count;
        }

        /// <summary>
        /// Only CPS data is multiplied, so 2 CPS becomes 120; for any other unit the method returns
        /// the Data list itself, not a copy.
        /// </summary>
        public List<double> ToCountsPerMinute()
        {
            var transformedCounts = Data;

            if (Units == CountRateUnits.CPS)
            {
                transformedCounts = Data.Select((d) => d * 60).ToList();
            }

            return transformedCounts;
        }

        /// <summary>
        /// Only CPM data is divided, so 120 CPM becomes 2; for other units the same Data list is
        /// returned.
        /// </summary>
        public List<double> ToCountsPerSecond()
        {
            var transformedCounts = Data;

            if (Units == CountRateUnits.CPM)
            {
                transformedCounts = Data.Select((d) => d / 60).ToList();
            }

            return transformedCounts;
        }
    }
}
