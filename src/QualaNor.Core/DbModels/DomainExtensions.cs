/*
 * Looks up the domain that serves a request hostname, and moves an existing domain to a new ID.
 * The lookup tries a hostname match first, then the default row, then Domain.DefaultDomain. The
 * move swaps the domain row for a copy that carries the new ID. It then repoints scope-managed
 * entities in the core context and clears the auth cache.
 */
using Sylenix.Json;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using QualaNor.Core.Authentication;
using QualaNor.Core.Classes;
using QualaNor.Core.Classes.Attributes;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Interfaces;
using QualaNor.Core.Extensions;

namespace QualaNor.Core.DbModels;

public static class DomainExtensions
{
    public static Domain GetDomainForHostname(
        this DomainDbContext db,
        string? hostname
    )
    {
        // Sorting on IsDefault puts non-default rows first, so a hostname match beats the default
        // row. Because && binds tighter than ||, the predicate reads as (hostname match) ||
        // IsDefault. A null or empty hostname therefore lands on the first default row.
        var domain = db.Domains
            .AsNoTracking()
            .OrderBy(m => m.IsDefault)
            .AsEnumerable()
            .FirstOrDefault(m => !string.IsNullOrEmpty(hostname) && string.Equals(m.DomainName, hostname, StringComparison.OrdinalIgnoreCase) || m.IsDefault);
        
        domain ??= Domain.DefaultDomain;
        
        return domain;
    }
    
    public static void ChangeDomainId(this DomainDbContext domainDb, CoreDbContext coreDb, Guid oldDomainId, Guid newDomainId)
    {
        // First throws when no domain has oldDomainId, so nothing is changed in that case.
        var domain = domainDb.Domains.First(m => m.ID == oldDomainId);
        var newDomain = JsonCopier.Copy(domain);
        
        newDomain.ID = newDomainId;
        
        domainDb.Replace(domain, newDomain);
        
        var dbSets = coreDb.GetDbSets<IScopeManagedEntity>();
        
        foreach (var query in dbSets)
        {
            foreach (var entity in query.Where(m => m.DomainId == oldDomainId))
            {
                entity.DomainId = newDomainId;
            }
        }
        
        // Runs after the IDs are reassigned so cached auth data does not keep the old domain ID.
        AuthContext.ClearAuthCache();
    }
}
