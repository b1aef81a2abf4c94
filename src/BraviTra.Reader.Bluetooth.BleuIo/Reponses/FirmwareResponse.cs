/*
 * Firmware version and Gap_role strings as reported by the device.
 */
namespace BraviTra.Reader.Bluetooth.BleuIo.Reponses
{
    class FirmwareResponse
    {
        public string FwVer { get; set; }

        public string Gap_role { get; set; }
    }
}
