/*
 * Creates and updates custom sensor types and reads one back by ID. Save rejects a type with no
 * measurement properties. Inside one transaction it then fills blank property names with random
 * suffixes and regenerates the measurement type name. After that it either inserts a new record or
 * copies the incoming fields onto the stored one, then saves. NanoGuid supplies every random
 * suffix. GetOne wraps a query filtered by the requested ID in an observable response.
 */
using Microsoft.AspNetCore.Mvc;
using QualaNor.SensorTypes;
using QualaNor.Core;
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Models;
using Sylenix.Observable.Models;
using Sylenix.Mvc.Builders;
using QualaNor.Core.Database;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Extensions;
using System.Security.Cryptography;
using System.Buffers;
using QualaNor.Core.Resources;
using Sylenix.Mvc.Extensions;
using Sylenix.Observable.Validation;


namespace QualaNor.Mvc.Controllers;
public class CustomSensorTypesController(CoreDbContext dbContext) : ApiController<CustomSensorType>(dbContext)
{
    [HttpPost]
    public ApiResponse Save(CustomSensorType viewModel)
    {
        return ApiResponseBuilder.Create(() =>
        {
            // The check runs before the transaction, so a null configuration, a null property list
            // or an empty list throws and nothing is written.
            if (viewModel.CustomMeasurementConfiguration?.CustomMeasurementProperties?.Any() != true)
            {
                throw new ValidationException(LocalizedText.CustomSensorType_Exception_MeasurementPropertyRequired);
            }

            db.ExecuteTransaction(() =>
            {
                foreach (var property in viewModel.CustomMeasurementConfiguration.CustomMeasurementProperties.Where(x => string.IsNullOrWhiteSpace(x.Name)))
                {
                    property.Name = $"Property_{NanoGuid()}";
                }

                // A new measurement type name is generated on every save from the name as sent, so
                // for a new record it uses the incoming name before Name is replaced below. For
                // example, "Probe" gives "ProbeMeasurement" plus eight random characters.
                viewModel.MeasurementTypeName = $"{viewModel.Name}Measurement{NanoGuid()}";
                // An empty ID marks a new record, which gets a generated name and a fresh ID
                // whatever was sent.
                if (viewModel.ID == Guid.Empty)
                {
                    viewModel.Name = $"SensorType_{NanoGuid()}";
                    viewModel.ID = Guid.NewGuid();
                    db.AssetTypes.Add(viewModel);
                }
                else
                {
                    // First throws if no custom sensor type has this ID, so SaveChanges is never
                    // reached.
                    var sensorType = db.AssetTypes.OfType<CustomSensorType>().First(m => m.ID == viewModel.ID);
                    sensorType.Name = viewModel.Name;
                    sensorType.DisplayName = viewModel.DisplayName;
                    sensorType.AssetIdPrefix = viewModel.AssetIdPrefix;
                    sensorType.CategoryId = viewModel.CategoryId;
                    sensorType.IsProbe = viewModel.IsProbe;
                    sensorType.IsCalibrationDependant = viewModel.IsCalibrationDependant;
                    sensorType.ProbeRequirement = viewModel.ProbeRequirement;
                    sensorType.MeasurementType = viewModel.MeasurementType;
                    sensorType.MeasurementTypeName = viewModel.MeasurementTypeName;
                    sensorType.CustomMeasurementConfiguration = viewModel.CustomMeasurementConfiguration;
                }

                db.SaveChanges();
            });

            return viewModel;
        });
    }

    private static string NanoGuid()
    {
        // Each of the eight characters is drawn independently with a cryptographic generator.
        // GetInt32(62) returns 0 to 61, so there are 62^8 possible suffixes.
        return string.Create(8, "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789", static (result, alphabet) =>
        {
            for (var i = 0; i < result.Length; i++)
            {
                result[i] = alphabet[RandomNumberGenerator.GetInt32(alphabet.Length)];
            }
        });
    }

    public override ApiResponse<ObservableResponse<CustomSensorType>> GetOne(ApiObservableGetter getter)
    {
        return ApiResponseBuilder.Create(() =>
        {
            var sensorTypeQuery = db
                .AssetTypes
                .OfType<CustomSensorType>()
                .Where(m => m.ID == getter.EntityId);

            var response = new ObservableResponse<CustomSensorType>(Guid.Empty, sensorTypeQuery);
            return response;
        });
    }
}
