/*
 * One enum member as shown in API documentation: name, boxed value, display text and description.
 */
using System;

namespace QualaNor.Mvc.Models.Documentation.Abstractions
{
    public class EnumValueInfo
    {
        public string Text { get; set; }

        public Enum Value { get; set; }

        public string DisplayText { get; set; }

        public string Description { get; set; }
    }
}
