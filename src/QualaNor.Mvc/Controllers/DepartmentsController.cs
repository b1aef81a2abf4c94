/*
 * Handles departments. Save creates a department or updates an existing one together with its
 * tags. GetFilteredDepartments returns a page of rows, each pairing a department with its company.
 * The controller also supplies the DbSet and GetOption overrides for its
 * Select2OptionsApiController base, which turn a department into a select option.
 */
using Sylenix.CS.Attributes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using QualaNor.Core.DbModels;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.Extensions;
using QualaNor.Core.Filters;
using QualaNor.Modules.Paging;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static Sylenix.Mvc.Builders.ApiResponseBuilder;

namespace QualaNor.Mvc.Controllers
{
    [JSViewModel]
    public class DepartmentIndexRowViewModel
    {
        public Department Department { get; set; }

        public Company Company { get; set; }
    }

    public class DepartmentsController : Select2OptionsApiController<Department, DepartmentIndexFilter>
    {
        public DepartmentsController(CoreDbContext dbContext) : base(dbContext) { }

        protected override IQueryable<Department> DbSet => db.Departments;

        [HttpPost]
        public Sylenix.CS.Universal.Classes.ApiResponse Save(Department viewModel)
        {
            return Create(() =>
            {
                db.InitializeTags(viewModel);
                // An empty ID marks a new department, so a fresh Guid is assigned before Add and
                // before the tags' DepartmentId is set from it.
                if (viewModel.ID == Guid.Empty)
                {
                    viewModel.ID = Guid.NewGuid();
                    db.Departments.Add(viewModel);                    
                    viewModel.SetTagForeignKeys((tag, id) => tag.DepartmentId = id);
                }
                else
                {
                    // Tags are included so that UpdateTags works against the loaded tag
                    // collection; First throws if the posted ID does not exist.
                    var item = db.Departments.Include(m => m.Tags).First(m => m.ID == viewModel.ID);
                    // Only Name, Code and CompanyId are copied onto the tracked entity, so any
                    // other posted fields are ignored on update.
                    item.Name = viewModel.Name;
                    item.Code = viewModel.Code;
                    item.CompanyId = viewModel.CompanyId;
                    db.UpdateTags(item, viewModel, (tag, id) => tag.DepartmentId = id);
                }
                // A single SaveChanges commits whichever branch ran, including the tag changes.
                db.SaveChanges();
            });
        }

        [HttpPost]
        public Task<Sylenix.CS.Universal.Classes.ApiResponse<PagingResponse<DepartmentIndexRowViewModel>>> GetFilteredDepartments(PagingRequest<Department, DepartmentIndexFilter> request, CancellationToken cancellationToken)
        {

            // The query pages Departments by the request's filter, then projects each row with its
            // Company; both Subscribe calls are made on the builder before Execute runs it with
            // the cancellation token.
            return Create(async () => (await this.BuildDbQuery(dbContext =>
                    dbContext.Departments.Page(request).Select(m => new DepartmentIndexRowViewModel
                    {
                        Department = m,
                        Company = m.Company,
                    })
                )
                .Subscribe<Department>()
                .Subscribe<Company>()
                .Execute(cancellationToken)
                .ConfigureAwait(false)));
        }

        protected override Modules.Responses.Select2Option GetOption(Department item)
        {
            // The option's id is the department Guid and its text is the department Name.
            return new Modules.Responses.Select2Option
            {
                id = item.ID,
                text = item.Name
            };
        }
    }
}
