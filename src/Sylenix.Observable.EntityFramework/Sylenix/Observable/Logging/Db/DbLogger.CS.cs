/*
 * Describes the store DbLogger writes to: a LogMessage set plus save methods.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;

namespace Sylenix.Observable.Logging.Db
{
	public interface IDbLoggingContext
	{
		DbSet<LogMessage> Logs { get; }
		int SaveChanges();
		Task<int> SaveChangesAsync();
	}
}
