// Working replacement for the editor's asset database entry of an audio file (NAssetsDatabase): the
// editor calls Apply when the user picks a file, and the callbacks follow the file's arrival.
using UnityEngine;

namespace NAssetsDatabase
{
    public class AssetAudio
    {
        private Action<AssetAudio> _onStartApply;
        private Action _applied;
        private Action _flushed;

        public string LocalPath { get; set; }

        /// <summary>Whether the applied file exists.</summary>
        public bool IsValid { get; private set; }

        /// <summary>Whether the applied file has arrived in full.</summary>
        public bool IsFlushed { get; private set; }

        public void SetOnStartApplyCallback(Action<AssetAudio> callback)
        {
            _onStartApply = callback;
        }

        public void SetApplyCallback(GameObject owner, Action applied, Action flushed)
        {
            _applied = applied;
            _flushed = flushed;
        }

        public void Apply(string path)
        {
            IsFlushed = false;
            _onStartApply?.Invoke(this);
            LocalPath = Path.GetFullPath(path);
            IsValid = File.Exists(LocalPath);
            _applied?.Invoke();
            if (!IsValid)
                return;
            IsFlushed = true;
            _flushed?.Invoke();
        }
    }
}
