/*
 * Holds one spectrum's channel values read from XML and decodes them lazily. FromXml stores the
 * raw numbers and the compression type, and the Data getter expands them on first read.
 * GetAverageData then bins Data into fixed-width groups and memoizes each width. The averaging
 * cache is created only in FromXml, so GetAverageData needs an instance built there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Sylenix.N42
{
    public class ChannelData
    {
        // Attributes
        List<double> _data;
        Dictionary<int, List<PointXY>> averagedData;
        List<double> compressedData { get; set; }
        int Start { get; set; }
        SpectrumCompressionType Compression { get; set; }

        // Public Properties
        public List<double> Data
        {
            // Decoding happens once, and later reads return the cached list; a value assigned
            // through the setter replaces it without any decoding.
            get { return _data ?? (_data = Uncompress(compressedData)); }
            set { _data = value; }
        }

        /// <summary>
        /// Expands counted-zeroes encoding, where a zero is followed by how many zeros it stands
        /// for; for example, [5, 0, 3, 7] becomes [5, 0, 0, 0, 7].
        /// </summary>
        static List<double> CountedZeroes(List<double> compressed)
        {
            List<double> out_Data = new List<double>();
            for (int i = 0; i < compressed.Count; i++)
            {
                var currData = compressed[i];
                if (currData == 0)
                {
                    if (i + 1 >= compressed.Count)
                    {
                        throw new FormatException("Counted zeroes data ends with a zero that has no count.");
                    }

                    var zeroCount = compressed[i + 1];
                    // The count is rounded up because the loop below adds a zero for every integer
                    // j below it, so 2.5 yields three zeros; a negative count yields none.
                    if (Math.Ceiling(zeroCount) > int.MaxValue - out_Data.Count)
                    {
                        throw new FormatException("Counted zeroes data expands beyond the maximum number of channels.");
                    }

                    for (int j = 0; j < zeroCount; j++)
                    {
                        out_Data.Add(0);
                    }
                    i += 1;
                }
                else
                {
                    out_Data.Add(currData);
                }
            }

            return out_Data;
        }

        /// <summary>
        /// Example with averageAmount 2 and Data [1, 2, 3, 4, 5]: the groups {1,2}, {3,4} and {5}
        /// give points (0, 1.5), (1, 3.5) and (2, 5). A short final group is averaged over its own
        /// size.
        /// </summary>
        public List<PointXY> GetAverageData(int averageAmount = 1)
        {
            if (!averagedData.ContainsKey(averageAmount))
            {
                var p = 0;
                var avgedData = new List<PointXY>();
                for (int i = 0; i < Data.Count; i += averageAmount)
                {
                    double? y = null;
                    var n = 0;
                    for (int j = 0; j < averageAmount; j++)
                    {
                        if (i + j < Data.Count)
                        {
                            var currY = Data[i + j];
                            y = (y ?? 0) + currY;
                            n++;
                        }
                    }

                    if (y.HasValue) avgedData.Add(new PointXY(p, y.Value / n));
                    p++;
                }

                // Later calls with the same width return this stored list, so all callers share
                // one list instance.
                averagedData.Add(averageAmount, avgedData);
            }


            return averagedData[averageAmount];
        }

        /// <summary>
        /// Only counted-zeroes data is expanded; any other compression value returns the stored
        /// list itself.
        /// </summary>
        List<double> Uncompress(List<double> compressed)
        {
            if (Compression == SpectrumCompressionType.CountedZeroes)
            {
                return CountedZeroes(compressed);
            }

            return compressed;
        }

        public static ChannelData FromXml(XmlElement xml)
        {
            ChannelData out_ChannelData = null;

            if (xml != null)
            {
                out_ChannelData = new ChannelData();



                if (int.TryParse(xml.GetAttribute("Start"), out int start))
                {
                    out_ChannelData.Start = start;
                }

                if (Enum.TryParse(xml.GetAttribute("Compression"), out SpectrumCompressionType compression))
                {
                    out_ChannelData.Compression = compression;
                }

                out_ChannelData.compressedData = N42XmlHelper.GetData(xml).ToList();
                out_ChannelData.averagedData = new Dictionary<int, List<PointXY>>();
            }

            return out_ChannelData;
        }
    }
}
