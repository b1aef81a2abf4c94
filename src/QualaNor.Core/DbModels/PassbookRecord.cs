/*
 * Records one passbook entry for a user: book number and type, when it was received and by whom
 * with the incoming Hp10 dose, and optionally when it was sent out and by whom with the outgoing
 * dose. Navigation properties are hidden from JSON, so serialized records carry only the foreign
 * key IDs. No validation is defined on this type.
 */
using System;
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Units;
using QualaNor.SensorTypes.Attributes;
using Newtonsoft.Json;
using QualaNor.Core.Classes.Enums;

namespace QualaNor.Core.DbModels;

/// <summary>
/// PassbookRecord Model.
/// </summary>
[JSViewModel]
[Display(nameof(PassbookRecord), typeof(LocalizedText))]
[CollectionDisplay("PassbookRecords", typeof(LocalizedText))]
public class PassbookRecord : DbEntity
{
    /// <remarks>
    /// Passbook metadata
    /// </remarks>
    #region Passbook Record Attributes
    [Display(nameof(LocalizedText.PassbookRecord_BookNo), typeof(LocalizedText))]
    public string BookNo { get; set; }

    [Display(nameof(LocalizedText.PassbookRecord_Type), typeof(LocalizedText))]
    public PassbookRecordType Type { get; set; }

    [JsonIgnore]
    [Display(nameof(LocalizedText.PassbookRecord_User), typeof(LocalizedText))]
    public virtual User User { get; set; }
    /// <summary>
    /// A non-nullable key, so every record must point to a user.
    /// </summary>
    public Guid UserId { get; set; }
    #endregion

    /// <remarks>
    /// 表単受領者情報
    /// </remarks>

    #region Entry Info Properties
    [Display(nameof(LocalizedText.PassbookRecord_ReceivedTime), typeof(LocalizedText))]
    public DateTimeOffset ReceivedTime { get; set; }

    /// <summary>
    /// Dose values are tagged with the Dose unit type and may be null when no reading was entered.
    /// </summary>
    [Display(nameof(LocalizedText.PassbookRecord_Hp10DoseIn), typeof(LocalizedText))]
    [UnitType(typeof(Dose))]
    public double? Hp10DoseIn { get; set; }

    [JsonIgnore]
    [Display(nameof(LocalizedText.PassbookRecord_ReceivedBy), typeof(LocalizedText))]
    public virtual User ReceivedBy { get; set; }
    /// <summary>
    /// Nullable, so a received entry need not name who took it in.
    /// </summary>
    public Guid? ReceivedById { get; set; }
    #endregion

    /// <remarks>
    /// 表単返却者情報
    /// </remarks>
    #region Exit Info Properties
    [Display(nameof(LocalizedText.PassbookRecord_SentOutTime), typeof(LocalizedText))]
    public DateTimeOffset? SentOutTime { get; set; }

    /// <summary>
    /// All exit fields are nullable, so a record can exist with only its entry data filled in.
    /// </summary>
    [Display(nameof(LocalizedText.PassbookRecord_Hp10DoseOut), typeof(LocalizedText))]
    [UnitType(typeof(Dose))]
    public double? Hp10DoseOut { get; set; }

    [JsonIgnore]
    [Display(nameof(LocalizedText.PassbookRecord_SentOutBy), typeof(LocalizedText))]
    public virtual User SentOutBy { get; set; }
    public Guid? SentOutById { get; set; }
    #endregion
}
