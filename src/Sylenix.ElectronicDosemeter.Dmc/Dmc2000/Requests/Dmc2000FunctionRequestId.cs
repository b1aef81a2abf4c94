/*
 * Request identifiers held in a ulong because the values need more than 32 bits. Each fits in 48
 * bits, and every member has a distinct value.
 */
namespace Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Requests
{
	internal enum Dmc2000FunctionRequestId : ulong
	{
		Poll = 0x000000000F00,
		ReadAssignmentMeasurementsThresholds = 0x007100370000,
		ReadSubAreaMeasurements = 0x008500080000,
		ReadUserArea = 0x007200400000,
		ReadCalibrations = 0x00850000C000,
		ReadInternalCalibration = 0x005800008000,
		WritePrimaryThresholds = 0x0008811000FE,
		WriteAssignment = 0x0008810100FE,
		WriteUserArea = 0x0008814000FE,
		WritePrimaryMeasurements = 0x0008810200FE,
		WriteAssignmentAndMeasurements = 0x0008810300FE,
	}
}
