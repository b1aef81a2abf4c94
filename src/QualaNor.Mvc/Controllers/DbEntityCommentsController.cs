/*
 * Saves comments with their file attachments and lists comments page by page. SaveFormData either
 * adds a new comment or loads a stored one with its attachments. For a stored comment it then
 * either changes the pin alone or updates the fields and reconciles the attachments by ID.
 * Uploaded files are then written into the attachments whose names match. The listing projects
 * each comment with its commenter and attachment metadata only.
 */
using Sylenix.CS.Attributes;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Sylenix.Mvc.Extensions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Mvc.Models.Filters;

namespace QualaNor.Mvc.Controllers;

/// <summary>
/// Holds only an attachment's ID, name and size, so listing rows carry no file contents.
/// </summary>
[JSViewModel]
public class DbFileEntityViewModel
{
    public Guid ID { get; set; }
    public string Name { get; set; }
    public long Size { get; set; }
}

[JSViewModel]
public class DbEntityCommentIndexRowViewModel
{
    public DbEntityComment Comment { get; set; }
    public User Commenter { get; set; }
    public DbFileEntityViewModel[] Attachments { get; set; }
}

public class DbEntityCommentsController(CoreDbContext dbContext)
    : ApiController<DbEntityComment>(dbContext)
{
    [HttpPost]
    public ApiResponse SaveFormData(IFormCollection formData, DbEntityComment viewModel)
    {
        return ApiResponseBuilder.Create(() =>
        {
            DbEntityComment comment;
            if (viewModel.ID == Guid.Empty)
            {
                viewModel.ID = Guid.NewGuid();
                this.db.Comments.Add(viewModel);
                comment = viewModel;
            }
            else
            {
                comment = this.db
                    .Comments
                    .Include(m => m.Attachments)
                    .First(m => m.ID == viewModel.ID);

                // A change in pin state is handled as a pin-only request: content, links and
                // attachments sent with it are ignored.
                if (comment.IsPinned != viewModel.IsPinned)
                {
                    comment.IsPinned = viewModel.IsPinned;
                }
                else
                {
                    comment.Content = viewModel.Content;
                    comment.AssetId = viewModel.AssetId;
                    comment.RoutineTestResultId = viewModel.RoutineTestResultId;
                    comment.UserId = viewModel.UserId;

                    // Delete attachments
                    var sentIds = viewModel.Attachments.Select(m => m.ID);
                    // Stored attachments missing from the request are detached and deleted, and
                    // sent attachments with new IDs are added. For example, stored {A,B} and sent
                    // {B,C} deletes A and adds C.
                    var removedAttachments = comment.Attachments.Where(m => !sentIds.Contains(m.ID)).ToList();
                    foreach (var removedAttachment in removedAttachments)
                    {
                        comment.Attachments.Remove(removedAttachment);
                        this.db.Remove(removedAttachment);
                    }

                    var existingIds = comment.Attachments.Select(m => m.ID);
                    var newAttachments = viewModel.Attachments.Where(m => !existingIds.Contains(m.ID)).ToList();
                    foreach (var newAttachment in newAttachments)
                    {
                        comment.Attachments.Add(newAttachment);
                    }
                }
            }

            // Save files
            if (formData is not null)
            {
                foreach (var file in formData.Files)
                {
                    using var readStream = file.OpenReadStream();
                    // Each uploaded file needs an attachment with the same name, or First throws
                    // and nothing is saved. When names repeat, only the first match receives the
                    // contents.
                    var attachment = comment.Attachments.First(m => m.Name == file.FileName);

                    attachment.CopyContentsFrom(readStream);
                }
            }
            
            this.db.SaveChanges();
        });
    }

    [HttpPost]
    public Task<ApiResponse<PagingResponse<DbEntityCommentIndexRowViewModel>>> GetFilteredDbEntityComments(PagingRequest<DbEntityComment, DbEntityCommentIndexFilter> request, CancellationToken cancellationToken)
    {
        // Paging is applied to the comment query before the projection. Subscribe is called for
        // comments, comment files and users before Execute runs the query with the cancellation
        // token.
        return ApiResponseBuilder.Create(async () => await this.BuildDbQuery(db => db
            .Comments
            .Page(request)
            .Select(m => new DbEntityCommentIndexRowViewModel
            {
                Comment = m,
                Commenter = m.Commenter,
                Attachments = m.Attachments.Select(a => new DbFileEntityViewModel
                {
                    ID = a.ID,
                    Name = a.Name,
                    Size = a.Size
                }).ToArray()
            }))
            .Subscribe<DbEntityComment>()
            .Subscribe<DbEntityCommentFileEntity>()
            .Subscribe<User>()
            .Execute(cancellationToken)
            .ConfigureAwait(false));
    }
}
