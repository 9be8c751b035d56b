/*
 * Checks the audio player control against the stub editor and engine. Each test gets a fresh
 * Runtime in Edit mode and a new container, resolves the factory by the control's type key, and
 * drives the control by hand: Time.RunFrame stands for the engine's frames, and Runtime.Mode
 * stands for the host switching modes. The tests run one at a time because MonoBehaviour.Live,
 * Time.deltaTime and DependencyInjection.Container are static. Each RunFrame also updates
 * behaviours left alive by earlier tests, and one test redirects Console.Out.
 */
using System.Reflection;
using Autofac;
using Common;
using Common._3dpControl;
using NAudio.Wave;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OwnBuilt.UI;
using UICommon._3dpControl;
using UnityButton;
using UnityEngine;
using UnityImage;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AudioPlayerControl.Tests;

/// <summary>Each test joins the classes through a new container, as the editor's start-up step does.</summary>
public class ControlTests
{
    /// <summary>
    /// The enum default is Edit. Setting Mode raises RuntimeContextChangedEvent only when the value
    /// actually changes.
    /// </summary>
    private readonly Runtime _runtime = new Runtime();
    private readonly Autofac.IContainer _container;

    public ControlTests()
    {
        // Registers this test's runtime as IRuntime. It also replaces the static
        // DependencyInjection.Container left by the previous test.
        _container = DependencyInjection.Build(_runtime, typeof(AudioPlayerControl).Assembly);
    }

    /// <summary>
    /// Resolved on each use; Autofac's default lifetime gives a new factory instance every time.
    /// </summary>
    private IControlFactory Factory => _container.ResolveKeyed<IControlFactory>(AudioPlayerControlInfo.ControlType);

    private AudioPlayerControl Create() => (AudioPlayerControl)Factory.Create();

    /// <summary>
    /// Gives the first AudioPlayer on the control's object, or null if there is none.
    /// </summary>
    private static AudioPlayer Player(AudioPlayerControl control) => control.gameObject.GetComponent<AudioPlayer>();

