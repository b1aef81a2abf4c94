/*
 * Builds name to display-name pairs from the units flagged for display.
 */
using System.Collections.Generic;
using System.Linq;

namespace QualaNor.SensorTypes.Units
{
	public static partial class UnitExtensions
	{
		public static IReadOnlyCollection<KeyValuePair<string, string>> GetDisplayOptions<TUnitType>(
			this IEnumerable<Unit<TUnitType>> units)
			where TUnitType : IUnitType<TUnitType>
		{
			// ToDictionary throws if two display units share a Name, so names must be unique among
			// display units.
			return units.Where(m => m.IsDisplayUnit).ToDictionary(m => m.Name, m => m.DisplayName)
				.ToArray();
		}
	}
}
