using System.Reflection;
using System.Runtime.Loader;

namespace Backend.Tests.Web;

/// <summary>
/// A second licensed back end on Kestrel, in a load context of its own: the program keeps its root services,
/// its save events and its sync server id in statics, so two back ends in one process need two copies of
/// them. The test assembly and the libraries beside it are loaded again; the shared framework is shared.
/// </summary>
public sealed class SeparateBackEnd : IDisposable
{
    private sealed class LoadContext(string path) : AssemblyLoadContext
    {
        private static readonly string[] Frameworks =
            [Path.GetDirectoryName(typeof(object).Assembly.Location), Path.GetDirectoryName(typeof(Microsoft.AspNetCore.Builder.WebApplication).Assembly.Location)];
        private readonly AssemblyDependencyResolver resolver = new(path);

        protected override Assembly Load(AssemblyName name)
            => Frameworks.Any(framework => File.Exists(Path.Combine(framework, name.Name + ".dll"))) ? null
                : resolver.ResolveAssemblyToPath(name) is { } found ? LoadFromAssemblyPath(found) : null;

        protected override IntPtr LoadUnmanagedDll(string name)
            => resolver.ResolveUnmanagedDllToPath(name) is { } found ? LoadUnmanagedDllFromPath(found) : IntPtr.Zero;
    }

    private readonly IDisposable host;
    private readonly Func<string[]> companyNames;
    private readonly Func<(int, int)> syncQueues;

    private SeparateBackEnd((IDisposable Host, HttpClient Admin, Func<string[]> CompanyNames, Func<(int, int)> SyncQueues) started)
        => (host, Admin, companyNames, syncQueues) = started;

    /// <summary>A client signed in as the back end's first administrator.</summary>
    public HttpClient Admin { get; }

    public string[] CompanyNames() => companyNames();

    /// <summary>The client's pending outbound changes and its recorded sync failures.</summary>
    public (int Outbound, int Failures) SyncQueues() => syncQueues();

    /// <summary>Starts the back end, its first administrator named <paramref name="admin"/>, with the named modules added.</summary>
    public static SeparateBackEnd Start(string admin, params string[] modules)
    {
        var path = typeof(SeparateBackEnd).Assembly.Location;
        var context = new LoadContext(path);
        // The start finds its parts by assembly name, so names resolve in the new context meanwhile.
        using (context.EnterContextualReflection())
        {
            var start = context.LoadFromAssemblyPath(path).GetType(typeof(SeparateBackEnd).FullName).GetMethod(nameof(StartInContext));
            return new((ValueTuple<IDisposable, HttpClient, Func<string[]>, Func<(int, int)>>)start.Invoke(null, [admin, modules]));
        }
    }

    /// <summary>Runs in the back end's own load context.</summary>
    public static (IDisposable, HttpClient, Func<string[]>, Func<(int, int)>) StartInContext(string admin, string[] modules)
    {
        var host = new LicensedBackEndHost();
        host.UseKestrel(0);
        host.StartServer();
        var client = host.AdminClient(admin).GetAwaiter().GetResult();
        host.AddModules(client, modules).GetAwaiter().GetResult();
        return (host, client, () =>
        {
            using var db = host.Db();
            return db.Companies.Select(m => m.Name).ToArray();
        }, () =>
        {
            using var db = host.Db();
            return (db.SyncClientOutboundQueue.Count(), db.SyncEntryFailures.Count());
        });
    }

    public void Dispose()
    {
        Admin.Dispose();
        host.Dispose();
    }
}
