/*
 * Describes a media server entry: its name, type, host, two ports, status and credentials, with
 * display labels taken from LocalizedText. Validate throws a ValidationException at the first
 * missing or invalid field. The credential fields it requires depend on AuthenticationType.
 */
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.Video;
using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels;

[JSViewModel]
[Display("MediaServer", typeof(LocalizedText))]
[CollectionDisplay("MediaServers", typeof(LocalizedText))]
public class MediaServer : ScopeManagedEntity, IValidatableEntity
{
    [Display("MediaServer_Name", typeof(LocalizedText))]
    public string Name { get; set; } = "";
    
    [Display("MediaServer_MediaServerType", typeof(LocalizedText))]
    public MediaServerType MediaServerType { get; set; }
    
    [Display("MediaServer_Port", typeof(LocalizedText))]
    public int Port { get; set; }
    
    [Display("MediaServer_ContentPort", typeof(LocalizedText))]
    public int ContentPort { get; set; }
    
    [Display("MediaServer_Host", typeof(LocalizedText))]
    public string Host { get; set; }
    
    [Display("MediaServer_Status", typeof(LocalizedText))]
    public MediaServerStatus Status { get; set; }
    
    [Display("MediaServer_AuthenticationType", typeof(LocalizedText))]
    public MediaServerAuthenticationType AuthenticationType { get; set; }
    
    [Display("MediaServer_UserName", typeof(LocalizedText))]
    public string UserName { get; set; } = "";
    
    /// <summary>
    /// JsonIgnore keeps the password out of Newtonsoft serialization, while UserName and Token are
    /// still written.
    /// </summary>
    [JsonIgnore]
    [Display("MediaServer_Password", typeof(LocalizedText))]
    public string Password { get; set; } = "";
    
    [Display("MediaServer_Token", typeof(LocalizedText))]
    public string Token { get; set; } = "";
    
    public override string ToString()
    {
        return $"{Name} ({Host}:{Port})";
    }
    
    /// <summary>
    /// Checks run in a fixed order: name, host text, host form, port, content port, then
    /// credentials. Only the first failure is reported.
    /// </summary>
    public virtual void Validate()
    {
        if (string.IsNullOrEmpty(Name))
        {
            throw new ValidationException(LocalizedText.MediaServer_Exception_NameRequired);
        }
        
        if (string.IsNullOrEmpty(Host))
        {
            throw new ValidationException(LocalizedText.MediaServer_Exception_HostRequired);
        }
        
        var hostType = Uri.CheckHostName(Host);
        
        if (hostType == UriHostNameType.Unknown || hostType == UriHostNameType.Basic && Host != "localhost")
        {
            throw new ValidationException(LocalizedText.MediaServer_Exception_HostInvalid);
        }
        
        // Only zero is refused, which is the int default of a port that was never set.
        if (Port == 0)
        {
            throw new ValidationException(LocalizedText.MediaServer_Exception_PortRequired);
        }
        
        if (ContentPort == 0)
        {
            throw new ValidationException(LocalizedText.MediaServer_Exception_ContentPortRequired);
        }
        
        // Password needs both UserName and Password, and Token needs Token. Any other
        // authentication type adds no credential check.
        switch (AuthenticationType)
        {
            case MediaServerAuthenticationType.Password:
                if (string.IsNullOrEmpty(UserName))
                {
                    throw new ValidationException(LocalizedText.MediaServer_Exception_UserNameRequired);
                }
                
                if (string.IsNullOrEmpty(Password))
                {
                    throw new ValidationException(LocalizedText.MediaServer_Exception_PasswordRequired);
                }
                break;
            
            case MediaServerAuthenticationType.Token:
                if (string.IsNullOrEmpty(Token))
                {
                    throw new ValidationException(LocalizedText.MediaServer_Exception_TokenRequired);
                }
                break;
        }
    }
}