    /// <summary>
    /// At 8000 Hz, 8-bit mono, one second is 8000 bytes. Wav(2) writes 16000 bytes, which the stub
    /// player reads as a TotalTime of 2 s. The GUID name keeps files from different tests apart.
    /// </summary>
    private static string Wav(int seconds)
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".wav");
        using (WaveFileWriter writer = new WaveFileWriter(path, new WaveFormat(8000, 8, 1)))
            writer.Write(new byte[8000 * seconds], 0, 8000 * seconds);
        return path;
    }

    [Fact]
    public void CatalogEntryNamesTheControlAndLoadsItsThumbnail()
    {
        IControlInfo info = _container.ResolveKeyed<IControlInfo>("AudioPlayerControlInfo");

        Assert.Equal("AudioPlayerControl", info.Type);
        Assert.Equal("音频", info.ControlName);
        Assert.Equal(ControlCatalogAttribute.CatalogType.Media, info.GetType().GetCustomAttribute<ControlCatalogAttribute>().Type);
        // The thumbnail must begin with the PNG file signature, so real image bytes were loaded.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, info.ThumbnailTexture.Data.Take(4));
    }

    [Fact]
    public void CreateMountsEachPartAndAppliesTheDefaults()
    {
        AudioPlayerControl c = Create();
        AudioPlayer p = Player(c);

        (Control control, Component part)[] parts =
        {
            (c.LeftControl, p.Left), (c.MidControl, p.Mid), (c.RightControl, p.Right), (c.TitleControl, p.Title),
            (c.CurrTimeControl, p.CurrTime), (c.SepControl, p.Sep), (c.TotalTimeControl, p.TotalTime),
            (c.BtnPlayControl, p.BtnPlay), (c.BtnPauseControl, p.BtnPause), (c.BtnVolumeControl, p.VolumeBtn),
            (c.LiteLeftControl, p.LiteLeft), (c.LiteRightControl, p.LiteRight), (c.BtnLitePlayControl, p.LitePlay),
            (c.LiteTitleControl, p.LiteTitle), (c.LiteTimeControl, p.LiteTime),
            (c.SimpleBackgroundControl, p.SimpleBackground), (c.SimpleVolumeControl, p.SimpleVolumeBtn),
            (c.ProgressControl, p.PlayProgress), (c.VolumeControl, p.VolumeComponent),
        };
        // The null-conditional turns an unset control property into an assertion failure rather
        // than a NullReferenceException.
        Assert.All(parts, x => Assert.Same(x.part.gameObject, x.control?.gameObject));
        Assert.All(new[] { c.TitleControl, c.CurrTimeControl, c.SepControl, c.TotalTimeControl, c.LiteTitleControl, c.LiteTimeControl },
            text => Assert.Equal(14, text.fontSize));
        Assert.Equal(100, p.Volume);
    }

    [Fact]
    public void MountPutsTheControlOnTheGivenRoot()
    {
        // A root carrying an AudioPlayer, with one separate object for each of its Component
        // fields.
        GameObject root = new AudioPlayerCreator().Create();

        AudioPlayerControl control = (AudioPlayerControl)Factory.Mount(root);

        Assert.Same(root, control.gameObject);
        Assert.Same(root.GetComponent<AudioPlayer>().VolumeComponent.gameObject, control.VolumeControl.gameObject);
        // A null root must be rejected with ArgumentNullException.
        Assert.Throws<ArgumentNullException>(() => Factory.Mount(null));
    }

    [Fact]
    public void SkinGivesEachPartTheDefinedAssets()
    {
        AudioPlayer p = Player(Create());
        AudioPlayerSkinSuite suite = (AudioPlayerSkinSuite)_container.ResolveKeyed<SkinSuiteBase>(typeof(AudioPlayerControl));
        AudioPlayerSkinDefine d = suite.Define;

        suite.Apply(p.gameObject);

        string Image(Component part) => ((UnityImageSkinSuite)suite.Parts[part.gameObject]).AssetName;
        string Button(Component part) => ((UnityButtonSkinSuite)suite.Parts[part.gameObject]).ButtonSkinDefine.Normal;
        // Six image parts, five button parts, and the progress and volume parts make 13. The six
        // text parts get no entry.
        Assert.Equal(13, suite.Parts.Count);
        Assert.Equal(new[] { d.BgLeft, d.BgLeft, d.BgMid, d.BgMid, d.BgRight, d.BgRight },
            new[] { p.Left, p.LiteLeft, p.Mid, p.SimpleBackground, p.Right, p.LiteRight }.Select(Image));
        Assert.Equal(new[] { d.BtnPlay, d.BtnPause, d.VolumeNormal, d.VolumeNormal, d.BtnLitePlay },
            new[] { p.BtnPlay, p.BtnPause, p.VolumeBtn, p.SimpleVolumeBtn, p.LitePlay }.Select(Button));
        Assert.IsType<PlayProgressControl.PlayProgressSkin>(suite.Parts[p.PlayProgress.gameObject]);
        Assert.IsType<VolumeControl.VolumeControlSkin>(suite.Parts[p.VolumeComponent.gameObject]);
        // The left background and the lite left background share one image suite instance.
        Assert.Same(suite.Parts[p.Left.gameObject], suite.Parts[p.LiteLeft.gameObject]);
    }

    [Fact]
    public void PlayWaitsForTheAssetThenPlaysPausesSeeksStopsAndLoops()
    {
        AudioPlayerControl control = Create();
        List<PlayStaus> statuses = new List<PlayStaus>();
        int ends = 0;
        control.OnPlayStausValueChanged.AddListener(statuses.Add);
        control.PlayEndEvent.AddListener(() => ends++);

        // Neither call can start playback yet, because nothing is loaded.
        control.Play();
        control.Play();
        Time.RunFrame(0.5f);
        Assert.False(control.IsPlaying);
        control.Audio.Apply(Wav(2));
        // Drops the statuses reported while loading, so the check below sees only what the frame
        // causes.
        statuses.Clear();
        // A play requested before the file arrived starts on the next frame, reporting Playing
        // once despite the two Play calls.
        Time.RunFrame(0);
        Assert.True(control.IsPlaying);
        Assert.Equal(2, control.Length);
        Assert.Equal(new[] { PlayStaus.Playing }, statuses);

        // Progress grows by 0.5 s × speed 1 / length 2 = 0.25.
        Time.RunFrame(0.5f);
        control.Pause();
        Assert.Equal((false, 0.25f), (control.IsPlaying, control.Progress));
        control.Seek(0.5f);
        Assert.Equal(0.5f, control.Progress);
        control.Stop();
        Assert.Equal((false, 0f), (control.IsPlaying, control.Progress));

        control.Play();
        // Progress goes from 0 to 0 + 2.5 / 2 = 1.25, which is at least 1. PlayEndEvent fires, and
        // without looping the player stops.
        Time.RunFrame(2.5f);
        Assert.Equal((1, false), (ends, control.IsPlaying));
        control.IsLoop = true;
        control.Play();
        // Stop had reset Progress to 0, so this frame again reaches 1.25. With looping on, the end
        // fires and Progress returns to 0 while playback continues.
        Time.RunFrame(2.5f);
        Assert.Equal((2, true), (ends, control.IsPlaying));
    }

    [Fact]
    public void MissingFileWarnsOnceInEditModeAndNotInRunMode()
    {
        AudioPlayerControl control = Create();
        // Runs the control's Start before the file is applied.
        Time.RunFrame(0);
        StringWriter output = new StringWriter();
        TextWriter stdout = Console.Out;
        Console.SetOut(output);
        try
        {
            control.Audio.Apply("missing.wav");
            _runtime.Mode = RuntimeMode.Run;
            control.Audio.Apply("missing.wav");
        }
        finally
        {
            // Restored in finally so that later tests write to the real console even if Apply
            // throws.
            Console.SetOut(stdout);
        }

        // Exactly one non-empty line: the Edit-mode warning. The Run-mode apply must print
        // nothing.
        Assert.Contains("missing.wav", Assert.Single(output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries)));
    }

    [Fact]
    public void SettingsReachThePlayerAndAutoPlayOnlyOutsideEditMode()
    {
        AudioPlayerControl control = Create();
        AudioPlayer p = Player(control);

        control.Volume = 40;
        control.IsLoop = true;
        control.Speed = 2;
        control.AudioPlayerStyleMode = AudioPlayerStyleMode.Lite;
        control.IsAutoPlay = true;
        Assert.Equal((40, true, 2f, AudioPlayerStyleMode.Lite), (p.Volume, p.IsLoop, p.Speed, p.AudioPlayerStyle));
        // In Edit mode the control keeps the flag, but the player's own auto-play stays off.
        Assert.Equal((true, false), (control.IsAutoPlay, p.IsAutoPlay));

        control.IsAutoPlay = false;
        _runtime.Mode = RuntimeMode.Run;
        control.IsAutoPlay = true;
        Assert.True(p.IsAutoPlay);
    }

    [Fact]
    public void LeavingEditModePlaysAFlushedAssetAndHandsAutoPlayBack()
    {
        AudioPlayerControl valid = Create();
        AudioPlayerControl missing = Create();
        // Files are applied before auto-play is set, so loading itself cannot start playback.
        valid.Audio.Apply(Wav(1));
        missing.Audio.Apply("missing.wav");
        valid.IsAutoPlay = missing.IsAutoPlay = true;

        _runtime.Mode = RuntimeMode.Run;
        Assert.True(valid.IsPlaying);
        // The missing file cannot play, yet the player's auto-play flag is still handed over.
        Assert.Equal((false, true), (missing.IsPlaying, Player(missing).IsAutoPlay));
        _runtime.Mode = RuntimeMode.Edit;
        // Returning to Edit mode takes auto-play back from the player, and the next Run hands it
        // over again.
        Assert.False(Player(valid).IsAutoPlay);
        _runtime.Mode = RuntimeMode.Run;
        Assert.True(Player(valid).IsAutoPlay);
    }

    [Fact]
    public void ApplyingASecondAssetClearsThenFlushesTheNewFile()
    {
        AudioPlayerControl control = Create();
        List<PlayStaus> statuses = new List<PlayStaus>();
        control.Audio.Apply(Wav(1));
        // Subscribing after the first apply leaves its statuses out of the list.
        control.OnPlayStausValueChanged.AddListener(statuses.Add);

        string second = Wav(2);
        control.Audio.Apply(second);

        // With auto-play off, the new file gives only Clear then Flushed, with no Playing.
        Assert.Equal(new[] { PlayStaus.Clear, PlayStaus.Flushed }, statuses);
        // The path matches because Path.GetFullPath leaves an already absolute temp path
        // unchanged.
        Assert.Equal((second, 2f), (Player(control).FilePath, control.Length));
    }

    [Fact]
    public void SavedFormCarriesThePlayersStyleAndLeavesOutPlayback()
    {
        AudioPlayerControl control = Create();
        // The style is set on the player itself; the saved form must pick it up through
        // OnSerialize.
        Player(control).AudioPlayerStyle = AudioPlayerStyleMode.Simple;

        control.OnSerialize();
        JObject saved = JObject.Parse(JsonConvert.SerializeObject(control));

        // Json.NET writes enums as numbers by default, hence the int comparison.
        Assert.Equal((int)AudioPlayerStyleMode.Simple, (int)saved["AudioPlayerStyleMode"]);
        Assert.All(new[] { "FilePath", "Progress", "Speed", "Length", "OnPlayStausValueChanged", "PlayEndEvent" },
            name => Assert.Null(saved[name]));
    }

    [Fact]
    public void DestroyedControlNoLongerFollowsTheRuntime()
    {
        AudioPlayerControl control = Create();
        control.Audio.Apply(Wav(1));
        control.IsAutoPlay = true;

        // Destroy calls OnDestroy and removes the behaviours from the frame loop before the mode
        // changes.
        UnityEngine.Object.Destroy(control.gameObject);
        _runtime.Mode = RuntimeMode.Run;

        Assert.Equal((false, false), (Player(control).IsAutoPlay, control.IsPlaying));
    }
}
