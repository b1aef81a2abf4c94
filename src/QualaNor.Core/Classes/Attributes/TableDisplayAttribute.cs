/*
 * Repeatable, class-level variant of the Sylenix DisplayAttribute that hands its name, and
 * optionally a resource type, to the base.
 */
using Sylenix.CS.Attributes;
using System;

namespace QualaNor.Core.Classes.Attributes
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class TableDisplayAttribute : DisplayAttribute
	{
		public TableDisplayAttribute(string name)
			: base(name)
		{
		}

		public TableDisplayAttribute(string name, Type resourceType)
			: base(name, resourceType)
		{
		}
	}
}
