using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Microsoft.Linq.Translations;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;
using QualaNor.SensorTypes;
using System;

namespace QualaNor.Core.DbModels
{
	/// <summary>
	/// Issue or return of an asset to a user; which fields are required depends on Type and is
	/// enforced by Validate.
	/// </summary>
	[JSViewModel]
	public class IssueReturnRecord : ScopeManagedEntity, IValidatableEntity
	{
		public IssueReturnRecord()
		{
		}


		/// <summary>
		/// Gets or sets the date issued.
		/// </summary>
		[Display("IssueReturnRecord_DateIssued", typeof(LocalizedText))]
		public DateTimeOffset? DateIssued
		{
			get;
			set;
		}

		public bool IsReturned
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the date returned.
		/// </summary>
		[Display("IssueReturnRecord_DateReturned", typeof(LocalizedText))]
		public DateTimeOffset? DateReturned
		{
			get;
			set;
		}
		
		/// <summary>
		/// Gets or sets the type. This informs what properties on this record should be expected to have values,
		/// In the case of <see cref="IssueReturnRecordType.Manual"/> it indicates that a sensor was issued but the return was omitted because of an operational
		/// reality on the ground (sensor was lost, abandoned or otherwise broken during the measurement).
		/// In the case of <see cref="IssueReturnRecordType.Adjustment"/> it indicates that the record is not created by a physical to-and-from movement of a sensor,
		/// but is simply used to adjust the sensor's valuation.
		/// In the case of <see cref="IssueReturnRecordType.Standard"/> the use case is simply that there is an issue event and then a return event recorded (which can be in the same MovePeriod or in different ones).
		/// </summary>
		/// <value>
		/// The type.
		/// </value>
		[Display("IssueReturnRecord_Type", typeof(LocalizedText))]
		public IssueReturnRecordType Type
		{
			get;
			set;
		}

		[Display("IssueReturnRecord_IsTransfer", typeof(LocalizedText))]
		public bool IsTransfer
		{
			get;
			set;
		}

		[Display("IssueReturnRecord_IsTaskTransfer", typeof(LocalizedText))]
		public bool IsTaskTransfer
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the approval status.
		/// </summary>
		[Display("IssueReturnRecord_ApprovalStatus", typeof(LocalizedText))]
		public ApprovalStatus ApprovalStatus
		{
			get;
			set;
		}



		/// <summary>
		/// Gets or sets the approval batch no.
		/// </summary>
		[Display("IssueReturnRecord_ApprovalBatchNo", typeof(LocalizedText))]
		public int ApprovalBatchNo
		{
			get;
			set;
		}






		/// <summary>
		/// Gets or sets the user.
		/// </summary>
		[JsonIgnore]
		[Display("IssueReturnRecord_User", typeof(LocalizedText))]
		public virtual User? User
		{
			get;
			set;
		}

		public System.Guid? UserId
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the issued by.
		/// </summary>
		[JsonIgnore]
		[Display("IssueReturnRecord_IssuedBy", typeof(LocalizedText))]
		public virtual User? IssuedBy
		{
			get;
			set;
		}
		public System.Guid? IssuedById
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the returned by.
		/// </summary>
		[JsonIgnore]
		[Display("IssueReturnRecord_ReturnedBy", typeof(LocalizedText))]
		public virtual User? ReturnedBy
		{
			get;
			set;
		}
		public System.Guid? ReturnedById
		{
			get;
			set;
		}






		/// <summary>
		/// Gets or sets the instrument that got issued.
		/// </summary>
		[JsonIgnore]
		[Display("IssueReturnRecord_Asset", typeof(LocalizedText))]
		public virtual Asset? Asset
		{
			get;
			set;
		}

		public System.Guid? AssetId
		{
			get;
			set;
		}


