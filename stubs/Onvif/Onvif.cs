// Stand-in for Onvif.Core: no camera network here, so Camera.CreateAsync reports every device as unreachable.
using System;
using System.Threading.Tasks;
using Onvif.Core.Client.Common;

namespace Onvif.Core.Client
{
    public class Account
    {
        public Account(string host, string userName, string password)
        {
            Host = host;
            UserName = userName;
            Password = password;
        }

        public string Host { get; }
        public string UserName { get; }
        public string Password { get; }
    }
}

namespace Onvif.Core.Client.Camera
{
    public class Camera
    {
        private Camera() { }

        public MediaClient Media { get; private set; }
        public PTZClient Ptz { get; private set; }
        public Profile Profile { get; private set; }

        /// <summary>No device is reachable: the error callback gets the failure and no camera is returned.</summary>
        public static Task<Camera> CreateAsync(Account account, Action<Exception> exceptionHandler)
        {
            // The host is never contacted: every call reports an error to the handler and returns
            // null, while Onvif.Core connects to the device and returns a camera.
            exceptionHandler?.Invoke(new AggregateException(new NotSupportedException($"No ONVIF device is reachable at '{account?.Host}'.")));
            return Task.FromResult<Camera>(null);
        }
    }

    public class MediaClient
    {
        /// <summary>
        /// This throws NotSupportedException, while Onvif.Core sends the request to the device.
        /// </summary>
        public Task<GetProfilesResponse> GetProfilesAsync() => throw new NotSupportedException();
    }

    public class PTZClient
    {
        public Task ContinuousMoveAsync(string profileToken, PTZSpeed velocity) => throw new NotSupportedException();
        public Task StopAsync(string profileToken, bool panTilt, bool zoom) => throw new NotSupportedException();
        public Task<GetConfigurationsResponse> GetConfigurationsAsync() => throw new NotSupportedException();
        public Task<PTZConfigurationOptions> GetConfigurationOptionsAsync(string configurationToken) => throw new NotSupportedException();
    }
}

namespace Onvif.Core.Client.Common
{
    public class Profile { public string token { get; set; } public PTZConfiguration PTZConfiguration { get; set; } }
    public class GetProfilesResponse { public Profile[] Profiles { get; set; } }
    public class PTZConfiguration { public string token { get; set; } }
    public class GetConfigurationsResponse { public PTZConfiguration[] PTZConfiguration { get; set; } }
    public class FloatRange { public float Min { get; set; } public float Max { get; set; } }
    public class Space2DDescription { public FloatRange XRange { get; set; } public FloatRange YRange { get; set; } }
    public class Space1DDescription { public FloatRange XRange { get; set; } }
    public class PTZSpaces
    {
        public Space2DDescription[] ContinuousPanTiltVelocitySpace { get; set; }
        public Space1DDescription[] ContinuousZoomVelocitySpace { get; set; }
    }
    public class PTZConfigurationOptions { public PTZSpaces Spaces { get; set; } }
    public class Vector2D { public float x { get; set; } public float y { get; set; } }
    public class Vector1D { public float x { get; set; } }
    public class PTZSpeed { public Vector2D PanTilt { get; set; } public Vector1D Zoom { get; set; } }
}
