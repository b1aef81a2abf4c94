/*
 * Maps each named serial rate to an integer code; the codes are not the rates.
 */
namespace QualaNor.SensorTypes.Epd.Enums
{
    public enum Mk2BaudRate : int
    {
        Baud9600 = 128,
        Baud19200 = 112,
        Baud38400 = 96,
        Baud57600 = 85
    }
}
