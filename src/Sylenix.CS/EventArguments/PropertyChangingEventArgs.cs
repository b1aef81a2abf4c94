/*
 * Describes a property change by name, with optional old and new values that callers set after
 * construction.
 */
using System;

namespace Sylenix.CS.EventArguments
{
    public class PropertyChangingEventArgs : EventArgs
    {

        public PropertyChangingEventArgs(string propertyName)
        {
            this.PropertyName = propertyName;
        }

        public object NewValue { get; set; }

        public object OldValue { get; set; }

        public string PropertyName { get; set; }

        /// <summary>
        /// Yields e.g. "Width: 3 =&gt; 5", printing null for a missing value.
        /// </summary>
        public override string ToString() => $"{this.PropertyName}: {(this.OldValue == null ? "null" : this.OldValue.ToString())} => {(this.NewValue == null ? "null" : this.NewValue.ToString())}";


    }
}
