/*
 * Creates DbLogger instances for the logging framework. Each logger gets the filter and scope
 * setting held by the base provider, plus the service provider given at construction, which
 * DbLogger uses to resolve its database context.
 */
using Sylenix.CS.Universal.Logging;
using Sylenix.CS.Universal.Logging.Settings;
using Microsoft.Extensions.Logging;
using System;

namespace Sylenix.Observable.Logging.Db
{
	public class DbLoggerProvider : LoggerProvider<DbLogger>
	{
		private readonly IServiceProvider serviceProvider;

		public DbLoggerProvider(Func<string, LogLevel, bool> filter, bool includeScopes, IServiceProvider serviceProvider)
			: base(filter, includeScopes)
		{
			this.serviceProvider = serviceProvider;
		}

		public DbLoggerProvider(ILoggerSettings settings, IServiceProvider serviceProvider)
			: base(settings)
		{
			this.serviceProvider = serviceProvider;
		}

		protected override DbLogger CreateLoggerImplementation(string name)
		{
			return new DbLogger(name, _settings.GetFilter(), _settings.IncludeScopes, serviceProvider);

		}
	}
}
