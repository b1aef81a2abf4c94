/*
 * Declares the capability for reading domains. It covers the list, single-item, conditional-query
 * and filtered actions of DomainsController, together with the index and overview views and the
 * filter and paginator templates. Like the domain edit capability, it derives from
 * HiddenCapability, and the two share no permissions through inheritance.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.Enterprise.Resources;
using System;

namespace QualaNor.Modules.Enterprise.Authorization.Capabilities.Domain;

[JSViewModel]
public class CanViewDomainsCapability : HiddenCapability
{
    public CanViewDomainsCapability()
    {
        ID = new Guid("C6B406B0-E17F-4C4C-8605-9751910AEEE8");
        // Actions are tied to the controller type and checked by nameof, but views are given as
        // literal paths that the compiler cannot check. Moving a view file therefore means
        // updating its path here by hand.
        permissionsBuilder
           .AddActionPermission<Controllers.DomainsController>(nameof(Controllers.DomainsController.GetMany))
           .AddActionPermission<Controllers.DomainsController>(nameof(Controllers.DomainsController.GetOne))
           .AddActionPermission<Controllers.DomainsController>(nameof(Controllers.DomainsController.GetManyWhere))
           .AddActionPermission<Controllers.DomainsController>(nameof(Controllers.DomainsController.GetFilteredDomains))
           .AddViewPermission("/Enterprise/Views/Domain/Index.cshtml")
           .AddViewPermission("/Enterprise/Views/Shared/FilterTemplates/DomainIndexFilter.cshtml")
           .AddViewPermission("/Enterprise/Views/Shared/PaginatorTemplates/DomainPaginator.cshtml")
           .AddViewPermission("/Enterprise/Views/Domain/Overview.cshtml");
    }

    public override string DisplayName =>
       LocalizedText.CanViewDomainsCapability_DisplayName;

    public override string Description =>
       LocalizedText.CanViewDomainsCapability_Description;
}
