using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Sylenix.Serialization.Converters;
using Newtonsoft.Json;
using QualaNor.Core.Classes.Enums;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using System;
using System.ComponentModel;

namespace QualaNor.Core.DbModels.Abstract;

/// <summary>
/// Base for sensor events that record priority, status, an optional acknowledgement and whether the
/// event blocks.
/// </summary>
[Display(nameof(LocalizedText.Event), typeof(LocalizedText))]
[CollectionDisplay(nameof(LocalizedText.Events), typeof(LocalizedText))]
public abstract class Event : ScopeManagedEntity
{
	/// <summary>
	/// Gets or sets the timestamp of the event.
	/// </summary>
	[JsonConverter(typeof (PreciseIsoDateTimeConverter), 7)]

	[Display(nameof(LocalizedText.Event_Timestamp), typeof(LocalizedText))]
	public DateTimeOffset Timestamp { get; set; }

	/// <summary>
	/// Gets or sets the priority of the event.
	/// </summary>
	[Display(nameof(LocalizedText.Event_Priority), typeof(LocalizedText))]
	public EventPriority Priority { get; set; }

	/// <summary>
	/// Gets or sets the name of the event.
	/// </summary>
	[Display(nameof(LocalizedText.Event_Name), typeof(LocalizedText))]
	public string Name { get; set; }

	/// <summary>
	/// Gets or sets the description of the event.
	/// </summary>
	[Display(nameof(LocalizedText.Event_Description), typeof(LocalizedText))]
	public string Description { get; set; }

	/// <summary>
	/// Gets or sets the event status of the event.
	/// </summary>
	[Display(nameof(LocalizedText.Event_EventStatus), typeof(LocalizedText))]
	public EventStatus EventStatus { get; set; }

	/// <summary>
	/// Gets or sets the timestamp of when the event was acknowledged.
	/// </summary>
	public DateTimeOffset? DateAcknowledged { get; set; }

	/// <summary>
	/// Set together with DateAcknowledged; both stay null while the event is unacknowledged.
	/// </summary>
	public Guid? AcknowledgedByUserId { get; set; }

	/// <summary>
	/// Gets or sets a boolean value, which flags the event as blocking if set to true.
	/// </summary>
	[Display(nameof(LocalizedText.Event_IsBlocking), typeof(LocalizedText))]
	public bool IsBlocking { get; set; }

	/// <summary>
	/// Gets the Sensor that the event is for.
	/// </summary>
	[JsonIgnore]
	[Display(nameof(LocalizedText.Event_Sensor), typeof(LocalizedText))]
	public virtual Sensor Sensor { get; set; } = null!;
	
	/// <summary>
	/// Gets or sets the Sensor id that the event triggered for.
	/// </summary>
	public Guid? SensorId { get; set; }

	/// <summary>
	/// Gets the trigger that caused the event.
	/// </summary>
	[JsonIgnore]
	[Display(nameof(LocalizedText.Event_Trigger), typeof(LocalizedText))]
	public virtual EventTrigger Trigger { get; set; } = null!;

	/// <summary>
	/// Gets or sets the trigger id that was responsible for creating the event.
	/// </summary>
	public Guid? TriggerId { get; set; }

	/// <summary>
	/// Returns null when Name is unset, because Name has no default value.
	/// </summary>
	public override string ToString()
	{
		return Name;
	}
}
