// Stand-in for the Unity engine (not the real one): the scene, the frame loop, message calls,
// coroutines, Instantiate's copy and Destroy. Everything here is static, so each device, loaded in its
// own load context, has its own engine. The host drives it through the public members.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame counts as exactly 1/30 s in this stub, whatever real time passes, unlike
        /// Unity, where deltaTime follows the real length of each frame.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        static bool loadingScene;
        static HashSet<Object> pendingDestroy = new HashSet<Object>();
        static int pendingLevel = -1;
        static double fixedTimer;
        static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static Action<string> print = s => { };
        internal static StreamWriter log;
        internal static string dataPath = ".";

        /// <summary>Builds scene n: called at the start and by Application.LoadLevel.</summary>
        public static Action<int> SceneBuilder;
        /// <summary>Run at the start of each frame (the network client reads its messages here) and at its end.</summary>
        public static event Action FrameStart, FrameEnd;
        public static bool QuitRequested;

        /// <summary>Device data folder (PlayerPrefs, Player.log), printer for what the program shows, and the Random seed.</summary>
        public static void Init(string dataDirectory, Action<string> printer, int seed)
        {
            dataPath = dataDirectory;
            Directory.CreateDirectory(dataPath);
            print = printer;
            Random.generator = new System.Random(seed);
            log = new StreamWriter(Path.Combine(dataPath, "Player.log"), true);
            PlayerPrefs.Load();
        }

        public static void Print(string line) { print(line); }
        public static void FlushLog()
        {
            if (log != null)
            {
                log.Flush();
            }
        }

        /// <summary>While set, new game objects are assets (prefabs): outside the scene, never updated or found.</summary>
        public static bool BuildingAssets;
        public static void RegisterPrefab(string path, Object prefab) { prefabs[path] = prefab; }
        public static IEnumerable<GameObject> Objects { get { return objects.Where(o => !o.destroyed).ToArray(); } }

        public static void SetAxis(string name, float value) { Input.axes[name] = value; }
        public static void SetKey(KeyCode key, bool down) { Input.Set(Input.keys, Input.keysDown, key, down); }
        public static void SetMouseButton(int button, bool down) { Input.Set(Input.buttons, Input.buttonsDown, button, down); }
        public static void SetMousePosition(Vector3 position) { Input.mousePosition = position; }

        public static void LoadScene(int index)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.persistent)
                {
                    Destroy(go, true);
                }
            }
            objects.RemoveAll(o => o.destroyed);
            Physics2D.contacts.Clear();
            // As the engine does, Awake and OnEnable come once the whole scene is built.
            loadingScene = true;
            SceneBuilder(index);
            loadingScene = false;
            foreach (GameObject go in objects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
                    {
                        Activate(mb);
                    }
                }
            }
        }

        public static void Frame()
        {
            Time.Advance();
            RunStarts();
            if (FrameStart != null)
            {
                FrameStart();
            }
            RunStarts();
            fixedTimer += FrameTime;
            // If fixedDeltaTime is 0.02, frames run 1, 2, 2 fixed steps and then repeat, 5 steps
            // per 0.1 s. The first frame leaves 0.0133 over, the second has 0.0467 and leaves
            // 0.0067, and the third has about 0.04. The 1e-6 slack lets that float total, which
            // may fall just short of 0.04, still give two steps.
            while (fixedTimer >= Time.fixedDeltaTime - 1e-6)
            {
                fixedTimer -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics2D.Step();
            }
            Time.deltaTime = FrameTime;
            RunStarts();
            Broadcast("Update");
            StepCoroutines();
            foreach (GameObject go in objects.ToArray())
            {
                Animator animator = go.GetComponent<Animator>();
                if (animator != null && animator.isActiveAndEnabled)
                {
                    animator.Tick(FrameTime);
                }
            }
            Broadcast("LateUpdate");
            if (FrameEnd != null)
            {
                FrameEnd();
            }
            Input.EndFrame();
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch)
                {
                    Destroy(o, true);
                }
            }
            objects.RemoveAll(o => o.destroyed);
            if (pendingLevel >= 0)
            {
                int level = pendingLevel;
                pendingLevel = -1;
                LoadScene(level);
            }
            FlushLog();
        }

        internal static void LoadLevel(int index) { pendingLevel = index; }

        /// <summary>Calls the method on every started, active and enabled behaviour that has it.</summary>
        public static void Broadcast(string method, params object[] args)
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb.destroyed && mb.started && mb.isActiveAndEnabled)
                    {
                        SendMessage(mb, method, args);
                    }
                }
            }
        }

        /// <summary>Calls the named method whatever its visibility; an exception is logged, as the engine does.</summary>
        public static bool SendMessage(Component target, string method, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), method, -1);
            if (m == null)
            {
                return false;
            }
            try
            {
                m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
            }
            return true;
        }

        /// <summary>Finds a method by name in the type or its bases; parameterCount -1 takes any.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            MethodInfo found;
            if (methods.TryGetValue((type, name, parameterCount), out found))
            {
                return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && (parameterCount < 0 || m.GetParameters().Length == parameterCount));
            }
            methods[(type, name, parameterCount)] = found;
            return found;
        }

        static void RunStarts()
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb.started && !mb.destroyed && mb.isActiveAndEnabled)
                    {
                        mb.started = true;
                        SendMessage(mb, "Start");
                    }
                }
            }
        }

        internal static void Register(GameObject go)
        {
            if (!go.isAsset)
            {
                objects.Add(go);
            }
        }

        /// <summary>The object and everything under it, parents first.</summary>
        internal static List<GameObject> Hierarchy(GameObject root)
        {
            List<GameObject> list = new List<GameObject> { root };
            for (int i = 0; i < list.Count; i++)
            {
                foreach (Transform child in list[i].transform.children)
                {
                    list.Add(child.gameObject);
                }
            }
            return list;
        }

        internal static GameObject RootOf(Object obj)
        {
            Transform t = obj is GameObject ? ((GameObject)obj).transform : ((Component)obj).transform;
            while (t.parent != null)
            {
                t = t.parent;
            }
            return t.gameObject;
        }

        public static string PathOf(GameObject go)
        {
            return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
        }

        internal static GameObject Find(string name)
        {
            foreach (GameObject go in objects)
            {
                if (!go.destroyed && go.activeInHierarchy
                    && (name.Contains("/") ? ("/" + PathOf(go)).EndsWith("/" + name.TrimStart('/')) : go.name == name))
                {
                    return go;
                }
            }
            return null;
        }

        static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                SendMessage(mb, "Awake");
            }
            if (mb.enabled && !mb.onEnableSent && !mb.destroyed && mb.owner.activeInHierarchy)
            {
                mb.onEnableSent = true;
                SendMessage(mb, "OnEnable");
            }
        }

        static void Deactivate(MonoBehaviour mb)
        {
            if (mb.onEnableSent)
            {
                mb.onEnableSent = false;
                SendMessage(mb, "OnDisable");
            }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeSelfValue == value)
            {
                return;
            }
            List<GameObject> tree = Hierarchy(go);
            bool[] before = tree.Select(g => g.activeInHierarchy).ToArray();
            go.activeSelfValue = value;
            if (go.isAsset || loadingScene)
            {
                return;
            }
            for (int i = 0; i < tree.Count; i++)
            {
                if (before[i] == tree[i].activeInHierarchy)
                {
                    continue;
                }
                foreach (MonoBehaviour mb in tree[i].components.OfType<MonoBehaviour>().ToArray())
                {
                    if (value)
                    {
                        Activate(mb);
                    }
                    else
                    {
                        Deactivate(mb);
                        StopCoroutines(mb);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb != null && !mb.owner.isAsset && !loadingScene && mb.owner.activeInHierarchy)
            {
                if (mb.enabled)
                {
                    Activate(mb);
                }
                else
                {
                    Deactivate(mb);
                }
            }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (go.GetComponent(required.m_Type0) == null)
                {
                    AddComponent(go, required.m_Type0);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = go;
            go.components.Add(c);
            if (!go.isAsset && !loadingScene && go.activeInHierarchy && c is MonoBehaviour)
            {
                Activate((MonoBehaviour)c);
            }
            return c;
        }

        internal static void Destroy(Object obj, bool immediate)
        {
            if (obj == null)
            {
                return;
            }
            if (!immediate)
            {
                pendingDestroy.Add(obj);
                return;
            }
            GameObject go = obj as GameObject;
            bool whole = (object)go != null;
            List<GameObject> tree = whole ? Hierarchy(go) : new List<GameObject>();
            // This stub handles only game objects and components: any other Object, such as a
            // Material, fails the cast to Component, whereas Unity's Destroy accepts any Object.
            List<Component> parts = whole ? tree.SelectMany(g => g.components).ToList() : new List<Component> { (Component)obj };
            foreach (MonoBehaviour mb in parts.OfType<MonoBehaviour>())
            {
                Deactivate(mb);
            }
            foreach (MonoBehaviour mb in parts.OfType<MonoBehaviour>())
            {
                if (mb.awoken)
                {
                    SendMessage(mb, "OnDestroy");
                }
                StopCoroutines(mb);
            }
            foreach (Component c in parts)
            {
                c.destroyed = true;
            }
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
            }
            if (whole && go.transform.parent != null)
            {
                go.transform.parent.children.Remove(go.transform);
            }
            // There is no check for a Transform in this stub, so destroying one just removes it
            // from its object's components, unlike Unity, which refuses to destroy a Transform and
            // logs an error.
            if (!whole)
            {
                ((Component)obj).owner.components.Remove((Component)obj);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName, startFrame = Time.frameCount };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner == (object)mb)
                {
                    c.done = true;
                }
            }
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                c.done = true;
                return;
            }
            WaitForSeconds wait = c.routine.Current as WaitForSeconds;
            // In this stub, any yielded value other than WaitForSeconds, a nested coroutine
            // included, resumes on the next frame's step. Unity treats some yielded values
            // differently, for example by waiting until a nested coroutine has finished.
            c.resumeTime = wait != null ? Time.time + wait.seconds - 1e-4f : 0;
        }

        static void StepCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && c.startFrame != Time.frameCount && Time.time >= c.resumeTime)
                {
                    Advance(c);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>
        /// Copies the whole hierarchy: public and [SerializeField] fields (engine components: all their
        /// fields but [NonSerialized] ones) are copied; arrays, lists and serializable structs and classes
        /// as copies; references into the copied hierarchy point at the copies.
        /// </summary>
        internal static GameObject Clone(GameObject original, Vector3? position, Quaternion? rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<GameObject> source = Hierarchy(original);
            List<GameObject> copies = new List<GameObject>();
            foreach (GameObject s in source)
            {
                Transform t = (Transform)Activator.CreateInstance(s.transform.GetType(), true);
                GameObject g = new GameObject(s == original ? s.name + "(Clone)" : s.name, t);
                g.tag = s.tag;
                g.layer = s.layer;
                g.activeSelfValue = s.activeSelfValue;
                map[s] = g;
                map[s.transform] = t;
                copies.Add(g);
                foreach (Component c in s.components)
                {
                    if (!(c is Transform) && !c.destroyed)
                    {
                        Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                        n.owner = g;
                        g.components.Add(n);
                        map[c] = n;
                    }
                }
            }
            foreach (GameObject s in source)
            {
                if (s != original)
                {
                    Transform t = (Transform)map[s.transform];
                    t.parentValue = (Transform)map[s.transform.parent];
                    t.parentValue.children.Add(t);
                }
            }
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            GameObject root = (GameObject)map[original];
            if (position.HasValue)
            {
                root.transform.localPosition = position.Value;
                root.transform.localRotation = rotation.Value;
            }
            foreach (GameObject g in copies)
            {
                objects.Add(g);
            }
            foreach (GameObject g in copies)
            {
                if (g.activeInHierarchy)
                {
                    foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
                    {
                        Activate(mb);
                    }
                }
            }
            return root;
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsNotSerialized && (engineType || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))
                    {
                        f.SetValue(target, CopyValue(f.GetValue(source), map));
                    }
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray)
            {
                return Serializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(t.GetGenericArguments()[0]);
            }
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsSerializable && !t.IsAbstract && (t.Namespace == null || !t.Namespace.StartsWith("System")));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value;
            }
            Object o = value as Object;
            if ((object)o != null)
            {
                Object copy;
                return map.TryGetValue(o, out copy) ? copy : o;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            IList list = value as IList;
            if (list != null)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            object result = value.GetType().IsValueType ? value : Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, result, map);
            return result;
        }
    }
}
