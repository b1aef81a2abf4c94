using System.Data.Common;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore.Diagnostics;

namespace QualaNor.Core.Database.CommandInterceptors
{
  /// <summary>
  /// The migrations' SQL writes string literals in double quotes, which SQLite builds no longer
  /// accept by default: each connection opened allows them again (SQLITE_DBCONFIG_DQS_DML/DDL).
  /// </summary>
  public class SqliteDoubleQuotedStringsInterceptor : DbConnectionInterceptor
  {
    private const int SQLITE_DBCONFIG_DQS_DML = 1013;
    private const int SQLITE_DBCONFIG_DQS_DDL = 1014;

    public override void ConnectionOpened(DbConnection connection, ConnectionEndEventData eventData) => AllowDoubleQuotedStrings(connection);

    public override Task ConnectionOpenedAsync(DbConnection connection, ConnectionEndEventData eventData, CancellationToken cancellationToken = default)
    {
      AllowDoubleQuotedStrings(connection);
      return Task.CompletedTask;
    }

    private static void AllowDoubleQuotedStrings(DbConnection connection)
    {
      var handle = ((SqliteConnection)connection).Handle;
      SQLitePCL.raw.sqlite3_db_config(handle, SQLITE_DBCONFIG_DQS_DML, 1, out _);
      SQLitePCL.raw.sqlite3_db_config(handle, SQLITE_DBCONFIG_DQS_DDL, 1, out _);
    }
  }
}
