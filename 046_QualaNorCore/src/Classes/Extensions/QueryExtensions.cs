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
		/// Compiled once and reused, so EF Core skips translating the expression tree on every
		/// sensor lookup.
		/// </summary>
		private static readonly Func<CoreDbContext, Guid, string, Sensor> findSensorCompiledQuery = EF.CompileQuery(
			(CoreDbContext db, Guid sensorTypeId, string serialNo) => db.Sensors.FirstOrDefault(x => x.AssetTypeId == sensorTypeId && x.SerialNo == serialNo));

		/// <summary>
		/// Returns null when no sensor matches both the sensor type and the serial number.
		/// </summary>
		public static Sensor FindSensor(this CoreDbContext db, Guid sensorTypeId, string serialNo) => findSensorCompiledQuery(db, sensorTypeId, serialNo);

		public static T FindById<T>(this IQueryable<T> dbset, Guid id)
			where T : ScopeManagedEntity
		{
			// Returns null for an unknown id; callers must check before use.
			return dbset.FirstOrDefault(m => m.ID == id);
		}
	}
}
