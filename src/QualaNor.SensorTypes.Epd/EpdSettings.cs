/*
 * Fills in default EPD alarm and warning thresholds on construction and derives most Hp07 defaults
 * from the Hp10 ones.
 */
using System.Collections.Concurrent;
using QualaNor.SensorTypes.Epd.Abstractions;
using QualaNor.SensorTypes.Units;
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.Epd;

namespace QualaNor.SensorTypes.Epd
{
    [JSViewModel]
    public class EpdSettings : BaseEpdSettings, IBetaGammaThresholds, IGammaThresholds
    {
        public EpdSettings()
        {
            Hp10DoseAlarmThreshold = 10;                              //[EEinfo LG_D1,uSv]
            Hp10DoseRateWarningThreshold = 20;                        //[EEinfo LG_I1,uSv/hr]
            Hp10DoseRateAlarmThreshold = 20;                          //[EEinfo LG_I2,uSv/hr]

            // With k at 5, the Hp10 values of 10 and 20 give an Hp07 dose alarm of 50 and Hp07
            // rate thresholds of 100, and these lines need the Hp10 assignments above to run
            // first.
            int k = 5;
            Hp07DoseAlarmThreshold = Hp10DoseAlarmThreshold * k;      //[EEinfo HB_D1,uSv]
            // This default is set directly and is not scaled by k.
            Hp07DoseWarningThreshold = 10;                            //[EEinfo HB_D0,uSv]
            Hp07DoseRateWarningThreshold = Hp10DoseRateWarningThreshold * k; //[EEinfo HB_I1,uSv/hr]
            Hp07DoseRateAlarmThreshold = Hp10DoseRateAlarmThreshold * k;     //[EEinfo HB_I2,uSv/hr]
        }
    }
}
