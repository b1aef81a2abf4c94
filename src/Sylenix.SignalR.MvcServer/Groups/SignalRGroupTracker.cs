/*
 * Keeps SignalRGroup objects keyed by group name in a ThreadSafeDictionary. Both public methods go
 * through AddOrUpdate, creating the group on first use and mutating the existing one otherwise.
 * The result of each method is captured from inside whichever delegate ran. Groups exposes the
 * dictionary's values directly.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Sylenix.CS.Universal.Concurrency;


namespace Sylenix.SignalR.MvcServer.Groups
{
    public class SignalRGroupTracker
    {
        private readonly ThreadSafeDictionary<string, SignalRGroup> cache = new ThreadSafeDictionary<string, SignalRGroup>();
        
        public IEnumerable<SignalRGroup> Groups => cache.Values;
        /// <returns>True if the clientId was not already in the group, false otherwise.</returns>
        public bool AddToGroup(string groupName, string clientConnectionId)
        {
            // Set inside the delegates, because the caller cannot otherwise tell which branch ran.
            var isNewSubscription = false;
            cache.AddOrUpdate(groupName, key =>
            {
                isNewSubscription = true;
                var group = new SignalRGroup(key);
                group.Add(clientConnectionId);
                return group;
            }, 
            (key, group) => 
            {
                // Checked before Add: a second add of the same ID returns false but still stores
                // the ID a second time.
                isNewSubscription = !group.Contains(clientConnectionId);
                group.Add(clientConnectionId);
                return group;
            });
            return isNewSubscription;
        }

        /// <returns>True if the item was removed from the group, false otherwise.</returns>
        public bool RemoveFromGroup(string groupName, string clientConnectionId)
        {

            // Starts true so that a name with no group yet reports success; an empty group is then
            // created for that name.
            var isOldSubscription = true;
            cache.AddOrUpdate(groupName, key =>
            {
                isOldSubscription = true;
                var group = new SignalRGroup(key);
                return group;
            },
            (key, group) =>
            {
                group.Remove(clientConnectionId);
                // Only one stored copy is removed, so an ID that was added twice is still
                // contained and the method returns false.
                isOldSubscription = !group.Contains(clientConnectionId);
                return group;
            });

            return isOldSubscription;
        }
    }
}
