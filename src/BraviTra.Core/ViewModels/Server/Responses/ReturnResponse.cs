/*
 * Carries the record, annual dose and dose limit returned after a return, plus a computed margin
 * between them.
 */
namespace BraviTra.Core.ViewModels.Server.Responses
{
    using Newtonsoft.Json;

    public class ReturnResponse
    {
        public IssueReturnRecord IssueReturnRecord { get; set; }

        public DosePeriodSummary AnnualDose { get; set; }

        public DoseLimit DoseLimit { get; set; }

        /// <summary>
        /// Computed on each read and excluded from JSON. It is null when AnnualDose is null. Each
        /// margin pair is filled only when its limit exists. For example, an Hp10 limit of 20 and
        /// an annual Hp10 of 5 give a margin of 15 and a percent of 0.25, a fraction rather than a
        /// value scaled by 100.
        /// </summary>
        [JsonIgnore]
        public DoseMargin DoseMargin
        {
            get
            {
                DoseMargin doseMargin = null;
                if ( this.AnnualDose != null )
                {
                    doseMargin = new DoseMargin();
                    if ( this.DoseLimit?.Hp10DoseLimit != null )
                    {
                        doseMargin.Hp10Dose = this.DoseLimit.Hp10DoseLimit.Value - this.AnnualDose.Hp10Dose;
                        doseMargin.Hp10DoseLimitPercent = this.AnnualDose.Hp10Dose / this.DoseLimit.Hp10DoseLimit.Value;
                    }

                    if ( this.DoseLimit?.Hp07DoseLimit != null )
                    {
                        doseMargin.Hp07Dose = this.DoseLimit.Hp07DoseLimit.Value - this.AnnualDose.Hp07Dose;
                        doseMargin.Hp07DoseLimitPercent = this.AnnualDose.Hp07Dose / this.DoseLimit.Hp07DoseLimit.Value;
                    }
                }

                return doseMargin;
            }
        }
    }
}
