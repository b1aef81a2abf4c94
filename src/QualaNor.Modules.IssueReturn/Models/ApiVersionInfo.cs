/*
 * Holds an application name with its application and API versions.
 */
using System;

namespace QualaNor.Modules.IssueReturn.Models
{
	public class ApiVersionInfo
	{
		public string AppName { get; set; }
		public Version AppVersion { get; set; }
		public Version ApiVersion { get; set; }
	}
}
