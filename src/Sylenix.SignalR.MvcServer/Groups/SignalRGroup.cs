/*
 * Tracks the connection IDs that belong to one named group, keeping them in a plain list. Add
 * appends without checking for duplicates, so the same ID can be stored twice, and Remove then
 * drops only its first occurrence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;


namespace Sylenix.SignalR.MvcServer.Groups
{
    public class SignalRGroup
    {
        private readonly List<string> clientConnectionIds = new List<string>();
        public SignalRGroup(string groupName)
        {
            this.Name = groupName;
        }
    
        public string Name { get; }

        public void Add(string clientConnectionId)
        {
            this.clientConnectionIds.Add(clientConnectionId);
        }
        public void Remove(string clientConnectionId)
        {
            this.clientConnectionIds.Remove(clientConnectionId);
        }
        public bool Contains(string clientConnectionId)
        {
            return this.clientConnectionIds.Contains(clientConnectionId);
        }

        /// <summary>
        /// Falls back to the default type name when the group was built with a null name.
        /// </summary>
        public override string ToString() => Name ?? base.ToString();
    }
}
