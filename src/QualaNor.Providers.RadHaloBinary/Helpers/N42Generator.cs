/*
 * Builds an N42 radiation-instrument XML document from a RadInstrumentData and returns it as the
 * library's parsed N42 object. GenerateN42 creates the XmlDocument and its root, then calls the
 * helpers in a fixed sequence. Each helper creates its elements and appends them to the parent it
 * is given, so the output order is exactly the call order. Detector, calibration and
 * instrument-information elements get fixed ids. Spectra, counts, dose rate and location later
 * point to those ids through reference attributes, so the strings must stay in step. Numbers are
 * written with invariant-culture formatting, and durations as ISO 8601 strings.
 */
using System.Globalization;
using System.Xml;
using QualaNor.Providers.RadHaloBinary.Classes;
using N42 = Sylenix.N42.N42;

namespace QualaNor.Providers.RadHaloBinary.Helpers;
public static class N42Generator
{
    /// <summary>
    /// Every characteristic group, both measurements and the analysis results are read from
    /// radInstrumentData and written unconditionally, so each of them is expected to be set.
    /// </summary>
    public static N42 GenerateN42(RadInstrumentData radInstrumentData)
    {
        var doc = new XmlDocument();
        var declaration = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
        // The declaration is appended before the root so it becomes the document's first node; the
        // document then takes this single root element.
        doc.AppendChild(declaration);

        var root = doc.CreateElement("RadInstrumentData");
        root.SetAttribute("xmlns", "http://physics.nist.gov/N42/2011/N42");
        root.SetAttribute("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
        root.SetAttribute("xmlns:schemaLocation", "http://physics.nist.gov/N42/2011/N42.xsd");
        root.SetAttribute("xmlns:TFS", "http://www.brimerel.com/N42/2011");

        root.SetAttribute("n42DocUUID", radInstrumentData.UUID);
        // The timestamp is converted to UTC and written to the whole second with a literal
        // trailing Z, so fractional seconds are dropped. ToUniversalTime treats a DateTime whose
        // Kind is Unspecified as local time.
        root.SetAttribute("n42DocDateTime", radInstrumentData.Timestamp.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ"));

        doc.AppendChild(root);

        // Write RadInstrumentInformation node

        var radInstrumentInformation = doc.CreateElement("RadInstrumentInformation");
        // This id is the target of radInstrumentInformationReference on the foreground location
        // element, so the two strings must match.
        radInstrumentInformation.SetAttribute("id", "RadInstrumentInformation-1");
        root.AppendChild(radInstrumentInformation);

        var manufacturerName = doc.CreateElement("RadInstrumentManufacturerName");
        manufacturerName.InnerText = "BrimerelFisherScientific";
        radInstrumentInformation.AppendChild(manufacturerName);

        var serialNumber = doc.CreateElement("RadInstrumentIdentifier");
        // DeviceId is an unsigned 32-bit number and is written in decimal as the instrument
        // identifier.
        serialNumber.InnerText = radInstrumentData.DeviceId.ToString();
        radInstrumentInformation.AppendChild(serialNumber);

        var instrumentModelName = doc.CreateElement("RadInstrumentModelName");
        // Model code 1 selects the first name; every other code, 0 included, falls through to the
        // second.
        instrumentModelName.InnerText = radInstrumentData.InstrumentModel == 1 ? "RadHalo-RDP" : "RadHalo-FM";
        radInstrumentInformation.AppendChild(instrumentModelName);

        var description = doc.CreateElement("RadInstrumentDescription");
        description.InnerText = radInstrumentData.Description;
        radInstrumentInformation.AppendChild(description);

        var radInstrumentClassCode = doc.CreateElement("RadInstrumentClassCode");
        radInstrumentClassCode.InnerText = "Radionuclide Identifier";
        radInstrumentInformation.AppendChild(radInstrumentClassCode);
        
        var softwareVersion = doc.CreateElement("RadInstrumentVersion");
        var componentName = doc.CreateElement("RadInstrumentComponentName");
        componentName.InnerText = "Software";
        softwareVersion.AppendChild(componentName);
        
        var softwareVersionInternal = doc.CreateElement("RadInstrumentComponentVersion");
        softwareVersionInternal.InnerText = radInstrumentData.SoftwareVersion;
        softwareVersion.AppendChild(softwareVersionInternal);

        radInstrumentInformation.AppendChild(softwareVersion);

        // The three device groups are written first, in this order, followed by a fixed
        // Configuration group that holds the dose-rate alarm threshold.
        var instrumentCharacteristics = doc.CreateElement("RadInstrumentCharacteristics");
        radInstrumentInformation.AppendChild(instrumentCharacteristics);

        Write(radInstrumentData.RadiologicalStateGroup, doc, instrumentCharacteristics);
        Write(radInstrumentData.StateOfHealthGroup, doc, instrumentCharacteristics);
        Write(radInstrumentData.OperationalStateGroup, doc, instrumentCharacteristics);
        StoreConfigurationCharacteristicGroup(doc, instrumentCharacteristics, radInstrumentData.DoseRateLimit);

        // Add rad detector info
        StoreRadDetectorInformation(doc, root, "NaI-Detector", "Gamma", "NaI");
        // Together with NaI-Detector above, these ids are what spectra, gross counts and dose rate
        // point to through radDetectorInformationReference. The strings must match those passed in
        // the measurement Write and the StoreGrossCounts calls.
        StoreRadDetectorInformation(doc, root, "GM-Tube-Detector", "Gamma", "GMT");
        StoreRadDetectorInformation(doc, root, "Neutron-Detector", "Neutron", "CLYC");
        
        // Add energy calibration info
        StoreEnergyCalibration(doc, root);
        
        // Write RadMeasurement nodes
        Write(radInstrumentData.BackgroundCountData, doc, root);
        // Background is written before foreground, so it comes first in the output. Both go
        // through the same RadMeasurement overload, which adds dose rate and location only for the
        // foreground one.
        Write(radInstrumentData.ForegroundCountData, doc, root);

        // Write Analysis Results node
        Write(radInstrumentData.AnalysisResults, doc, root);

        // Serialises the finished tree to a string and lets the library parse it into its N42
        // object; the XmlDocument itself is not returned.
        return N42.FromXml(doc.OuterXml);
    }
    /// <summary>
    /// Writes a CharacteristicGroup element under parent. The group flag is always written as true
    /// or false, then one Characteristic element follows per array entry, in array order. An empty
    /// Characteristics array yields a group holding only its name.
    /// </summary>
    private static void Write(this CharacteristicGroup characteristicGroup, XmlDocument doc, XmlNode parent)
    {
        var charGroup = doc.CreateElement("CharacteristicGroup");
        charGroup.SetAttribute("groupOutOfLimits", characteristicGroup.IsOutOfLimits ? "true" : "false");
        parent.AppendChild(charGroup);

        var charGroupName = doc.CreateElement("CharacteristicGroupName");
        charGroupName.InnerText = characteristicGroup.Name;
        charGroup.AppendChild(charGroupName);

        foreach (var ch in characteristicGroup.Characteristics)
        {
            var chara = doc.CreateElement("Characteristic");

            // A null flag leaves the valueOutOfLimits attribute out entirely rather than writing
            // it as false.
            if(ch.IsOutOfLimits != null)
            {
                chara.SetAttribute("valueOutOfLimits", ch.IsOutOfLimits.Value ? "true" : "false");
            }

            charGroup.AppendChild(chara);

            // Child order is name, value, units, then data class code, the same order the
            // Configuration group uses below.
            var charName = doc.CreateElement("CharacteristicName");
            charName.InnerText = ch.Name;
            chara.AppendChild(charName);

            var charValue = doc.CreateElement("CharacteristicValue");
            charValue.InnerText = ch.Value;
            chara.AppendChild(charValue);

            var charUnit = doc.CreateElement("CharacteristicValueUnits");
            charUnit.InnerText = ch.ValueUnits;
            chara.AppendChild(charUnit);

            var charType = doc.CreateElement("CharacteristicValueDataClassCode");
            charType.InnerText = ch.ValueDataClassCode;
            chara.AppendChild(charType);
        }
    }
    /// <summary>
    /// Writes the AnalysisResults element with its start time and one Nuclide per array entry.
    /// IsotopeNumber is not written.
    /// </summary>
    private static void Write(this AnalysisResults analysisResults, XmlDocument doc, XmlNode root)
    {
        var analysisResultsNode = doc.CreateElement("AnalysisResults");
        root.AppendChild(analysisResultsNode);

        var analysisDateNode = doc.CreateElement("AnalysisStartDateTime");
        // Uses the same UTC, whole-second format as n42DocDateTime.
        analysisDateNode.InnerText = analysisResults.StartTime.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ");
        analysisResultsNode.AppendChild(analysisDateNode);

        var nuclideAnalysisResultNode = doc.CreateElement("NuclideAnalysisResults");
        analysisResultsNode.AppendChild(nuclideAnalysisResultNode);

        foreach (var nuclideAnalysis in analysisResults.Nuclides)
        {
            var nNode = doc.CreateElement("Nuclide");
            nuclideAnalysisResultNode.AppendChild(nNode);

            var indicatorNode = doc.CreateElement("NuclideIdentifiedIndicator");
            // The indicator is the literal true for every nuclide, so no nuclide is ever written
            // as not identified.
            indicatorNode.InnerText = "true";
            nNode.AppendChild(indicatorNode);

            var nuclideNameNode = doc.CreateElement("NuclideName");
            nuclideNameNode.InnerText = nuclideAnalysis.Isotope;
            nNode.AppendChild(nuclideNameNode);

            var confidenceNode = doc.CreateElement("NuclideIDConfidenceValue");
            // Confidence arrives as a whole percentage and is written as a fraction, e.g. 85
            // becomes 0.85. ToString uses the invariant culture, so the decimal separator is always a dot.
            confidenceNode.InnerText = (nuclideAnalysis.IsotopeConf / 100f).ToString(CultureInfo.InvariantCulture);
            nNode.AppendChild(confidenceNode);

            var categoryNode = doc.CreateElement("NuclideCategoryDescription");
            categoryNode.InnerText = nuclideAnalysis.Category;
            nNode.AppendChild(categoryNode);
        }
    }
    /// <summary>
    /// Writes one RadMeasurement element: class code, start time, real time, a spectrum and three
    /// gross-count elements. A foreground measurement also gets a dose rate and, when all
    /// coordinates are known, a location.
    /// </summary>
    private static void Write(this RadMeasurement radMeasurement, XmlDocument doc, XmlNode parent)
    {
        // Write RadMeasurement node

        var radMeasurementR = doc.CreateElement("RadMeasurement");
        // Ids are built from the class code; for example, class code Background gives
        // BackgroundMeasurement and the spectrum id BackgroundMeasurement-Spectrum-1. They stay
        // unique only while the two measurements carry different class codes.
        radMeasurementR.SetAttribute("id", radMeasurement.MeasurementClassCode + "Measurement");
        parent.AppendChild(radMeasurementR);

        var measurementClassCode = doc.CreateElement("MeasurementClassCode");
        measurementClassCode.InnerText = radMeasurement.MeasurementClassCode;
        radMeasurementR.AppendChild(measurementClassCode);

        var startDateTime = doc.CreateElement("StartDateTime");
        startDateTime.InnerText = radMeasurement.Start.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ");
        radMeasurementR.AppendChild(startDateTime);

        var realTimeDuration = doc.CreateElement("RealTimeDuration");
        // Builds an ISO 8601 duration, e.g. 120.5 seconds gives "PT120.5S"; invariant
        // formatting keeps the dot separator.
        realTimeDuration.InnerText = "PT" + radMeasurement.RealTimeDuration.ToString(CultureInfo.InvariantCulture) + "S";
        radMeasurementR.AppendChild(realTimeDuration);

        // Write Spectrum node

        var spectrum = doc.CreateElement("Spectrum");
        spectrum.SetAttribute("id", radMeasurement.MeasurementClassCode + "Measurement-Spectrum-1");
        // The spectrum always points at the NaI detector and at the single calibration written by
        // StoreEnergyCalibration, so these ids must match the ones written there.
        spectrum.SetAttribute("radDetectorInformationReference", "NaI-Detector");
        spectrum.SetAttribute("energyCalibrationReference", "GammaEnergyCalibration");
        radMeasurementR.AppendChild(spectrum);

        var spectrumLiveTime = doc.CreateElement("LiveTimeDuration");
        // The spectrum is timed by live time, not real time.
        spectrumLiveTime.InnerText = "PT" + radMeasurement.LiveTime.ToString(CultureInfo.InvariantCulture) + "S";
        spectrum.AppendChild(spectrumLiveTime);
        
        var channelData = doc.CreateElement("ChannelData");
        channelData.SetAttribute("compressionCode", "None");
        // The stored channel text is inserted as is, with no reformatting or compression, matching
        // compressionCode None.
        channelData.InnerText = radMeasurement.ChannelData;
        spectrum.AppendChild(channelData);

        // Write gross counts nodes
        StoreGrossCounts(doc, radMeasurement.MeasurementClassCode + "Measurement-MCA-GrossCounts",   "NaI-Detector", radMeasurementR, radMeasurement.McaCounts, radMeasurement.LiveTime);
        // MCA counts above are paired with live time, while the GM and neutron counts here are
        // paired with real time. Each id carries the class-code prefix.
        StoreGrossCounts(doc, radMeasurement.MeasurementClassCode + "Measurement-GM-GrossCounts",    "GM-Tube-Detector", radMeasurementR, radMeasurement.GammaCounts, radMeasurement.RealTimeDuration);
        StoreGrossCounts(doc, radMeasurement.MeasurementClassCode + "Measurement-Neutron-GrossCounts", "Neutron-Detector", radMeasurementR, radMeasurement.NeutronCounts, radMeasurement.RealTimeDuration);

        // Dose rate and location belong only to the foreground measurement; background output ends
        // after the gross counts.
        if(radMeasurement.IsForeground)
        {
            var doseRate = doc.CreateElement("DoseRate");
            // Unlike the other ids, this one is fixed and does not follow the class code.
            doseRate.SetAttribute("id", "ForegroundMeasurement-DoseRate");
            doseRate.SetAttribute("radDetectorInformationReference", "NaI-Detector");

            var doseRateValue = doc.CreateElement("DoseRateValue");
            doseRateValue.InnerText = radMeasurement.DoseRate.ToString(CultureInfo.InvariantCulture);
            doseRate.AppendChild(doseRateValue);

            radMeasurementR.AppendChild(doseRate);

            // A single NaN among the three coordinates drops the whole RadInstrumentState element.
            if(!float.IsNaN(radMeasurement.Latitude) && !float.IsNaN(radMeasurement.Longitude) && !float.IsNaN(radMeasurement.Altitude))
            {
                var instrumentState = doc.CreateElement("RadInstrumentState");
                // Must match the id set on RadInstrumentInformation in GenerateN42.
                instrumentState.SetAttribute("radInstrumentInformationReference", "RadInstrumentInformation-1");

                var stateVector = doc.CreateElement("StateVector");
                instrumentState.AppendChild(stateVector);

                var geographicPoint = doc.CreateElement("GeographicPoint");
                stateVector.AppendChild(geographicPoint);

                var latitude = doc.CreateElement("LatitudeValue");
                latitude.InnerText = radMeasurement.Latitude.ToString(CultureInfo.InvariantCulture);
                geographicPoint.AppendChild(latitude);

                var longitude = doc.CreateElement("LongitudeValue");
                longitude.InnerText = radMeasurement.Longitude.ToString(CultureInfo.InvariantCulture);
                geographicPoint.AppendChild(longitude);

                var elevation = doc.CreateElement("ElevationValue");
                elevation.InnerText = radMeasurement.Altitude.ToString(CultureInfo.InvariantCulture);
                geographicPoint.AppendChild(elevation);

                radMeasurementR.AppendChild(instrumentState);
            }
        }
    }
    /// <summary>
    /// Appends one GrossCounts element to groupNode with the given id and detector reference, the
    /// duration as an ISO 8601 seconds string, and the count. For example, time 60 and counts 1234
    /// give PT60S and 1234. Float counts are widened to the double parameter before invariant
    /// formatting.
    /// </summary>
    private static void StoreGrossCounts(XmlDocument doc,
        string title,
        string detector,
        XmlNode groupNode,
        double counts,
        float time)
    {
        var neutronNode = doc.CreateElement("GrossCounts");
        neutronNode.SetAttribute("id", title);
        neutronNode.SetAttribute("radDetectorInformationReference", detector);

        var liveTime = doc.CreateElement("LiveTimeDuration");
        liveTime.InnerText = "PT" + time.ToString(CultureInfo.InvariantCulture) + "S";
        neutronNode.AppendChild(liveTime);

        var countData = doc.CreateElement("CountData");
        countData.InnerText = counts.ToString(CultureInfo.InvariantCulture);
        neutronNode.AppendChild(countData);

        groupNode.AppendChild(neutronNode);
    }
    /// <summary>
    /// Appends a RadDetectorInformation element whose id is what other elements reference; cat and
    /// kind become the category and kind codes, for example Neutron and CLYC for the neutron
    /// detector.
    /// </summary>
    private static void StoreRadDetectorInformation(XmlDocument doc, XmlNode root, string id, string cat, string kind)
    {
        var rdi = doc.CreateElement("RadDetectorInformation");
        rdi.SetAttribute("id", id);

        var rdcc = doc.CreateElement("RadDetectorCategoryCode");
        rdcc.InnerText = cat;
        rdi.AppendChild(rdcc);

        var rdkc = doc.CreateElement("RadDetectorKindCode");
        rdkc.InnerText = kind;
        rdi.AppendChild(rdkc);

        root.AppendChild(rdi);
    }
    /// <summary>
    /// Appends the one energy calibration that every spectrum references as GammaEnergyCalibration.
    /// Its coefficients are a fixed string and do not depend on the input.
    /// </summary>
    private static void StoreEnergyCalibration(XmlDocument doc, XmlNode root)
    {
        var energyCalibration = doc.CreateElement("EnergyCalibration");
        energyCalibration.SetAttribute("id", "GammaEnergyCalibration");

        var calibrationCoefs = doc.CreateElement("CoefficientValues");
        calibrationCoefs.InnerText = "0 3 0";
        energyCalibration.AppendChild(calibrationCoefs);

        root.AppendChild(energyCalibration);
    }
    /// <summary>
    /// Appends a fourth characteristic group, Configuration, holding one characteristic: the
    /// dose-rate alarm threshold, labelled uSv/h. The group flag is always false, and the
    /// characteristic carries no valueOutOfLimits attribute. The float DoseRateLimit arrives
    /// widened to double before invariant formatting.
    /// </summary>
    private static void StoreConfigurationCharacteristicGroup(XmlDocument doc, XmlNode parent, double rate)
    {
        var charGroup = doc.CreateElement("CharacteristicGroup");
        charGroup.SetAttribute("groupOutOfLimits", "false");
        parent.AppendChild(charGroup);

        var charGroupName = doc.CreateElement("CharacteristicGroupName");
        charGroupName.InnerText = "Configuration";
        charGroup.AppendChild(charGroupName);

        var chara = doc.CreateElement("Characteristic");
        charGroup.AppendChild(chara);

        var charName = doc.CreateElement("CharacteristicName");
        charName.InnerText = "Dose Rate Alarm Threshold";
        chara.AppendChild(charName);

        var charValue = doc.CreateElement("CharacteristicValue");
        charValue.InnerText = rate.ToString(CultureInfo.InvariantCulture);
        chara.AppendChild(charValue);

        var charUnit = doc.CreateElement("CharacteristicValueUnits");
        charUnit.InnerText = "uSv/h";
        chara.AppendChild(charUnit);

        var charType = doc.CreateElement("CharacteristicValueDataClassCode");
        charType.InnerText = "PositiveDouble";
        chara.AppendChild(charType);
    }
}
