/*
 * An inbound endpoint on a serial port that needs a port name and a display name. Its state is not
 * stored. Reads and writes go through the shared EndpointStateManager, keyed by this endpoint's ID
 * and versioned by its DateModified.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Classes;
using QualaNor.Core.Classes.Exceptions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;
using Sylenix.Observable.Interfaces;
using QualaNor.Observable.Models;
using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.Observable.Validation;

namespace QualaNor.Core.DbModels.Endpoints
{
    [JSViewModel]
    public class SerialEndpoint : InboundEndpoint, IValidatableEntity
    {
        [Display(nameof(LocalizedText.SerialEndpoint_Mode), typeof(LocalizedText))]
        public SerialMode Mode { get; set; }
        [Display(nameof(LocalizedText.SerialEndpoint_ComPort), typeof(LocalizedText))]
        public string ComPort { get; set; }
        [Display(nameof(LocalizedText.SerialEndpoint_Name), typeof(LocalizedText))]
        public string Name { get; set; }

        public void Validate()
        {
            // Only null or empty values fail. ComPort is checked before Name, so a record missing
            // both reports the port error.
            if(string.IsNullOrEmpty(ComPort))
            {
                throw new ValidationException(LocalizedText.CoreDbContext_Exception_SerialEndpointNeedsComPort);
            }
            if(string.IsNullOrEmpty(Name))
            {
                throw new ValidationException(LocalizedText.CoreDbContext_Exception_SerialEndpointNeedsName);
            }
        }
        
        public override string ToString()
        {
            return Name;
        }

        [NotMapped]
        [Display(nameof(LocalizedText.SerialEndpoint_State), typeof(LocalizedText))]
        public EndpointState State
        {
            // A set from an object whose DateModified is older than the stored entry is ignored,
            // so the next get may not return the value just set.
            get => EndpointStateManager.Instance.GetState(this);
            set => EndpointStateManager.Instance.SetState(this, value);
        }
    }
}
