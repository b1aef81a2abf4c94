/*
 * Repeatable class-level attribute whose only data is a settable Url string.
 */
using System;

namespace QualaNor.Core.Classes.Attributes
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class ViewSettingAttribute : Attribute
	{
		public string Url { get; set; }
	}
}
