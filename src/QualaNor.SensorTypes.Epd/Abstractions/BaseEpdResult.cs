/*
 * Holds one device reading for display and storage. The three status words are kept as int
 * properties mapped to the database, with enum-typed wrappers that cast both ways, so the stored
 * form and the typed view share one backing value. IsAlarmed and IsIssued are computed from those
 * wrappers. Explicit interface members forward dose, serial number and timestamp to base-class
 * members of the same name.
 */
using System;
using QualaNor.SensorTypes.Epd.Enums;
using QualaNor.SensorTypes.Epd.Strings;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Attributes;

namespace QualaNor.SensorTypes.Epd.Abstractions
{
    [JSViewModel]
    public abstract class BaseEpdResult : SensorResult, IEpdResult, ISensorResult
    {
        #region Database-mapped properties

        /// <summary>
        /// The mapping attribute names the OperatingStatus wrapper, which reads and writes this
        /// int. A flag on the top bit, such as 0x80000000, is therefore held here as a negative
        /// number.
        /// </summary>
        [ObservableDbMapping(nameof(OperatingStatus), true)]
        internal int operatingStatus { get; set; }

        [ObservableDbMapping(nameof(ErrorStatus), true)]
        internal int errorStatus { get; set; }

        [ObservableDbMapping(nameof(AlarmStatus), true)]
        internal int alarmStatus { get; set; }

        #endregion

        #region Public properties

        [Display(nameof(HwVer), typeof(LocalizedText))]
        public int HwVer { get; set; }

        [Display(nameof(SwVer), typeof(LocalizedText))]
        public int SwVer { get; set; }

        [Display(nameof(FuncFlags), typeof(LocalizedText))]
        public int FuncFlags { get; set; }

        [Display(nameof(EpdType), typeof(LocalizedText))]
        public EpdType? EpdType { get; set; }

        [Display("EpdResult_IsTelemetryEnabled", typeof(LocalizedText))]
        public bool IsTelemetryEnabled { get; set; }

        [Display("EpdResult_WearerId", typeof(LocalizedText))]
        public string WearerId { get; set; }

        [Display("EpdResult_WearerName", typeof(LocalizedText))]
        public string WearerName { get; set; }

        [Display("EpdResult_TaskId", typeof(LocalizedText))]
        public string TaskId { get; set; }

        /// <summary>
        /// True when any alarm bit is set, LostInternal included; a word holding only LowBattery
        /// (0x00080000) still gives true.
        /// </summary>
        [Display("EpdResult_IsAlarmed", typeof(LocalizedText))]
        public bool IsAlarmed => AlarmStatus != 0;

        /// <summary>
        /// Tests the EpdIssued bit alone: a status of 0x3 (on and issued) gives true, and 0x1 gives
        /// false.
        /// </summary>
        [Display("EpdResult_IsIssued", typeof(LocalizedText))]
        public bool IsIssued => (OperatingStatus & OperatingStatus.EpdIssued) != 0;

        [Display(nameof(EpdClock), typeof(LocalizedText))]
        public int EpdClock { get; set; }

        [Display(nameof(RealTime), typeof(LocalizedText))]
        public int RealTime { get; set; }

        [Display(nameof(IssueCount), typeof(LocalizedText))]
        public int IssueCount { get; set; }

        [Display(nameof(OffTime), typeof(LocalizedText))]
        public int OffTime { get; set; }

        [Display(nameof(OperatingStatus), typeof(LocalizedText))]
        public OperatingStatus OperatingStatus
        {
            // The cast does no checking, so any stored int becomes an OperatingStatus, even a bit
            // pattern with no named member.
            get => (OperatingStatus)operatingStatus;
            set => operatingStatus = (int)value;
        }

        /// <summary>
        /// The label comes from the Resources text table rather than this assembly's Strings table,
        /// and the same holds for AlarmStatus below.
        /// </summary>
        [Display(nameof(ErrorStatus), typeof(QualaNor.SensorTypes.Resources.LocalizedText))]
        public ErrorStatus ErrorStatus
        {
            get => (ErrorStatus)errorStatus;
            set => errorStatus = (int)value;
        }

        [Display(nameof(AlarmStatus), typeof(QualaNor.SensorTypes.Resources.LocalizedText))]
        public AlarmStatus AlarmStatus
        {
            get => (AlarmStatus)alarmStatus;
            set => alarmStatus = (int)value;
        }

        [Display(nameof(OtherAlarms), typeof(LocalizedText))]
        public int OtherAlarms { get; set; }

        [Display(nameof(EepromBadsectors), typeof(LocalizedText))]
        public int EepromBadsectors { get; set; }

        [Display(nameof(Knocks), typeof(LocalizedText))]
        public int Knocks { get; set; }

        [Display(nameof(Resets), typeof(LocalizedText))]
        public int Resets { get; set; }

        [Display(nameof(QualityData), typeof(LocalizedText))]
        public int QualityData { get; set; }

        /// <summary>
        /// The counts are nullable, so a count with no value stays null rather than reading as
        /// zero.
        /// </summary>
        [Display(nameof(HgCounts), typeof(LocalizedText))]
        public int? HgCounts { get; set; }

        [Display(nameof(SgCounts), typeof(LocalizedText))]
        public int? SgCounts { get; set; }

        [Display(nameof(FbCounts), typeof(LocalizedText))]
        public int? FbCounts { get; set; }

        [Display(nameof(BcCounts), typeof(LocalizedText))]
        public int? BcCounts { get; set; }

        [Display(nameof(Hg2Counts), typeof(LocalizedText))]
        public int? Hg2Counts { get; set; }

        [Display(nameof(Sg2Counts), typeof(LocalizedText))]
        public int? Sg2Counts { get; set; }

        [Display(nameof(Sg3Counts), typeof(LocalizedText))]
        public int? Sg3Counts { get; set; }

        [Display(nameof(Fb2Counts), typeof(LocalizedText))]
        public int? Fb2Counts { get; set; }

        [Display(nameof(An1Counts), typeof(LocalizedText))]
        public int? An1Counts { get; set; }

        /// <summary>
        /// The label key is Fn1Counts while the property is FnCounts, so renaming one does not
        /// update the other.
        /// </summary>
        [Display("Fn1Counts", typeof(LocalizedText))]
        public int? FnCounts { get; set; }

        [Display(nameof(Fn2Counts), typeof(LocalizedText))]
        public int? Fn2Counts { get; set; }

        #endregion Public properties

        /// <inheritdoc />
        double IEpdResult.Hp10Dose
        {
            // Reads and writes go straight to the base member, so callers using IEpdResult or
            // ISensorResult see and change the same values as callers using the class.
            get => Hp10Dose;
            set => Hp10Dose = value;
        }

        /// <inheritdoc />
        double? IEpdResult.Hp07Dose
        {
            get => Hp07Dose;
            set => Hp07Dose = value;
        }

        /// <inheritdoc />
        string ISensorResult.SerialNo
        {
            get => SerialNo;
            set => SerialNo = value;
        }

        /// <inheritdoc />
        DateTimeOffset ISensorResult.Timestamp
        {
            get => Timestamp;
            set => Timestamp = value;
        }
    }
}
