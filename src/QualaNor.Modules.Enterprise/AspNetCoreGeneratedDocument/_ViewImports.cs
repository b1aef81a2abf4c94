namespace AspNetCoreGeneratedDocument
{
    using Microsoft.AspNetCore.Mvc.TagHelpers;
    using Sylenix.Mvc;
}