		/// <summary>
		/// Gets or sets the issue move record.
		/// </summary>
		[JsonIgnore]
		[Display("IssueReturnRecord_IssueMoveRecord", typeof(LocalizedText))]
		public virtual InstrumentMoveRecord? IssueMoveRecord
		{
			get;
			set;
		}

		public System.Guid? IssueMoveRecordId
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the return move record.
		/// </summary>
		[JsonIgnore]
		[Display("IssueReturnRecord_ReturnMoveRecord", typeof(LocalizedText))]
		public virtual InstrumentMoveRecord? ReturnMoveRecord
		{
			get;
			set;
		}

		public System.Guid? ReturnMoveRecordId
		{
			get;
			set;
		}





		/// <summary>
		/// Gets or sets the issue result.
		/// </summary>
		[JsonIgnore]
		[Display("IssueReturnRecord_IssueResult", typeof(LocalizedText))]
		public virtual SensorResult? IssueResult
		{
			get;
			set;
		}

		public System.Guid? IssueResultId
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the return result.
		/// </summary>
		[JsonIgnore]
		[Display("IssueReturnRecord_ReturnResult", typeof(LocalizedText))]
		public virtual SensorResult? ReturnResult
		{
			get;
			set;
		}

		public System.Guid? ReturnResultId
		{
			get;
			set;
		}






		/// <summary>
		/// Gets or sets the zone.
		/// </summary>
		[JsonIgnore]
		[Display("IssueReturnRecord_Zone", typeof(LocalizedText))]
		public virtual Zone? Zone
		{
			get;
			set;
		}

		public System.Guid? ZoneId
		{
			get;
			set;
		}





		/// <summary>
		/// Gets or sets the kiosk issue zone.
		/// </summary>
		[JsonIgnore]
		[Display("IssueReturnRecord_KioskIssueZone", typeof(LocalizedText))]
		public virtual Zone? KioskIssueZone
		{
			get;
			set;
		}

		public System.Guid? KioskIssueZoneId
		{
			get;
			set;
		}


		/// <summary>
		/// Gets or sets the kiosk return zone.
		/// </summary>
		[JsonIgnore]
		[Display("IssueReturnRecord_KioskReturnZone", typeof(LocalizedText))]
		public virtual Zone? KioskReturnZone
		{
			get;
			set;
		}

		public System.Guid? KioskReturnZoneId
		{
			get;
			set;
		}





		/// <summary>
		/// Gets or sets the activity.
		/// </summary>
		[JsonIgnore]
		[Display("IssueReturnRecord_Activity", typeof(LocalizedText))]
		public virtual Activity? Activity
		{
			get;
			set;
		}

		public System.Guid? ActivityId
		{
			get;
			set;
		}










		/// <summary>
		/// Gets or sets the reason.
		/// </summary>
		[Display("IssueReturnRecord_Reason", typeof(LocalizedText))]
		public string? Reason
		{
			get;
			set;
		}


		/// <summary>
		/// Computed from Type through a translatable expression, so it can also be used in queries.
		/// </summary>
		public bool IsElectronic
		{
			get { return isElectronicExpression.Evaluate(this); }
		}

		[Display("IssueReturnRecord_IsClosed", typeof(LocalizedText))]
		public bool IsClosed
		{
			get { return isClosedExpression.Evaluate(this); }
		}

		[Display("IssueReturnRecord_IsOpen", typeof(LocalizedText))]
		public bool IsOpen
		{
			get { return isOpenExpression.Evaluate(this); }
		}





