/*
 * Drives pan, tilt and zoom on one live feed's camera over ONVIF, using the address and
 * credentials stored on the feed. InitializeAsync connects lazily, picks the first media profile
 * that has a PTZ configuration and loads velocity capabilities; the move and stop methods call it
 * first whenever no camera is held yet. The camera, profile token, status and capability flags are
 * instance state shared by every call, and UpdateStatus copies the status and flags into a
 * LiveFeedStatus. Directions become velocity vectors that contain only the axes the camera reports
 * it supports.
 */
using System;
using System.Linq;
using System.Net.WebSockets;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Onvif.Core.Client;
using Onvif.Core.Client.Camera;
using Onvif.Core.Client.Common;
using Sylenix.Logging;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Video;

namespace QualaNor.Modules.Video.Models.PTZ {
    public class OnvifPtzService : IPtzService {
        /// <summary>
        /// Fetched from LogHelper on each access rather than stored.
        /// </summary>
        private static ILogger log => LogHelper.GetLogger<OnvifPtzService>();
        /// <summary>
        /// Capability flags filled by LoadPtzCapabilitiesAsync, then read when building speeds and
        /// by UpdateStatus.
        /// </summary>
        private readonly PTZ_Capabilities capabilities = new PTZ_Capabilities();

        private Camera camera;
        private string profileToken;
        private readonly LiveFeed liveFeed;
        /// <summary>
        /// Set by InitializeAsync and its error callback; until then it holds the enum's default
        /// value.
        /// </summary>
        private PtzStatus Status { get; set; }

        public OnvifPtzService(LiveFeed liveFeed) {
            this.liveFeed = liveFeed;
        }

        public async Task<bool> InitializeAsync() {
            // Once a camera object is stored, later calls return true at once and contact the
            // device no further.
            if (camera != null) {
                return true;
            }


            var account = new Account(liveFeed.PtzIpAddress, liveFeed.PtzUserName, liveFeed.PtzPassword);
            // The callback records why creation failed: a ProtocolException marks an
            // authentication failure, an AggregateException a connection failure, and other
            // exceptions leave Status unchanged; each one is logged.
            camera = await Camera.CreateAsync(account, ex => {
                if (ex is System.ServiceModel.ProtocolException) {
                    Status = PtzStatus.AuthenticationFailure;
                } else {
                    if (ex is AggregateException) {
                        Status = PtzStatus.ConnectionFailure;
                    }
                }

                log.Error("Something went wrong creating an ONVIF PTZ camera", ex);
            }).ConfigureAwait(false);
            // With no camera stored, the next move or stop call will try to initialise again.
            if (camera == null) {
                return false;
            }

            // After getting the camera, get the PTZ profile token from the Media service
            var response = await camera.Media.GetProfilesAsync().ConfigureAwait(false);
            // Only profiles carrying a PTZ configuration can be moved; the first such one is used.
            var profile = response.Profiles.FirstOrDefault(p => p.PTZConfiguration != null);

            if (profile == null) {
                // Essentially, no PTZ supported
                Status = PtzStatus.NotSupported;
                return false;
            }

            // The token is kept both on the camera's profile and in profileToken, which every move
            // and stop request passes.
            camera.Profile.token = profile.token;
            profileToken = profile.token;

            // Yeah, we're ready to go baby
            Status = PtzStatus.OK;

            // Pull the capabilities from the camera
            await LoadPtzCapabilitiesAsync().ConfigureAwait(false);

            return true;
        }

        /// <summary>
        /// Reads cached state only and makes no device request, so it reflects the last
        /// initialisation.
        /// </summary>
        public Task UpdateStatus(LiveFeedStatus status) {
            status.PtzStatus = Status;
            status.SupportsPanTilt = capabilities.CanPanTilt;
            status.SupportsZoom = capabilities.CanZoom;
            return Task.CompletedTask;
        }

        public async Task MoveAsync(PtzDirections direction) {
            if (camera == null) {
                var connected = await InitializeAsync().ConfigureAwait(false);
                if (!connected) {
                    return;
                }
            }

            // Full speed, e.g. Left gives pan-tilt (-1, 0) and zoom 0 when both axes are
            // supported.
            var speed = this.GetSpeedForDirection(direction);

            await camera.Ptz.ContinuousMoveAsync(profileToken, speed).ConfigureAwait(false);
        }

        public async Task MicroAdjustment(PtzDirections direction, int adjustmentSize) {
            if (this.camera == null) {
                var connected = await this.InitializeAsync().ConfigureAwait(false);
                if (!connected) {
                    return;
                }
            }

            var speed = this.GetSpeedForDirection(direction);


            // 🔹 Scale the speed down
            if (capabilities.CanPanTilt) {
                // Reduce the speed to prevent overshooting
                speed.PanTilt.x *= 0.2f; // a fifth of typical speed
                speed.PanTilt.y *= 0.2f;
            }

            if (capabilities.CanZoom) {
                // Reduce the speed to prevent overshooting
                speed.Zoom.x *= 0.2f;    // a fifth of typical speed
            }

            await this.camera.Ptz.ContinuousMoveAsync(profileToken, speed).ConfigureAwait(false);

            // Keep moving the PTZ for a short time
            int stopDelay = adjustmentSize * 10;
            // The move lasts adjustmentSize × 10 milliseconds: an adjustmentSize of 5 gives 50 ms,
            // so Right moves pan at 0.2 for 50 ms before both axes are stopped.
            await Task.Delay(stopDelay).ConfigureAwait(false);

            // Stop the PTZ right after the pulse to prevent PTZ slacking
            await this.camera.Ptz.StopAsync(profileToken, true, true).ConfigureAwait(false);
        }

