namespace QualaNor.Providers.SensorPortal.Models
{
    /// <summary>
    /// Marks the body layouts a sensor portal request can carry after its header.
    /// </summary>
    public interface IPortalMeasurement
    {
    }
}
