/*
 * Builds the audio player control. Create makes the GameObject through AudioPlayerCreator, and
 * Mount adds an AudioPlayerControl to it and mounts each child part of the AudioPlayer as its own
 * sub-control. Each sub-control comes from the IControlFactory registered in the container under
 * its key ("UnityImage", "UnityText", "UnityButton", "PlayProgressControl" or "VolumeControl").
 * Every text sub-control gets font size 14 after mounting.
 */
using Autofac;
using Common._3dpControl;
using OwnBuilt.UI;
using System;
using Tomato.Exceptions;
using UICommon._3dpControl;
using UnityEngine;

namespace AudioPlayerControl
{
    [Register(typeof(IControlFactory), "AudioPlayerControl")]
    public class AudioPlayerControlFactory : IControlFactory
    {
        public Common._3dpControl.IControl Create()
        {
            AudioPlayerCreator creator = new AudioPlayerCreator();
            GameObject controlRoot = creator.Create();
            return Mount(controlRoot);
        }

        //挂载
        public Common._3dpControl.IControl Mount(GameObject root)
        {
            // A null root throws at once. A non-null root must carry an AudioPlayer, because its
            // parts are read right away.
            if (root == null)
            {
                throw new ArgumentNullException("root");
            }

            AudioPlayer audioPlayer = root.GetComponent<AudioPlayer>();
            // The control goes on the same root whose AudioPlayer supplies the parts below.
            AudioPlayerControl audioControl = root.AddComponentAndInitialize<AudioPlayerControl>();

            // The as casts give null rather than throwing if a factory returns a different control
            // type.
            audioControl.LeftControl = Mount(audioPlayer.Left.gameObject, "UnityImage") as UnityImage.UnityImage;
            audioControl.MidControl = Mount(audioPlayer.Mid.gameObject, "UnityImage") as UnityImage.UnityImage;
            audioControl.RightControl = Mount(audioPlayer.Right.gameObject, "UnityImage") as UnityImage.UnityImage;
            audioControl.TitleControl = Mount(audioPlayer.Title.gameObject, "UnityText") as UnityText.UnityText;
            audioControl.TitleControl.fontSize = 14;
            audioControl.SepControl = Mount(audioPlayer.Sep.gameObject, "UnityText") as UnityText.UnityText;
            audioControl.SepControl.fontSize = 14;
            audioControl.CurrTimeControl = Mount(audioPlayer.CurrTime.gameObject, "UnityText") as UnityText.UnityText;
            audioControl.CurrTimeControl.fontSize = 14;
            audioControl.TotalTimeControl = Mount(audioPlayer.TotalTime.gameObject, "UnityText") as UnityText.UnityText;
            audioControl.TotalTimeControl.fontSize = 14;

            audioControl.LiteTitleControl = Mount(audioPlayer.LiteTitle.gameObject, "UnityText") as UnityText.UnityText;
            audioControl.LiteTitleControl.fontSize = 14;
            audioControl.LiteTimeControl = Mount(audioPlayer.LiteTime.gameObject, "UnityText") as UnityText.UnityText;
            audioControl.LiteTimeControl.fontSize = 14;

            audioControl.BtnPlayControl = Mount(audioPlayer.BtnPlay.gameObject, "UnityButton")  as UnityButton.UnityButton;
            audioControl.BtnPauseControl = Mount(audioPlayer.BtnPause.gameObject, "UnityButton") as UnityButton.UnityButton;
            audioControl.BtnVolumeControl = Mount(audioPlayer.VolumeBtn.gameObject, "UnityButton") as UnityButton.UnityButton;
            
            audioControl.BtnLitePlayControl = Mount(audioPlayer.LitePlay.gameObject, "UnityButton") as UnityButton.UnityButton;
            audioControl.LiteLeftControl = Mount(audioPlayer.LiteLeft.gameObject, "UnityImage") as UnityImage.UnityImage;
            audioControl.LiteRightControl = Mount(audioPlayer.LiteRight.gameObject, "UnityImage") as UnityImage.UnityImage;

            audioControl.SimpleBackgroundControl = Mount(audioPlayer.SimpleBackground.gameObject, "UnityImage") as UnityImage.UnityImage;
            audioControl.SimpleVolumeControl = Mount(audioPlayer.SimpleVolumeBtn.gameObject, "UnityButton") as UnityButton.UnityButton;

            audioControl.ProgressControl = Mount(audioPlayer.PlayProgress.gameObject, "PlayProgressControl") as PlayProgressControl.PlayProgressControl;
            audioControl.VolumeControl = Mount(audioPlayer.VolumeComponent.gameObject, "VolumeControl") as VolumeControl.VolumeControl;
            return audioControl;
        }

        private Common._3dpControl.IControl Mount(GameObject controlTemplate, string controlName)
        {
            // Looks up the factory by the given key, and reports a null result as
            // NotFoundComponentException. The mounted control is built on the existing child
            // object rather than a new one.
            IControlFactory controlFactory = DependencyInjection.Container.ResolveKeyed<IControlFactory>(controlName);
            if (controlFactory == null)
            {
                throw new NotFoundComponentException("controlFactory");
            }
            return controlFactory.Mount(controlTemplate);
        }
    }
}
