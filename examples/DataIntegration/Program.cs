using DataIntegrationExample;
using Microsoft.Extensions.Configuration;

// The settings come from the command line or the environment, e.g.
//   --ImportClientOptions:ServerUrl=http://127.0.0.1:5000/ --ImportClientOptions:AccessToken=TOKEN
// and optionally --StorageOptions:DefaultAppDataLocation=FOLDER (the integration database's folder).
var configuration = new ConfigurationBuilder().AddEnvironmentVariables().AddCommandLine(args).Build();

foreach (var transaction in await IntegrationPass.Run(configuration, CancellationToken.None))
    Console.WriteLine($"{transaction.TableName}: added {transaction.AddedCount}, updated {transaction.UpdatedCount}, failed {transaction.FailedCount} {transaction.ErrorMessage}");
