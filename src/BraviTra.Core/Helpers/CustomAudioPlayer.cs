/*
 * Preloads one alarm sound into the shared CrossSimpleAudioPlayer instance and plays it on
 * request. The static constructor runs the load through NotifyPropertyChanged.RunOnGuiFunc the
 * first time the class is used, and PlayAlarmSound sends playback through the same GUI helper.
 * Errors from loading or playing are logged and not rethrown, so callers never see an exception
 * from this class.
 */
using Sylenix.CS.Models;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using Plugin.SimpleAudioPlayer;

namespace BraviTra.Core.Helpers
{
    public static class CustomAudioPlayer
    {
        private const string ALARM_SOUND_FILE_NAME = "smokealarm_trim.mp3";
        private static ILogger log => LogHelper.GetLogger("CustomAudioPlayer");

        static CustomAudioPlayer()
        {
            NotifyPropertyChanged.RunOnGuiFunc(() =>
            {
                try
                {
                    CrossSimpleAudioPlayer.Current.Load(ALARM_SOUND_FILE_NAME);
                    log.Debug(m => m("Loaded the alarm sound. (fileName: {0})", ALARM_SOUND_FILE_NAME));
                }
                catch (System.Exception ex)
                {
                    log.Error(m => m("An error occurred when loading the alarm sound. (fileName: {0})", ALARM_SOUND_FILE_NAME), ex);
                }
            });
        }

        public static void PlayAlarmSound()
        {
            NotifyPropertyChanged.RunOnGuiFunc(() =>
            {
                try
                {
                    // Skips the call while the sound is still playing, so alarms raised in quick
                    // succession do not restart it.
                    if (CrossSimpleAudioPlayer.Current.IsPlaying == false)
                    {
                        CrossSimpleAudioPlayer.Current.Play();
                        log.Error(m => m("Played alarm sound."));
                    }
                }
                catch (System.Exception ex)
                {
                    log.Error(m => m("An error occurred when playing the alarm sound. (fileName: {0})", ALARM_SOUND_FILE_NAME), ex);
                }
            });
        }
    }
}
