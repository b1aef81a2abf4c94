using BraviTra.Core.Services;
using BraviTra.Core.Services.Storage;
using BraviTra.Services;

namespace BraviTra.Host;

/// <summary>
/// The input devices Linux lists (/proc/bus/input/devices): a pointer is a mouse or touch device, a keyboard one with a
/// keyboard handler; no touch keyboard is offered, and no key reaches the pages before they see it.
/// </summary>
public class LinuxInputService : IInputService
{
    private static bool HasHandler(string prefix)
        => File.Exists("/proc/bus/input/devices")
           && File.ReadLines("/proc/bus/input/devices").Any(line => line.StartsWith("H: Handlers=") && line[12..].Split(' ').Any(handler => handler.StartsWith(prefix)));

    public bool IsPointerSupported => HasHandler("mouse");
    public bool IsKeyboardConnected => HasHandler("kbd");
    public bool IsTouchKeyboardSupported => false;
    public event EventHandler PreviewKeyDown { add { } remove { } }
}

/// <summary>A headless platform draws nothing: a screenshot is a blank image (a 1×1 white PNG).</summary>
public class BlankScreenCamera : IScreenshotCamera
{
    private static readonly byte[] BLANK_PNG = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

    public Task<byte[]> CaptureAsync() => Task.FromResult(BLANK_PNG);
}

/// <summary>There is no screen to keep awake.</summary>
public class HeadlessDisplayService : DisplayService
{
    public override void PreventSleep() { }
    public override void AllowSleep() { }
}

/// <summary>
/// Removable drives as Linux mounts them: each folder under the mount root (e.g. /media/USER) is a drive. The mount root
/// is made at the first mount, so until then its parent is watched, with the folders below it.
/// </summary>
public class MountFolderStorageWatcher(string mountRoot) : RemovableStorageWatcher
{
    private FileSystemWatcher watcher;

    public override void Start()
    {
        var folder = Directory.Exists(mountRoot) ? mountRoot : Path.GetDirectoryName(mountRoot);
        if (watcher != null || !Directory.Exists(folder))
            return;
        watcher = new FileSystemWatcher(folder) { IncludeSubdirectories = folder != mountRoot, EnableRaisingEvents = true };
        watcher.Created += (_, _) => OnDeviceFound();
        watcher.Deleted += (_, _) => OnDeviceLost();
    }

    public override Task<IReadOnlyCollection<RemovableStorageDevice>> GetDevices()
        => Task.FromResult<IReadOnlyCollection<RemovableStorageDevice>>(Directory.Exists(mountRoot)
            ? Directory.GetDirectories(mountRoot).Select(path => new FolderStorageDevice(path)).ToArray()
            : []);

    private class FolderStorageDevice : RemovableStorageDevice
    {
        public FolderStorageDevice(string path) => (ID, DisplayName, FolderPath) = (path, Path.GetFileName(path), path);

        public override Task<Stream> OpenFileForWrite(string relativeFilePath)
        {
            var path = Path.Combine(FolderPath, relativeFilePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return Task.FromResult<Stream>(File.Create(path));
        }

        public override Task Delete(string relativeFilePath)
        {
            File.Delete(Path.Combine(FolderPath, relativeFilePath));
            return Task.CompletedTask;
        }
    }
}
