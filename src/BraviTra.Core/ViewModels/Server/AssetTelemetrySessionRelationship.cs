using Newtonsoft.Json;
using BraviTra.Core.ViewModels.Server.Abstract;

namespace BraviTra.Core.ViewModels.Server;

/// <summary>
/// Links an asset to a telemetry session, keeping its own asset type and serial number so the link
/// stays meaningful when the asset itself is not loaded.
/// </summary>
public class AssetTelemetrySessionRelationship : Entity
{
    /// <summary>
    /// The asset type for this database model
    /// </summary>
    /// <remarks>
    /// we use the type defined here rather then the type included in the asset because the asset may be null
    /// </remarks>
    private Guid assetTypeId;
    /// <summary>
    /// The assets serial number
    /// </summary>
    private string serialNo;

    /// <summary>
    /// The underlying hidden key value for the foreign key.
    /// </summary>
    private Guid assetId;
    /// <summary>
    /// The asset that is linked to this session
    /// </summary>
    private Asset asset;
    /// <summary>
    /// The underlying hidden key value for the foreign key.
    /// </summary>
    private Guid telemetrySessionId;
    /// <summary>
    /// The telemetry session that is linked to this session
    /// </summary>
    private TelemetrySession telemetrySession;
    /// <summary>
    /// The initial measurement of the telemetry session serialized as a json data string
    /// </summary>
    private string initialMeasurementJson;

    /// <summary>
    /// A foreign key relationship that references the <see cref="Identifiable.ID"/> property of <see cref="Asset"/>.
    /// The corresponding navigation property is <see cref="Asset"/>.
    /// </summary>
    /// <remarks>
    /// This is not named AssetID because EntityFramework has a default naming convention for foreign keys of {ClassName}Id. If we named
    /// it the target entity default convention we would not need to configure the model with fluent API, but it is nicer to be explicit here.
    /// </remarks>
    public virtual Guid AssetId { get => assetId; set => SetProperty(ref assetId, value); }
    /// <summary>
    /// An additional reference for the asset type, this is useful for when we create this object for an asset we don't have access to
    /// such as offline database version of a sensor that has not been imported yet.
    /// </summary>
    public Guid AssetTypeId { get => assetTypeId; set => SetProperty(ref assetTypeId, value); }
    /// <summary>
    /// An additional reference for the asset serial number, this is useful for when we create this object for an asset we don't have access to
    /// such as offline database version of a sensor that has not been imported yet.
    /// </summary>
    public string SerialNo { get => serialNo; set => SetProperty(ref serialNo, value); }
    /// <summary>
    /// Navigation property for the asset linked to this session
    /// </summary>
    public virtual Asset Asset { get => asset; set => SetProperty(ref asset, value); }
    /// <summary>
    /// A foreign key relationship that references the <see cref="Identifiable.ID"/> property of <see cref="TelemetrySession"/>.
    /// The corresponding navigation property is <see cref="TelemetrySession"/>.
    /// </summary>
    /// <remarks>
    /// This is not named TelemetrySessionID because EntityFramework has a default naming convention for foreign keys of {ClassName}Id. If we named
    /// it the target entity default convention we would not need to configure the model with fluent API, but it is nicer to be explicit here.
    /// </remarks>
    public virtual Guid TelemetrySessionId { get => telemetrySessionId; set => SetProperty(ref telemetrySessionId, value); }
    /// <summary>
    /// Navigation property for the telemetry session linked to this instance
    /// </summary>
    [JsonIgnore]
    public virtual TelemetrySession TelemetrySession { get => telemetrySession; set => SetProperty(ref telemetrySession, value); }
    /// <summary>
    /// The initial measurement of the telemetry session serialized as a json data string
    /// </summary>
    public string InitialMeasurementJson { get => initialMeasurementJson; set => SetProperty(ref initialMeasurementJson, value); }

    /// <summary>
    /// Overridden to print a simple textual representation of the model, the format of the string will change in future and should not
    /// be relied upon to parse.
    /// </summary>
    /// <returns>A string value representing the model</returns>
    public override string ToString()
    {
        // Both navigation properties must be loaded for the combined text; otherwise the base
        // representation is used.
        if (Asset != null && TelemetrySession != null)
        {
            return $"{Asset} {TelemetrySession}";
        }

        // Covers links built for assets not present locally, where Asset stays null and only
        // AssetTypeId and SerialNo are set.
        return base.ToString();
    }
}
