using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using System;
using System.Linq;

namespace QualaNor.Core.Classes.Extensions
{
	public static class QueryExtensions
	{
		/// <summary>
		/// Returns null when no sensor matches both the sensor type and the serial number. Not a
		/// compiled query: that would keep the scope of the first context it ran with, so the sensors
		/// of any other domain would never be found.
		/// </summary>
		public static Sensor FindSensor(this CoreDbContext db, Guid sensorTypeId, string serialNo) => db.Sensors.FirstOrDefault(x => x.AssetTypeId == sensorTypeId && x.SerialNo == serialNo);

		public static T FindById<T>(this IQueryable<T> dbset, Guid id)
			where T : ScopeManagedEntity
		{
			// Returns null for an unknown id; callers must check before use.
			return dbset.FirstOrDefault(m => m.ID == id);
		}
	}
}
