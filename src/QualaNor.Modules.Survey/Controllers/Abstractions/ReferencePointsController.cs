/*
 * Generic base for controllers that serve one reference point subtype as Select2 options. Queries
 * are narrowed from the shared reference point set to the subtype, and each entity becomes an
 * option carrying its ID and name.
 */
using Sylenix.CS.Universal.Classes;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Responses;
using System.Linq;

namespace QualaNor.Modules.Survey.Controllers.Abstractions
{
    public abstract class ReferencePointsController<TEntity, TFilter> : Select2OptionsApiController<TEntity, TFilter>
        where TEntity : ReferencePoint
        where TFilter : Modules.Abstractions.IndexFilter<TEntity>, QualaNor.Modules.Interfaces.ISearchFilter
    {
        public ReferencePointsController(CoreDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// OfType keeps only rows of TEntity, so a GPS controller never returns spatial points and
        /// the reverse.
        /// </summary>
        protected override IQueryable<TEntity> DbSet => db.ReferencePoints.OfType<TEntity>();

        /// <summary>
        /// The option's id is the entity ID and its text is the entity name.
        /// </summary>
        protected override Select2Option GetOption(TEntity item)
        {
            var option = new Select2Option
            {
                id = item.ID,
                text = item.Name
            };

            return option;
        }
    }
}
