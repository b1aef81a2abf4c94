namespace QualaNor.SensorTypes
{
  /// <summary>
  /// <see cref="SensorType"/> registration point in the DI system.
  /// </summary>
  public abstract class SensorTypeRegistration : AssetTypeRegistration
  {
    /// <inheritdoc />
    public override AssetType[] AssetTypes => this.SensorTypes;

    /// <summary>
    /// Gets an array of all of the <see cref="SensorType"/> implementations in this assembly.
    /// </summary>
    public abstract SensorType[] SensorTypes { get; }
  }
}
