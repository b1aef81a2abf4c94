/*
 * One item of a set request. It has its own coordinate, address and collection time, plus nullable
 * lists of nested records grouped by kind.
 */
using QualaNor.Core.Classes.Models.RadResponder.Abstractions;
using System;
using System.Collections.Generic;

namespace QualaNor.Core.Classes.Models.RadResponder
{
    public class SetItem : RadResponderDataSet
    {
        public Coordinate? Coordinate { get; set; }
        public Address? Address { get; set; }
        public DateTime CollectionDate { get; set; }

        /* SetItem */
        public List<RadResponderDataSet>? FieldSamples { get; set; }
        /// <summary>
        /// Each list is typed to the abstract base RadResponderDataSet, so it can hold FieldSample,
        /// FieldSurvey or any other subclass instance.
        /// </summary>
        public List<RadResponderDataSet>? FieldSurveys { get; set; }
        public List<RadResponderDataSet>? Observations { get; set; }
        public List<RadResponderDataSet>? Spectra { get; set; }
        public List<RadResponderDataSet>? Sitreps { get; set; }
        public List<RadResponderDataSet>? ChemicalIds { get; set; }
        public List<RadResponderDataSet>? ColorimetricReadings { get; set; }
        public List<RadResponderDataSet>? ChemicalReadings { get; set; }
        public List<RadResponderDataSet>? ChemicalSpectra { get; set; }
        public List<RadResponderDataSet>? BioSamples { get; set; }
        public List<RadResponderDataSet>? BioSitreps { get; set; }
    }
}
