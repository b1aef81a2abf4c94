/*
 * Database row for one log entry. ToString shows the level's display string in brackets, followed
 * by the message text.
 */
using QualaNor.Observable.Models;
using System;
using Sylenix.CS.Attributes;
using Microsoft.Extensions.Logging;

namespace Sylenix.Observable.Logging.Db
{
	[JSViewModel]
	public class LogMessage : DbEntity
	{
		public string LoggerName { get; set; } = string.Empty;
		public string Message { get; set; } = string.Empty;
		public LogLevel LogLevel { get; set; }
		public string? Exception { get; set; }

		public override string ToString()
		{
			return $"[{LogLevel.ToDisplayString()}] {Message}";
		}
	}

}
