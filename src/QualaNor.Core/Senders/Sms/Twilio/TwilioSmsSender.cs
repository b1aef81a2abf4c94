/*
 * Sends one SMS through Twilio's Messages endpoint. Current options are read on every call, so
 * configuration changes apply to the next message. The destination number is normalised by
 * TwilioSmsPhoneNumberParser, then posted as To/From/Body form fields with Basic authentication
 * built from the account SID and auth token. A non-success status is logged with the raw body and
 * raised as an Exception carrying Twilio's error message.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using PhoneNumbers;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Sylenix.Logging;

namespace QualaNor.Core.Senders.Sms.Twilio
{
    public class TwilioSmsSender : ISmsSender
    {
        private const string TwilioSmsEndpointFormat = "https://api.twilio.com/2010-04-01/Accounts/{0}/Messages.json";
        private readonly IOptionsMonitor<TwilioSmsOptions> optionsAccessor;

        private static ILogger log => LogHelper.GetLogger<TwilioSmsSender>();

        public TwilioSmsSender(IOptionsMonitor<TwilioSmsOptions> optionsAccessor)
        {
            this.optionsAccessor = optionsAccessor;
        }

        public async Task SendSmsAsync(SmsMessage smsMessage)
        {
            if (string.IsNullOrEmpty(smsMessage.TelephoneNumber))
            {
                throw new ArgumentException("toPhoneNumber was not provided");
            }

            if (string.IsNullOrEmpty(smsMessage.TelephoneNumber))
            {
                throw new ArgumentException("message was not provided");
            }

            // The options snapshot taken here is used for the parser, the credentials, the From
            // number and the URL, so one send never mixes two configurations.
            TwilioSmsOptions options = optionsAccessor.CurrentValue;

            // A new parser is built for each message, so an invalid DefaultCountryCode surfaces
            // here as an ArgumentException on every send.
            var parser = new TwilioSmsPhoneNumberParser(options);
            var parsedToPhoneNumber = parser.Parse(smsMessage.TelephoneNumber);

            var http = new HttpClient();
            http.DefaultRequestHeaders.Authorization = CreateBasicAuthenticationHeader(options.AccountSid, options.AuthToken);

            var formValues = new List<KeyValuePair<string, string>>();
            formValues.Add(new KeyValuePair<string, string>("To", parsedToPhoneNumber));
            formValues.Add(new KeyValuePair<string, string>("From", options.FromNumber));
            formValues.Add(new KeyValuePair<string, string>("Body", smsMessage.Message));
            var content = new FormUrlEncodedContent(formValues);

            // The account SID fills the {0} slot in the endpoint path; InvariantCulture keeps that
            // formatting independent of the server's culture.
            var uri = string.Format(System.Globalization.CultureInfo.InvariantCulture, TwilioSmsEndpointFormat, options.AccountSid);
            var response = await http.PostAsync(uri, content).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                log.Debug(m => m("Success sending SMS message to " + smsMessage.TelephoneNumber));
            }
            else
            {
                var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                // Each { and } in the response body is doubled, the escape for literal braces in a
                // format string.
                log.Warn($"Failed to send SMS to {smsMessage.TelephoneNumber} from {options.FromNumber}. Status code: {response.StatusCode}. Reason phrase {response.ReasonPhrase}. Response: {responseContent.Replace("{", "{{").Replace("}", "}}")}");
                // The body is read as Twilio's error JSON; its "message" field becomes the text of
                // the thrown exception.
                var twilioResponse = TwilioSmsResponse.Convert(responseContent);
                throw new Exception(twilioResponse.Message);
            }
        }

        private AuthenticationHeaderValue CreateBasicAuthenticationHeader(string username, string password)
        {
            // Standard Basic credentials: the UTF-8 bytes of "username:password", Base64-encoded.
            return new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Format("{0}:{1}", username, password))));
        }
    }
}
