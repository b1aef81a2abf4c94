// Stand-in for Plugin.SimpleAudioPlayer: no audio output here, so a loaded sound plays silently.
using System.IO;

namespace Plugin.SimpleAudioPlayer
{
    public interface ISimpleAudioPlayer
    {
        bool IsPlaying { get; }
        bool Load(string fileName);
        void Play();
    }

    public static class CrossSimpleAudioPlayer
    {
        public static ISimpleAudioPlayer Current { get; } = new SilentAudioPlayer();

        private class SilentAudioPlayer : ISimpleAudioPlayer
        {
            private string loaded;

            public bool IsPlaying => false;

            public bool Load(string fileName)
            {
                loaded = File.Exists(fileName) ? fileName : null;
                return loaded != null;
            }

            /// <summary>
            /// Plays nothing, and IsPlaying stays false, unlike the library's player.
            /// </summary>
            public void Play()
            {
            }
        }
    }
}
