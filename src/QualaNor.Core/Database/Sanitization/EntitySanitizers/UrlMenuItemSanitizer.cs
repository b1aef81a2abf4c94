/*
 * Normalises menu item URLs to absolute form before they are saved.
 */
using QualaNor.Core.Database.Sanitization.EntitySanitizers.Abstractions;
using QualaNor.Modules;

namespace QualaNor.Core.Database.Sanitization.EntitySanitizers;

public class UrlMenuItemSanitizer : EntitySanitizer<UrlMenuItem>
{
  public override void SanitizeEntity(CoreDbContext dbContext, UrlMenuItem entity)
  {
    if (!string.IsNullOrWhiteSpace(entity.Url))
    {
      Uri? url = null;
      if (!Uri.TryCreate(entity.Url, UriKind.Absolute, out url))
      {
        if (Uri.TryCreate("https://" + entity.Url, UriKind.Absolute, out Uri? parsedUrl2) &&
          parsedUrl2.Host.Contains('.'))
        {
          url = parsedUrl2;
        }
      }

      if (url != null)
        entity.Url = url.AbsoluteUri;
    }
  }
}
