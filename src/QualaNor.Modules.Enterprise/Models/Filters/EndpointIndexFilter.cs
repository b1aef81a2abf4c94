/*
 * Filters endpoints only through conditions inherited from ScopeManagedEntityFilter; the alias
 * pins Endpoint to the abstract database model type.
 */
using System.Linq.Expressions;
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels.Abstract;
using Endpoint = QualaNor.Core.DbModels.Abstract.Endpoint;
using QualaNor.Core.Filters.Abstractions;
using QualaNor.Modules.Abstractions;

namespace QualaNor.Modules.Enterprise.Models.Filters
{
    [JSViewModel]
    public class EndpointIndexFilter
        : ScopeManagedEntityFilter<Endpoint>
    {

    }
}
