/*
 * Wraps the AudioPlayer component on the same GameObject as a registered control and passes most
 * playback properties (file path, loop, volume, progress, speed, length) straight through to it.
 * OnAwake fetches and initializes that player, and the forwarding members dereference it, so they
 * depend on OnAwake having run. An AssetAudio object supplies the file. When applying starts, it
 * clears the local path and the player and raises a Clear status. Its apply callbacks then hand
 * the local path to the player and raise Flushed. Auto-play is held back while the runtime is in
 * edit mode and restored when it leaves it.
 */
using System;
using System.Collections;
using Autofac;
using Common;
using Common._3dpControl;
using Tomato.Exceptions;
using UICommon.Serialize;
using UICommon.Editor;
using UICommon._3dpControl;
using UnityEngine;
using Newtonsoft.Json;
using UnityImage;
using System.ComponentModel;
using UnityText;
using UnityButton;
using OwnBuilt.UI;
using PlayProgressControl;
using VolumeControl;
using UnityEngine.Events;
using NAssetsDatabase;

namespace AudioPlayerControl
{
    [DefaultValueClass]
    [Register(typeof(Common._3dpControl.IControl), "AudioPlayerControl")]
    public class AudioPlayerControl : Control
    {
        [HideInInspector]
        public UnityImage.UnityImage LeftControl;
        [HideInInspector]
        public UnityImage.UnityImage MidControl;
        public UnityImage.UnityImage RightControl;
        [HideInInspector]
        public UnityText.UnityText TitleControl;
        [HideInInspector]
        public UnityText.UnityText CurrTimeControl;
        [HideInInspector]
        public UnityText.UnityText SepControl;
        [HideInInspector]
        public UnityText.UnityText TotalTimeControl;
        [HideInInspector]
        public UnityButton.UnityButton BtnPlayControl;
        [HideInInspector]
        public UnityButton.UnityButton BtnPauseControl;
        [HideInInspector]
        public UnityButton.UnityButton BtnVolumeControl;

        [HideInInspector]
        public UnityImage.UnityImage LiteLeftControl;
        [HideInInspector]
        public UnityImage.UnityImage LiteRightControl;
        [HideInInspector]
        public UnityButton.UnityButton BtnLitePlayControl;
        [HideInInspector]
        public UnityText.UnityText LiteTitleControl;
        [HideInInspector]
        public UnityText.UnityText LiteTimeControl;

        [HideInInspector]
        public UnityImage.UnityImage SimpleBackgroundControl;
        [HideInInspector]
        public UnityButton.UnityButton SimpleVolumeControl;

        [HideInInspector]
        public PlayProgressControl.PlayProgressControl ProgressControl;
        [HideInInspector]
        public VolumeControl.VolumeControl VolumeControl;

        #region runtime field&property

        /// <summary>
        /// Created with the control and never reassigned. OnAwake attaches its callbacks, and
        /// CheckPlay polls its LocalPath.
        /// </summary>
        AssetAudio _mAudio = new AssetAudio();//音频目录结构

        private AudioPlayer _player;

        [JsonIgnore]
        public PlayStausEvent OnPlayStausValueChanged { get; set; }

        /// <summary>
        /// Cached copy of the player's style. OnAwake and OnSerialize copy it back from the player,
        /// so the stored value follows changes made on the player directly.
        /// </summary>
        private AudioPlayerStyleMode _audioPlayerStyleMode;
        [DefaultValue(AudioPlayerStyleMode.Default)]
        public AudioPlayerStyleMode AudioPlayerStyleMode {

            get
            {
                return _audioPlayerStyleMode;
            }
            set
            {
                _audioPlayerStyleMode = value;
                // Writes both the cache and the player so the two stay equal.
                _player.AudioPlayerStyle = value;
            }
        }

        public AssetAudio Audio
        {
            get
            {
                return _mAudio;
            }
        }

        [JsonIgnore]
        public string FilePath
        {
            get
            {
                return _player.FilePath;
            }
            set
            {
                _player.FilePath = value;
            }
        }
        [DefaultValue(false)]
        public bool IsLoop
        {
            get
            {
                return _player.IsLoop;
            }
            set
            {
                _player.IsLoop = value;
            }
        }
        /// <summary>
        /// _autoPlay keeps the requested value in every mode. The player only receives it outside
        /// edit mode; Runtime_RuntimeContextChangedEvent passes the stored value on when edit mode
        /// ends.
        /// </summary>
        [DefaultValue(false)]
        public bool IsAutoPlay
        {
            get
            {
                return _autoPlay;
            }
            set
            {
                _autoPlay = value;
                if (!_inEditMode)
                    _player.IsAutoPlay = value;
            }
        }
        public bool IsPlaying
        {
            get
            {
                return _player.IsPlaying;
            }
        }
        [DefaultValue(100)]
        public int Volume
        {
            get
            {
                return _player.Volume;
            }
            set
            {
                _player.Volume = value;

            }
        }
        [JsonIgnore]
        public float Progress
        {
            get
            {
                return _player.Progress;
            }
            set
            {
                _player.Progress = value;
            }
        }
        [JsonIgnore]
        public UnityEvent PlayEndEvent
        {
            get { return _player.PlayEndEvent; }
        }
        [JsonIgnore]
        public float Speed
        {
            get
            {
                return _player.Speed;
            }
            set
            {
                _player.Speed = value;
            }
        }
        [JsonIgnore]
        public float Length
        {
            get
            {
                return _player.Length;
            }
        }
        #endregion

