using System.IO;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Authentication;
using QualaNor.Core.Classes.Exceptions;
using QualaNor.Core.Classes.Extensions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Handlers.Telemetry;
using QualaNor.Core.Resources;
using QualaNor.Core.Services;
using QualaNor.Providers;
using QualaNor.SensorTypes;
using Sylenix.Logging;

namespace QualaNor.Core.Handlers
{
	/// <summary>
	/// Entry point of all incoming telemetry: reads a stream with its provider, matches each message
	/// to its sensor (creating it where the endpoint allows) and queues the measurements for the
	/// measurement handlers.
	/// </summary>
	public class RootHandler
	{
		private static ILogger log => LogHelper.GetLogger<RootHandler>();

		private readonly PriorityTelemetryQueue priorityTelemetryQueue;

		public RootHandler(PriorityTelemetryQueue priorityTelemetryQueue)
		{
			this.priorityTelemetryQueue = priorityTelemetryQueue;
		}

		public Task Process(Stream stream, InboundEndpoint endpoint, IServiceProvider serviceProvider,
			string providerName, string sensorTypeName, string serialNo, CancellationToken cancellationToken)
			=> Process(stream, endpoint, serviceProvider, providerName, sensorTypeName, serialNo, 0, cancellationToken);

		/// <summary>
		/// Reads the stream to its end. The serial number and sensor type a message carries win over
		/// the given ones. requestCount is the number of requests the stream holds (1 for an HTTP
		/// post, 0 for an open connection); it is only logged.
		/// </summary>
		public async Task Process(Stream stream, InboundEndpoint endpoint, IServiceProvider serviceProvider,
			string providerName, string sensorTypeName, string serialNo, int requestCount, CancellationToken cancellationToken)
		{
			var licenseHelper = serviceProvider.GetRequiredService<ILicenseHelper>();
			if (!licenseHelper.GetLicense().IsTelemetryEnabled)
				throw new LicenseException(LocalizedText.RootHandler_Exception_TelemetryNotEnabled);

			var provider = serviceProvider.GetRequiredService<IProviderAccessor>().FindByName(providerName)
				?? throw new InvalidOperationException($"Unable to find provider with name '{providerName}'.");

			SensorType sensorType = null;
			if (!string.IsNullOrEmpty(sensorTypeName))
			{
				sensorType = serviceProvider.GetRequiredService<ISensorTypeAccessor>().FindByName(sensorTypeName)
					?? throw new InvalidOperationException($"Unable to find sensor type with name '{sensorTypeName}'.");
			}

			var db = serviceProvider.GetRequiredService<CoreDbContext>();
			log.Trace(m => m("Reading {0} request(s) with provider {1} for {2}/{3}.", requestCount, providerName, sensorTypeName, serialNo));

			await provider.Deserialize(stream, e =>
			{
				var sensor = FindSensor(db, endpoint, licenseHelper, e.SensorType, e.SerialNo ?? serialNo);
				ProcessMeasurements(sensor.ID, e);
				return Task.CompletedTask;
			}, cancellationToken, sensorType).ConfigureAwait(false);
		}

		/// <summary>
		/// Queues the measurements of one sensor for the measurement handlers.
		/// </summary>
		public void ProcessMeasurements(Guid sensorId, MeasurementReceivedEventArgs e)
		{
			if (e.Measurements.Length == 0)
				return;

			priorityTelemetryQueue.Enqueue(e.SensorType.ToHandlerInfo().CreatePacket(sensorId, e.Measurements));
		}

		private static Sensor FindSensor(CoreDbContext db, InboundEndpoint endpoint, ILicenseHelper licenseHelper, SensorType sensorType, string serialNo)
		{
			if (string.IsNullOrEmpty(serialNo))
				throw new InvalidOperationException($"No serial number was given for the {sensorType.Name} measurements.");
			if (!licenseHelper.IsSensorTypeLicensed(sensorType))
				throw new LicenseException($"The sensor type '{sensorType.Name}' is not licensed.");

			var sensor = db.FindSensor(sensorType.ID, serialNo);
			if (sensor == null)
			{
				if (!endpoint.IsAutoCreateSensorsEnabled)
					throw new AutoCreateDisabledException($"Sensor {sensorType.Name}/{serialNo} doesn't exist and the endpoint does not create sensors.");

				sensor = new Sensor { AssetTypeId = sensorType.ID, SerialNo = serialNo, Name = serialNo, IsEnabled = true };
				db.Assets.Add(sensor);
				db.SaveChanges();
				log.Info(m => m("Created sensor {0}/{1} for incoming measurements.", sensorType.Name, serialNo));
			}
			else if (!sensor.IsEnabled)
			{
				throw new SensorDisabledException($"Sensor {sensorType.Name}/{serialNo} is disabled.");
			}

			return sensor;
		}
	}
}
