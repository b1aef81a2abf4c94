/*
 * A TCP endpoint that also names the host to connect to. Validation runs the base port and
 * provider checks first, then checks that the host is present and well formed.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using Sylenix.Observable.Interfaces;
using QualaNor.Observable.Models;
using System;
using Sylenix.Observable.Validation;

namespace QualaNor.Core.DbModels.Endpoints
{
    [JSViewModel]
    public class TcpClientEndpoint : TcpEndpoint, IValidatableEntity
    {
        [Display(nameof(LocalizedText.TcpClientEndpoint_Host), typeof(LocalizedText))]
        public string Host { get; set; }

        public override void Validate()
        {
            base.Validate();

            if (string.IsNullOrWhiteSpace(Host))
            {
                throw new ValidationException(LocalizedText.MediaServer_Exception_HostRequired);
            }

            // CheckHostName returns Unknown for text that is neither a valid DNS name nor an IP
            // address, such as a name containing a space.
            if (Uri.CheckHostName(Host) == UriHostNameType.Unknown)
            {
                throw new ValidationException(String.Format(LocalizedText.TcpClientEndpoint_Exception_HostInvalid, Host));
            }
        }

        public override string ToString()
        {
            // Combines host and port, for example a host named server with port 5000 shows as
            // server:5000.
            return $"{Host}:{Port}";
        }
    }
}
