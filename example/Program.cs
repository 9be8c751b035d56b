// Does the editor's part: builds the container, creates and skins the control, applies the WAV
// named on the command line, runs it as the editor's run mode does, and prints its saved form.
using Autofac;
using Common;
using Common._3dpControl;
using Newtonsoft.Json;
using UICommon._3dpControl;
using UnityEngine;
using PlayerControl = AudioPlayerControl.AudioPlayerControl;

if (args.Length != 1)
{
    Console.WriteLine("usage: dotnet run --project example -- <file.wav>");
    return;
}
Runtime runtime = new Runtime { Mode = RuntimeMode.Edit };
Autofac.IContainer container = DependencyInjection.Build(runtime, typeof(PlayerControl).Assembly);

IControlInfo info = container.ResolveKeyed<IControlInfo>("AudioPlayerControlInfo");
Console.WriteLine($"catalog: {info.ControlName}, type {info.Type}, thumbnail {info.ThumbnailTexture.Data.Length} bytes");

PlayerControl control = (PlayerControl)container.ResolveKeyed<IControlFactory>(info.Type).Create();
container.ResolveKeyed<SkinSuiteBase>(typeof(PlayerControl)).Apply(control.gameObject);
control.OnPlayStausValueChanged.AddListener(status => Console.WriteLine($"status: {status}"));
control.PlayEndEvent.AddListener(() => Console.WriteLine("playback ended"));
Time.RunFrame(0);

control.Audio.Apply(args[0]);
Console.WriteLine($"length: {control.Length} s");
control.IsAutoPlay = true;
runtime.Mode = RuntimeMode.Run;
for (int frame = 0; frame < 60 && control.IsPlaying; frame++)
    Time.RunFrame(0.5f);
runtime.Mode = RuntimeMode.Edit;

control.OnSerialize();
Console.WriteLine(JsonConvert.SerializeObject(control, new JsonSerializerSettings { DefaultValueHandling = DefaultValueHandling.Ignore }));