        private bool _autoPlay = false;

        private bool _audioFlushing = false;

        /// <summary>
        /// Starts true, so an IsAutoPlay set before OnAwake reads the runtime mode is stored but
        /// not forwarded.
        /// </summary>
        private bool _inEditMode = true;

        //Awake->OnEnable->OnLevelWasLoaded->[Fresh]Start->Update->LateUpdate
        protected override void OnAwake()
        {
            base.OnAwake();
            _player = gameObject.GetComponent<AudioPlayer>();
            _player.Init();
            // A fresh event is created on each awake. The player's listener relays every status
            // through it, and the ?. covers a null assigned through the public setter.
            OnPlayStausValueChanged = new PlayStausEvent();
            _player.OnPlayStausValueChanged.AddListener(s =>
            {
                OnPlayStausValueChanged?.Invoke(s);
            });
            // Seeds _inEditMode from the current mode and then tracks later changes. OnDestroy
            // removes this same handler.
            IRuntime runtimeContext = DependencyInjection.Container.Resolve<IRuntime>();
            if(runtimeContext.Mode == RuntimeMode.Edit)
            {
                _inEditMode = true;
            }
            else
            {
                _inEditMode = false;
            }
            runtimeContext.RuntimeContextChangedEvent += Runtime_RuntimeContextChangedEvent;

            // Clearing LocalPath here makes a pending CheckPlay wait for the new file instead of
            // playing the old path.
            _mAudio.SetOnStartApplyCallback(asset =>
            {
                _mAudio.LocalPath = string.Empty;
                _player.Clear();
                _player.GetPlayerProxy().OnPlayStausValueChanged?.Invoke(PlayStaus.Clear);
            });
            // The first callback gives the resolved LocalPath to the player. The second raises
            // Flushed through the player's proxy.
            _mAudio.SetApplyCallback(gameObject, () =>
            {
                _player.FilePath = _mAudio.LocalPath;
            }, () =>
            {
                _player.GetPlayerProxy().OnPlayStausValueChanged?.Invoke(PlayStaus.Flushed);
            });
            // Makes the cache match the player's initial style.
            _audioPlayerStyleMode = _player.AudioPlayerStyle;
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Unsubscribes so the runtime's event no longer references this destroyed control.
            IRuntime runtimeContext = DependencyInjection.Container.Resolve<IRuntime>();
            runtimeContext.RuntimeContextChangedEvent -= Runtime_RuntimeContextChangedEvent;
        }
        protected override void OnStart()
        {
            base.OnStart();
            // Load failures are shown as warnings only in edit mode.
            _player.GetPlayerProxy().OnLoadFailed.AddListener(str =>
            {
                if(_inEditMode)
                    NotifyMessage.SendWarning(str);
            });
        }

        public void Seek(float progress)
        {
            _player?.Seek(progress);
        }
        public void Play()
        {
            // Stops the CheckPlay already running, so repeated calls leave one waiter pending.
            if (_checkPlay != null)
                StopCoroutine(_checkPlay);
            _checkPlay = CheckPlay();
            StartCoroutine(_checkPlay);
        }
        private IEnumerator _checkPlay;
        /// <summary>
        /// Yields one frame at a time while the asset has no local path, then plays. If no path
        /// ever arrives, it keeps waiting until a later Play call stops it.
        /// </summary>
        IEnumerator CheckPlay()
        {
            while (string.IsNullOrEmpty(_mAudio.LocalPath))
            {
                yield return null;
            }
            _player?.Play();
        }
        public void Pause()
        {
            _player?.Pause();
        }
        public void Stop()
        {
            _player?.Stop();
        }

        /// <summary>
        /// Example: IsAutoPlay is true and the mode switches to Edit. Then _autoPlay stays true and
        /// the player's flag becomes false. On switching back, the flag is restored to true, and if
        /// the asset is valid and flushed, playback starts at once through the player's own Play,
        /// bypassing the LocalPath wait in CheckPlay.
        /// </summary>
        private void Runtime_RuntimeContextChangedEvent(RuntimeMode mode)
        {
            if (mode == RuntimeMode.Edit)
            {
                _inEditMode = true;
                _autoPlay = _player.IsAutoPlay;
                _player.IsAutoPlay = false;
            }
            else
            {
                _inEditMode = false;
                _player.IsAutoPlay = _autoPlay;
                if (_autoPlay && _mAudio != null && _mAudio.IsValid && _mAudio.IsFlushed)
                {
                    _player.Play();
                }
            }
        }

        /// <summary>
        /// Refreshes the cached style from the player.
        /// </summary>
        public override void OnSerialize()
        {
            base.OnSerialize();
            _audioPlayerStyleMode = _player.AudioPlayerStyle;
        }
    }
}
