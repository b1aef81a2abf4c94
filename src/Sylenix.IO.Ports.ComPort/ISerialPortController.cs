namespace Sylenix.IO.Ports.ComPort
{
    /// <summary>
    /// A serial connection read as frames: ReadUntilAsync returns the bytes before the end
    /// sequence, at most maxLength.
    /// </summary>
    public interface ISerialPortController : IDisposable
    {
        bool IsOpen { get; }
        void Open();
        Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken);
        Task<byte[]> ReadUntilAsync(byte[] endSequence, CancellationToken cancellationToken, int maxLength = 4096);
        void Write(byte[] buffer, int offset, int count);
    }
}
