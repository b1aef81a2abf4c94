/*
 * Supplies tags as Select2 options through the shared options controller: queries run over the
 * context's Tags set, and each tag shows its Value as the text and its ID as the option id.
 */
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Responses;
using QualaNor.Mvc.Models.Filters;
using System.Linq;

namespace QualaNor.Mvc.Controllers
{
    public class TagsController : Select2OptionsApiController<Tag, TagIndexFilter>
    {
        public TagsController(
            CoreDbContext dbContext
        ) : base(dbContext) { }

        protected override IQueryable<Tag> DbSet => db.Tags;

        protected override Select2Option GetOption(Tag item) => new Select2Option
        {
            id = item.ID,
            text = item.Value
        };
    }
}
