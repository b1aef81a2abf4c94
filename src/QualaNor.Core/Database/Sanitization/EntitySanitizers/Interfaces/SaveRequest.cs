/*
 * Carries the timestamp of a save to each sanitizer's Sanitize call.
 */
namespace QualaNor.Core.Database.Sanitization.EntitySanitizers.Interfaces
{
  public class SaveRequest
  {
    public DateTimeOffset Timestamp { get; set; }
  }
}
