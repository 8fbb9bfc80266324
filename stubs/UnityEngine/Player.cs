// Engine stand-in: the frame loop and the player that runs the scene that the scene code built. It
// reads commands from standard input, one a line (click, type, choose, scroll, wait, screen, quit), and
// prints the screen as text. On a terminal frames run in real time between commands; with piped input
// they run only for the commands (one after each, `wait` for more) and nothing sleeps.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        static readonly List<(IEnumerator routine, int frame)> routines = new List<(IEnumerator, int)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int frame;
        static bool running;
        static bool piped;

        /// <summary>
        /// The frame step is fixed at 1/targetFrameRate, or 1/60 when that is unset, and
        /// Time.deltaTime is this step. Unity instead measures each frame's real duration.
        /// </summary>
        static float Step => 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);

        /// <summary>Runs the scene: a first frame, then the commands until quit or the end of the input.</summary>
        public static void Run()
        {
            piped = Console.IsInputRedirected;
            running = true;
            Frame();
            if (piped)
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    Console.WriteLine("> " + line);
                    if (!Command(line))
                        return;
                    Frame();
                }
                return;
            }
            var input = new BlockingCollection<string>();
            new Thread(() => { string l; while ((l = Console.ReadLine()) != null) input.Add(l); input.CompleteAdding(); }) { IsBackground = true }.Start();
            while (!input.IsCompleted)
            {
                while (input.TryTake(out string line))
                    if (!Command(line))
                        return;
                Frame();
                Thread.Sleep(TimeSpan.FromSeconds(Step));
            }
        }

        static void Frame()
        {
            Time.deltaTime = Step;
            if (++frame > 1)
                Time.time += Time.deltaTime;
            WWW.Poll(piped);
            if (frame == 1)
                roots.ToList().ForEach(AwakeTree);
            List<MonoBehaviour> list = behaviours.ToList();
            foreach (MonoBehaviour b in list.Where(b => !b.started && Live(b)))
            {
                b.started = true;
                Call(b, "Start");
            }
            // Only the object's active state and its place in the scene decide whether Update
            // runs. Unity also skips a behaviour whose own enabled flag is off.
            foreach (MonoBehaviour b in list.Where(b => b.started && Live(b)))
                Call(b, "Update");
            foreach (var r in routines.ToList())
            {
                // Any yielded value other than an unfinished WWW resumes on the next frame. Unity
                // instead honours wait instructions such as WaitForSeconds, which wait out their
                // time.
                if (r.frame == frame || (r.routine.Current is WWW w && !w.isDone))
                    continue;
                routines.Remove(r);
                if (Resume(r.routine))
                    routines.Add((r.routine, frame));
            }
            foreach (GameObject go in destroyed)
            {
                go.transform.Detach();
                foreach (MonoBehaviour b in Tree(go).SelectMany(g => g.components.OfType<MonoBehaviour>()))
                    behaviours.Remove(b);
            }
            destroyed.Clear();
        }

        /// <summary>The object and all below it, each before its children.</summary>
        internal static IEnumerable<GameObject> Tree(GameObject go) => new[] { go }.Concat(go.transform.children.SelectMany(c => Tree(c.gameObject)));

        static bool InScene(GameObject go)
        {
            Transform t = go.transform;
            while (t.parent != null)
                t = t.parent;
            return roots.Contains(t.gameObject);
        }

        static bool Live(MonoBehaviour b) => b.gameObject.activeInHierarchy && InScene(b.gameObject);

        /// <summary>Awake, once, for each behaviour of the tree that is active in the scene.</summary>
        internal static void AwakeTree(GameObject go)
        {
            if (!running || !go.activeInHierarchy || !InScene(go))
                return;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            foreach (Transform c in go.transform)
                AwakeTree(c.gameObject);
        }

        static void Call(MonoBehaviour b, string name)
        {
            if (!methods.TryGetValue((b.GetType(), name), out MethodInfo m))
                methods[(b.GetType(), name)] = m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try
            {
                m?.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static Coroutine StartCoroutine(IEnumerator routine)
        {
            if (Resume(routine))
                routines.Add((routine, frame));
            // The returned Coroutine is a new object with no link to the routine. In Unity the
            // handle can be yielded to wait for the routine or passed to StopCoroutine; here
            // yielding it only waits one frame.
            return new Coroutine();
        }

        /// <summary>Runs a coroutine up to its next yield; false when it ended or threw.</summary>
        static bool Resume(IEnumerator routine)
        {
            try
            {
                return routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
        }

        /// <summary>
        /// Clones the hierarchy with its names, active flags, components and their field values. A
        /// GameObject or Component field, or an event listener, that points inside the original points
        /// at the clone's own part.
        /// </summary>
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                if (!(pair.Key is Component from))
                    continue;
                for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                {
                    // Every instance field is copied, including private and non-serialized ones,
                    // and runtime event listeners are retargeted. Unity's Instantiate copies
                    // serialized data only, so runtime-added listeners are not carried over.
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.Name == nameof(Transform.parentTransform) || f.Name == nameof(Transform.children))
                            continue;
                        object v = f.GetValue(from);
                        if (v != null && map.TryGetValue(v, out object mapped))
                            v = mapped;
                        else if (v is UnityEventBase e)
                            v = e.CloneFor(map);
                        f.SetValue(pair.Value, v);
                    }
                }
            }
            AwakeTree(copy);
            return copy;
        }

        static GameObject CloneTree(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(original.name) { active = original.active };
            go.transform.SetParent(parent);
            map[original] = go;
            map[original.transform] = go.transform;
            foreach (Component c in original.components.Where(c => c != original.transform))
            {
                var n = (Component)Activator.CreateInstance(c.GetType());
                go.Attach(n);
                map[c] = n;
            }
            foreach (Transform child in original.transform)
                CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        static IEnumerable<(GameObject go, string path)> Hierarchy()
        {
            var stack = new Stack<(GameObject, string)>(roots.AsEnumerable().Reverse().Select(r => (r, r.name)));
            while (stack.Count > 0)
            {
                var (go, path) = stack.Pop();
                if (!go.activeSelf)
                    continue;
                yield return (go, path);
                for (int i = go.transform.childCount - 1; i >= 0; i--)
                    stack.Push((go.transform.GetChild(i).gameObject, path + "/" + go.transform.GetChild(i).gameObject.name));
            }
        }

        /// <summary>The first active object whose name or path ends with PATH, or the k-th for PATH#k.</summary>
        static GameObject Find(string path)
        {
            int k = 1;
            int hash = path.LastIndexOf('#');
            if (hash > 0 && int.TryParse(path.Substring(hash + 1), out k))
                path = path.Substring(0, hash);
            return Hierarchy().Where(h => h.path == path || h.path.EndsWith("/" + path)).Select(h => h.go).Skip(k - 1).FirstOrDefault();
        }

        static bool Command(string line)
        {
            string[] parts = line.Trim().Split(' ', 3);
            string verb = parts[0];
            string path = parts.Length > 1 ? parts[1] : string.Empty;
            string arg = parts.Length > 2 ? parts[2] : string.Empty;
            GameObject go = path.Length > 0 ? Find(path) : null;

            void Use<T>(Action<T> act)
            {
                T component = go == null ? default : go.GetComponent<T>();
                if (component == null)
                    Console.WriteLine(verb + ": no active " + typeof(T).Name + " at " + path);
                else
                    act(component);
            }

            try
            {
                switch (verb)
                {
                    case "quit":
                        return false;
                    case "":
                        break;
                    case "wait":
                        int frames = (int)Math.Round(float.Parse(path, CultureInfo.InvariantCulture) / Step);
                        for (int i = 0; i < frames; i++)
                        {
                            Frame();
                            if (!piped)
                                Thread.Sleep(TimeSpan.FromSeconds(Step));
                        }
                        break;
                    case "screen":
                        PrintScreen();
                        break;
                    case "click":
                        Use<Button>(b =>
                        {
                            if (b.interactable)
                                b.onClick.Invoke();
                            else
                                Console.WriteLine("click: the Button at " + path + " is not interactable");
                        });
                        break;
                    case "type":
                        Use<InputField>(f => f.text = arg);
                        break;
                    case "choose":
                        Use<Dropdown>(d => d.value = int.Parse(arg));
                        break;
                    case "scroll":
                        Use<ScrollRect>(r =>
                        {
                            r.content.anchoredPosition = new Vector2(r.content.anchoredPosition.x, float.Parse(arg, CultureInfo.InvariantCulture));
                            r.onValueChanged.Invoke(r.content.anchoredPosition);
                        });
                        break;
                    default:
                        Console.WriteLine("unknown command: " + line);
                        break;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return true;
        }

        static void PrintScreen()
        {
            foreach (var (go, path) in Hierarchy())
            {
                foreach (Component c in go.components)
                {
                    string line = null;
                    if (c is Text t)
                        line = "[Text] " + t.text.Replace("\r", "").Replace("\n", "\\n") + (t.color.Equals(Color.black) ? "" : string.Format(" #{0:X2}{1:X2}{2:X2}", (int)(t.color.r * 255), (int)(t.color.g * 255), (int)(t.color.b * 255)));
                    if (c is InputField f)
                        line = "[InputField] " + f.text;
                    if (c is Dropdown d)
                        line = "[Dropdown " + d.value + "] " + string.Join(" | ", d.options.Select(o => o.text));
                    if (c is Button b)
                        line = "[Button] " + (b.interactable ? "on" : "off");
                    if (c is Image i && i.sprite != null)
                        line = "[Image] " + i.sprite.name + " " + i.sprite.rect.width + "x" + i.sprite.rect.height;
                    if (line != null)
                        Console.WriteLine(path + " " + line);
                }
            }
        }
    }
}
