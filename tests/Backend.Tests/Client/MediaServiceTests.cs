/*
 * Runs MediaService against an in-memory file service, drive and camera. The test checks that one
 * captured screenshot is copied to the drive with its bytes and then deleted locally. A file
 * deleted through MemoryFile.Delete leaves the shared Screenshots list, which is how the test sees
 * that none remain.
 */
using System.IO;
using System.Text;
using BraviTra.Core.Services;
using BraviTra.Core.Services.Storage;
using Xunit;

namespace Backend.Tests.Client;

public class MediaServiceTests
{
    private class MemoryFile(string name, byte[] content, List<MemoryFile> folder) : IFile
    {
        public string Name { get; } = name;
        public string Path => "Screenshots/" + Name;
        public Task<Stream> OpenRead() => Task.FromResult<Stream>(new MemoryStream(content));
        public Task<Stream> OpenWrite() => throw new NotSupportedException();
        public Task Delete() { folder.Remove(this); return Task.CompletedTask; }
    }

    private class MemoryFileService : FileService
    {
        public List<MemoryFile> Screenshots { get; } = new();
        public override Task SaveImageFromBytes(byte[] bytes, string relativeFilePath)
        {
            // Keeps only the file name, so Path is always under Screenshots/ whatever folder was
            // passed.
            Screenshots.Add(new MemoryFile(System.IO.Path.GetFileName(relativeFilePath), bytes, Screenshots));
            return Task.CompletedTask;
        }
        /// <summary>
        /// Returns a copy, so a caller that deletes files while looping over the result does not
        /// change the list it is looping over. Enumerating the List itself would throw after a
        /// removal.
        /// </summary>
        public override Task<IReadOnlyCollection<IFile>> GetFiles(string relativeDirectoryPath)
            => Task.FromResult<IReadOnlyCollection<IFile>>(Screenshots.ToArray());
    }

    private class MemoryDrive : RemovableStorageDevice
    {
        public Dictionary<string, byte[]> Files { get; } = new();
        public override Task<Stream> OpenFileForWrite(string relativeFilePath)
            => Task.FromResult<Stream>(new CapturingStream(bytes => Files[relativeFilePath] = bytes));
        public override Task Delete(string relativeFilePath) { Files.Remove(relativeFilePath); return Task.CompletedTask; }
    }

    private class CapturingStream(Action<byte[]> onDispose) : MemoryStream
    {
        protected override void Dispose(bool disposing) { onDispose(ToArray()); base.Dispose(disposing); }
    }

    private class FixedCamera(byte[] image) : IScreenshotCamera
    {
        public Task<byte[]> CaptureAsync() => Task.FromResult(image);
    }

    [Fact]
    public async Task Exporting_moves_each_screenshot_to_the_drive_and_leaves_none_behind()
    {
        var files = new MemoryFileService();
        var media = new MediaService(new FixedCamera(Encoding.ASCII.GetBytes("png")), files);

        await media.CaptureAndSaveScreenshot();
        Assert.Equal(1, media.ScreenshotCount);

        var drive = new MemoryDrive();
        await media.MoveScreenshots(drive, CancellationToken.None);

        var moved = Assert.Single(drive.Files);
        Assert.StartsWith("Screenshots", moved.Key);
        Assert.Equal("png", Encoding.ASCII.GetString(moved.Value));
        Assert.Empty(files.Screenshots);
        Assert.Equal(0, media.ScreenshotCount);
    }
}
