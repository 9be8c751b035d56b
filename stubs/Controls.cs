// Stand-ins for the editor's other controls that the audio player's parts are mounted as, with their
// factories and skin suites: plain controls that draw nothing.
using Autofac;
using Common._3dpControl;
using UICommon._3dpControl;
using UnityEngine;

namespace UICommon._3dpControl
{
    /// <summary>Mounts a control of type T on the given object.</summary>
    public class ControlFactory<T> : IControlFactory where T : Control, new()
    {
        public IControl Create() => Mount(new GameObject(typeof(T).Name));

        public IControl Mount(GameObject root) => root.AddComponent<T>();
    }
}

namespace UnityImage
{
    public class UnityImage : Control { }

    [Register(typeof(IControlFactory), "UnityImage")]
    public class UnityImageFactory : ControlFactory<UnityImage> { }

    public class UnityImageSkinSuite : SkinSuiteBase
    {
        public string AssetName { get; set; }
    }
}

namespace UnityText
{
    public class UnityText : Control
    {
        public int fontSize;
    }

    [Register(typeof(IControlFactory), "UnityText")]
    public class UnityTextFactory : ControlFactory<UnityText> { }
}

namespace UnityButton
{
    public class UnityButton : Control { }

    [Register(typeof(IControlFactory), "UnityButton")]
    public class UnityButtonFactory : ControlFactory<UnityButton> { }

    public class ButtonSkinDefine
    {
        public string Normal { get; set; }
        public string Pressed { get; set; }
        public string Highlight { get; set; }
        public string Disable { get; set; }
    }

    public class UnityButtonSkinSuite : SkinSuiteBase
    {
        public ButtonSkinDefine ButtonSkinDefine { get; set; }
    }
}

namespace PlayProgressControl
{
    public class PlayProgressControl : Control { }

    [Register(typeof(IControlFactory), "PlayProgressControl")]
    public class PlayProgressControlFactory : ControlFactory<PlayProgressControl> { }

    public class PlayProgressSkin : SkinSuiteBase { }
}

namespace VolumeControl
{
    public class VolumeControl : Control { }

    [Register(typeof(IControlFactory), "VolumeControl")]
    public class VolumeControlFactory : ControlFactory<VolumeControl> { }

    public class VolumeControlSkin : SkinSuiteBase { }
}
