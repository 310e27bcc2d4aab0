// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement): no renderer,
// physics or sound, only what the game's scripts call. The Host class at the end plays the player's part:
// it registers the scenes' builders, runs the frames and hands in the touches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // A destroyed object equals null, as in Unity, so static references can be tested with == null.
        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || Dead(a) && Dead(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object other && this == other;
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = Owner(original);
            var copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
            copy.activeSelf = source.activeSelf;
            copy.transform.position = source.transform.position;
            copy.transform.rotation = source.transform.rotation;
            copy.transform.localScale = source.transform.localScale;
            // Only the object's own components are copied, never its children, whereas Unity's
            // Instantiate clones the whole hierarchy under the object.
            foreach (Component component in source.components.Skip(1))
            {
                component.CopyTo(copy);
            }
            Host.Wake();
            return original is GameObject ? (T)(Object)copy : (T)(Object)copy.components[source.components.IndexOf(original as Component)];
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original);
            Transform transform = Owner(copy).transform;
            transform.position = position;
            transform.rotation = rotation;
            return copy;
        }

        /// <summary>
        /// Removes the object at once; a GameObject takes its children and components with it.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Unity defers destruction to the end of the frame and calls OnDestroy first. Here the
            // object is gone at once and no message is sent.
            obj.destroyed = true;
            if (obj is GameObject gameObject)
            {
                GameObject.all.Remove(gameObject);
                gameObject.components.ForEach(component => component.destroyed = true);
                GameObject.all.Where(child => ReferenceEquals(child.transform.parent, gameObject.transform)).ToList().ForEach(Destroy);
            }
        }

        public static void DestroyObject(Object obj) => Destroy(obj);

        public static void DontDestroyOnLoad(Object target) => Owner(target).kept = true;

        static GameObject Owner(Object obj) => obj as GameObject ?? ((Component)obj).gameObject;

        public static T FindObjectOfType<T>() where T : Object =>
            GameObject.all.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            Host.Wake();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            activeSelf = value;
            Host.Wake();
        }

        /// <summary>
        /// A plain name match, whereas Unity's Find also takes a path of names separated by
        /// slashes.
        /// </summary>
        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        /// <summary>
        /// A name that no behaviour answers to is silently ignored, whereas Unity's SendMessage
        /// logs an error by default when nothing receives it.
        /// </summary>
        public void SendMessage(string methodName, object value = null) =>
            Host.Broadcast(components.OfType<MonoBehaviour>().ToList(), methodName, value == null ? new object[0] : new[] { value });
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag => gameObject.tag;

        public bool CompareTag(string tag) => gameObject.tag == tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);

        // A shallow copy, as Instantiate makes of each component.
        internal virtual Component CopyTo(GameObject target)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = target;
            target.components.Add(copy);
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awake, started;

        public void StartCoroutine(IEnumerator routine) => Host.StartRoutine(this, routine);

        // Unity stops by name only the coroutines started by name, and the scripts start none so.
        public void StopCoroutine(string methodName) { }

        public static void print(object message) => Debug.Log(message);

        internal override Component CopyTo(GameObject target)
        {
            var copy = (MonoBehaviour)base.CopyTo(target);
            copy.awake = copy.started = false;
            return copy;
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Transform parent;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float sqrMagnitude => x * x + y * y + z * z;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            return a * (1 - t) + b * t;
        }

        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color red => new Color(1, 0, 0);
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Round(float f) => (float)Math.Round(f);
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) => random = new System.Random(seed);
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Time
    {
        public static float time => (float)Host.now;
        public static float deltaTime { get; internal set; }
        public static float timeSinceLevelLoad => (float)(Host.now - Host.levelLoaded);
    }

    public static class Application
    {
        static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LaneRunner");

        public static string persistentDataPath
        {
            // Unity's persistentDataPath has no setter. This one can be redirected, and reading it
            // creates the folder.
            get => Directory.CreateDirectory(path).FullName;
            set => path = value;
        }

        // The device's browser or store: the address is printed.
        public static void OpenURL(string url) => Console.WriteLine("Opens " + url);
    }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor;
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        AudioClip current;
        public bool mute;
        public bool isPlaying { get; private set; }

        // A new clip stops the source, as Unity's does.
        public AudioClip clip
        {
            get => current;
            set { isPlaying &= value == current; current = value; }
        }

        public void Play()
        {
            isPlaying = true;
            PlayOneShot(clip);
        }

        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip clip)
        {
            if (!mute)
            {
                Console.WriteLine(name + " plays " + clip?.name);
            }
        }
    }

    public enum WrapMode { Default, Loop, ClampForever }

    public class AnimationClip : Object { }

    public class AnimationState
    {
        public float speed;
        public WrapMode wrapMode;
    }

    public class Animation : Component
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        string playing;

        public AnimationState this[string name] => states.TryGetValue(name, out AnimationState state) ? state : null;
        /// <summary>
        /// The clip is dropped and only an empty state is made under the name, whereas Unity's
        /// AddClip keeps the clip.
        /// </summary>
        public void AddClip(AnimationClip clip, string newName) => states[newName] = new AnimationState();
        /// <summary>
        /// No blending and no ending: the animation counts as playing at once and stays so until
        /// another is chosen. Unity's CrossFade blends over 0.3 seconds by default.
        /// </summary>
        public void CrossFade(string animation) => playing = animation;
        public bool IsPlaying(string animation) => playing == animation;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;

        // Nothing is simulated: only a velocity change on a body that is not kinematic takes effect.
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (!isKinematic && mode == ForceMode.VelocityChange)
            {
                velocity += force;
            }
        }
    }

    public class Collider : Component { }

    public class Camera : Component
    {
        /// <summary>
        /// Any active camera is returned, whereas Unity's Camera.main takes only an enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        public static int touchCount => Host.Touches.Length;
        public static Touch GetTouch(int index) => Host.Touches[index];
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    /// <summary>
    /// The player's side of the engine: scenes' builders, frames, touches and a fresh start.
    /// </summary>
    public static class Host
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public double until;
        }

        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<Routine> routines = new List<Routine>();
        internal static double now, levelLoaded;
        internal static bool building;
        static int frame;

        /// <summary>The touches of the next frame.</summary>
        public static Touch[] Touches = new Touch[0];

        public static IEnumerable<GameObject> Objects => GameObject.all;

        /// <summary>Sets what SceneManager.LoadScene builds for a scene, as its scene file would.</summary>
        public static void Register(string scene, Action builder) => builders[scene] = builder;

        public static void Frame(float deltaTime)
        {
            frame++;
            now += deltaTime;
            Time.deltaTime = deltaTime;
            List<MonoBehaviour> behaviours = Behaviours();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started && Live(b)))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            Broadcast(behaviours, "Update");
            foreach (Routine routine in routines.ToList())
            {
                if (!Live(routine.owner))
                {
                    routines.Remove(routine);
                }
                else if (routine.frame < frame && now >= routine.until)
                {
                    Step(routine);
                }
            }
            Broadcast(behaviours, "LateUpdate");
            Touches = new Touch[0];
        }

        /// <summary>Starts afresh: every object destroyed, kept ones too, and time back to 0.</summary>
        public static void Reset()
        {
            GameObject.all.ToList().ForEach(Object.Destroy);
            routines.Clear();
            now = levelLoaded = 0;
            Touches = new Touch[0];
            RenderSettings.fog = false;
            RenderSettings.fogColor = default;
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Step(routine);
        }

        static void Step(Routine routine)
        {
            routine.frame = frame;
            if (!routine.body.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            routine.until = routine.body.Current is WaitForSeconds wait ? now + wait.seconds : 0;
        }

        static bool Live(MonoBehaviour behaviour) => behaviour && behaviour.gameObject.activeInHierarchy;

        internal static List<MonoBehaviour> Behaviours() =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        internal static void Broadcast(List<MonoBehaviour> behaviours, string methodName, params object[] args)
        {
            foreach (MonoBehaviour behaviour in behaviours.Where(Live))
            {
                Send(behaviour, methodName, args);
            }
        }

        /// <summary>Awake, once, for each behaviour of an active object; deferred while a scene is built.</summary>
        internal static void Wake()
        {
            if (building)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.awake))
            {
                behaviour.awake = true;
                Send(behaviour, "Awake");
            }
        }

        // Messages are found by name, inherited and non-public ones included, as Unity finds them.
        internal static void Send(MonoBehaviour target, string methodName, params object[] args)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
                if (method != null)
                {
                    method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
                    return;
                }
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
        public Color color;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static Scene active;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName)
        {
            // The old scene goes and the new one is built before this returns, whereas Unity's
            // LoadScene finishes in the next frame. An unregistered name throws here from the
            // dictionary lookup instead of logging Unity's error.
            GameObject.all.Where(g => g.transform.parent == null && !g.kept).ToList().ForEach(Object.Destroy);
            active.name = sceneName;
            Host.levelLoaded = Host.now;
            Host.building = true;
            try
            {
                Host.builders[sceneName]();
            }
            finally
            {
                Host.building = false;
            }
            Host.Wake();
            Host.Broadcast(Host.Behaviours(), "OnLevelWasLoaded");
        }
    }
}
