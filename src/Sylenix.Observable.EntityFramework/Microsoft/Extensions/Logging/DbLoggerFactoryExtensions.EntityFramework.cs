/*
 * Registers a DbLogger provider on a logger factory in several ways. Every public overload ends by
 * adding one DbLoggerProvider that carries the service provider, and each returns the same factory
 * so calls can be chained.
 */
using Sylenix.CS.Universal.Logging;
using Sylenix.CS.Universal.Logging.Settings;
using Sylenix.Observable.Logging.Db;
using Microsoft.Extensions.Configuration;
using System;

namespace Microsoft.Extensions.Logging
{
	public static class DbLoggerFactoryExtensions
	{
		public static ILoggerFactory AddDb(this ILoggerFactory factory, IServiceProvider serviceProvider)
		{
			return AddDb(factory, LogLevel.Information, serviceProvider);
		}

		public static ILoggerFactory AddDb(
			this ILoggerFactory factory,
			LogLevel minLevel, IServiceProvider serviceProvider)
		{

			// The category name is ignored, so only the level decides. For example, with minLevel
			// Warning an Error entry passes and an Information entry is dropped.
			return AddDb(
				factory,
				(_, logLevel
				) => logLevel >= minLevel, serviceProvider);
		}

		public static ILoggerFactory AddDb(
			this ILoggerFactory factory,
			Func<string, LogLevel, bool> filter, IServiceProvider serviceProvider)
		{
			// Scopes are not included on this path.
			factory.AddProvider(new DbLoggerProvider(filter, false, serviceProvider));

			return factory;
		}
		public static ILoggerFactory AddDb(
			this ILoggerFactory factory,
			IConfiguration configuration, IServiceProvider serviceProvider)
		{
			var settings = configuration.ToLoggerSettings();
			return AddDb(factory, settings, serviceProvider);
		}
		private static ILoggerFactory AddDb(
			this ILoggerFactory factory,
			ILoggerSettings settings, IServiceProvider serviceProvider)
		{
			factory.AddProvider(new DbLoggerProvider(settings, serviceProvider));
			return factory;
		}
	}
}