        public async Task StopAsync() {
            if (camera == null) {
                var connected = await InitializeAsync().ConfigureAwait(false);
                if (!connected) {
                    return;
                }
            }

            // Stops both pan-tilt and zoom on the selected profile.
            await camera.Ptz.StopAsync(profileToken, true, true).ConfigureAwait(false);
        }

        /// <summary>
        /// Uses the first PTZ configuration and its options; any exception is logged and swallowed,
        /// leaving the flags as they were while initialisation still reports success.
        /// </summary>
        private async Task LoadPtzCapabilitiesAsync() {
            try {
                var configs = await camera.Ptz.GetConfigurationsAsync().ConfigureAwait(false);
                var cfg = configs.PTZConfiguration?.FirstOrDefault();
                if (cfg == null) {
                    log.Warn("Camera reports no PTZ configuration.");
                    return;
                }

                var opts = await camera.Ptz.GetConfigurationOptionsAsync(cfg.token).ConfigureAwait(false);

                // Onvif.Core exposes the velocity spaces under configuration options.
                var ptzSpaces = opts.Spaces;

                // A pan/tilt “velocity” capability is indicated by having a 2D continuous velocity space.
                if (ptzSpaces?.ContinuousPanTiltVelocitySpace?.Any() == true) {

                    var ptSpace = ptzSpaces.ContinuousPanTiltVelocitySpace.First();
                    // Pan-tilt counts as supported when any bound of the first velocity space's X
                    // or Y range is non-zero; all-zero ranges mean it cannot move.
                    this.capabilities.CanPanTilt =
                        ptSpace.XRange.Max != 0 || ptSpace.XRange.Min != 0 ||
                        ptSpace.YRange.Max != 0 || ptSpace.YRange.Min != 0;
                }

                // Zoom is indicated by a 1D continuous velocity space.
                if (ptzSpaces?.ContinuousZoomVelocitySpace?.Any() == true) {

                    var zSpace = ptzSpaces.ContinuousZoomVelocitySpace.First();
                    // Same test, applied to the single axis of the zoom range.
                    this.capabilities.CanZoom =
                        zSpace.XRange.Max != 0 || zSpace.XRange.Min != 0;
                }
            } catch (Exception e) {
                log.Error("Error loading PTZ capabilities from camera", e);
            }
        }

        /// <summary>
        /// Axes the camera does not support are left null so the request carries only supported
        /// ones; supported axes not in use are sent as zero.
        /// </summary>
        private PTZSpeed GetSpeedForDirection(PtzDirections direction) {
            switch (direction) {
                case PtzDirections.Up:
                    return new PTZSpeed { PanTilt = this.capabilities.CanPanTilt ? new Vector2D { x = 0, y = 1 } : null, Zoom = this.capabilities.CanZoom ? new Vector1D { x = 0 } : null };
                case PtzDirections.Down:
                    return new PTZSpeed { PanTilt = this.capabilities.CanPanTilt ? new Vector2D { x = 0, y = -1 } : null, Zoom = this.capabilities.CanZoom ? new Vector1D { x = 0 } : null };
                case PtzDirections.Left:
                    return new PTZSpeed { PanTilt = this.capabilities.CanPanTilt ? new Vector2D { x = -1, y = 0 } : null, Zoom = this.capabilities.CanZoom ? new Vector1D { x = 0 } : null };
                case PtzDirections.Right:
                    return new PTZSpeed { PanTilt = this.capabilities.CanPanTilt ? new Vector2D { x = 1, y = 0 } : null, Zoom = this.capabilities.CanZoom ? new Vector1D { x = 0 } : null };
                case PtzDirections.ZoomIn:
                    return new PTZSpeed { PanTilt = this.capabilities.CanPanTilt ? new Vector2D { x = 0, y = 0 } : null, Zoom = this.capabilities.CanZoom ? new Vector1D { x = 1 } : null };
                case PtzDirections.ZoomOut:
                    return new PTZSpeed { PanTilt = this.capabilities.CanPanTilt ? new Vector2D { x = 0, y = 0 } : null, Zoom = this.capabilities.CanZoom ? new Vector1D { x = -1 } : null };
                default:
                    // Other directions get zero vectors on the supported axes, which requests no
                    // motion.
                    return new PTZSpeed { PanTilt = this.capabilities.CanPanTilt ? new Vector2D() : null, Zoom = this.capabilities.CanZoom ? new Vector1D() : null };
            }
        }

    }
}
