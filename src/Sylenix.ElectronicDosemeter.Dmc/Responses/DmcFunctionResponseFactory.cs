/*
 * Maps function request ids to the response data classes that parse them. A raw response id is
 * turned back into a request id by trying three fixed offsets in turn. That request id picks a
 * class, which is created by reflection. A reverse lookup finds the id for a class. Only ids
 * listed in the table are recognised.
 */
using Sylenix.ElectronicDosemeter.Dmc.DmcRequests;
using Sylenix.ElectronicDosemeter.Dmc.Responses.ResponseData;

namespace Sylenix.ElectronicDosemeter.Dmc.Responses;

internal static class DmcFunctionResponseFactory
{
	/// <summary>
	/// Each type appears once, which GetDmcFunctionRequestIdFromType needs; NOT_FOUND is not a key,
	/// so passing it to GetResponseDataFromId throws KeyNotFoundException.
	/// </summary>
	private static readonly Dictionary<DmcFunctionRequestId, Type> DMC_FUNCTION_REPONSETYPE_LOOKUP =
		new()
		{
			{ DmcFunctionRequestId.READ_LIFE_DOSE, typeof(DmcLifetimeDoseReponse) },
			{ DmcFunctionRequestId.READ_CAL_DOSE, typeof(DmcCalDoseResponse) },
			{ DmcFunctionRequestId.READ_DOSE, typeof(DmcDoseReponse) },
			{ DmcFunctionRequestId.READ_CLOCK, typeof(DmcClockResponse) },
			{ DmcFunctionRequestId.READ_ALL_DOSES, typeof(DmcAllDosesResponse) },
			{ DmcFunctionRequestId.READ_USER_DATA, typeof(DmcUserDataResponse) },
			{ DmcFunctionRequestId.READ_WEARER_INFO, typeof(DmcWearerInfoResponse) },
			{ DmcFunctionRequestId.READ_LIMITS, typeof(DmcThresholdsResponse) },
			{ DmcFunctionRequestId.SET_CHIRP_CONFIG, typeof(DmcChirpConfigResponse)},
			{ DmcFunctionRequestId.READ_HISTO_CONFIG, typeof(DmcConfigResponseData) },
			{ DmcFunctionRequestId.READ_HISTO_INFO, typeof(DmcDataHistoryInfoResponse) },
			{ DmcFunctionRequestId.READ_HISTO_ITEM, typeof(DmcDataHistoryItemResponse) }
		};

	/// <summary>
	/// Tries id - 0x0C00, then id - 0x0800, then id + 0x1000, and returns the first result that is
	/// a table key; if none match, the result is NOT_FOUND.
	/// </summary>
	public static DmcFunctionRequestId GetDmcFunctionRequestIdFromResponseId(ushort id)
	{
		var result = DmcFunctionRequestId.NOT_FOUND;
		// The ushort cast wraps negatives: for id 0x0100 this checks 0xF500, while for id 0x0C05
		// it checks 0x0005.
		var checkId = (DmcFunctionRequestId)(ushort)(id - 3 * 0x0400);
		if (DMC_FUNCTION_REPONSETYPE_LOOKUP.ContainsKey(checkId))
		{
			return checkId;
		}

		checkId = (DmcFunctionRequestId)(ushort)(id - 2 * 0x0400);
		if (DMC_FUNCTION_REPONSETYPE_LOOKUP.ContainsKey(checkId))
		{
			return checkId;
		}

		// For ids of 0xF000 or more, the addition also wraps through the ushort cast.
		checkId = (DmcFunctionRequestId)(ushort)(id + 4 * 0x0400);
		if (DMC_FUNCTION_REPONSETYPE_LOOKUP.ContainsKey(checkId))
		{
			return checkId;
		}

		return result;
	}

	/// <summary>
	/// Activator needs a public parameterless constructor, which each mapped class has implicitly;
	/// an unmapped id throws KeyNotFoundException.
	/// </summary>
	public static DmcFunctionResponseData GetResponseDataFromId(DmcFunctionRequestId id)
	{
		return (DmcFunctionResponseData)Activator.CreateInstance(DMC_FUNCTION_REPONSETYPE_LOOKUP[id])!;
	}

	/// <summary>
	/// Scans the table; Single throws InvalidOperationException when the type is not mapped.
	/// </summary>
	public static DmcFunctionRequestId GetDmcFunctionRequestIdFromType(Type type)
	{
		return DMC_FUNCTION_REPONSETYPE_LOOKUP.Single(kp => kp.Value == type).Key;
	}
}
