// Stand-in for the Unity engine (UnityEngine and UnityEngine.SceneManagement): not the engine, only
// the members the game's scripts call, with Unity's behaviour for them, and a frame loop (Host) so
// the scripts really run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    [Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8 }
    public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad, AfterAssembliesLoaded }
    public enum KeyCode { None, Slash }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeLoadType loadType;
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType = RuntimeInitializeLoadType.AfterSceneLoad) { this.loadType = loadType; }
    }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName, int order = 0) { } }
    public class SerializeField : Attribute { }

    /// <summary>The host's side of the stand-in: start-up methods, the frame loop and held keys.</summary>
    public static class Host
    {
        internal static List<GameObject> sObjects = new List<GameObject>();
        internal static List<Coroutine> sCoroutines = new List<Coroutine>();
        internal static List<Object> sToDestroy = new List<Object>();
        internal static int sSceneToLoad = -1;
        public static bool sHasQuit;

        /// <summary>Runs the assembly's AfterAssembliesLoaded, then its BeforeSceneLoad methods.</summary>
        public static void RunStartupMethods(Assembly assembly)
        {
            foreach (var loadType in new[] { RuntimeInitializeLoadType.AfterAssembliesLoaded, RuntimeInitializeLoadType.BeforeSceneLoad })
                foreach (var method in assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
                    if (method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()?.loadType == loadType)
                        method.Invoke(null, null);
        }

        public static void HoldKey(KeyCode key, bool held)
        {
            if (held) Input.sHeld.Add(key); else Input.sHeld.Remove(key);
        }

        /// <summary>One frame: a pending scene load, Start, Update, coroutines, then destruction.</summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            Time.deltaTime = Time.unscaledDeltaTime = deltaTime;
            if (sSceneToLoad >= 0)
                SceneManager.DoLoad();
            // Coroutines started during this frame resume from the next one.
            var coroutines = sCoroutines.ToList();

            // Only activeSelf is checked, and Transform.parent is a plain field, so a child of an
            // inactive object still gets Start, Update and its coroutines, whereas Unity goes by
            // activeInHierarchy.
            var behaviours = sObjects.Where(go => go.activeSelf).SelectMany(go => go.Components.OfType<MonoBehaviour>()).ToList();
            foreach (var mb in behaviours.Where(mb => !mb.mStarted))
            {
                if (mb.isActiveAndEnabled) { mb.mStarted = true; mb.SendMessage("Start"); }
            }
            foreach (var mb in behaviours.Where(mb => mb.mStarted))
                if (mb.isActiveAndEnabled) mb.SendMessage("Update");

            foreach (var co in coroutines)
                co.Advance(deltaTime);
            sCoroutines.RemoveAll(co => co.mDone);

            while (sToDestroy.Count > 0)
            {
                var obj = sToDestroy[0];
                sToDestroy.RemoveAt(0);
                obj.DestroyNow();
            }
        }
    }

    public class Object
    {
        public string name;
        public HideFlags hideFlags;
        internal bool mDestroyed;
        internal bool mKeepOnLoad;

        static bool IsNull(Object o) { return (object)o == null || o.mDestroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return this == other as Object; }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>The object goes at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj) Host.sToDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // Marks the object even when its transform has a parent, whereas Unity keeps only root
            // objects.
            var go = target as GameObject ?? ((Component)target).gameObject;
            go.mKeepOnLoad = true;
        }

        internal virtual void DestroyNow() { mDestroyed = true; }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> mComponents = new List<Component>();
        bool mActive = true;
        public Transform transform;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.sObjects.Add(this);
        }

        internal IEnumerable<Component> Components { get { return mComponents.Where(c => c); } }
        public bool activeSelf { get { return mActive; } }
        public GameObject gameObject { get { return this; } }

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            component.name = name;
            mComponents.Add(component);
            if (mActive)
                (component as Behaviour)?.Activate();
            return component;
        }

        public T GetComponent<T>() { return Components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return Components.OfType<T>().ToArray(); }

        /// <summary>Awake on the first activation, then OnEnable; deactivating sends OnDisable and stops coroutines.</summary>
        public void SetActive(bool value)
        {
            if (mActive == value || mDestroyed)
                return;
            mActive = value;
            foreach (var behaviour in GetComponents<Behaviour>())
            {
                if (value)
                    behaviour.Activate();
                else if (behaviour.enabled)
                    behaviour.Deactivate();
            }
        }

        internal override void DestroyNow()
        {
            if (mDestroyed)
                return;
            foreach (var component in Components.ToList())
                component.DestroyNow();
            base.DestroyNow();
            Host.sObjects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localScale = Vector3.one;
        public Vector3 localPosition;
    }

    public class Behaviour : Component
    {
        bool mEnabled = true;
        internal bool mAwoken;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value) return;
                mEnabled = value;
                if (!gameObject.activeSelf || !mAwoken) return;
                if (value) SendMessage("OnEnable"); else Deactivate();
            }
        }
        public bool isActiveAndEnabled { get { return this && mEnabled && gameObject.activeSelf; } }

        internal void Activate()
        {
            if (!mAwoken) { mAwoken = true; SendMessage("Awake"); }
            if (isActiveAndEnabled) SendMessage("OnEnable");
        }

        internal virtual void Deactivate() { SendMessage("OnDisable"); }

        internal override void DestroyNow()
        {
            if (mDestroyed) return;
            if (isActiveAndEnabled && mAwoken) Deactivate();
            if (mAwoken) SendMessage("OnDestroy");
            base.DestroyNow();
        }

        /// <summary>Calls the named message method, private or inherited, when the script has one.</summary>
        internal void SendMessage(string message)
        {
            for (Type type = GetType(); type != null; type = type.BaseType)
            {
                var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null) { method.Invoke(this, null); return; }
            }
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour mOwner;
        internal IEnumerator mRoutine;
        internal float mWait;
        internal bool mDone;

        internal void MoveNext()
        {
            if (!mRoutine.MoveNext()) { mDone = true; return; }
            // Only WaitForSeconds delays; a yielded Coroutine or any other value resumes on the
            // next frame, whereas Unity waits for a yielded Coroutine to finish.
            var wait = mRoutine.Current as WaitForSeconds;
            mWait = wait != null ? wait.mSeconds : 0f;
        }

        internal void Advance(float deltaTime)
        {
            if (mDone || !mOwner || !mOwner.gameObject.activeSelf) { mDone = true; return; }
            mWait -= deltaTime;
            if (mWait <= 0f) MoveNext();
        }
    }

    public class WaitForSeconds
    {
        internal float mSeconds;
        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool mStarted;

        /// <summary>Runs the routine up to its first yield now; the frame loop resumes it after Update.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Starts even on an inactive object, where Unity refuses to start the coroutine.
            var co = new Coroutine { mOwner = this, mRoutine = routine };
            Host.sCoroutines.Add(co);
            co.MoveNext();
            return co;
        }

        public void StopCoroutine(Coroutine routine) { routine.mDone = true; }

        public void StopAllCoroutines()
        {
            foreach (var co in Host.sCoroutines.Where(co => co.mOwner == this))
                co.mDone = true;
        }

        internal override void Deactivate()
        {
            base.Deactivate();
            if (!gameObject.activeSelf) StopAllCoroutines();
        }

        internal override void DestroyNow()
        {
            base.DestroyNow();
            StopAllCoroutines();
        }
    }

    [Serializable]
    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp(t, 0f, 1f);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
        public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
    }

    [Serializable]
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 operator *(Vector3 v, float d) { return new Vector3(v.x * d, v.y * d, v.z * d); }
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Mathf
    {
        public static int Max(int a, int b) { return Math.Max(a, b); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp(t, 0f, 1f); }
    }

    public static class Random
    {
        static System.Random sRandom = new System.Random();
        /// <summary>The maximum is excluded.</summary>
        public static int Range(int min, int max) { return max <= min ? min : sRandom.Next(min, max); }
        /// <summary>The maximum is included.</summary>
        public static float Range(float min, float max) { return min + (float)sRandom.NextDouble() * (max - min); }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float unscaledDeltaTime;
    }

    public static class Input
    {
        internal static HashSet<KeyCode> sHeld = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) { return sHeld.Contains(key); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    /// <summary>Kept in a file in persistentDataPath: read at first use, written by Save.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> sPrefs;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Prefs
        {
            get
            {
                if (sPrefs == null)
                {
                    sPrefs = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (var line in File.ReadAllLines(FilePath))
                            sPrefs[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
                }
                return sPrefs;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { string v; return Prefs.TryGetValue(key, out v) ? int.Parse(v) : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { string v; return Prefs.TryGetValue(key, out v) ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : defaultValue; }
        public static void SetInt(string key, int value) { Prefs[key] = value.ToString(); }
        public static void SetFloat(string key, float value) { Prefs[key] = value.ToString("R", System.Globalization.CultureInfo.InvariantCulture); }
        /// <summary>
        /// Only this call writes the file; Unity also writes prefs when the application quits,
        /// which Quit does not do here.
        /// </summary>
        public static void Save() { File.WriteAllLines(FilePath, Prefs.Select(p => p.Key + "=" + p.Value)); }
    }

    public static class Application
    {
        /// <summary>Set by the host.</summary>
        public static string persistentDataPath = ".";
        /// <summary>
        /// Fixed values: a desktop player outside the editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }
        public static int targetFrameRate = -1;
        /// <summary>
        /// Only sets the flag; Step keeps running, whereas Unity shuts the player down.
        /// </summary>
        public static void Quit() { Host.sHasQuit = true; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    /// <summary>A desktop screen of 1920 x 1080.</summary>
    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
        public static bool fullScreen = true;
        public static float dpi = 96f;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
        /// <summary>
        /// A fixed list that includes a repeat and is out of width order; Unity reports the
        /// display's own modes.
        /// </summary>
        public static Resolution[] resolutions = {
            new Resolution { width = 1280, height = 720 }, new Resolution { width = 1920, height = 1080 },
            new Resolution { width = 1280, height = 720 }, new Resolution { width = 1600, height = 900 } };

        /// <summary>
        /// Takes effect at once, whereas Unity switches at the end of the frame.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    /// <summary>Reads files under the Resources folder beside the game assembly; a path is given without its extension.</summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null)
                return null;
            if (file.EndsWith(".txt"))
                return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            // Any file other than .txt becomes an empty AudioClip holding only a name; Unity
            // returns the asset's own type.
            return new AudioClip { name = Path.GetFileName(path) };
        }
    }

    public class TextAsset : Object { public string text; }
    public class AudioClip : Object { }
    public class Mesh : Object { }

    public class Texture2D : Object
    {
        Color[] mPixels;
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; mPixels = new Color[width * height]; }
        public void SetPixel(int x, int y, Color color) { mPixels[y * width + x] = color; }
        /// <summary>
        /// Coordinates outside the texture throw, whereas Unity clamps or repeats them according to
        /// the wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) { return mPixels[y * width + x]; }
        public void Apply() { }
    }

    public class Material : Object
    {
        Dictionary<string, Texture2D> mTextures = new Dictionary<string, Texture2D>();
        public void SetTexture(string name, Texture2D texture) { mTextures[name] = texture; }
        public Texture2D GetTexture(string name) { Texture2D t; return mTextures.TryGetValue(name, out t) ? t : null; }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Every one-shot played, with its volume scale.</summary>
        public List<KeyValuePair<AudioClip, float>> oneShots = new List<KeyValuePair<AudioClip, float>>();
        public float pitch = 1f;
        public float volume = 1f;
        public AudioClip clip;
        public bool loop;
        /// <summary>
        /// A plain field: it stays true until Stop, whereas Unity's isPlaying is read-only and
        /// turns false when a clip that does not loop ends.
        /// </summary>
        public bool isPlaying;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { oneShots.Add(new KeyValuePair<AudioClip, float>(clip, volumeScale)); }
    }

    /// <summary>Gives the object its own material instance on first use.</summary>
    public class Renderer : Component
    {
        Material mMaterial;
        public Material material { get { return mMaterial ?? (mMaterial = new Material()); } set { mMaterial = value; } }
    }

    public class SpriteRenderer : Renderer { public Color color = Color.white; }
    public class MeshFilter : Component { public Mesh mesh; }
    public class ParticleSystem : Component { }
    public class CanvasGroup : Component { public float alpha = 1f; }
    public class RectTransform : Transform { }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }
    public struct Scene { public int buildIndex; }

    /// <summary>Single scenes by build index; the load happens at the start of the next frame and sceneLoaded lets the host fill the scene.</summary>
    public static class SceneManager
    {
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static int sceneCount { get { return 1; } }

        public static void LoadScene(int sceneBuildIndex) { Host.sSceneToLoad = sceneBuildIndex; }
        /// <summary>
        /// Returns nothing and loads on the next frame just like LoadScene, whereas Unity returns
        /// an AsyncOperation.
        /// </summary>
        public static void LoadSceneAsync(int sceneBuildIndex) { Host.sSceneToLoad = sceneBuildIndex; }

        internal static void DoLoad()
        {
            int index = Host.sSceneToLoad;
            Host.sSceneToLoad = -1;
            foreach (var go in Host.sObjects.Where(go => !go.mKeepOnLoad).ToList())
                go.DestroyNow();
            if (sceneLoaded != null)
                sceneLoaded(new Scene { buildIndex = index }, LoadSceneMode.Single);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        List<UnityAction> mListeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { mListeners.Add(call); }
        public void Invoke() { foreach (var call in mListeners.ToList()) call(); }
    }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAs : Attribute { public FormerlySerializedAs(string oldName) { } }
}
