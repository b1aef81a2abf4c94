using Microsoft.Extensions.Logging;

using Sylenix.Linq;

using QualaNor.Providers;
using QualaNor.Providers.IO;
using QualaNor.SensorTypes;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using static Sylenix.Logging.LogHelper;

namespace QualaNor.Providers.Auto
{
	/// <summary>
	/// Represents a provider which copies its stream into multiple streams and hands each one to a different inner provider, keeping the first provider that produces a measurement.
	/// </summary>
	public class AutoProvider : Provider
	{
		/// <summary>
		/// The inner providers to use. This is used to deserialize bytes.
		/// </summary>
		private Provider[] knownProviders;

		private Provider detectedProvider;
		public Provider DetectedProvider => detectedProvider;

		/// <summary>
		/// The service provider to be used when attempting to resolve the inner providers if none were supplied on creation.
		/// </summary>
		private readonly IServiceProvider serviceProvider;

		private static ILogger log => GetLogger<AutoProvider>();

		public AutoProvider()
		{

		}

		public AutoProvider(IServiceProvider serviceProvider) : this()
		{
			this.serviceProvider = serviceProvider;
		}

		/// <summary>
		/// Creates a new instance using the specified probably providers to use during deserialization.
		/// </summary>
		/// <param name="providers">The probably providers to use.</param>
		public static AutoProvider Create(IEnumerable<Provider> providers) => Create(providers.ToArray());

		/// <summary>
		/// Creates a new instance using the specified probably providers to use during deserialization.
		/// </summary>
		/// <param name="providers">The probably providers to use.</param>
		public static AutoProvider Create(params Provider[] providers)
		{
			var result = new AutoProvider();
			result.knownProviders = providers;
			return result;
		}

		public override string Name => "Auto";

		public override string DisplayName => "Auto";

		private class ProviderDeserializeResult
		{
			private readonly Provider provider;
			public ProviderDeserializeResult(Provider provider)
			{
				this.provider = provider;
			}

			public Provider Provider => provider;

			public bool Success => Error == null;

			public Exception Error { get; set; }
		}

		public override async Task Deserialize(Stream stream, Func<MeasurementReceivedEventArgs, Task> onMeasurementReceived, CancellationToken cancellationToken, SensorType sensorType = null)
		{
			if (stream == null) throw new ArgumentNullException(nameof(stream));

			// Once a provider has been detected, later streams go straight to it without any
			// forwarding.
			if(detectedProvider != null)
			{
				log.Debug(_ => _("Auto provider has already detected that the {0} provider is the one to use, so will use that.", detectedProvider.DisplayName));
				await detectedProvider.Deserialize(stream, onMeasurementReceived, cancellationToken, sensorType).ConfigureAwait(false);
			}
			else
			{
				log.Debug("Auto provider has not detected which provider to use, so will now attempt to detect one.");

				// When no providers were passed to Create, the list comes from the service
				// provider; any AutoProvider in it is excluded so this instance never forwards
				// into itself.
				Provider[] providers = (knownProviders ?? (IEnumerable<Provider>)serviceProvider.GetService(typeof(IEnumerable<Provider>))).Where(m => !(m is AutoProvider)).ToArray();

				// One child stream per candidate provider, so each decoder reads its own copy of
				// the same bytes; 4096 is the forwarding buffer size passed to the forwarder.
				using (var streamForwarder = new OneToManyStreamForwarder(stream, providers.Length, 4096))
				{
					var providersStreamsCache = providers.Select((m, i) => new { Provider = m, Stream = streamForwarder.ChildStreams[i] }).ToList();

					List<Task<ProviderDeserializeResult>> childProviderTasks = providersStreamsCache.Select(async item =>
					{
						ProviderDeserializeResult taskResult = new ProviderDeserializeResult(item.Provider);
						// A provider that throws is restarted on its own stream until that stream
						// is closed, so one bad chunk does not drop a candidate while others are
						// still trying.
						while (item.Stream.IsOpen)
						{
							try
							{
								await item.Provider.Deserialize(item.Stream, args =>
								{
									// Only the first measurement from any provider sets the
									// detected provider and closes every other child stream; later
									// measurements from that provider are only passed on, and those
									// from other providers are dropped.
									if (Interlocked.CompareExchange(ref detectedProvider, item.Provider, null) == null)
									{
										log.Debug(_ => _("Auto provider has detected that the {0} provider is the one to use.", detectedProvider.DisplayName));

										foreach (var childProviderTask in providersStreamsCache.Where(m => m.Provider != item.Provider))
										{
											log.Debug(_ => _("Closing the {0} provider stream.", childProviderTask.Provider.Name));
											childProviderTask.Stream.Close();
										}
									}
									else if (detectedProvider != item.Provider)
									{
										return Task.CompletedTask;
									}

									taskResult.Error = null;
									return onMeasurementReceived(args);
								}, cancellationToken, sensorType).ConfigureAwait(false);
							}
							catch (Exception ex)
							{
								log.Error(_ => _("An exception occurred when the {0} provider was deserializing as a child of the auto provider.", item.Provider.Name), ex);
								taskResult.Error = ex;
								// Clearing the stream after a failure lets the next attempt start
								// from fresh bytes, once they arrive (or the stream ends): a provider
								// that fails before reading is not restarted at once, over and over.
								item.Stream.Clear();
								await item.Stream.ReadAsync(Array.Empty<byte>(), 0, 0, cancellationToken).ConfigureAwait(false);
							}
						}

						return taskResult;
					}).ToList();


					try
					{
						// The child tasks are already running and reading when forwarding starts,
						// so they receive bytes as the source stream is read.
						await streamForwarder.ForwardBytesAsync().ConfigureAwait(false);
					}
					finally
					{
						// Closing the remaining streams ends each child's retry loop, so the wait
						// below can complete even when the source fails.
						foreach (var openStream in providersStreamsCache.Where(m => m.Stream.IsOpen))
						{
							openStream.Stream.Close();
						}
					}

					var results = await Task.WhenAll(childProviderTasks).ConfigureAwait(false);
					log.Debug(_ => _("All child provider tasks have completed ({0} succeeded, {1} failed):{2}", childProviderTasks.Count(t => t.Result.Success), childProviderTasks.Count(t => !t.Result.Success), Environment.NewLine + childProviderTasks.Select(t => t.Result).Select((t, i) => t.Success ? $"   [{i}] SUCCESS - {t.Provider.Name} provider." : $"   [{i}] FAILURE - {t.Provider.Name} provider. {t.Error}").StringJoin(Environment.NewLine)));

					// A provider's result holds only its last exception, so the call throws only
					// when every candidate failed; with no candidates at all, All is true on the
					// empty set and an empty AggregateException is thrown.
					if (results.All(m => !m.Success))
					{
						throw new AggregateException("All of the auto provider's inner providers threw an exception.", results.Select(m => m.Error));
					}
				}
			}
		}
	}
}
