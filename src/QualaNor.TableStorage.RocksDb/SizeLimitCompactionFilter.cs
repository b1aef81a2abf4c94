using System.Runtime.InteropServices;
using System.Text;
using RocksDbSharp;

namespace QualaNor.TableStorage.RocksDb;

/// <summary>
/// A native RocksDB compaction filter that drops entries whose keys end in a decimal
/// timestamp that falls before a given cutoff. The timestamp is taken from the digits
/// after the last ':' in the key; keys without such a suffix are kept.
/// The cutoff is read from an atomic field on each call, so it can be updated at
/// runtime via <see cref="SetCutoffTimestamp"/> without reopening the database.
/// </summary>
public sealed class SizeLimitCompactionFilter : IDisposable
{
    private long cutoffTimestamp;
    private readonly CompactionFilter compactionFilter;
    /// <summary>
    /// The delegates are held in fields so the GC cannot collect them while native RocksDB still
    /// calls through them.
    /// </summary>
    private readonly NameDelegate nameDelegate;
    private readonly FilterDelegate filterDelegate;
    private readonly DestructorDelegate destroyDelegate;
    // Keep managed references alive so the GC doesn't collect pinned objects while RocksDB holds them.
    private GCHandle nameHandle;
    private readonly nint namePtr;
    private bool disposed;

    public SizeLimitCompactionFilter()
    {
        // The trailing '\0' is needed because RocksDB reads the name as a C string through the
        // pinned pointer.
        var nameBytes = Encoding.UTF8.GetBytes("SizeLimitCompactionFilter" + '\0');
        nameHandle = GCHandle.Alloc(nameBytes, GCHandleType.Pinned);
        namePtr = nameHandle.AddrOfPinnedObject();
        nameDelegate = GetName;
        filterDelegate = Filter;
        destroyDelegate = Destroy;
        compactionFilter = new CompactionFilter(nameDelegate, filterDelegate, destroyDelegate, IntPtr.Zero);
    }

    public nint Handle => compactionFilter.Handle;

    /// <summary>
    /// Sets the cutoff timestamp in ticks. Entries with key timestamps before this
    /// value will be removed during compaction. A value of 0 retains all entries.
    /// </summary>
    public void SetCutoffTimestamp(long ticks)
    {
        Interlocked.Exchange(ref cutoffTimestamp, ticks);
    }

    /// <summary>
    /// Gets the current cutoff timestamp in ticks.
    /// </summary>
    public long GetCutoffTimestamp()
    {
        return Interlocked.Read(ref cutoffTimestamp);
    }

    /// <summary>
    /// Freeing the pinned name while the native filter is still in use would leave RocksDB with a
    /// dangling pointer, so dispose only after the database is closed.
    /// </summary>
    public void Dispose()
    {
        if (!disposed)
        {
            disposed = true;
            if (nameHandle.IsAllocated)
            {
                nameHandle.Free();
            }
        }
    }

    private nint GetName(nint state) => namePtr;

    private void Destroy(nint state)
    {
        // No-op: the delegates and pinned buffers are owned by this instance.
    }

    /// <summary>
    /// Returning 1 drops the entry and 0 keeps it. The value is never modified, so newValue is left
    /// untouched.
    /// </summary>
    private char Filter(nint state, int level,
        nint key, nuint keyLength,
        nint existingValue, nuint valueLength,
        nint newValue, nint newValueLength,
        nint valueChanged)
    {
        // Always report valueChanged=false because we only remove entries, never modify them.
        if (valueChanged != IntPtr.Zero)
        {
            Marshal.WriteByte(valueChanged, 0);
        }

        // Read the atomic cutoff value.
        var cutoff = Interlocked.Read(ref cutoffTimestamp);
        // Zero or a negative cutoff turns filtering off entirely.
        if (cutoff <= 0)
        {
            return (char)0; // No filtering
        }

        // Copy key bytes to managed memory
        var len = (int)keyLength;
        var buf = new byte[len];
        Marshal.Copy(key, buf, 0, len);

        // Find the last ':'
        var sep = -1;
        for (var i = len - 1; i >= 0; i--)
        {
            if (buf[i] == (byte)':')
            {
                sep = i;
                break;
            }
        }

        // A key that ends in ':' has no digits, so it is kept. For example "a:" is kept, "a:5" is
        // parsed.
        if (sep < 0 || sep >= len - 1)
        {
            return (char)0; // No valid timestamp, keep
        }

        // Parse the decimal timestamp
        long ts = 0;
        // With a cutoff of 100, "dev:42" is dropped and "dev:100" is kept. Very long digit runs
        // can overflow the long silently.
        for (var i = sep + 1; i < len; i++)
        {
            var c = buf[i];
            if (c < (byte)'0' || c > (byte)'9')
            {
                return (char)0; // Non-digit, keep unconditionally
            }
            ts = ts * 10 + (c - (byte)'0');
        }

        return ts < cutoff ? (char)1 : (char)0; // Remove if before cutoff
    }
}
