using Sylenix.CS.Attributes;
using Microsoft.AspNetCore.Http;
using QualaNor.Core.DbModels.Abstract;

namespace QualaNor.Core.DbModels
{
    /// <summary>
    /// A file related to an <see cref="Abstract.DbEntity"/>
    /// </summary>
    /// <seealso cref="DbFileEntity" />
    [JSViewModel]
    public class DbEntityFileEntity: DbFileEntity
    {
        #region Static Methods

        /// <summary>
        /// Creates a <see cref="DbEntityFileEntity"/> from a <see cref="IFormFile"/>
        /// </summary>
        /// <param name="formFile">The form file.</param>
        /// <returns></returns>
        public static DbEntityFileEntity FromFile(IFormFile formFile)
        {
            // The stream is disposed when the block exits, even though the return is inside it.
            // CopyContentsFrom must finish reading before the entity is returned.
            using (var stream = formFile.OpenReadStream())
            {
                // Falls back to the form field name when the client sent no file name or only
                // whitespace.
                var fileData = new DbEntityFileEntity()
                {
                    Name = string.IsNullOrWhiteSpace(formFile.FileName) ? formFile.Name : formFile.FileName
                };
                fileData.CopyContentsFrom(stream);

                return fileData;
            }
        }

        #endregion
    }
}
