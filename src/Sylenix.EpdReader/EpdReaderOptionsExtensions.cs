/*
 * Resolves the optional maximum baud rate, falling back to 9600 when MaxBaudRate is null.
 */
namespace Sylenix.EpdReader
{
    public static class EpdReaderOptionsExtensions
    {
        private const int DEFAULT_BAUD_RATE = 9600;

        public static uint GetMaxBaudRate(this EpdReaderOptions options)
        {
            return options.MaxBaudRate.GetValueOrDefault(DEFAULT_BAUD_RATE);
        }
    }
}
