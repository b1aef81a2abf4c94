/*
 * Holds the editable state for adding an activity: a busy flag, the Activity being built, two
 * scalar values that start at 10 and 3, and a dose profile interval picker that reads and writes
 * through the activity's sensor settings. The picker only has an effect when those settings are
 * DmcSettings.
 */
using Sylenix;
using Sylenix.CS.Models;

using BraviTra.Core.ViewModels.Server;

using QualaNor.SensorTypes.Dmc;

using System;
using System.Collections.Generic;
using System.Linq;

namespace BraviTra.Core.ViewModels.Server.Requests
{
    public class AddActivityViewModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Built once from every DoseProfileInterval value, keyed by its display string;
        /// ToDictionary throws when the type loads if two values share a display string.
        /// </summary>
        public static readonly IReadOnlyCollection<KeyValuePair<string, DoseProfileInterval>> DMC_DOSEPROFILEINTERVAL_OPTIONS =
            Enum.GetValues<DoseProfileInterval>().ToDictionary(m => m.ToDisplayString(), m => m);



        public AddActivityViewModel()
        {
            hp07Scalar = 10;
            hpNScalar = 3;
        }



        private bool isAdding;
        public bool IsAdding
        {
            get => isAdding;
            set => SetProperty(ref isAdding, value);
        }

        private Activity activity;
        public Activity Activity
        {
            get => activity;
            set => SetProperty(ref activity, value);
        }



        private double hp07Scalar;
        public double Hp07Scalar
        {
            get => hp07Scalar;
            set => SetProperty(ref hp07Scalar, value);
        }

        private double hpNScalar;
        public double HpNScalar
        {
            get => hpNScalar;
            set => SetProperty(ref hpNScalar, value);
        }



        public KeyValuePair<string, DoseProfileInterval> SelectedDoseProfileIntervalOption
        {
            // When Activity is null or its settings are not DmcSettings, each value is compared
            // against null, nothing matches, and FirstOrDefault returns a default pair with a null
            // key.
            get => DMC_DOSEPROFILEINTERVAL_OPTIONS.FirstOrDefault(m => m.Value == (Activity?.SensorSettings as DmcSettings)?.DoseProfileInterval);
            set
            {
                // Writes go straight to the settings object, and this setter raises no property
                // change of its own.
                if (Activity?.SensorSettings is DmcSettings dmc)
                    dmc.DoseProfileInterval = value.Value;
            }
        }
    }
}
