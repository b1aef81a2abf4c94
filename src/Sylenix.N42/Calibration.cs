/*
 * Reads one calibration element into an object. Six type or unit attributes are each parsed into
 * an enum, and ID is copied as text. The child elements supply a creation date, measurement UUIDs,
 * any number of equations and an optional XY array. Each attribute is parsed on its own, so one
 * bad value does not stop the others from being read. A null element yields null.
 */
using System;
using System.Xml;
using System.Collections.Generic;

namespace Sylenix.N42
{
    public class Calibration
    {
        // Attributes
        CalibrationType Type { get; set; }
        EnergyUnits EnergyUnits { get; set; }
        FWHMUnits FWHMUnits { get; set; }
        CountRateUnits CountRateUnits { get; set; }
        DoseUnits DoseUnits { get; set; }
        AbsorbedDoseUnits AbsorbedDoseUnits { get; set; }
        ExposureUnits ExposureUnits { get; set; }
        string ID { get; set; }

        // Elements
        public DateTime CalibrationCreationDate { get; set; }
        public IEnumerable<string> CalibrationMeasurementUUID { get; set; }
        public List<Equation> Equation { get; set; }
        public ArrayXY ArrayXY { get; set; }
        public static Calibration FromXml(XmlElement xml)
        {
            Calibration out_GrossCountMeasurement = null;

            if (xml != null)
            {
                // Each Enum.TryParse below writes its property only on success, so an absent or
                // unknown attribute leaves that property at the enum's default value.
                out_GrossCountMeasurement = new Calibration();

                // Attributes
                if (Enum.TryParse(xml.GetAttribute("Type"), out CalibrationType calType))
                {
                     out_GrossCountMeasurement.Type = calType;
                }

                if (Enum.TryParse(xml.GetAttribute("EnergyUnits"), out EnergyUnits calEnergyUnits))
                {
                    out_GrossCountMeasurement.EnergyUnits = calEnergyUnits;
                }

                if (Enum.TryParse(xml.GetAttribute("FWHMUnits"), out FWHMUnits calFWHMUnits))
                {
                    out_GrossCountMeasurement.FWHMUnits = calFWHMUnits;
                }

                if (Enum.TryParse(xml.GetAttribute("CountRateUnits"), out CountRateUnits calCountRateUnits))
                {
                    out_GrossCountMeasurement.CountRateUnits = calCountRateUnits;
                }

                if (Enum.TryParse(xml.GetAttribute("DoseUnits"), out DoseUnits calDoseUnits))
                {
                    out_GrossCountMeasurement.DoseUnits = calDoseUnits;
                }

                if (Enum.TryParse(xml.GetAttribute("AbsorbedDoseUnits"), out AbsorbedDoseUnits calAbsorbedDoseUnits))
                {
                    out_GrossCountMeasurement.AbsorbedDoseUnits = calAbsorbedDoseUnits;
                }

                // The text "C/kg" is rewritten to "C_per_kg" because a slash cannot appear in a C#
                // enum member name, so the raw text could never parse. Any other text is passed
                // through unchanged.
                var exposureStr = xml.GetAttribute("ExposureUnits");
                if (exposureStr == "C/kg")
                {
                    exposureStr = "C_per_kg";
                }
                if (Enum.TryParse(exposureStr, out ExposureUnits calExposureUnits))
                {
                    out_GrossCountMeasurement.ExposureUnits = calExposureUnits;
                }

                // GetAttribute returns an empty string for a missing attribute, so ID is not null
                // here.
                out_GrossCountMeasurement.ID = xml.GetAttribute("ID");
                
                // Elements
                out_GrossCountMeasurement.CalibrationCreationDate = N42XmlHelper.GetDateTime(xml, "CalibrationCreationDate");
                out_GrossCountMeasurement.CalibrationMeasurementUUID = N42XmlHelper.GetInnerTextList(xml, "CalibrationMeasurementUUID");

                // Equation
                out_GrossCountMeasurement.Equation = new List<Equation>();
                // Each Equation child is parsed through Equation.FromXml in document order; the
                // list is empty, not null, when there are none.
                foreach (XmlElement el in N42XmlHelper.GetChildNodesByTagName(xml, "Equation"))
                {
                    out_GrossCountMeasurement.Equation.Add(Sylenix.N42.Equation.FromXml(el));
                }

                // ArrayXY
                var xyArray = xml["ArrayXY"];
                // Only the first ArrayXY child is read; without one, ArrayXY stays null.
                if (xyArray != null)
                {
                    out_GrossCountMeasurement.ArrayXY = ArrayXY.FromXml(xyArray);
                }
            }

            return out_GrossCountMeasurement;
        }
    }
}
