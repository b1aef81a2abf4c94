/*
 * AT command strings for the radio's serial interface. Entries with placeholders are format
 * strings that callers fill with an address, handle or value, and SCAN_TARGET is pre-parsed as a
 * CompositeFormat.
 */
using System.Text;

namespace Sylenix.IO.Bluetooth.BleuIo.Constants;

internal sealed class BleuIoCommands
{
	public const string GET_INFO = "ATI";
	public const string RESET = "ATR";
	public const string VERBOSE_ON = "ATV1";
	public const string CENTRAL_MODE = "AT+CENTRAL";
	public const string SECURITY_LEVEL_UNENCRYPTED = "AT+SECLVL=1";

	public const string REPONSEMODE_KEYBOARD = "AT+GAPIOCAP=2";

	// Response mode commands.
	public const string ECHO_OFF = "ATE0";

	// Scan commands.
	public static readonly CompositeFormat SCAN_TARGET = CompositeFormat.Parse("AT+SCANTARGET=[0]{0}");
	/// <summary>
	/// Line terminator that the producer splits incoming text on; a response is only parsed once a
	/// full terminator has arrived.
	/// </summary>
	public const string NEWLINE = "\r\n";
	/// <summary>
	/// Ends with '=' so the caller can append the search text directly after it.
	/// </summary>
	public const string START_SCAN = "AT+FINDSCANDATA=";
	/// <summary>
	/// A single U+0003 control character rather than an AT command string.
	/// </summary>
	public const string STOP_SCAN = "\u0003";
	public const string SHOW_RSSI = "AT+SHOWRSSI=1";
	public const string DISCONNECT = "AT+GAPDISCONNECT";
	public const string HEX_ONLY = "ATA0";
	public const string DISCONNECTALL = "AT+GAPDISCONNECTALL";
	public const string UNPAIRALL = "AT+GAPUNPAIR";
	public const string CANCEL_CONNECT = "AT+CANCELCONNECT";

	// GAP commands.
	public const string CONNECT = "AT+GAPCONNECT=[0]{0}";
	/// <summary>
	/// {0:X4} renders an integer handle as four uppercase hex digits, so 27 becomes 001B; the same
	/// applies to the other handle commands below.
	/// </summary>
	public const string READ_CHARACTERISTIC = "AT+GATTCREAD={0:X4}";
	public const string WRITE_CHARACTERISTIC = "AT+GATTCWRITEB={0:X4} {1}";
	public const string ENABLE_INDICATION = "AT+SETINDI={0:X4}";
	public const string CLEAR_INDICATION = "AT+CLEARINDI={0:X4}";
	public const string PAIR = "AT+GAPPAIR=BOND";
	public const string ENTER_PASSKEY = "AT+ENTERPASSKEY={0}";
	public const string GET_BOND = "AT+GETBOND";
	public const string GET_STATUS = "AT+GETCONN";
	public const string MAX_RSSI = "AT+FRSSI={0}";
	public const string GET_SERVICES = "AT+GETSERVICES";
	public const string DISABLE_AUTODISCOVER = "ATDS0";
}
