/*
 * Groups a sensor's serial number and ID with its issued flag, its issue-return record, the result
 * recorded at issue, and a validity flag with a message.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.SensorTypes;
using System;

namespace QualaNor.Modules.IssueReturn.Models
{
    [JSViewModel]
    public class IssueReturnInfo
	{
		public string SerialNo { get; set; }
		public Guid SensorId { get; set; }
		public bool IsIssued { get; set; }
		public IssueReturnRecord Record { get; set; }
		public SensorResult IssueResult { get; set; }
		public bool IsValid { get; set; }
		public string Message { get; set; }
	}
}
