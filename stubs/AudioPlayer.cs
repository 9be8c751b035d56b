// Working replacement for the editor's audio player component (OwnBuilt.UI): it loads WAV files with
// NAudio.Core and keeps playback time on the engine's frames; no sound device is used.
using NAudio.Wave;
using UnityEngine;
using UnityEngine.Events;

namespace OwnBuilt.UI
{
    public enum AudioPlayerStyleMode { Default, Lite, Simple }

    public enum PlayStaus { Clear, Flushed, Playing, Paused, Stopped }

    public class PlayStausEvent : UnityEvent<PlayStaus> { }

    public class AudioPlayerProxy
    {
        public PlayStausEvent OnPlayStausValueChanged = new PlayStausEvent();
        public UnityEvent<string> OnLoadFailed = new UnityEvent<string>();
    }

    public class AudioPlayer : MonoBehaviour
    {
        public Component Left, Mid, Right, Title, Sep, CurrTime, TotalTime, BtnPlay, BtnPause, VolumeBtn,
            LiteTitle, LiteTime, LitePlay, LiteLeft, LiteRight, SimpleBackground, SimpleVolumeBtn,
            PlayProgress, VolumeComponent;

        public PlayStausEvent OnPlayStausValueChanged = new PlayStausEvent();
        public UnityEvent PlayEndEvent = new UnityEvent();
        private AudioPlayerProxy _proxy;
        private string _filePath;

        public AudioPlayerStyleMode AudioPlayerStyle { get; set; }
        public bool IsLoop { get; set; }
        public bool IsAutoPlay { get; set; }
        public bool IsPlaying { get; private set; }
        public int Volume { get; set; }
        public float Speed { get; set; } = 1;
        /// <summary>The played part, 0 to 1 of Length.</summary>
        public float Progress { get; set; }
        /// <summary>The loaded file's duration in seconds; 0 with nothing loaded.</summary>
        public float Length { get; private set; }

        public void Init()
        {
            _proxy = new AudioPlayerProxy();
            _proxy.OnPlayStausValueChanged.AddListener(s => OnPlayStausValueChanged.Invoke(s));
        }

        public AudioPlayerProxy GetPlayerProxy() => _proxy;

        /// <summary>Loads the WAV file; one that can't be read leaves nothing loaded.</summary>
        public string FilePath
        {
            get { return _filePath; }
            set
            {
                Clear();
                try
                {
                    using (WaveFileReader reader = new WaveFileReader(value))
                        Length = (float)reader.TotalTime.TotalSeconds;
                }
                catch (Exception e)
                {
                    _proxy.OnLoadFailed.Invoke($"Cannot load audio file '{value}': {e.Message}");
                    return;
                }
                _filePath = value;
                if (IsAutoPlay)
                    Play();
            }
        }

        public void Play()
        {
            if (Length > 0)
                Set(true, Progress, PlayStaus.Playing);
        }

        public void Pause() => Set(false, Progress, PlayStaus.Paused);

        public void Stop() => Set(false, 0, PlayStaus.Stopped);

        public void Seek(float progress) => Progress = Math.Clamp(progress, 0, 1);

        /// <summary>Stops and unloads without a status of its own; the caller reports Clear.</summary>
        public void Clear()
        {
            IsPlaying = false;
            Progress = Length = 0;
            _filePath = null;
        }

        private void Set(bool playing, float progress, PlayStaus status)
        {
            IsPlaying = playing;
            Progress = progress;
            _proxy.OnPlayStausValueChanged.Invoke(status);
        }

        protected internal override void Update()
        {
            if (!IsPlaying)
                return;
            Progress += Time.deltaTime * Speed / Length;
            if (Progress < 1)
                return;
            PlayEndEvent.Invoke();
            if (IsLoop)
                Progress = 0;
            else
                Stop();
        }
    }

    public class AudioPlayerCreator
    {
        /// <summary>A new root carrying an AudioPlayer, each of its parts a component on its own object.</summary>
        public GameObject Create()
        {
            GameObject root = new GameObject("AudioPlayer");
            AudioPlayer player = root.AddComponent<AudioPlayer>();
            foreach (var part in typeof(AudioPlayer).GetFields().Where(f => f.FieldType == typeof(Component)))
                part.SetValue(player, new GameObject(part.Name).AddComponent<Component>());
            return root;
        }
    }
}
