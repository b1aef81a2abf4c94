/*
 * Maps entity CLR types to key builders and caches each resolved lookup. The constructor indexes
 * the injected builders by EntityClrType. GetKeyBuilder tries an exact match first, then any
 * registered builder whose type passes the Is check, and finally the shared default builder keyed
 * on ID. Each result is stored so the next request for that type is a direct hit.
 */
using QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using Sylenix;
using Sylenix.Linq;
using QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders;

namespace QualaNor.Modules.SyncQueueing.EntityKeyBuilding
{
    public class SyncEntryKeyBuilderFactory : ISyncEntryKeyBuilderFactory
    {
        private readonly Dictionary<Type, ISyncEntryKeyBuilder> keyBuilders;
        /// <summary>
        /// One static instance is shared by every factory, which is possible because the default
        /// builder holds no state.
        /// </summary>
        private static readonly ISyncEntryKeyBuilder DEFAULT_KEY_BUILDER = new DefaultSyncEntryKeyBuilder();
        public SyncEntryKeyBuilderFactory(IEnumerable<ISyncEntryKeyBuilder> syncEntryKeyBuilders)
        {
            // ToDictionary throws if two injected builders report the same EntityClrType, so each
            // entity type may have only one registered builder.
            keyBuilders = syncEntryKeyBuilders.ToDictionary(b => b.EntityClrType);
        }

        public ISyncEntryKeyBuilder GetKeyBuilder(Type entityClrType)
        {
            if (keyBuilders.TryGetValue(entityClrType, out ISyncEntryKeyBuilder? builder) == false)
            {
                // When several builders pass the check, the one picked depends on the dictionary's
                // enumeration order.
                if (keyBuilders.Select(m => m.Value).Where(builder => entityClrType.Is(builder.EntityClrType)).Any(out var entityBuilder))
                {
                    builder = entityBuilder;
                }
                else
                {
                    builder = DEFAULT_KEY_BUILDER;
                }
                // TryAdd caches the choice, including the default, so the linear scan runs at most
                // once per unseen type.
                keyBuilders.TryAdd(entityClrType, builder);
              
            }
            return builder;
        }
    }
}
