namespace QualaNor.Core.Database.Sanitization.EntitySanitizers.Interfaces
{
  /// <summary>
  /// Corrects tracked entities before CoreDbContext saves them.
  /// </summary>
  public interface IEntitySanitizer
  {
    void Sanitize(CoreDbContext dbContext, SaveRequest saveRequest);
  }
}
