// Stand-in for the Unity engine core (UnityEngine) and the player's frame loop (Engine): objects and
// components with their lifecycle, transforms, time, coroutines, a circle-only 2D physics, audio,
// animators and particles. Nothing is rendered; what a player would see or hear is printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

[assembly: InternalsVisibleTo("Tests")]

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public class HideInInspector : Attribute { }

    public class CreateAssetMenu : Attribute
    {
        public string fileName, menuName;
    }

    public class Object
    {
        private string objectName;
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            return Engine.Copy(original, parent);
        }

        /// <summary>
        /// Acts at once, with no OnDestroy sent: the object leaves Engine.objects, Find and the
        /// frame loop within the call. Unity instead delays destruction until after the current
        /// Update loop and calls OnDestroy. A delay t is counted in game time, so t = 0.5 destroys
        /// 30 frames later.
        /// </summary>
        public static void Destroy(Object obj, float t = 0)
        {
            if (t > 0)
            {
                float _at = Time.time + t;
                Engine.When(() => Time.time >= _at, () => Destroy(obj));
            }
            else if (obj is GameObject _gameObject && !obj.destroyed)
            {
                _gameObject.transform.parent?.children.Remove(_gameObject.transform);
                Engine.Remove(_gameObject);
            }
            else if (obj is Component _component)
            {
                _component.gameObject.components.Remove(_component);
                _component.destroyed = true;
            }
        }

        /// <summary>
        /// Marks the whole root even when given a child, where Unity accepts only root objects or
        /// their components.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            Transform _root = target is Component _component ? _component.transform : ((GameObject)target).transform;
            while (_root.parent != null)
            {
                _root = _root.parent;
            }
            _root.gameObject.persistent = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.Live<T>().FirstOrDefault();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            // No Awake or OnEnable is sent to the new asset, unlike Unity's CreateInstance.
            T _asset = new T();
            Engine.FillEmpty(_asset);
            return _asset;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool persistent;
        public readonly Transform transform;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Sends no OnEnable or OnDisable, which Unity sends on a change. Turning an object on only
        /// gives Awake to components of it and its children that have not had one.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            var _component = (Component)Activator.CreateInstance(type);
            _component.gameObject = this;
            Engine.FillEmpty(_component);
            components.Add(_component);
            // Awake runs inside AddComponent only when no scene or copy is being built. During a
            // scene builder or Instantiate it waits until all fields are set, while Unity would
            // call it at once.
            Engine.Wake(this);
            return _component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        /// <summary>
        /// Calls the method on every behaviour of this object that has it, whatever its visibility;
        /// a string value is converted to the parameter's type.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var _behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo _method = _behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // A behaviour without the method is skipped silently, where Unity's default
                // RequireReceiver logs an error when no component has it.
                if (_method == null) continue;
                ParameterInfo[] _parameters = _method.GetParameters();
                if (value is string _text && _parameters.Length > 0 && _parameters[0].ParameterType != typeof(string))
                {
                    value = Convert.ChangeType(_text, _parameters[0].ParameterType, CultureInfo.InvariantCulture);
                }
                Engine.Call(() => _method.Invoke(_behaviour, _parameters.Length == 0 ? null : new[] { value }));
            }
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public bool CompareTag(string tag) => gameObject.tag == tag;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;

        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var _coroutine = new Coroutine();
            Engine.Step(this, routine, _coroutine);
            return _coroutine;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get; private set; }

        /// <summary>
        /// Adds local positions up the parent chain and ignores localScale and rotation, which
        /// Unity applies. A parent at (2,3) and a local (0,1) give (2,4) even if the parent is
        /// scaled.
        /// </summary>
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform parent)
        {
            Vector3 _position = position;
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
            position = _position;
        }

        public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public float magnitude => Mathf.Sqrt(x * x + y * y);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude => Mathf.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : this;

        public void Normalize() => this = normalized;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)Math.PI / 180;

        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static float Clamp01(float value) => Clamp(value, 0, 1);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    /// <summary>
    /// Fixed frames of 1/60 s; real time is game time.
    /// </summary>
    public static class Time
    {
        public static int frameCount => Engine.frameCount;
        public static float deltaTime => 1 / 60f;
        public static float time => frameCount / 60f;
        public static float realtimeSinceStartup => time;
    }

    public static class Debug
    {
        public static readonly List<Exception> exceptions = new List<Exception>();

        public static void Log(object message)
        {
            Console.WriteLine(Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " " + message);
        }

        public static void LogException(Exception exception)
        {
            exceptions.Add(exception);
            Console.Error.WriteLine(exception);
        }
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static event Action quitting;

        public static void Quit()
        {
            Debug.Log("quit");
            quitting?.Invoke();
        }

        public static void OpenURL(string url) => Debug.Log("open " + url);
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }

    public static class Cursor
    {
        public static bool visible;
    }

    public static class PlayerPrefs
    {
        public static void DeleteAll() => Debug.Log("PlayerPrefs cleared");
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute, ignoreListenerPause;
        public float volume = 1;
        private float end = -1;

        public bool isPlaying => end >= 0 && (loop || Time.time < end);

        public void Play()
        {
            end = Time.time + clip.length;
            Debug.Log(name + ": plays " + clip.name);
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// What the clips' animation events do: after a trigger, the method is sent to this object
        /// that many seconds later.
        /// </summary>
        public Dictionary<string, (float seconds, string method)> events = new Dictionary<string, (float, string)>();

        public void SetTrigger(string name)
        {
            Debug.Log(this.name + ": trigger " + name);
            if (events.TryGetValue(name, out var _event))
            {
                float _at = Time.time + _event.seconds;
                Engine.When(() => Time.time >= _at, () => { if (!destroyed) gameObject.SendMessage(_event.method); });
            }
        }
    }

    public class ParticleSystem : Component
    {
        public bool playOnAwake;

        private void Awake()
        {
            if (playOnAwake) Play();
        }

        public void Play() => Debug.Log(name + ": particles");
    }

    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        /// <summary>
        /// Only assignment and AddForce change the velocity: no gravity, drag or collision response
        /// acts here, unlike Unity's Rigidbody2D.
        /// </summary>
        public Vector2 velocity;
        public float mass = 1;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            // Divides by mass and, for Force, scales by one 1/60 s frame. An impulse of (10,0) on
            // mass 10 adds (1,0) to velocity; the same Force adds about (0.017,0).
            velocity += force / mass * (mode == ForceMode2D.Impulse ? 1 : Time.deltaTime);
        }
    }

    /// <summary>
    /// Every collider is a circle of radius around its object's position.
    /// </summary>
    public class Collider2D : Behaviour
    {
        public float radius = 0.5f;
        public bool isTrigger;

        internal bool Overlaps(Vector2 point, float pointRadius)
        {
            return ((Vector2)transform.position - point).magnitude < radius + pointRadius;
        }
    }

    public static class Physics2D
    {
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            return Engine.Live<Collider2D>().Where(c => c.Overlaps(point, radius)).ToArray();
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
    }

    public class Coroutine
    {
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    /// <summary>
    /// The Unity player's part: the frame loop, the lifecycle calls and what waits on a later frame.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static int frameCount;
        /// <summary>
        /// Above 0 while a scene or a copy is built: Awake waits until the fields are in place.
        /// </summary>
        internal static int building;
        private static readonly List<(Func<bool> ready, Action then)> waits = new List<(Func<bool>, Action)>();
        private static readonly HashSet<(Collider2D, Collider2D)> overlaps = new HashSet<(Collider2D, Collider2D)>();
        private static readonly SynchronizationContext context = new LoopContext();

        /// <summary>
        /// Exceptions that async void methods post here are logged.
        /// </summary>
        private class LoopContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Call(() => d(state));
        }

        public static void When(Func<bool> ready, Action then)
        {
            waits.Add((ready, then));
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds * 60); i > 0; i--)
            {
                Frame();
            }
        }

        /// <summary>
        /// Each frame moves bodies, checks triggers, sends Start to live behaviours not yet started
        /// and Update to started ones, then runs the waits whose condition holds. FixedUpdate,
        /// LateUpdate and OnEnable, which Unity also calls, are never sent.
        /// </summary>
        public static void Frame()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            frameCount++;
            StepPhysics();
            List<Behaviour> _behaviours = Live<Behaviour>();
            foreach (var _behaviour in _behaviours.Where(b => !b.started))
            {
                if (!_behaviour.isActiveAndEnabled || _behaviour.destroyed) continue;
                _behaviour.started = true;
                Send(_behaviour, "Start");
            }
            foreach (var _behaviour in _behaviours.Where(b => b.started))
            {
                if (_behaviour.isActiveAndEnabled && !_behaviour.destroyed) Send(_behaviour, "Update");
            }
            var _due = waits.Where(w => w.ready()).ToList();
            foreach (var _wait in _due)
            {
                waits.Remove(_wait);
            }
            foreach (var _wait in _due)
            {
                Call(_wait.then);
            }
        }

        public static void Reset()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            foreach (var _gameObject in objects.ToList())
            {
                Remove(_gameObject);
            }
            waits.Clear();
            overlaps.Clear();
            frameCount = 0;
            Debug.exceptions.Clear();
        }

        internal static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
            }
        }

        internal static List<T> Live<T>()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();
        }

        internal static void Remove(GameObject gameObject)
        {
            gameObject.destroyed = true;
            objects.Remove(gameObject);
            foreach (var _component in gameObject.components)
            {
                _component.destroyed = true;
            }
            foreach (var _child in gameObject.transform.children)
            {
                Remove(_child.gameObject);
            }
        }

        private static void Send(Component component, string method)
        {
            MethodInfo _method = component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (_method != null) Call(() => _method.Invoke(component, null));
        }

        /// <summary>
        /// Awake, once, for every component of an active object in this hierarchy.
        /// </summary>
        internal static void Wake(GameObject gameObject)
        {
            if (building > 0 || !gameObject.activeInHierarchy) return;
            foreach (var _component in gameObject.components.Where(c => !c.awoken).ToList())
            {
                _component.awoken = true;
                Send(_component, "Awake");
            }
            foreach (var _child in gameObject.transform.children.ToList())
            {
                Wake(_child.gameObject);
            }
        }

        internal static void LoadScene(int sceneBuildIndex)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            foreach (var _root in objects.Where(o => o.transform.parent == null && !o.persistent).ToList())
            {
                Object.Destroy(_root);
            }
            building++;
            SceneManager.buildScenes[sceneBuildIndex].build();
            building--;
            Debug.Log("scene " + SceneManager.buildScenes[sceneBuildIndex].name);
            foreach (var _root in objects.Where(o => o.transform.parent == null).ToList())
            {
                Wake(_root);
            }
        }

        /// <summary>
        /// Runs a coroutine to its next yield, then waits as Unity does for what it yielded.
        /// </summary>
        internal static void Step(Component owner, IEnumerator routine, Coroutine coroutine)
        {
            bool _more = false;
            // Only destruction of the owner ends the coroutine; Unity also stops a behaviour's
            // coroutines when its object is deactivated.
            if (!owner.destroyed) Call(() => _more = routine.MoveNext());
            if (!_more)
            {
                coroutine.done = true;
                return;
            }
            Func<bool> _ready;
            switch (routine.Current)
            {
                case WaitForSeconds _wait:
                    float _at = Time.time + _wait.seconds;
                    _ready = () => Time.time >= _at;
                    break;
                case Coroutine _other:
                    _ready = () => _other.done;
                    break;
                case AsyncOperation _operation:
                    _ready = () => _operation.isDone;
                    break;
                default:
                    int _frame = frameCount;
                    _ready = () => frameCount > _frame;
                    break;
            }
            When(_ready, () => Step(owner, routine, coroutine));
        }

        private static void StepPhysics()
        {
            foreach (var _body in Live<Rigidbody2D>())
            {
                _body.transform.position += (Vector3)(_body.velocity * Time.deltaTime);
            }
            var _colliders = Live<Collider2D>();
            for (int i = 0; i < _colliders.Count; i++)
            {
                for (int j = i + 1; j < _colliders.Count; j++)
                {
                    Collider2D a = _colliders[i], b = _colliders[j];
                    // A pair counts only when one collider is a trigger, and neither needs a
                    // Rigidbody2D, unlike Unity. Enter is sent once per continuous overlap, and
                    // OnTriggerStay2D and OnTriggerExit2D are never sent.
                    if (!(a.isTrigger || b.isTrigger) || !a.Overlaps(b.transform.position, b.radius))
                    {
                        overlaps.Remove((a, b));
                    }
                    else if (overlaps.Add((a, b)))
                    {
                        a.gameObject.SendMessage("OnTriggerEnter2D", b);
                        b.gameObject.SendMessage("OnTriggerEnter2D", a);
                    }
                }
            }
        }

        /// <summary>
        /// Instantiate: copies the hierarchy and the serialized fields, pointing references inside
        /// the original at their copies.
        /// </summary>
        internal static GameObject Copy(GameObject original, Transform parent)
        {
            var _copies = new Dictionary<Object, Object>();
            building++;
            GameObject _copy = Clone(original, parent, _copies);
            foreach (var _pair in _copies.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                foreach (var _field in SerializedFields(_pair.Key.GetType()))
                {
                    _field.SetValue(_pair.Value, Repoint(_field.GetValue(_pair.Key), _copies));
                }
            }
            building--;
            _copy.name = original.name + "(Clone)";
            Wake(_copy);
            return _copy;
        }

        private static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            var _copy = new GameObject(original.name) { tag = original.tag };
            _copy.SetActive(original.activeSelf);
            _copy.transform.SetParent(parent);
            _copy.transform.localPosition = original.transform.localPosition;
            _copy.transform.localScale = original.transform.localScale;
            copies[original] = _copy;
            copies[original.transform] = _copy.transform;
            foreach (var _component in original.components.Skip(1))
            {
                copies[_component] = _copy.AddComponent(_component.GetType());
            }
            foreach (var _child in original.transform.children)
            {
                Clone(_child.gameObject, _copy.transform, copies);
            }
            return _copy;
        }

        private static object Repoint(object value, Dictionary<Object, Object> copies)
        {
            if (value is Object _object && copies.TryGetValue(_object, out var _copy)) return _copy;
            // Arrays and non-Object class instances stay shared with the original, where Unity
            // gives the copy its own. Lists are rebuilt with each element repointed, so a copied
            // player's skills list is new but holds the same skill assets.
            if (!(value is IList _list) || value is Array) return value;
            var _newList = (IList)Activator.CreateInstance(value.GetType());
            foreach (var _item in _list)
            {
                _newList.Add(Repoint(_item, copies));
            }
            return _newList;
        }

        /// <summary>
        /// The fields Unity's serializer keeps: public or [SerializeField], below Component.
        /// </summary>
        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (; type != typeof(Component) && type != typeof(Object); type = type.BaseType)
            {
                foreach (var _field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (_field.IsPublic || _field.IsDefined(typeof(SerializeField))) yield return _field;
                }
            }
        }

        /// <summary>
        /// As Unity's serializer does, a new component or asset gets empty lists, arrays, strings
        /// and events instead of null.
        /// </summary>
        internal static void FillEmpty(Object obj)
        {
            foreach (var _field in SerializedFields(obj.GetType()).Where(f => f.GetValue(obj) == null))
            {
                Type _type = _field.FieldType;
                if (_type == typeof(string)) _field.SetValue(obj, "");
                else if (_type.IsArray) _field.SetValue(obj, Array.CreateInstance(_type.GetElementType(), 0));
                else if (typeof(UnityEventBase).IsAssignableFrom(_type) || (_type.IsGenericType && _type.GetGenericTypeDefinition() == typeof(List<>)))
                {
                    _field.SetValue(obj, Activator.CreateInstance(_type));
                }
            }
        }
    }
}
