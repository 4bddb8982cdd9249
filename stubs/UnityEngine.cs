// Stand-in for the part of the Unity engine that the scripts call. It renders nothing: it keeps the
// objects, components and state that the scripts read and write, and runs the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

#pragma warning disable CS0660, CS0661
namespace UnityEngine
{
    public class Object
    {
        static int lastInstanceID;
        internal readonly int instanceID = ++lastInstanceID;
        internal bool destroyed;
        public string name;

        public static implicit operator bool(Object obj)
        {
            return !(obj is null) && !obj.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (!a || !b)
            {
                return !a && !b;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Destruction is immediate in this stub and sends no OnDisable or OnDestroy; Unity
        /// destroys at the end of the frame and sends both to the scripts.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                gameObject.transform.parent?.children.Remove(gameObject.transform);
                gameObject.MarkDestroyed();
            }
            else if (obj is Component component)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
        }

        // A deep copy of the hierarchy; references into it point at the copies.
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject clone = CopyObjects(original, copies);
            clone.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in copies.ToList())
            {
                if (pair.Key is GameObject source)
                {
                    foreach (Component component in source.components)
                    {
                        Component copy = ((GameObject)pair.Value).AddComponentSilently(component.GetType());
                        copies[component] = copy;
                    }
                }
            }
            foreach (KeyValuePair<Object, Object> pair in copies)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, copies);
                }
            }
            clone.transform.SetParent(parent);
            if (clone.activeInHierarchy)
            {
                EngineLoop.Activate(clone);
            }
            return clone;
        }

        static GameObject CopyObjects(GameObject original, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(original.name);
            copy.tag = original.tag;
            copy.active = original.active;
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (Transform child in original.transform.children)
            {
                GameObject childCopy = CopyObjects(child.gameObject, copies);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static void CopyFields(Object source, Object target, Dictionary<Object, Object> copies)
        {
            // Only public instance fields are carried over in this stub; Unity's Instantiate also
            // copies private fields marked SerializeField.
            foreach (FieldInfo field in source.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object value = field.GetValue(source);
                if (value is IList list && field.FieldType.IsGenericType)
                {
                    IList listCopy = (IList)Activator.CreateInstance(field.FieldType);
                    foreach (object item in list)
                    {
                        listCopy.Add(item is Object obj && copies.ContainsKey(obj) ? copies[obj] : item);
                    }
                    value = listCopy;
                }
                else if (value is Object obj && copies.ContainsKey(obj))
                {
                    value = copies[obj];
                }
                field.SetValue(target, value);
            }
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            EngineLoop.objects.Add(this);
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            active = value;
            if (activeInHierarchy && !wasActive)
            {
                EngineLoop.Activate(this);
            }
            else if (wasActive && !activeInHierarchy)
            {
                EngineLoop.Deactivate(this);
            }
        }

        internal void MarkDestroyed()
        {
            destroyed = true;
            EngineLoop.objects.Remove(this);
            foreach (Component component in components)
            {
                component.destroyed = true;
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.MarkDestroyed();
            }
        }

        internal Component AddComponentSilently(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            component.name = name;
            components.Add(component);
            if (component is Behaviour behaviour)
            {
                EngineLoop.behaviours.Add(behaviour);
            }
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            Component component = AddComponentSilently(typeof(T));
            if (activeInHierarchy && component is Behaviour behaviour)
            {
                EngineLoop.Wake(behaviour);
            }
            return (T)component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        // Self first, then depth first; objects that are not active are left out.
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            if (activeInHierarchy)
            {
                CollectInChildren(found);
            }
            return found.ToArray();
        }

        void CollectInChildren<T>(List<T> found)
        {
            found.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children)
            {
                if (child.gameObject.active)
                {
                    child.gameObject.CollectInChildren(found);
                }
            }
        }

        public T GetComponentInParent<T>()
        {
            return GetComponentsInParent<T>().FirstOrDefault();
        }

        // Self, then the nearest parent to the farthest.
        public T[] GetComponentsInParent<T>()
        {
            List<T> found = new List<T>();
            for (Transform current = transform; !(current is null); current = current.parent)
            {
                found.AddRange(current.gameObject.components.OfType<T>());
            }
            return found.ToArray();
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that no active object carries gives null, as in Unity, but an undefined tag
            // also gives null here, where Unity throws.
            return EngineLoop.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }

        public T[] GetComponentsInParent<T>()
        {
            return gameObject.GetComponentsInParent<T>();
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentTransform; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetAsLastSibling()
        {
            // With no parent this throws NullReferenceException in this stub; Unity moves a root
            // object to the end of the scene's root order.
            parentTransform.children.Remove(this);
            parentTransform.children.Add(this);
        }

        public void SetParent(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field in this stub: changing it sends neither OnEnable nor OnDisable, while
        /// Unity's enabled property sends them on an active object.
        /// </summary>
        public bool enabled = true;
        internal bool awoken;
        internal bool started;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + gameObject.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine();
            coroutine.owner = this;
            coroutine.routine = routine;
            coroutine.startFrame = EngineLoop.frameCount;
            if (coroutine.Step())
            {
                EngineLoop.coroutines.Add(coroutine);
            }
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine.stopped = true;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int startFrame;
        internal bool stopped;

        internal bool IsWaiting()
        {
            object current = routine.Current;
            return startFrame == EngineLoop.frameCount
                || (current is WaitUntil waitUntil && !waitUntil.predicate())
                || (current is AsyncOperation operation && !operation.isDone);
        }

        // Runs the routine to its next yield; false once it has ended.
        internal bool Step()
        {
            try
            {
                return !stopped && routine.MoveNext();
            }
            catch (Exception exception)
            {
                EngineLoop.Print(exception);
                return false;
            }
        }
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    public class AsyncOperation
    {
        internal Task task;
        internal bool isDone;
        public event Action<AsyncOperation> completed;

        internal void Finish()
        {
            isDone = true;
            completed?.Invoke(this);
        }
    }

    // The host's side of the engine: the frame loop and the messages it sends to the scripts.
    public static class EngineLoop
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Behaviour> behaviours = new List<Behaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<AsyncOperation> operations = new List<AsyncOperation>();
        // Animation events, sent after the next frame's Update as the animation update does.
        internal static List<Action> nextFrame = new List<Action>();
        internal static int frameCount;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public static IEnumerable<GameObject> roots
        {
            get { return objects.Where(o => o.transform.parent is null).ToList(); }
        }

        public static void Reset()
        {
            objects = new List<GameObject>();
            behaviours = new List<Behaviour>();
            coroutines = new List<Coroutine>();
            operations = new List<AsyncOperation>();
            nextFrame = new List<Action>();
            Input.axes.Clear();
            Input.mousePosition = new Vector3(0, 0, 0);
            Cursor.visible = true;
            Screen.SetResolution(1280, 720, false);
        }

        public static void RunFrame(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime;
            foreach (AsyncOperation operation in operations.Where(o => o.task.IsCompleted).ToList())
            {
                operations.Remove(operation);
                Call(operation.Finish);
            }
            List<Action> animationEvents = nextFrame;
            nextFrame = new List<Action>();
            for (int i = 0; i < behaviours.Count; i++)
            {
                Behaviour behaviour = behaviours[i];
                if (Runs(behaviour) && !behaviour.started)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            SendToStarted("Update");
            animationEvents.ForEach(Call);
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (coroutine.stopped || !coroutine.owner || !coroutine.owner.gameObject.activeInHierarchy || (!coroutine.IsWaiting() && !coroutine.Step()))
                {
                    coroutines.Remove(coroutine);
                }
            }
            SendToStarted("LateUpdate");
            behaviours.RemoveAll(b => b.destroyed);
        }

        static bool Runs(Behaviour behaviour)
        {
            return !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        static void SendToStarted(string message)
        {
            foreach (Behaviour behaviour in behaviours.ToList())
            {
                if (Runs(behaviour) && behaviour.started)
                {
                    Send(behaviour, message);
                }
            }
        }

        internal static void Wake(Behaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            if (behaviour.enabled)
            {
                Send(behaviour, "OnEnable");
            }
        }

        internal static void Activate(GameObject gameObject)
        {
            foreach (Behaviour behaviour in gameObject.components.OfType<Behaviour>().ToList())
            {
                Wake(behaviour);
            }
            foreach (Transform child in gameObject.transform.children.ToList())
            {
                if (child.gameObject.active)
                {
                    Activate(child.gameObject);
                }
            }
        }

        internal static void Deactivate(GameObject gameObject)
        {
            foreach (Behaviour behaviour in gameObject.components.OfType<Behaviour>().ToList())
            {
                coroutines.ForEach(c => c.stopped |= c.owner == behaviour);
                if (behaviour.enabled)
                {
                    Send(behaviour, "OnDisable");
                }
            }
            foreach (Transform child in gameObject.transform.children.ToList())
            {
                if (child.gameObject.active)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        // Calls the script's method of that name, if it has one, as Unity's messages do.
        internal static void Send(Component target, string message)
        {
            Type type = target.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type current = type; current != null && method == null; current = current.BaseType)
                {
                    method = current.GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[(type, message)] = method;
            }
            if (method != null)
            {
                Call(() => method.Invoke(target, null));
            }
        }

        // A script's exception is printed and the loop goes on.
        internal static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                Print(exception);
            }
        }

        internal static void Print(Exception exception)
        {
            if (exception is TargetInvocationException && exception.InnerException != null)
            {
                exception = exception.InnerException;
            }
            string where = (exception.StackTrace ?? "").Split('\n')[0].Trim();
            Console.WriteLine(exception.GetType().Name + ": " + exception.Message + " " + where);
        }
    }

    public static class Input
    {
        // What the host pressed this frame, by axis name.
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;

        public static float GetAxis(string axisName)
        {
            // An axis that has not been set gives 0 in this stub; Unity throws ArgumentException
            // for an axis not set up in the input manager.
            return axes.TryGetValue(axisName, out float value) ? value : 0f;
        }
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public enum FullScreenMode
    {
        FullScreenWindow,
        Windowed
    }

    public struct Resolution
    {
        public int width;
        public int height;

        public override string ToString()
        {
            return width + " x " + height;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static FullScreenMode fullScreenMode = FullScreenMode.Windowed;

        // The monitor.
        public static Resolution currentResolution
        {
            // Always 1920 x 1080 in this stub; Unity reports the monitor's real current mode.
            get { return new Resolution { width = 1920, height = 1080 }; }
        }

        public static bool fullScreen
        {
            get { return fullScreenMode != FullScreenMode.Windowed; }
            set
            {
                if (!value)
                {
                    fullScreenMode = FullScreenMode.Windowed;
                }
                else if (fullScreenMode == FullScreenMode.Windowed)
                {
                    fullScreenMode = FullScreenMode.FullScreenWindow;
                }
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The size and mode change at once in this stub; Unity applies a resolution change
            // only after the current frame ends.
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Application
    {
        static string streamingAssets;

        // A StreamingAssets folder beside the binary, unless set elsewhere.
        public static string streamingAssetsPath
        {
            get
            {
                // Unity's streamingAssetsPath is read-only and creates no folder; in this stub it
                // can be set, and each read creates the folder.
                string path = streamingAssets ?? Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
                Directory.CreateDirectory(path);
                return path;
            }
            set { streamingAssets = value; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Mathf
    {
        public static float Floor(float f)
        {
            return (float)Math.Floor(f);
        }

        public static int RoundToInt(float f)
        {
            return (int)Math.Round(f);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString()
        {
            return "(" + x.ToString("0.##", CultureInfo.InvariantCulture) + ", " + y.ToString("0.##", CultureInfo.InvariantCulture) + ")";
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static bool operator ==(Vector3 a, Vector3 b)
        {
            // Exact comparison in this stub; Unity's Vector3 == is also true for vectors that lie
            // within a tiny distance of each other.
            return a.x == b.x && a.y == b.y && a.z == b.z;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }
    }

    public static class Resources
    {
        // Every live object of the type, inactive ones too.
        public static T[] FindObjectsOfTypeAll<T>()
        {
            // Only components on scene objects are found in this stub; Unity also returns loaded
            // assets and GameObjects.
            return EngineLoop.objects.SelectMany(o => o.components.OfType<T>()).ToArray();
        }
    }

    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        internal Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            ints = new Dictionary<string, int>(source.ints);
        }

        public void SetInt(string propertyName, int value)
        {
            ints[propertyName] = value;
        }

        public int GetInt(string propertyName)
        {
            return ints.TryGetValue(propertyName, out int value) ? value : 0;
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        // The animation event that a bool's new value sends when its clip ends, named by the scene.
        public readonly Dictionary<(string, bool), string> animationEvents = new Dictionary<(string, bool), string>();

        public bool GetBool(string name)
        {
            // An unknown parameter gives false silently in this stub; Unity also logs a warning
            // that the parameter does not exist.
            return bools.TryGetValue(name, out bool value) && value;
        }

        public void SetBool(string name, bool value)
        {
            bool changed = GetBool(name) != value;
            bools[name] = value;
            if (changed && animationEvents.TryGetValue((name, value), out string message))
            {
                EngineLoop.nextFrame.Add(() =>
                {
                    foreach (Component component in gameObject.components.ToList())
                    {
                        EngineLoop.Send(component, message);
                    }
                });
            }
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new PublicFieldsResolver(),
            Converters = { new ObjectReferenceConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj, settings);
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        class PublicFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return objectType.GetFields(BindingFlags.Public | BindingFlags.Instance).Cast<MemberInfo>().ToList();
            }
        }

        // An engine object is written as its instance id and read back as null.
        class ObjectReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("instanceID");
                writer.WriteValue(((Object)value).instanceID);
                writer.WriteEndObject();
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                reader.Skip();
                return null;
            }
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum CompareFunction
    {
        NotEqual = 6
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> listeners = new List<Action>();

        public void AddListener(Action call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            listeners.ToList().ForEach(l => l());
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<Action<T0>> listeners = new List<Action<T0>>();

        public void AddListener(Action<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            listeners.ToList().ForEach(l => l(arg0));
        }
    }
}
