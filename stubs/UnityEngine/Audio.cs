// Stand-in for the Unity engine (namespace UnityEngine): audio clips and sources. No sound is
// played; a source keeps its settings and counts as playing for the clip's length (read from the
// WAV or Ogg Vorbis file's header) on the game clock, or for as long as it is left on when looping.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal AudioClip(float length)
        {
            this.length = length;
        }

        /// <summary>
        /// Seconds; 0 when the file's format is not known.
        /// </summary>
        public float length { get; private set; }

        public bool isReadyToPlay { get { return true; } }

        /// <summary>
        /// The length in seconds of a WAV file (data size / bytes per second) or an Ogg Vorbis file
        /// (last page's sample position / sample rate).
        /// </summary>
        internal static float LengthOfSoundFile(byte[] data)
        {
            if (data == null || data.Length < 44)
                return 0f;
            if (Tag(data, 0) == "RIFF" && Tag(data, 8) == "WAVE")
            {
                int bytesPerSecond = 0;
                int chunk = 12;
                while (chunk + 8 <= data.Length)
                {
                    int size = BitConverter.ToInt32(data, chunk + 4);
                    if (size < 0)
                        break;
                    if (Tag(data, chunk) == "fmt " && chunk + 20 <= data.Length)
                        bytesPerSecond = BitConverter.ToInt32(data, chunk + 16);
                    else if (Tag(data, chunk) == "data" && bytesPerSecond > 0)
                        return (float)size / bytesPerSecond;
                    chunk += 8 + size + (size & 1);
                }
                return 0f;
            }
            // Ogg: the first page carries the Vorbis identification header ("\x01vorbis", version,
            // channels, then the sample rate at byte 40 of the file).
            if (Tag(data, 0) == "OggS" && data[28] == 1 && Tag(data, 29) == "vorb")
            {
                int sampleRate = BitConverter.ToInt32(data, 40);
                for (int page = data.Length - 14; page >= 0 && sampleRate > 0; page--)
                    if (data[page] == 'O' && Tag(data, page) == "OggS")
                        return (float)BitConverter.ToInt64(data, page + 6) / sampleRate;
            }
            return 0f;
        }

        private static string Tag(byte[] data, int offset)
        {
            return offset + 4 <= data.Length ? System.Text.Encoding.ASCII.GetString(data, offset, 4) : "";
        }
    }

    public sealed class AudioSource : Component
    {
        private bool playing = false;
        private bool paused = false;
        private float secondsPlayedBeforeStart = 0f;
        private float startTime = 0f;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public int priority { get; set; } = 128;
        public float panLevel { get; set; } = 1f;

        public bool isPlaying
        {
            get
            {
                if (!playing || clip == null)
                    return false;
                return loop || secondsPlayedBeforeStart + (Time.time - startTime) < clip.length;
            }
        }

        /// <summary>
        /// Starts the clip from its beginning, or goes on from where Pause left it.
        /// </summary>
        public void Play()
        {
            if (!paused)
                secondsPlayedBeforeStart = 0f;
            paused = false;
            playing = true;
            startTime = Time.time;
        }

        public void Pause()
        {
            if (playing)
            {
                secondsPlayedBeforeStart += Time.time - startTime;
                paused = true;
            }
            playing = false;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            secondsPlayedBeforeStart = 0f;
        }
    }
}
