/*
 * Creates a paging query builder for a controller. ActivatorUtilities fills the builder's
 * remaining constructor parameters from the current request's services and passes queryFunc
 * explicitly.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.Database;
using QualaNor.Core.DbQuerying;
using QualaNor.Modules.Paging;

namespace QualaNor.Core.Extensions
{
    public static class ControllerExtensions
    {
        public static DbPagingQueryBuilder<T> BuildDbQuery<T>(this Controller controller,
            Func<CoreDbContext, PagingQueryable<T>> queryFunc)
        {
            return ActivatorUtilities.CreateInstance<DbPagingQueryBuilder<T>>(controller.HttpContext.RequestServices,
                queryFunc);
        }
    }
}
