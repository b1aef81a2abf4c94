/*
 * Holds the AT command strings for the BleuIO dongle as constants. Some are complete commands,
 * while others are composite format strings whose placeholders must be filled with string.Format
 * before sending.
 */
namespace BraviTra.Reader.Bluetooth.BleuIo.Constants
{
    internal class BleuIoCommands
    {
        public const string GET_INFO = "ATI";
        public const string RESET = "ATR";
        public const string VERBOSE_ON = "ATV1";

        public const string CENTRAL_MODE = "AT+CENTRAL";

        public const string SECURITY_LEVEL_UNENCRYPTED = "AT+SECLVL=1";

        public const string REPONSEMODE_KEYBOARD = "AT+GAPIOCAP=2";

        //Speeds up activity... Trying to decrease the roundtrip the bleuio dongle has to make
        //back and forth from command to response.  Echo off eliminates the need for the command.
        public const string ECHO_OFF = "ATE0";

        public const string NEWLINE = "\r\n";
        /// <summary>
        /// Ends with an equals sign, so a value has to be appended to form the full command.
        /// </summary>
        public const string START_SCAN = "AT+FINDSCANDATA=";
        /// <summary>
        /// This is the single control character U+0003, not an AT command.
        /// </summary>
        public const string STOP_SCAN = "\x03";

        public const string SHOW_RSSI = "AT+SHOWRSSI=1";

        public const string DISCONNECT = "AT+GAPDISCONNECT";

        public const string HEX_ONLY = "ATA0";
        public const string DISCONNECTALL = "AT+GAPDISCONNECTALL";

        public const string UNPAIRALL = "AT+GAPUNPAIR";
        public const string CANCEL_CONNECT = "AT+CANCELCONNECT";

        public const string CONNECT = "AT+GAPCONNECT=[0]{0}";
        /// <summary>
        /// The X4 specifier renders the integer handle as four uppercase hex digits, zero padded,
        /// so a handle of 26 becomes 001A. The write and indication commands below use the same
        /// form.
        /// </summary>
        public const string READ_CHARACTERISTIC = "AT+GATTCREAD={0:X4}";
        public const string WRITE_CHARACTERISTIC = "AT+GATTCWRITEB={0:X4} {1}";
        public const string ENABLE_INDICATION = "AT+SETINDI={0:X4}";
        public const string CLEAR_INDICATION = "AT+CLEARINDI={0:X4}";
        public const string PAIR = "AT+GAPPAIR=BOND";

        public const string ENTER_PASSKEY = "AT+ENTERPASSKEY={0}";
        public const string GET_STATUS = "AT+GETCONN";

        public const string MAX_RSSI = "AT+FRSSI={0}";

        public const string SCAN_TARGET = "AT+SCANTARGET=[0]{0}";

        public const string GET_SERVICES = "AT+GETSERVICES";

        public const string DISABLE_AUTODISCOVER = "ATDS0";
    }
}
