// Stand-in for the Unity engine (UnityEngine), a host that no machine here has: only the members
// that the control, the example and the tests call, with a frame loop that the host runs by hand.
using System.Collections;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        /// <summary>Calls OnDestroy on the object's behaviours and takes them out of the frame loop.</summary>
        public static void Destroy(GameObject obj)
        {
            foreach (MonoBehaviour behaviour in obj.Components.OfType<MonoBehaviour>())
            {
                MonoBehaviour.Live.Remove(behaviour);
                behaviour.OnDestroy();
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
        }

        /// <summary>Adds the component; a behaviour's Awake runs at once, as in the engine.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            Components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                MonoBehaviour.Live.Add(behaviour);
                behaviour.Awake();
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return Components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
    }

    public class MonoBehaviour : Component
    {
        internal static readonly List<MonoBehaviour> Live = new List<MonoBehaviour>();
        private readonly List<IEnumerator> _routines = new List<IEnumerator>();
        private bool _started;

        protected internal virtual void Awake() { }
        protected internal virtual void Start() { }
        protected internal virtual void Update() { }
        protected internal virtual void OnDestroy() { }

        /// <summary>Runs the routine to its first yield at once, then a step a frame.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
                _routines.Add(routine);
        }

        /// <summary>Stops that same iterator object, as the engine does.</summary>
        public void StopCoroutine(IEnumerator routine)
        {
            _routines.Remove(routine);
        }

        internal static void RunFrame()
        {
            MonoBehaviour[] behaviours = Live.ToArray();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b._started))
            {
                behaviour._started = true;
                behaviour.Start();
            }
            foreach (MonoBehaviour behaviour in behaviours)
                behaviour.Update();
            foreach (MonoBehaviour behaviour in behaviours)
                foreach (IEnumerator routine in behaviour._routines.ToArray())
                    if (!routine.MoveNext())
                        behaviour._routines.Remove(routine);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }

        /// <summary>The host's frame: Start for each new behaviour, then Update, then a step of each coroutine.</summary>
        public static void RunFrame(float seconds)
        {
            deltaTime = seconds;
            MonoBehaviour.RunFrame();
        }
    }

    public class HideInInspector : Attribute { }

    public class Texture2D : Object
    {
        public Texture2D(byte[] data)
        {
            Data = data;
        }

        /// <summary>The loaded image file's bytes.</summary>
        public byte[] Data { get; }
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private Action _listeners;

        public void AddListener(Action listener) => _listeners += listener;

        public void Invoke() => _listeners?.Invoke();
    }

    public class UnityEvent<T>
    {
        private Action<T> _listeners;

        public void AddListener(Action<T> listener) => _listeners += listener;

        public void Invoke(T value) => _listeners?.Invoke(value);
    }
}
