/*
 * Imports sensors, identified by serial number together with sensor type. GetExistingDbEntity
 * checks that both values are present and that the type name resolves. It then picks among the
 * stored sensors with that serial number and type. UpdateEntity resolves the type again, and
 * copies the name, serial number, calibration dates and enabled flag.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Import.Importers.Abstractions;
using QualaNor.Core.Resources;
using QualaNor.DataIntegration.DbModels;
using QualaNor.DataIntegration.Options;
using QualaNor.SensorTypes;
using System;
using System.Linq;

namespace QualaNor.Core.Import.Importers;

public class SensorImporter : EntityImporter<SensorImportModel, Sensor>
{
    public SensorImporter( CoreDbContext dbContext, ImportOptions importOptions ) : base( dbContext, importOptions )
    {
    }

    protected override Sensor GetExistingDbEntity( SensorImportModel import )
    {
        if ( string.IsNullOrEmpty( import.SerialNo ) ) throw new ArgumentException( LocalizedText.SensorImporter_Exception_MissingSerialNumber, nameof( import ) );
        if ( string.IsNullOrEmpty( import.SensorType ) ) throw new ArgumentException( LocalizedText.SensorImporter_Exception_MissingSensorType, nameof( import ) );

        // A name that does not resolve to a sensor type is rejected here with an ArgumentException
        // that includes the name.
        var sensorType = FindSensorType( import.SensorType );

        if ( sensorType == null ) throw new ArgumentException( string.Format( LocalizedText.SensorImporter_Exception_CouldNotFindSensorTypeWithName, import.SensorType ), nameof( import ) );

        // Several stored sensors may share a serial number and type, and no error is raised for
        // that. The rows are sorted by DateDisabled in descending order and the first one is
        // taken.
        return db.Sensors.Where( m => m.SerialNo == import.SerialNo && m.AssetTypeId == sensorType.ID ).OrderByDescending( m => m.DateDisabled ).ToArray().FirstOrDefault();
    }

    protected override void UpdateEntity( Sensor dbEntity, SensorImportModel import )
    {
        if ( import == null ) throw new ArgumentNullException( nameof( import ) );

        var sensorType = FindSensorType( import.SensorType );

        // FindSensorType is called again here; this method uses the result without a null check.
        dbEntity.AssetTypeId = sensorType.ID;
        dbEntity.Name = import.Name;
        dbEntity.SerialNo = import.SerialNo;
        dbEntity.LastCalibratedDate = DateOnlyToDateTime( import.LastCalibratedDate );
        // The imported due date goes into the override field, and LastCalibratedDate holds the
        // last calibration.
        dbEntity.OverrideCalibrationDueDate = DateOnlyToDateTime( import.CalibrationDueDate );
        dbEntity.IsEnabled = import.IsEnabled;
    }
}
