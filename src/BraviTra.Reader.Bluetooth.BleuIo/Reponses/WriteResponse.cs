/*
 * Holds the numeric status the device reports for a write.
 */
namespace BraviTra.Reader.Bluetooth.BleuIo.Reponses;

class WriteResponse
{
    public int WriteStatus { get; set; }
}
