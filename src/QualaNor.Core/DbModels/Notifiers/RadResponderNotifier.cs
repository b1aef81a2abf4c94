/*
 * Sends sample-point measurements to the RadResponder service as one data set. Send looks up each
 * measurement referenced by a RadResponderNotification's sample point in table storage. It turns
 * vehicle dose-rate readings into field surveys and air-sampler readings into field samples.
 * SendSet then wraps them all in a single set request, posted with an OAuth client-credentials
 * token from GetAccessToken. The sender, table storage and client credentials come from the
 * service locator at construction. The response is merged back onto the notification, with the raw
 * request and response JSON, before a failed response is raised as an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.NotificationTargets;
using QualaNor.Core.DbModels.Notifiers.Abstractions;
using QualaNor.Core.Senders;
using QualaNor.Core.Senders.RadResponder;
using Sylenix.CS.Universal.Extensions;
using Sylenix.Logging;
using QualaNor.Core.Extensions;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Antipattern;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using QualaNor.Core.Classes;
using QualaNor.Core.Classes.Models.RadResponder.Abstractions;
using QualaNor.Core.DbModels.SamplePoints;
using QualaNor.SensorTypes.AirSampler;
using QualaNor.SensorTypes.EpVehicle;
using QualaNor.SensorTypes.Units;
using RadResponderDataSet = QualaNor.Core.Classes.Models.RadResponder.Abstractions.RadResponderDataSet;
using RadResponderFieldSurveyRequest = QualaNor.Core.Classes.Models.RadResponderFieldSurveyRequest;
using Coordinate = QualaNor.Core.Classes.Models.RadResponder.Coordinate;
using QualaNor.Core.DbModels.Notifications;
using QualaNor.SensorTypes;
using QualaNor.TableStorage;
using RadResponderFieldSampleRequest = QualaNor.Core.Classes.Models.RadResponderFieldSampleRequest;

namespace QualaNor.Core.DbModels.Notifiers
{
    /// <summary>
    /// Every conversion reads its location from the notification's sample point cast to
    /// GpsSamplePoint, so a sample point of another kind fails with an InvalidCastException while
    /// the set is being built.
    /// </summary>
    public class RadResponderNotifier : Notifier
    {
        private static ILogger log => LogHelper.GetLogger<RadResponderNotifier>();
        #region Private Data
        private readonly IRadResponderSender radResponderSender;
        private readonly ITableStorage tableStorage;
        private const string RADRESPONDER_FIELD_SURVEY_URL = "https://api.radresponder.net/api/v2/fieldsurvey?highspeedmode=true";
        private const string RADRESPONDER_FIELD_SAMPLE_URL = "https://api.radresponder.net/api/v2/fieldsample?highspeedmode=true";
        /// <summary>
        /// Send posts only to this sets endpoint; the survey and sample endpoints above are used by
        /// the standalone SendFieldSurvey and SendFieldSample helpers.
        /// </summary>
        private const string RADRESPONDER_FIELD_SET_URL = "https://api.radresponder.net/api/v2/sets?highspeedmode=true";
        private readonly string clientId;
        private readonly string clientSecret;
        #endregion
        #region Constructor
        /// <summary>
        /// Collaborators come from the ambient service locator, and GetService returns null for an
        /// unregistered service, which Send checks for the sender. The options are read once
        /// through CurrentValue, so an instance already built does not see credentials changed
        /// later in configuration.
        /// </summary>
        public RadResponderNotifier()
        {
            this.radResponderSender = CallContextServiceLocator.Locator.ServiceProvider.GetService<IRadResponderSender>();
            this.tableStorage = CallContextServiceLocator.Locator.ServiceProvider.GetService<ITableStorage>();
            var radResponderOptions = CallContextServiceLocator.Locator.ServiceProvider.GetService<IOptionsMonitor<RadResponderOptions>>();
            var options = radResponderOptions.CurrentValue;
            this.clientId = options.ClientId;
            this.clientSecret = options.ClientSecret;
        }
        #endregion
        #region Override Methods
        /// <summary>
        /// Returns false without sending when no sender is configured, after ValidateTarget has
        /// checked the target type. Every measurement is converted before any data is posted, so a
        /// missing timestamp, a missing stored measurement or an unsupported measurement type
        /// throws before a request goes out. At most one set request is sent per call.
        /// </summary>
        public override async Task<bool> Send(NotificationTarget target, Notification notification)
        {
            var radResponderTarget = this.ValidateTarget<RadResponderTarget>(target);
            if (this.radResponderSender == null)
            {
                log.Warn(m => m(
                    "RadResponder notification to {0} was not sent because no RadResponder output provider is configured.",
                    radResponderTarget.Url));
                return false;
            }
            // A new token is requested on every call; this class keeps no cached token.
            var accessToken = await this.GetAccessToken().ConfigureAwait(false);
            var radResponderNotification = notification as RadResponderNotification;
            var sets = new List<RadResponderDataSet>();
            // Each reference is looked up by its sensor and timestamp. A sample point holding both
            // vehicle and air-sampler readings adds surveys and samples to the same list.
            foreach (SamplePointMeasurement measurementReference in radResponderNotification.SamplePoint.MeasurementReferences)
            {
                if (!measurementReference.Timestamp.HasValue)
                {
                    throw new InvalidOperationException("Unable to send notification to RadResponder because the sample point doesn't have a measurement timestamp.");
                }
                var genericMeasurement = await this.tableStorage.SelectSample(measurementReference.Sensor, measurementReference.Timestamp.Value).ConfigureAwait(false);
                if (genericMeasurement == null)
                {
                    throw new NullReferenceException("Unable to send notification to RadResponder because the measurement cannot be found.");
                }
                if (!(genericMeasurement is EpVehicleMeasurement) && !(genericMeasurement is AirSamplerMeasurement))
                {
                    throw new NotImplementedException($"Sending requests have not yet been implemented for measurements of type {genericMeasurement.GetType().FullName}.");
                }
                var vehicleMeasurement = genericMeasurement as EpVehicleMeasurement;
                if (vehicleMeasurement != null)
                {
                    // The surveys take serial numbers and the team name from the sample point's
                    // sensor, cast to EpVehicleSensor, not from the reference's own sensor; a
                    // sensor of another kind there throws InvalidCastException.
                    sets.AddRange(GetFieldSurveys((EpVehicleSensor)radResponderNotification.SamplePoint.Sensor,
                        vehicleMeasurement, radResponderNotification));
                }
                var airSamplerMeasurement = genericMeasurement as AirSamplerMeasurement;
                if (airSamplerMeasurement != null)
                {
                    // The field sample likewise uses the sample point's sensor rather than
                    // measurementReference.Sensor.
                    sets.AddRange(GetFieldSample(radResponderNotification.SamplePoint.Sensor,
                        airSamplerMeasurement, radResponderNotification));
                }
            }
            // A sample point with no measurement references gives an empty list, and a set with no
            // surveys or samples is still posted.
            var response = await this.SendSet(sets, radResponderNotification, accessToken).ConfigureAwait(false);
            // SendSet has already cleared the existing Results list, so after the AddRange it
            // holds this call's results. The same Response object stays attached to the
            // notification, and its other fields are overwritten with the new values.
            if(radResponderNotification.Response != null)
            {
                // Add the results to the original list so that we preserve what was already sent
                radResponderNotification.Response.Results.AddRange(response.Response.Results);
                radResponderNotification.Response.Successful = response.Response.Successful;
                radResponderNotification.Response.ErrorMessage = response.Response.ErrorMessage;
                radResponderNotification.Response.RecordId = response.Response.RecordId;
            }
            else
            {
                radResponderNotification.Response = response.Response;
            }
            // The raw JSON is stored before the success check, so a failed attempt still leaves
            // its request and response on the notification.
            radResponderNotification.RequestJson = response.RequestJson;
            radResponderNotification.ResponseJson = response.ResponseJson;
            // A failed response becomes a generic exception rather than a false return; false is
            // returned only when the sender is missing.
            if (!response.Response.Successful)
            {
                throw new Exception("An error occured when sending the request to RadResponder.");
            }
            return true;
        }
        #endregion
        /// <summary>
        /// Packs all surveys and samples into one SetItem keyed by the notification ID. It wraps
        /// that item in a Set with a fresh record ID and the serial number of the sample point's
        /// sensor. CollectionDate is the send time, while each survey and sample carries the sample
        /// point's own timestamp. The response is returned whether or not it succeeded; only the
        /// log level differs.
        /// </summary>
        private async Task<RadResponderDataSetResponse> SendSet(List<RadResponderDataSet> dataset, RadResponderNotification radResponderNotification, TokenResponse accessToken)
        {
            // Our notification can only accept fieldsurveys and fieldsamples right now.
            // Therefore, we'll only get fieldsurveys or fieldsamples out of GetFieldSurveys
            var radResponderSet = new QualaNor.Core.Classes.Models.RadResponder.SetItem
            {
                RecordId = radResponderNotification.ID, CollectionDate = DateTime.UtcNow,
                FieldSamples = dataset.Where(x => x is QualaNor.Core.Classes.Models.RadResponder.FieldSample).ToList(),
                FieldSurveys = dataset.Where(x => x is QualaNor.Core.Classes.Models.RadResponder.FieldSurvey).ToList(),
                Coordinate = new Coordinate{
                    Longitude = (decimal)((GpsSamplePoint)radResponderNotification.SamplePoint).Location.Longitude,
                    Latitude = (decimal)((GpsSamplePoint)radResponderNotification.SamplePoint).Location.Latitude,
                },

                // Some items we'll include for the sake of usability but don't support them right now
                Observations = new List<RadResponderDataSet>(),
                Spectra = new List<RadResponderDataSet>(),
                Sitreps = new List<RadResponderDataSet>(),
                ChemicalIds = new List<RadResponderDataSet>(),
                ColorimetricReadings = new List<RadResponderDataSet>(),
                ChemicalReadings = new List<RadResponderDataSet>(),
                ChemicalSpectra = new List<RadResponderDataSet>(),
                BioSamples = new List<RadResponderDataSet>(),
                BioSitreps = new List<RadResponderDataSet>(),
            };
            var radResponderSetRequest = new QualaNor.Core.Classes.Models.RadResponder.Set
            {
                RecordId = Guid.NewGuid(),
                EquipmentSerialNumber = radResponderNotification.SamplePoint.Sensor.SerialNo,
                Sets = new List<QualaNor.Core.Classes.Models.RadResponder.SetItem> { radResponderSet }
            };
            // Clearing the earlier results first keeps a resend from reporting old results
            // alongside the new ones once Send merges them back.
            radResponderNotification.Response?.Results.Clear();
            var radResponderResponse = await this.radResponderSender.SendDataSet(radResponderSetRequest, accessToken, RADRESPONDER_FIELD_SET_URL).ConfigureAwait(false);
            if (radResponderResponse.Response.Successful)
            {
                log.Info(m => m(
                            "Successfully sent a survey set to {0}.",
                            RADRESPONDER_FIELD_SET_URL));
            }
            else
            {
                log.Error(m => m(
                    "Failed to send a survey set to {0}.",
                    RADRESPONDER_FIELD_SET_URL));
            }
            return radResponderResponse;
        }
        /// <summary>
        /// Posts one vehicle measurement's surveys on their own to the field survey endpoint,
        /// outside any set. It clears earlier results the same way SendSet does and returns the
        /// response whether or not it succeeded.
        /// </summary>
        private async Task<RadResponderDataSetResponse> SendFieldSurvey(EpVehicleMeasurement vehicleMeasurement, RadResponderNotification radResponderNotification, TokenResponse accessToken)
        {
            var vehicleSensor = (EpVehicleSensor)radResponderNotification.SamplePoint.Sensor;
            string equipmentSerialNumber = vehicleSensor.SerialNo;
            string url = RADRESPONDER_FIELD_SURVEY_URL;
            var fieldSurveyRequest = new RadResponderFieldSurveyRequest
            {
                RecordId = Guid.NewGuid(),
                EquipmentSerialNumber = equipmentSerialNumber,
                FieldSurveys = GetFieldSurveys(vehicleSensor, vehicleMeasurement, radResponderNotification)
            };

            // Remove any existing fieldsurveys from our record if this is a resend. If we don't, then our respond will include 
            // any that sent previously in addition to the current ones.
            radResponderNotification.Response?.Results.Clear();
            var radResponderResponse = await this.radResponderSender.SendDataSet(fieldSurveyRequest, accessToken, url).ConfigureAwait(false);
            if (radResponderResponse.Response.Successful)
            {
                log.Info(m => m(
                            "Successfully sent a field survey to {0}.",
                            url));
            }
            else
            {
                log.Error(m => m(
                    "Failed to send a field survey to {0}.",
                    url));
            }
            return radResponderResponse;
        }

        /// <summary>
        /// Produces at most two surveys, one for each dose-rate reading present. The open reading
        /// carries the open RadEye's serial number and IsWindowOpen "yes"; the closed reading
        /// carries the closed RadEye's and "no". For example, a measurement with only
        /// ClosedDoseRate gives a one-item list, and one with neither gives an empty list that adds
        /// nothing to the set.
        /// </summary>
        private static List<QualaNor.Core.Classes.Models.RadResponder.FieldSurvey> GetFieldSurveys(EpVehicleSensor vehicleSensor, EpVehicleMeasurement vehicleMeasurement,
            RadResponderNotification radResponderNotification)
        {
            var surveyRequests = new List<FieldSurveyRequest>();
            var gpsSamplePoint = (GpsSamplePoint)radResponderNotification.SamplePoint;
            string fieldTeamName = vehicleSensor.Name;
            if (vehicleMeasurement.OpenDoseRate.HasValue)
            {
                var openRadEyeRequest = new FieldSurveyRequest
                {
                    PropertyNo = vehicleSensor.OpenRadEye.SerialNo,
                    Value = (decimal)DoseRate.Millirem_h.FromStorageUnit(vehicleMeasurement.OpenDoseRate.Value),
                    RadiationType = "gamma",
                    RadiationUnit = "mrem/hr",
                    IsOpen = true
                };
                surveyRequests.Add(openRadEyeRequest);
            }
            if (vehicleMeasurement.ClosedDoseRate.HasValue)
            {
                var closedRadEyeRequest = new FieldSurveyRequest
                {
                    PropertyNo = vehicleSensor.ClosedRadEye.SerialNo,
                    Value = (decimal)DoseRate.Millirem_h.FromStorageUnit(vehicleMeasurement.ClosedDoseRate.Value),
                    RadiationType = "gamma",
                    RadiationUnit = "mrem/hr",
                    IsOpen = false
                };
                surveyRequests.Add(closedRadEyeRequest);
            }
            // Each survey gets its own new record ID but shares the field team name, the sample
            // point's UTC timestamp and its coordinate, cast from double to decimal.
            return surveyRequests.Select(request => new QualaNor.Core.Classes.Models.RadResponder.FieldSurvey()
            {
                RecordId = Guid.NewGuid(),
                FieldTeam = fieldTeamName,
                CollectionDate = radResponderNotification.SamplePoint.Timestamp.UtcDateTime,
                Coordinate = new Coordinate()
                {
                    Longitude = (decimal)gpsSamplePoint.Location.Longitude,
                    Latitude = (decimal)gpsSamplePoint.Location.Latitude,
                },
                RadiationType = request.RadiationType,
                RadiationUnit = request.RadiationUnit,
                Value = request.Value,
                IsWindowOpen = request.IsOpen ? "yes" : "no",
                Meter = new QualaNor.Core.Classes.Models.RadResponder.Equipment()
                {
                    PropertyNumber = request.PropertyNo
                }
            }).ToList();
        }

        /// <summary>
        /// Sends one air-sampler measurement on its own as a field sample request. Unlike the set
        /// path, it takes the sensor and serial number from the measurement reference.
        /// </summary>
        private async Task<RadResponderDataSetResponse> SendFieldSample(AirSamplerMeasurement airSamplerMeasurement, SamplePointMeasurement measurementReference,
            RadResponderNotification radResponderNotification, TokenResponse accessToken)
        {
            var airSampler = measurementReference.Sensor;
            string equipmentSerialNumber = airSampler.SerialNo;
            string url = RADRESPONDER_FIELD_SAMPLE_URL;
            var fieldSampleRequest = new RadResponderFieldSampleRequest
            {
                RecordId = Guid.NewGuid(),
                EquipmentSerialNumber = equipmentSerialNumber,
                FieldSamples = this.GetFieldSample(airSampler, airSamplerMeasurement, radResponderNotification)
            };

            // Remove any existing fieldsamples from our record if this is a resend. If we don't, then our respond will include 
            // any that sent previously in addition to the current ones.
            radResponderNotification.Response?.Results.Clear();
            var radResponderResponse = await this.radResponderSender.SendDataSet(fieldSampleRequest, accessToken, url).ConfigureAwait(false);
            if (radResponderResponse.Response.Successful)
            {
                log.Info(m => m(
                            "Successfully sent a field sample to {0}.",
                            url));
            }
            else
            {
                log.Error(m => m(
                    "Failed to send a field sample to {0}.",
                    url));
            }
            return radResponderResponse;
        }

        /// <summary>
        /// Always returns a one-item list. Missing optional readings are sent as nulls: with no
        /// SampleVolume both Volume and VolumeUnit stay null, and with no Concentration
        /// FieldScreenings stays null.
        /// </summary>
        private List<Classes.Models.RadResponder.FieldSample> GetFieldSample(DbModels.Sensor airSampler, AirSamplerMeasurement airSamplerMeasurement,
            RadResponderNotification radResponderNotification)
        {
            var gpsSamplePoint = (GpsSamplePoint)radResponderNotification.SamplePoint;
            string fieldTeamName = airSampler.Name;
            var fieldSamples = new List<Classes.Models.RadResponder.FieldSample>();
            fieldSamples.Add(new Classes.Models.RadResponder.FieldSample
            {
                RecordId = Guid.NewGuid(),
                FieldTeam = fieldTeamName,
                CollectionDate = radResponderNotification.SamplePoint.Timestamp.UtcDateTime,
                Coordinate = new Coordinate()
                {
                    Longitude = (decimal)gpsSamplePoint.Location.Longitude,
                    Latitude = (decimal)gpsSamplePoint.Location.Latitude,
                },
                Type = "Air",
                AirSampleType = this.GetAirSampleType(airSamplerMeasurement.Type),
                Barcode = airSamplerMeasurement.SampleNumber,
                Volume = airSamplerMeasurement.SampleVolume.HasValue ? (decimal)Volume.Litre.FromStorageUnit(airSamplerMeasurement.SampleVolume.Value) : null,
                VolumeUnit = airSamplerMeasurement.SampleVolume.HasValue ? "L" : null,
                DateTimeOn = radResponderNotification.SamplePoint.Timestamp.UtcDateTime,
                DateTimeOff = radResponderNotification.SamplePoint.Timestamp.UtcDateTime.Add(airSamplerMeasurement.RunTime ?? TimeSpan.Zero),
                Comment = airSamplerMeasurement.Comment,
                FieldScreenings = airSamplerMeasurement.Concentration.HasValue
                ? new List<Classes.Models.RadResponder.FieldScreening>
                {
                    new Classes.Models.RadResponder.FieldScreening
                    {
                        // Concentration is converted from its storage unit to microcuries per
                        // cubic centimetre, matching the "uCi/cc" unit sent with it.
                        Result = (decimal)RadioactivityConcentration.MicroCuriesPerCubicCentimeter.FromStorageUnit(airSamplerMeasurement.Concentration.Value),
                        ResultUnit = "uCi/cc",
                        MeasurementType = this.GetAirSampleRadiationType(airSamplerMeasurement.Type)
                    }
                }
                : null
            });
            return fieldSamples;
        }

        #region Helper Methods
        /// <summary>
        /// Requests a client-credentials token with the client ID and secret captured at
        /// construction. A failure here propagates out of Send before any measurement is read.
        /// </summary>
        private async Task<TokenResponse> GetAccessToken()
        {
            string url = "https://api.radresponder.net";
            string tokenUrl = "https://api.radresponder.net/oauth/token";
            var token = await OAuth2Helpers.RequestClientCredentialsAccessTokenAsync(url, tokenUrl, this.clientId, this.clientSecret).ConfigureAwait(false);
            return token;
        }

        /// <summary>
        /// Unlike GetAirSampleType, this throws for any type outside the two handled (I131 and
        /// Particulate; 048's enum has no ParticulateWithLid), so Tritium or a new enum value stops
        /// the whole send whenever a concentration is present.
        /// </summary>
        private string GetAirSampleRadiationType(AirSampleType type)
        {
            string returnString = string.Empty;
            switch (type)
            {
                // For our cartridge and filters that can be alpha we send beta-gamma.
                case AirSampleType.I131:
                    returnString = "beta-gamma";
                    break;
                case AirSampleType.Particulate:
                    returnString = "beta-gamma";
                    break;
                default:
                    throw new InvalidOperationException($"Cannot get the radiation type for air sample type of '{Enum.GetName(typeof(AirSampleType), type)}'");
            }
            return returnString;
        }

        /// <summary>
        /// Maps the sampling medium: I131 goes out as "Cartridge" and Particulate as "Filter", and
        /// every other value falls back to "Cartridge" instead of throwing.
        /// </summary>
        private string GetAirSampleType(AirSampleType type)
        {
            string returnString = string.Empty;
            switch (type)
            {
                case AirSampleType.I131:
                    returnString = "Cartridge";
                    break;
                case AirSampleType.Particulate:
                    returnString = "Filter";
                    break;
                default:
                    returnString = "Cartridge";
                    break;
            }
            return returnString;
        }
        #endregion
    }
}
