/*
 * Buffers log entries in a static dictionary and writes them to the database through
 * IDbLoggingContext in batches. Log filters and formats each entry, then queues it. A timer,
 * created with the class, fires at once and then every second; each tick drains the queue under an
 * async lock and saves the batch with one SaveChanges call. A Critical entry starts a flush right
 * away instead of waiting for the timer. The queue, lock, timer and service provider are static,
 * so all DbLogger instances share them.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Classes.Async;
using Sylenix.CS.Universal.Logging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Timer = System.Threading.Timer;

namespace Sylenix.Observable.Logging.Db
{
	public class DbLogger : IFilterLogger
	{
		private class NoopDisposable : IDisposable
		{
			public void Dispose()
			{
			}
			public static NoopDisposable Instance = new NoopDisposable();
		}
		private static readonly AsyncLock asyncLock = new AsyncLock();
		private static readonly ConcurrentDictionary<Guid, LogMessage> cache = new ConcurrentDictionary<Guid, LogMessage>();


		private static readonly Timer cacheTimer = new Timer(cacheTimer_Elapsed, null, TimeSpan.Zero, TimeSpan.FromMilliseconds(1000));

		private static async void cacheTimer_Elapsed(object state)
		{
			try
			{
				using (await asyncLock.LockAsync())
				{

					var items = new List<LogMessage>();
					// Removes entries one key at a time. Once the queue is empty, FirstOrDefault
					// yields Guid.Empty, TryRemove fails and the loop ends.
					while (cache.TryRemove(cache.Keys.FirstOrDefault(), out LogMessage logMessage))
					{
						if (logMessage != null)
							items.Add(logMessage);
					}

					if (items.Any())
					{
						var context = _serviceProvider.GetRequiredService<IDbLoggingContext>();

						context.Logs.AddRange(items);
						context.SaveChanges();

					}
				}
			}
			catch { }

		}

		public DbLogger(string name, Func<string, LogLevel, bool> filter, bool includeScopes, IServiceProvider serviceProvider)
		{
			Name = string.IsNullOrEmpty(name) ? "DbLogger" : name;
			Filter = filter;
			IncludeScopes = includeScopes;
			// The service provider is static: the first non-null one supplied replaces the
			// placeholder, and later ones are ignored.
			if ((_serviceProvider == null || ReferenceEquals(_serviceProvider, NoOpServiceProvider.Instance)) && serviceProvider != null)
				_serviceProvider = serviceProvider;
		}




		public string Name { get; }

		public bool IncludeScopes { get; set; }

		public Func<string, LogLevel, bool> Filter { get; set; }

		public IDisposable BeginScope<TState>(TState state)
		{
			// Scopes are not recorded, and Dispose on this shared instance does nothing.
			return NoopDisposable.Instance;
		}

		public bool IsEnabled(LogLevel logLevel)
		{
			return Filter == null || Filter(Name, logLevel);
		}

		private static IServiceProvider _serviceProvider = NoOpServiceProvider.Instance;

		public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
		{
			try
			{
				if (!IsEnabled(logLevel))
				{
					return;
				}

				if (formatter == null)
				{
					throw new ArgumentNullException(nameof(formatter));
				}

				string message = formatter(state, exception);
				// Entries whose formatted text is null or empty are never queued.
				if (string.IsNullOrEmpty(message))
				{
					return;
				}
				var logMessage = new LogMessage()
				{
					LoggerName = Name,
					LogLevel = logLevel,
					Message = message,
					Exception = exception?.ToString(),

				};


				cache.TryAdd(logMessage.ID, logMessage);

				if (logLevel == LogLevel.Critical)
					cacheTimer_Elapsed(null);

			}
			catch
			{

			}

		}
	}
}
