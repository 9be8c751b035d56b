// Stand-in for the editor that loads the control, a host that no machine here has: its
// registration attribute, catalog types, runtime, start-up container, control base and skin base,
// with only the members that the control, the example and the tests call.
using System.ComponentModel;
using System.Reflection;
using Autofac;
using Common;
using UnityEngine;

namespace Autofac
{
    /// <summary>The editor's registration: the class is its service under its key.</summary>
    public class RegisterAttribute : Attribute
    {
        public RegisterAttribute(Type service, object key)
        {
            Service = service;
            Key = key;
        }

        public Type Service { get; }

        public object Key { get; }
    }
}

namespace Common
{
    public interface IControlInfo
    {
        string Type { get; }
        string Thumbnail { get; }
        Texture2D ThumbnailTexture { get; }
        string Tooltip { get; }
        string ControlName { get; }
    }

    public class ControlCatalogAttribute : Attribute
    {
        public enum CatalogType { Media }

        public enum ControlType { Dynamic }

        public CatalogType Type { get; set; }

        public ControlType controlType { get; set; }
    }

    public static class ResourceLoader
    {
        /// <summary>Loads Resources/&lt;name&gt;.png from beside the program.</summary>
        public static Texture2D GetThumbnail(string name)
        {
            return new Texture2D(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Resources", name + ".png")));
        }
    }

    public enum RuntimeMode { Edit, Run }

    public interface IRuntime
    {
        RuntimeMode Mode { get; }
        event Action<RuntimeMode> RuntimeContextChangedEvent;
    }

    public class Runtime : IRuntime
    {
        private RuntimeMode _mode;

        public event Action<RuntimeMode> RuntimeContextChangedEvent;

        /// <summary>Set by the host; a change raises RuntimeContextChangedEvent.</summary>
        public RuntimeMode Mode
        {
            get { return _mode; }
            set
            {
                if (_mode == value)
                    return;
                _mode = value;
                RuntimeContextChangedEvent?.Invoke(value);
            }
        }
    }
}

namespace Common._3dpControl
{
    public interface IControl { }

    public interface IControlFactory
    {
        IControl Create();
        IControl Mount(GameObject root);
    }

    public static class DependencyInjection
    {
        public static Autofac.IContainer Container { get; private set; }

        /// <summary>
        /// The editor's start-up step: the runtime as IRuntime, and every class with [Register] in
        /// the given assemblies and the editor's own, keyed by its key as its service.
        /// </summary>
        public static Autofac.IContainer Build(IRuntime runtime, params Assembly[] assemblies)
        {
            ContainerBuilder builder = new ContainerBuilder();
            builder.RegisterInstance(runtime).As<IRuntime>();
            foreach (Type type in assemblies.Append(typeof(DependencyInjection).Assembly).Distinct().SelectMany(a => a.GetTypes()))
                foreach (RegisterAttribute register in type.GetCustomAttributes<RegisterAttribute>())
                    builder.RegisterType(type).Keyed(register.Key, register.Service);
            return Container = builder.Build();
        }
    }
}

namespace UICommon._3dpControl
{
    public class Control : MonoBehaviour, Common._3dpControl.IControl
    {
        protected internal override void Awake() => OnAwake();

        protected internal override void Start() => OnStart();

        protected virtual void OnAwake() { }

        protected virtual void OnStart() { }

        public virtual void OnSerialize() { }
    }

    public static class GameObjectExtensions
    {
        /// <summary>Adds the control, then for a [DefaultValueClass] sets each [DefaultValue] property.</summary>
        public static T AddComponentAndInitialize<T>(this GameObject gameObject) where T : Control, new()
        {
            T control = gameObject.AddComponent<T>();
            if (typeof(T).IsDefined(typeof(UICommon.Serialize.DefaultValueClassAttribute)))
                foreach (PropertyInfo property in typeof(T).GetProperties())
                    if (property.GetCustomAttribute<DefaultValueAttribute>() is DefaultValueAttribute value)
                        property.SetValue(control, value.Value);
            return control;
        }
    }

    public abstract class SkinSuiteBase
    {
        public virtual string DefaultIdentifier { get; set; }

        /// <summary>Which suite each part got, for the host to read.</summary>
        public Dictionary<GameObject, SkinSuiteBase> Parts { get; } = new Dictionary<GameObject, SkinSuiteBase>();

        public void Apply(GameObject target) => OnApply(target);

        protected virtual void OnApply(GameObject target) { }

        protected void RegisterAsSkin(GameObject part, SkinSuiteBase suite)
        {
            suite.Apply(part);
            Parts[part] = suite;
        }
    }
}

namespace UICommon.Serialize
{
    public class DefaultValueClassAttribute : Attribute { }
}

namespace UICommon.Editor
{
    public static class NotifyMessage
    {
        public static void SendWarning(string message) => Console.WriteLine("Warning: " + message);
    }
}

namespace Tomato.Exceptions
{
    public class NotFoundComponentException : Exception
    {
        public NotFoundComponentException(string message) : base(message) { }
    }
}
