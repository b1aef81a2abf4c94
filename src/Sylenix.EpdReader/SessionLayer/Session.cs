/*
 * One session message: the control byte, then a payload whose type SessionDataSubtypeFactory picks
 * from Control. Control has to stay first in field order, because it must be read before the type
 * of Data can be chosen.
 */
using BinarySerialization;
using Sylenix.EpdReader.SessionLayer.Factories;
using Sylenix.EpdReader.SessionLayer.Models;

namespace Sylenix.EpdReader.SessionLayer
{
    public class Session
    {
        public Session(ControlMessage control, SessionData commandData) : this(control)
        {
            Data = commandData;
        }

        public Session(ControlMessage control)
        {
            Control = control;
        }

        public Session()
        {
        }

        [FieldOrder(0)]
        public ControlMessage Control { get; set; }

        [FieldOrder(1)]
        [SubtypeFactory(nameof(Control), typeof(SessionDataSubtypeFactory))]
        public SessionData Data { get; set; }
    }
}