		/// <summary>
		/// Validates this entity.
		/// </summary>
		/// <exception cref="NotSupportedException">
		/// Validating issue/return records of type '{Type}' is not supported.
		/// </exception>
		public virtual void Validate()
		{
			// Reason checks run first, so a missing reason is reported before missing dates or
			// references.
			if (string.IsNullOrEmpty(Reason))
			{
				// Adjustments always need a reason because they change valuation without a
				// physical movement.
				if (Type == IssueReturnRecordType.Adjustment)
				{
					throw new ValidationException(LocalizedText.IssueReturnRecord_Exception_ReasonRequiredForAdjustment);
				}
				else if (Type == IssueReturnRecordType.Manual)
				{
					// A manual record needs a reason only when it carries a return date and the
					// loaded asset is a sensor; if Asset is not loaded, the is-check fails and no
					// reason is demanded.
					if (DateReturned.HasValue && Asset is Sensor)
					{
						throw new ValidationException(LocalizedText.IssueReturnRecord_Exception_ReasonRequiredForManualReturns);
					}
				}
			}

			// At least one date is required; a record may hold only an issue date or only a return
			// date.
			if (!DateIssued.HasValue && !DateReturned.HasValue)
			{
				throw new ValidationException(LocalizedText.IssueReturnRecord_Exception_DateRequired);
			}

			// Equal issue and return instants are accepted; only a return strictly before the
			// issue is rejected.
			if (DateIssued.HasValue && DateReturned.HasValue)
			{
				if (DateIssued.Value > DateReturned.Value)
				{
					throw new ValidationException(LocalizedText.IssueReturnRecord_Exception_InvalidDateOrder);
				}
			}

			// Each record type must be listed here; any type not covered falls through to the
			// NotSupportedException below.
			switch (Type)
			{
				case IssueReturnRecordType.Standard:
				case IssueReturnRecordType.Manual:
				case IssueReturnRecordType.Warehouse:
				case IssueReturnRecordType.Kiosk:
				case IssueReturnRecordType.Issue:
				case IssueReturnRecordType.IssuedOnly:
				case IssueReturnRecordType.ReturnOnly:
				case IssueReturnRecordType.ElectronicAlarmUpdate:
				case IssueReturnRecordType.IR_CATCH_UP:
					// AssetId is nullable, so this comparison does detect a missing asset.
					if (this.AssetId == null)
					{
						throw new ValidationException(LocalizedText.IssueReturnRecord_Exception_SensorRequired);
					}
					break;
				case IssueReturnRecordType.Adjustment:
					// Adjustments need a user and a return result but no asset, since no physical
					// sensor moves.
					if (!this.UserId.HasValue)
					{
						throw new ValidationException(LocalizedText.IssueReturnRecord_Exception_UserRequired);
					}

					if (!this.ReturnResultId.HasValue)
					{
						throw new ValidationException(LocalizedText.IssueReturnRecord_Exception_ReturnResultRequired);
					}
					break;
				default:
					// Thrown as NotSupportedException rather than ValidationException, so callers
					// catching only validation failures will not catch it.
					throw new NotSupportedException($"Validating issue/return records of type '{Type}' is not supported.");
			}
		}


		/// <summary>
		/// Standard, Warehouse and Kiosk count as electronic; Manual and Adjustment do not.
		/// </summary>
		private static readonly CompiledExpression<IssueReturnRecord, bool> isElectronicExpression
			= DefaultTranslationOf<IssueReturnRecord>.Property(m => m.IsElectronic).Is((record) => record.Type == IssueReturnRecordType.Standard || record.Type == IssueReturnRecordType.Warehouse || record.Type == IssueReturnRecordType.Kiosk);

		/// <summary>
		/// Closed only when both dates are set; IsReturned is not consulted.
		/// </summary>
		private static readonly CompiledExpression<IssueReturnRecord, bool> isClosedExpression
			= DefaultTranslationOf<IssueReturnRecord>.Property(m => m.IsClosed).Is((record) => record.DateIssued.HasValue && record.DateReturned.HasValue);

		/// <summary>
		/// Defined through IsClosed, so the two are always complementary; a change to the closed
		/// rule changes this one too.
		/// </summary>
		private static readonly CompiledExpression<IssueReturnRecord, bool> isOpenExpression
			= DefaultTranslationOf<IssueReturnRecord>.Property(m => m.IsOpen).Is((record) => !record.IsClosed);
	}
}
