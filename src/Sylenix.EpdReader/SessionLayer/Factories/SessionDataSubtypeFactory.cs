/*
 * Chooses which SessionData type to read for a session from its already deserialized
 * ControlMessage, switching on the id and, for some ids, on the response flag. Session applies it
 * through its SubtypeFactory attribute.
 */
using BinarySerialization;
using Sylenix.EpdReader.SessionLayer.Models;
using System;
using System.Runtime.Serialization;

namespace Sylenix.EpdReader.SessionLayer.Factories
{
    public class SessionDataSubtypeFactory : ISubtypeFactory
    {
        /// <summary>
        /// Lookup from a type back to its key is not supported and always throws.
        /// </summary>
        public bool TryGetKey(Type valueType, out object key)
        {
            throw new NotSupportedException();
        }

        public bool TryGetType(object key, out Type type)
        {
            // Any key that is not a ControlMessage, null included, throws instead of returning
            // false.
            var controlMessage = key as ControlMessage;
            if (controlMessage == null)
            {
                throw new SerializationException($"Cannot resolve session data subtype: expected a {nameof(ControlMessage)} key, but received {key?.GetType().FullName ?? "null"}.");
            }

            var success = false;
            type = null;
            switch (controlMessage.ControlMessageId)
            {
                // Start messages have a payload type only as responses; a start request returns
                // false with a null type.
                case ControlMessageId.StartImmediate:
                    if (controlMessage.IsResponse)
                    {
                        type = typeof(SessionLayer.Models.StartAcknowledgeData);
                        success = true;
                    }
                    break;
                case ControlMessageId.StartDelayed:
                    if (controlMessage.IsResponse)
                    {
                        type = typeof(SessionLayer.Models.StartAcknowledgeData);
                        success = true;
                    }
                    break;
                // Discovery maps to the same type whether or not the response flag is set.
                case ControlMessageId.Mk2Discovery:
                    type = typeof(SessionLayer.Models.StartAcknowledgeMk2Data);
                    success = true;
                    break;
                case ControlMessageId.Connect:
                    // A Connect response reports success with a null type, while a Connect request
                    // carries ConnectSessionData.
                    type = controlMessage.IsResponse ? null : typeof(SessionLayer.Models.ConnectSessionData);
                    success = true;
                    break;
                case ControlMessageId.Data:
                    type = typeof(CommandSessionData);
                    success = true;
                    break;
                case ControlMessageId.Error:
                    type = typeof(Mk2ErrorSessionData);
                    success = true;
                    break;

                // Every unlisted id returns false with a null type.
                default:
                    break;
            }

            return success;
        }
    }
}
