/*
 * Holds one sensor state record: when it was taken, whether the sensor is idle, and its GPS
 * location.
 */
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Models;
using QualaNor.TableStorage;
using System;

namespace QualaNor.Core.Handlers.SensorState
{
	public class SensorState : IStorageEntity
	{
		public SensorState()
		{
			Timestamp = DateTime.UtcNow;
		}

		public DateTime Timestamp { get; set; }
		public bool IsIdle { get; set; }
		public GpsLocation Location { get; set; }

		/// <summary>
		/// Equality goes through GetHashCode, which hashes only IsIdle and Location, so two states
		/// that differ only in Timestamp compare equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			return obj is SensorState other &&
				GetHashCode().Equals(other.GetHashCode());
		}

		public override int GetHashCode()
		{
			var hashCode = Tuple.Create(IsIdle, Location)
							.GetHashCode();
			return hashCode;
		}
	}
}
