/*
 * Skins the audio player by registering a skin suite on each visual part of the target's
 * AudioPlayer. Background images use three asset names (left, middle, right), each shared between
 * the full layout and the lite or simple layout. Each button uses one asset for all four states.
 * The progress bar and volume widget get their own default skins, and every image and button suite
 * carries this suite's DefaultIdentifier.
 */
using Autofac;
using OwnBuilt.UI;
using UICommon._3dpControl;
using UnityButton;
using UnityImage;
using UnityEngine;

namespace AudioPlayerControl
{
    [Register(typeof(SkinSuiteBase), typeof(AudioPlayerControl))]
    public class AudioPlayerSkinSuite : SkinSuiteBase
    {
        public override string DefaultIdentifier { get; set; } = "ce77abf7-fed3-4275-8544-61f63fbc8355";

        /// <summary>
        /// Asset names read by OnApply. Changing them affects only later applications.
        /// </summary>
        public AudioPlayerSkinDefine Define = new AudioPlayerSkinDefine();

        protected override void OnApply(GameObject target)
        {
            AudioPlayer player = target.GetComponent<AudioPlayer>();

            UnityImage.UnityImageSkinSuite bgLeftSuite = new UnityImage.UnityImageSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                AssetName = Define.BgLeft
            };
            // The same suite object is registered on both left pieces, so the full and lite
            // layouts share one left image.
            RegisterAsSkin(player.Left.gameObject, bgLeftSuite);
            RegisterAsSkin(player.LiteLeft.gameObject, bgLeftSuite);


            UnityImage.UnityImageSkinSuite bgMidSuite = new UnityImage.UnityImageSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                AssetName = Define.BgMid
            };
            RegisterAsSkin(player.Mid.gameObject, bgMidSuite);
            // The middle image also serves as the simple layout's background.
            RegisterAsSkin(player.SimpleBackground.gameObject, bgMidSuite);

            UnityImage.UnityImageSkinSuite bgRightSuite = new UnityImage.UnityImageSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                AssetName = Define.BgRight
            };
            RegisterAsSkin(player.Right.gameObject, bgRightSuite);
            RegisterAsSkin(player.LiteRight.gameObject, bgRightSuite);

            // Normal, Pressed, Highlight and Disable all point to BtnPlay, so the button shows the
            // same image in every state.
            UnityButton.UnityButtonSkinSuite buttonPlaySkinSuite = new UnityButton.UnityButtonSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,

                ButtonSkinDefine = new ButtonSkinDefine
                {
                    Normal    = Define.BtnPlay,
                    Pressed   = Define.BtnPlay,
                    Highlight = Define.BtnPlay,
                    Disable   = Define.BtnPlay
                }
            };
            RegisterAsSkin(player.BtnPlay.gameObject,      buttonPlaySkinSuite);

            UnityButton.UnityButtonSkinSuite buttonPauseSkinSuite = new UnityButton.UnityButtonSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,

                ButtonSkinDefine = new ButtonSkinDefine
                {
                    Normal = Define.BtnPause,
                    Pressed = Define.BtnPause,
                    Highlight = Define.BtnPause,
                    Disable = Define.BtnPause
                }
            };
            RegisterAsSkin(player.BtnPause.gameObject,     buttonPauseSkinSuite);

            UnityButton.UnityButtonSkinSuite buttonVolumeSkinSuite = new UnityButton.UnityButtonSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,

                ButtonSkinDefine = new ButtonSkinDefine
                {
                    Normal = Define.VolumeNormal,
                    Pressed = Define.VolumeNormal,
                    Highlight = Define.VolumeNormal,
                    Disable = Define.VolumeNormal
                }
            };
            RegisterAsSkin(player.VolumeBtn.gameObject,    buttonVolumeSkinSuite);
            // The simple layout's volume button reuses the full layout's volume suite.
            RegisterAsSkin(player.SimpleVolumeBtn.gameObject, buttonVolumeSkinSuite);

            UnityButton.UnityButtonSkinSuite buttonLitePlaySkinSuite = new UnityButton.UnityButtonSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,

                ButtonSkinDefine = new ButtonSkinDefine
                {
                    Normal = Define.BtnLitePlay,
                    Pressed = Define.BtnLitePlay,
                    Highlight = Define.BtnLitePlay,
                    Disable = Define.BtnLitePlay
                }
            };
            RegisterAsSkin(player.LitePlay.gameObject, buttonLitePlaySkinSuite);
            // These two parts get default-constructed skins, so Define has no say over them.
            RegisterAsSkin(player.PlayProgress.gameObject, new PlayProgressControl.PlayProgressSkin());
            RegisterAsSkin(player.VolumeComponent.gameObject, new VolumeControl.VolumeControlSkin());
        }
    }
}
