/*
 * An outbound endpoint that sends to a server URL, with a name and access token stored on the
 * entity. Its run state and state message are not stored. They live in two static dictionaries
 * keyed by ID and shared by every instance in the process. Validate checks the name, then that the
 * URL is present, then the URL format.
 */
using Sylenix.CS.Attributes;
using Sylenix.CS.Universal.Concurrency;
using QualaNor.Core.Classes;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using Sylenix.Observable.Validation;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace QualaNor.Core.DbModels.Endpoints
{
    [JSViewModel]
    public class HttpOutboundEndpoint : OutboundEndpoint, IValidatableEntity
    {
        [Display(nameof(LocalizedText.HttpOutboundEndpoint_Name), typeof(LocalizedText))]
        public string Name { get; set; }
        
        [Display(nameof(LocalizedText.HttpOutboundEndpoint_AccessToken), typeof(LocalizedText))]
        public string AccessToken { get; set; }

        [Display(nameof(LocalizedText.HttpOutboundEndpoint_ServerUrl), typeof(LocalizedText))]
        public string ServerUrl { get; set; }

        /// <summary>
        /// Builds a new Uri on every read. An empty URL gives null, and a URL that is not absolute
        /// makes the Uri constructor throw.
        /// </summary>
        [Display(nameof(LocalizedText.HttpOutboundEndpoint_ServerUri), typeof(LocalizedText))]
        public Uri ServerUri
        {
            get
            {
                if (!String.IsNullOrEmpty(ServerUrl))
                {
                    return new Uri(ServerUrl, UriKind.Absolute);
                }
                return null;
            }
        }

        /// <summary>
        /// This state is keyed by ID only. Unlike endpoints that use EndpointStateManager, it does
        /// not compare which version of the entity wrote last.
        /// </summary>
        [NotMapped]
        [Display(nameof(LocalizedText.HttpOutboundEndpoint_State), typeof(LocalizedText))]
        public EndpointState State 
        { 
            get => STATE_CACHE[ID]; 
            set => STATE_CACHE[ID] = value; 
        }

        [NotMapped]
        public string StateMessage
        {
            get => STATE_MESSAGE_CACHE[ID];
            set => STATE_MESSAGE_CACHE[ID] = value;
        }

        private static readonly Sylenix.CS.Universal.Concurrency.ThreadSafeDictionary<Guid, EndpointState> STATE_CACHE = new ThreadSafeDictionary<Guid, EndpointState>();
        private static readonly Sylenix.CS.Universal.Concurrency.ThreadSafeDictionary<Guid, string> STATE_MESSAGE_CACHE = new ThreadSafeDictionary<Guid, string>();

        public void Validate()
        {
            if (String.IsNullOrWhiteSpace(Name))
            {
                throw new ValidationException(LocalizedText.HttpOutboundEndpoint_Exception_NameRequired);
            }

            if (String.IsNullOrWhiteSpace(ServerUrl))
            {
                throw new ValidationException(LocalizedText.HttpOutboundEndpoint_Exception_ServerUrlRequired);
            }

            // Rejects relative URLs. A path such as /api/data passes the whitespace check above
            // but fails here.
            if(!Uri.IsWellFormedUriString(ServerUrl, UriKind.Absolute))
            {
                throw new ValidationException(String.Format(LocalizedText.HttpOutboundEndpoint_Exception_InvalidServerUrl, ServerUrl));
            }
        }

        public override string ToString()
        {
            return ServerUrl;
        }
    }
}
