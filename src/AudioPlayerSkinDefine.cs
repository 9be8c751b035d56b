namespace AudioPlayerControl
{
    /// <summary>
    /// Asset names of the default skin's images, read by AudioPlayerSkinSuite.
    /// </summary>
    public class AudioPlayerSkinDefine
    {
        public string BgLeft = "audio_bg_left";
        public string BgMid = "audio_bg_mid";
        public string BgRight = "audio_bg_right";
        public string BtnPlay = "audio_btn_play";
        public string BtnPause = "audio_btn_pause";
        public string VolumeNormal = "audio_volume_normal";
        public string BtnLitePlay = "audio_btn_lite_play";
    }
}
