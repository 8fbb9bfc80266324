// Engine stand-in: a plain replacement for the game engine's core classes, not the engine. It holds
// only what the scripts in src/ and the scene code call: objects, components and transforms, the frame
// loop (Awake, Start, Update, coroutines), Instantiate and Destroy, Resources and a few statics. There
// is no window, renderer or sound device; the Player (Player.cs) runs the scene from standard input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 one => new Vector2(1, 1);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black => new Color(0, 0, 0);
        public static Color white => new Color(1, 1, 1);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public class Object
    {
        public string name = string.Empty;

        /// <summary>Clones a GameObject's whole hierarchy; see Player.Clone.</summary>
        public static Object Instantiate(Object original) => Player.Clone((GameObject)original);

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) => Player.destroyed.Add((GameObject)obj);
    }

    public class GameObject : Object
    {
        internal bool active = true;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            // Every new object gets a RectTransform here, whereas Unity gives a plain Transform to
            // objects outside the UI.
            transform = AddComponent<RectTransform>();
            Player.roots.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b)
                Player.behaviours.Add(b);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>()
        {
            if (!activeInHierarchy)
                return new T[0];
            return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            if (value)
                Player.AwakeTree(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation;
        public Vector3 localScale = Vector3.one;

        public Transform parent => parentTransform;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Only direct children are matched, by exact name. Unity's Find, which FindChild stands
        /// for, also follows a path such as "a/b".
        /// </summary>
        public Transform FindChild(string name) => children.FirstOrDefault(c => c.gameObject.name == name);

        /// <summary>
        /// Local position, rotation and scale are left unchanged. Unity's SetParent keeps the world
        /// position by default by adjusting these local values.
        /// </summary>
        public void SetParent(Transform p)
        {
            Detach();
            parentTransform = p;
            if (p != null)
                p.children.Add(this);
            else
                Player.roots.Add(gameObject);
        }

        internal void Detach()
        {
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            else
                Player.roots.Remove(gameObject);
        }

        public void SetAsLastSibling()
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform.children.Add(this);
            }
        }

        /// <summary>Enumerates a copy, so a loop may move or destroy the children.</summary>
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
        public Vector2 anchorMin;
        public Vector2 anchorMax;
        public Vector2 pivot;
        float anchoredZ;

        public Vector3 anchoredPosition3D
        {
            get => new Vector3(anchoredPosition.x, anchoredPosition.y, anchoredZ);
            set { anchoredPosition = new Vector2(value.x, value.y); anchoredZ = value.z; }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Player.StartCoroutine(routine);
    }

    public sealed class Coroutine
    {
    }

    public class Camera : MonoBehaviour
    {
        /// <summary>
        /// Returns the first registered Camera behaviour, whatever its tag or state. Unity returns
        /// an enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => (Camera)Player.behaviours.FirstOrDefault(b => b is Camera);
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : MonoBehaviour
    {
        /// <summary>
        /// Only prints the clip's name; unlike Unity, no sound plays.
        /// </summary>
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("PlayOneShot " + clip.name);
    }

    public class Texture2D : Object
    {
        public int width;
        public int height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Rect rect;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = texture.name, rect = rect };
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        /// <summary>A folder inside the program's output folder.</summary>
        public static string dataPath => Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "Data")).FullName;

        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public static class Screen
    {
        public static int width;
        public static int height;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>For the scene code: keeps a prefab out of the scene under the name Load finds it by.</summary>
        public static void Register(string name, GameObject prefab)
        {
            prefab.transform.Detach();
            prefabs[name] = prefab;
        }

        /// <summary>
        /// The type argument is ignored and only registered names are found. Unity loads assets
        /// from Resources folders and returns null for an asset that is not of the requested type.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance) => prefabs.TryGetValue(path, out GameObject p) ? p : null;
    }
}
