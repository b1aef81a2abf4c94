/*
 * Normalises phone numbers to E.164 with the libphonenumber port. Numbers written without a
 * country code are read as belonging to a default region. That region is fixed once, in the
 * constructor, from DefaultCountryCode. A calling code that no supported region uses fails
 * construction with an ArgumentException, so a bad setting is reported before any number is
 * parsed.
 */
using Sylenix.Linq;
using PhoneNumbers;
using System;
using System.Linq;

namespace QualaNor.Core.Senders.Sms.Twilio
{
    public class TwilioSmsPhoneNumberParser
    {
        private static readonly PhoneNumberUtil PHONE_NUMBER_UTIL = PhoneNumberUtil.GetInstance();

        private readonly PhoneMetadata defaultRegionMetadata;

        public TwilioSmsPhoneNumberParser(TwilioSmsOptions options)
        {
            if (options == null)
            {
                throw new ArgumentNullException(nameof(options));
            }

            // The out parameter fills the readonly field directly, which is allowed inside a
            // constructor.
            if (!TryParseCountryCode(options.DefaultCountryCode, out this.defaultRegionMetadata))
            {
                throw new ArgumentException("'" + options.DefaultCountryCode + "' is not a recognised country code. Change the configured SmsOptions.DefaultCountryCode value in appsettings.json. Examples of valid values are \"+1\" (for US) and \"+44\" (for GB).", nameof(options));
            }
        }

        /// <summary>
        /// Parses the supplied phone number, using the default region when it has no country code, and returns it in E.164 format.
        /// </summary>
        /// <param name="phoneNumber"></param>
        /// <returns></returns>
        public string Parse(string phoneNumber)
        {
            // The region Id is the fallback only for numbers with no leading international prefix;
            // a number that starts with "+" keeps its own country. Input the library cannot read
            // makes it throw.
            var number = PHONE_NUMBER_UTIL.Parse(phoneNumber, this.defaultRegionMetadata.Id);

            // Format the telephone number in E.164 format.
            var formattedNumber = PHONE_NUMBER_UTIL.Format(number, PhoneNumberFormat.E164);

            return formattedNumber;
        }

        public static bool TryParseCountryCode(string countryCode, out PhoneMetadata metadata)
        {
            var regions = PHONE_NUMBER_UTIL.GetSupportedRegions();
            var allMetadata = regions.Select(m => PHONE_NUMBER_UTIL.GetMetadataForRegion(m));
            // For example, "+44" or "+ 44" becomes 44 after the "+" and spaces are removed, and a
            // region whose CountryCode is 44 is looked for. Null or empty input, or text that is
            // not an integer, fails before the region list is queried, because allMetadata is only
            // enumerated by Any.
            if (!string.IsNullOrEmpty(countryCode) && int.TryParse(countryCode.Replace("+", "").Replace(" ", ""), out int defaultCountryCode) && allMetadata.Any(m => m.CountryCode == defaultCountryCode, out metadata))
            {
                return true;
            }
            else
            {
                // The out parameter must be assigned on every path, so failure sets it to null.
                metadata = null;
                return false;
            }
        }
    }
}
