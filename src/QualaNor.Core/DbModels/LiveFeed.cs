/*
 * Represents a live video feed with a display name, an RTSP endpoint, links to a media server and
 * a status row, and optional PTZ camera settings. The constructor gives every new instance a fresh
 * path name. Validate checks the fields in a fixed order and throws a ValidationException at the
 * first failure. AddMapping configures the one-to-one link to the status row in an Entity
 * Framework Core model.
 */
using System.Net;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.Video;
using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels;

#region LiveFeed

[JSViewModel]
[Display(nameof(LocalizedText.LiveFeed), typeof(LocalizedText))]
[CollectionDisplay(nameof(LocalizedText.LiveFeeds), typeof(LocalizedText))]
public class LiveFeed : ScopeManagedEntity, IValidatableEntity
{
    [Display(nameof(LocalizedText.LiveFeed_Name), typeof(LocalizedText))]
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// Left out of Newtonsoft.Json output, like the navigation properties and PtzPassword.
    /// </summary>
    [JsonIgnore]
    [Display(nameof(LocalizedText.LiveFeed_RtspEndpoint), typeof(LocalizedText))]
    public string RtspEndpoint { get; set; } = string.Empty;

    public LiveFeed()
    {
        // Every new instance starts with a path name, but PathName has a public setter, so callers
        // can replace it afterwards.
        PathName = GenerateUniquePathName();
    }

    #region Navigation Properties

    [Display(nameof(LocalizedText.LiveFeed_MediaServerId), typeof(LocalizedText))]
    public Guid MediaServerId { get; set; }

    [JsonIgnore]
    [Display(nameof(LocalizedText.LiveFeed_MediaServer), typeof(LocalizedText))]
    public virtual MediaServer MediaServer { get; set; } = null!;

    /// <summary>
    /// AddMapping makes this the foreign key of the one-to-one link, so the key sits on the feed
    /// side.
    /// </summary>
    public Guid StatusId { get; set; }

    [JsonIgnore]
    [Display(nameof(LocalizedText.LiveFeed_Status), typeof(LocalizedText))]
    public virtual LiveFeedStatus Status { get; set; } = null!;

    #endregion // Navigation Properties

    [Display(nameof(LocalizedText.LiveFeed_PtzProtocol), typeof(LocalizedText))]
    public PtzProtocol PtzProtocol { get; set; }

    [Display(nameof(LocalizedText.LiveFeed_PtzIpAddress), typeof(LocalizedText))]
    public string? PtzIpAddress { get; set; }

    [Display(nameof(LocalizedText.LiveFeed_PtzUserName), typeof(LocalizedText))]
    public string? PtzUserName { get; set; }

    [JsonIgnore]
    [Display(nameof(LocalizedText.LiveFeed_PtzPassword), typeof(LocalizedText))]
    public string? PtzPassword { get; set; }

    [Display(nameof(LocalizedText.LiveFeed_PathName), typeof(LocalizedText))]
    public string PathName { get; set; }

    #region Methods

    public override string ToString() => Name;

    /// <summary>
    /// Returns the hyphenated string form of a new random GUID, 36 characters in 8-4-4-4-12 hex
    /// groups. Uniqueness rests on GUID randomness alone; nothing here checks stored path names.
    /// </summary>
    public static string GenerateUniquePathName()
    {
        var guid = Guid.NewGuid().ToString();
        return guid;
    }
    
    public void Validate()
    {
        if (string.IsNullOrWhiteSpace(Name))
        {
            throw new ValidationException(LocalizedText.LiveFeed_Exception_NameRequired);
        }

        if (string.IsNullOrWhiteSpace(RtspEndpoint))
        {
            throw new ValidationException(LocalizedText.LiveFeed_Exception_RtspEndpointRequired);
        }

        if (!Uri.TryCreate(RtspEndpoint, UriKind.Absolute, out var uri) || uri.Scheme != "rtsp")
        {
            throw new ValidationException(LocalizedText.LiveFeed_Exception_RtspEndpointInvalid);
        }

        if (MediaServerId == Guid.Empty)
        {
            throw new ValidationException(LocalizedText.LiveFeed_Exception_MediaServerRequired);
        }

        // Only ONVIF requires an IP address; other protocols skip both checks, and the PTZ user
        // name and password are never checked.
        if (PtzProtocol == PtzProtocol.ONVIF)
        {
            if (string.IsNullOrWhiteSpace(PtzIpAddress))
            {
                throw new ValidationException(LocalizedText.LiveFeed_Exception_PtzIpAdressRequired);
            }

            // Accepts IPv4 or IPv6 literals only, so a host name such as "camera.local" is
            // rejected.
            if (!IPAddress.TryParse(PtzIpAddress, out _))
            {
                throw new ValidationException(LocalizedText.LiveFeed_Exception_PtzIpAddressInvalid);
            }
        }
    }
    #endregion // Methods

    #region Map and Index setting


    /// <summary>
    /// Registers the entity, links LiveFeed.Status to LiveFeedStatus.LiveFeed one-to-one keyed by
    /// StatusId, and returns the builder so the caller can add more configuration.
    /// </summary>
    public static EntityTypeBuilder<LiveFeed> AddMapping(ModelBuilder modelBuilder)
    {
        var entity = modelBuilder.Entity<LiveFeed>();

        entity.HasOne(l => l.Status)
            .WithOne(s => s.LiveFeed)
            .HasForeignKey<LiveFeed>(s => s.StatusId);

        return entity;
    }

    #endregion // Map and Index setting
}
#endregion // LiveFeed
