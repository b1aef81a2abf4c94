/*
 * Captures a screenshot asynchronously and returns it as a byte array.
 */
using System.Threading.Tasks;

namespace BraviTra.Core.Services;

public interface IScreenshotCamera
{
    Task<byte[]> CaptureAsync();
}
