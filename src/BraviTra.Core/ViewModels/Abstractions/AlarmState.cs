/*
 * Alarm levels declared as Unknown, NonAlarm, Warning and Alarm, so their integers run from 0 to
 * 3.
 */
namespace BraviTra.Core.ViewModels.Abstractions;

public enum AlarmState
{
    Unknown,
    NonAlarm,
    Warning,
    Alarm,
}
