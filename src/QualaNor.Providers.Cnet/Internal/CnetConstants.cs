using System;

namespace QualaNor.Providers.Cnet.Internal
{
    /// <summary>
    /// General information consistent across all variations of CNET Doses
    /// </summary>
    internal static class CnetConstants
    {
        /// <summary>
        /// Byte 0 of every CNET packet must hold this value. FMSSIGNATURE below is the same value.
        /// </summary>
        public const byte SignatureByte = 0x88; //136
        public const int OffsetSignature = 0;
        public const int OffsetLength = 1;
        public const int OffsetControl = 2;
        public const int OffsetDIP = 3;
        /// <summary>
        /// The address takes 4 bytes, offsets 4 to 7, so the sequence byte comes right after at
        /// offset 8.
        /// </summary>
        public const int OffsetAddress = 4;
        public const int OffsetSequence = 8;
        public const int OffsetPortNumber = 9;
        public const int OffsetPortType = 10;
        /// <summary>
        /// Data starts after a 12-byte header, which equals HEADERSIZE. Offset 11 is not named
        /// here.
        /// </summary>
        public const int OffsetData = 12;

        #region Control bits
        public const byte ControlImmediate = 0x80; // Immediate Mode
        public const byte ControlEcho = 0x40; // Echo
        /// <summary>
        /// Control values are single-bit flags that can be combined with OR within one control
        /// byte.
        /// </summary>
        public const byte ControlFixed = 0x20; // Fixed length. The packet will be of the length specified in the header even if the actual data does not fill the packet. 
        public const byte ControlFlash = 0x10; // Deliver via Flash
        public const byte ControlDownlink = 0x08; //Downlink to sensor
        #endregion

        #region Port Types
        public const byte PortConfigBase = 0xE0; // Base port configuration byte
        public const byte PortReadConfig = 0xE1; // Read Configuration
        public const byte PortWriteConfig = 0xE2; // Write Configuration
        public const byte PortReboot = 0xE3; // Reboot
        public const byte PortCheckHardware = 0xE4; // Check Hardware
        public const byte PortRunVibe = 0xE5; // Run Vibe                
        public const byte PortFlashStartAck = 0xE6; // Flash loader -> Respond "Start Flash" to save firmware
        public const byte PortFlashWriteData = 0xE7; // Flash Data
        public const byte PortFlashConfig = 0xE8; // Flash configuration
        public const byte PortHighSpeed = 0xE9; // High Speed mode on/off
        public const byte PortFlashRead = 0xEA; // Flash loader -> Read LEN from address
        public const byte PortWriteSecurity = 0xEB;//write security
        public const byte PortStatus = 0xEE;//status
        #endregion

        #region ZigBeeControlBits
        /// <summary>
        /// // Control ZigBee Behavior
        /// </summary>
        public const byte ZigBeeControlRepeater = 0x01; //Switch to Repeater  (constant ZIGREPEATERDATA)
        public const byte ZigbeeControlOff = 0x02;    //Turn ZIGBEE OFF     (constant ZIGPOWERDOWN)
        #endregion

        #region Broadcast Bits
        /// <summary>
        /// All 32 bits set means broadcast, so no single sensor can use this address.
        /// </summary>
        public const uint BroadcastAddress = 0xFFFFFFFF; // Broadcast to all sensors. 
        #endregion

        #region FIRMWARE LOADING BITS
        //trudose
        public const uint MIN_CODE_WORDS = 0x000100;
        /// <summary>
        /// This is the highest code-word count accepted for TruDose firmware. MIN_CODE_WORDS is the
        /// lowest.
        /// </summary>
        public const uint MAX_CODE_WORDS = 0x00F800;
        public const byte FLAG_BYTE_0 = 0xf0; //Lpc21XX device exit Flash mode. 
        public const byte FLAG_BYTE_1 = 0xb1; //Boot up and exit flash boot loader

        //Common Data Bytes ont that reside on each port
        public const byte LOAD_ERROR = 0xEE; //Boot code has a error code
        public const byte LOAD_CRC_FAIL = 0xCF; // CRC verification failed, device doesn't start
        public const byte LOAD_SEND_NOW = 0xA0; // Send flash erase data
        public const byte LOAD_STARTING_FLASH = 0xAF; // Sending ACK response "Start Flash" to save firmware 
        public const byte FLASH_SUCCESS = 0xDD; // Flash successful respond success
        #endregion
        #region Commands for Requesting Firmware Length
        /// <summary>
        /// BLE Firmware Loading Command for alternative decoding of packets
        /// </summary>
        public const byte REQUEST_FOR_LENGTH = 0xCC;
        public const byte REQUEST_FOR_LENGTH2 = 0xCD;
        #endregion

        public const byte FMSSIGNATURE = SignatureByte;

        //point to the length from the beginning of the header....
        public const byte HEADERSIZE = 12;       //below are the constants used when parsing data into CNetData
        /// <summary>
        /// This is the 12-byte header plus 2 bytes, which makes 14.
        /// </summary>
        public const byte FULLHEADERSIZE = (HEADERSIZE + 2);
        public const byte WRAPPERBYTES = 4;
        public const string GPSSIGNATURE = "$C,";    //Used to check if the following data will be a DataSheet
        //distance limits
        public const int MinLatitude = -90;
        public const int MinLongitude = -180;
        public const int MaxLatitude = 90;
        public const int MaxLongitude = 180;

        //earliest supported date/time
        internal static readonly DateTime MinSupportedDateTime = DateTime.FromFileTime(0).ToUniversalTime().AddYears(200);
        
    }
}
