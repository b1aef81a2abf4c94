/*
 * A read-only collection of Providers plus a lookup by name whose nullable result allows for no
 * match.
 */
using System.Collections.Generic;
using QualaNor.Providers;

namespace QualaNor.Core.Services;

public interface IProviderAccessor
{
    IReadOnlyCollection<Provider> Providers { get; }

    Provider? FindByName(string providerName);
}
