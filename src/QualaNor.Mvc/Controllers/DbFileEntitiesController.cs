/*
 * Serves rows of db.Files by ID in three shapes: a download under the stored name, an inline
 * response whose content type is chosen from the file name, and the raw byte array. Every lookup
 * uses First, so an unknown id throws instead of producing an empty result.
 */
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Database;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using QualaNor.Mvc.Models;

namespace QualaNor.Mvc.Controllers
{
    public class DbFileEntitiesController : Controller
    {
        readonly CoreDbContext db;

        public DbFileEntitiesController(CoreDbContext dbContext)
        {
            db = dbContext;
        }

        [HttpPost]
        public FileResult Download(Guid id)
        {
            var file = db.Files.First(m => m.ID == id);
            // Passing file.Name as the download name makes ASP.NET Core send the content as an
            // attachment with that name.
            return File(file.Content, "application/octet-stream", file.Name);
        }

        [HttpGet]
        public FileResult Get(Guid id)
        {
            var file = db.Files.First(m => m.ID == id);
            var contentType = MimeTypes.GetMimeType(file.Name);
            return File(file.Content, contentType);
        }

        [HttpGet]
        public byte[] GetContent(Guid id)
        {
            var file = db.Files.First(m => m.ID == id);
            return file.Content;
        }
    }
}
