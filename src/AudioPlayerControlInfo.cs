/*
 * Describes the audio control to the catalog as a dynamic Media control. It reports the type key
 * "AudioPlayerControl", the same key the control and its factory register under. It also supplies
 * a thumbnail loaded by name and one Chinese label used as both tooltip and control name.
 */
using Autofac;
using Common;
using System;

namespace AudioPlayerControl
{
    [Register(typeof(IControlInfo), "AudioPlayerControlInfo")]
    [ControlCatalog(Type = ControlCatalogAttribute.CatalogType.Media, controlType = ControlCatalogAttribute.ControlType.Dynamic)]
    public class AudioPlayerControlInfo : IControlInfo
    {
        public const string ControlType = "AudioPlayerControl";

        public String Type
        {
            get { return ControlType; }
        }

        public String Thumbnail
        {
            get { return "AudioPlayer"; }
        }

        public UnityEngine.Texture2D ThumbnailTexture
        {
            get { return ResourceLoader.GetThumbnail("AudioControl"); }
        }

        public String Tooltip
        {
            get { return "音频"; }
        }

        public String ControlName
        {
            get { return "音频"; }
        }
    }
}
