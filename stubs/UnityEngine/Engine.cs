// Stand-in for the Unity player loop (Unity engine): frames, life-cycle messages, coroutines, destroys, scene loads and the host's hooks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
        internal static List<GameObject> all = new List<GameObject>();
        internal static List<Routine> routines = new List<Routine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static int pendingLevel = -1;
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string name;
            public float at;
        }

        public static List<GameObject> Objects
        {
            get { return all.Where(g => g.activeInHierarchy).ToList(); }
        }

        public static void RunFrame()
        {
            Time.Advance();
            Behaviours().ForEach(StartIfDue);
            ForEachLive("Update");
            foreach (Invocation i in invokes.ToList())
            {
                if (Object.Dead(i.owner))
                {
                    invokes.Remove(i);
                }
                else if (i.at <= Time.time && i.owner.gameObject.activeInHierarchy)
                {
                    invokes.Remove(i);
                    Call(i.owner, i.name);
                }
            }
            foreach (Routine r in routines.ToList())
            {
                if (!r.handle.done && r.steppedFrame != Time.frameCount && r.Ready())
                {
                    r.Step();
                }
            }
            routines.RemoveAll(r => r.handle.done);
            ForEachLive("LateUpdate");
            GUI.BeginPass();
            ForEachLive("OnGUI");
            GUI.EndPass();
            foreach (KeyValuePair<Object, float> d in destroyQueue.ToList())
            {
                if (d.Value <= Time.time)
                {
                    destroyQueue.Remove(d);
                    DestroyNow(d.Key);
                }
            }
            if (pendingLevel >= 0)
            {
                int level = pendingLevel;
                pendingLevel = -1;
                LoadLevelNow(level);
            }
            Input.EndFrame();
        }

        static List<MonoBehaviour> Behaviours()
        {
            return all.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<MonoBehaviour>()).ToList();
        }

        static void StartIfDue(MonoBehaviour m)
        {
            if (m.live && !m.started && !m.destroyed)
            {
                m.started = true;
                Call(m, "Start");
            }
        }

        static void ForEachLive(string message)
        {
            foreach (MonoBehaviour m in Behaviours())
            {
                if (m.live && !m.destroyed)
                {
                    if (message == "Update")
                    {
                        StartIfDue(m);
                    }
                    if (m.started)
                    {
                        GUILayout.Reset();
                        Call(m, message);
                    }
                }
            }
        }

        static void LoadLevelNow(int index)
        {
            foreach (GameObject g in all.Where(g => g.transform.parent == null && !g.asset && !g.keep).ToList())
            {
                DestroyNow(g);
            }
            Application.loadedLevel = index;
            Action build;
            // Unity builds a level from its scene file; here the level is whatever the host
            // registered in Scenes for that index. A builder that throws is logged, and anything
            // it made before the throw stays.
            if (Scenes.TryGetValue(index, out build))
            {
                try
                {
                    build();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            else
            {
                Debug.LogError("Scene " + index + " is not registered");
            }
        }

        public static void Quit()
        {
            Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static void Broadcast(string message, object arg = null)
        {
            foreach (MonoBehaviour m in Behaviours())
            {
                Call(m, message, arg);
            }
        }

        public static void Send(GameObject go, string message, object arg = null)
        {
            foreach (MonoBehaviour m in go.comps.OfType<MonoBehaviour>().ToList())
            {
                Call(m, message, arg);
            }
        }

        public static GameObject NewPrefab(string name)
        {
            GameObject go = new GameObject(name);
            go.asset = true;
            return go;
        }

        public static void SetKey(KeyCode key, bool pressed, bool edge = true)
        {
            Input.Set(Input.keys, key, pressed, edge);
        }

        public static void SetMouse(Vector3 position, bool pressed)
        {
            Input.mousePosition = position;
            Input.mouseHeld = pressed;
        }

        public static List<GuiRecord> GuiControls
        {
            get { return GUI.last; }
        }

        public static bool LastGuiClickUsed
        {
            get { return GUI.lastClickUsed; }
        }

        public static void QueueGuiClick(string text, int button = 0)
        {
            GUI.queued = new GuiRecord { text = text, button = button };
        }

        public static void QueueGuiClickAt(float x, float y, int button = 0)
        {
            GUI.queued = new GuiRecord { rect = new Rect(x, y, 0f, 0f), button = button };
        }

        // Types TEXT into the text field drawn right after the label LABEL, or (LABEL null) the one at x, y.
        public static void QueueGuiType(string text, string label, float x = 0f, float y = 0f)
        {
            GUI.queuedTyping = new GuiRecord { typed = text, text = label, rect = new Rect(x, y, 0f, 0f) };
        }

        public static Type FindType(string name)
        {
            Type t;
            if (!types.TryGetValue(name, out t))
            {
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    t = t ?? a.GetType(name) ?? a.GetType("UnityEngine." + name);
                }
                types[name] = t;
            }
            return t;
        }

        internal static MethodInfo Method(Type type, string name)
        {
            MethodInfo found;
            if (!methods.TryGetValue((type, name), out found))
            {
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length <= 1);
                }
                methods[(type, name)] = found;
            }
            return found;
        }

        internal static void Call(MonoBehaviour m, string name, object arg = null)
        {
            MethodInfo mi = Method(m.GetType(), name);
            if (mi == null)
            {
                return;
            }
            try
            {
                IEnumerator e = mi.Invoke(m, mi.GetParameters().Length == 0 ? null : new[] { arg }) as IEnumerator;
                // This stub starts any message that returns IEnumerator as a coroutine, while
                // Unity allows that only for Start and a few other messages.
                if (e != null)
                {
                    StartRoutine(m, e, name);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Wake(MonoBehaviour m)
        {
            if (!m.awoken)
            {
                m.awoken = true;
                Call(m, "Awake");
            }
            Refresh(m);
        }

        internal static void Refresh(MonoBehaviour m)
        {
            bool want = m.enabled && !m.destroyed && m.gameObject != null && m.gameObject.activeInHierarchy;
            if (m.live != want)
            {
                m.live = want;
                Call(m, want ? "OnEnable" : "OnDisable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was != now)
            {
                Activate(go, now);
            }
        }

        static void Activate(GameObject go, bool on)
        {
            foreach (MonoBehaviour m in go.comps.OfType<MonoBehaviour>().ToList())
            {
                if (go.activeInHierarchy != on || m.destroyed)
                {
                    continue;
                }
                if (on)
                {
                    Wake(m);
                }
                else if (m.awoken)
                {
                    Refresh(m);
                    StopRoutines(r => r.owner == m);
                }
            }
            foreach (Transform t in go.transform.kids.ToList())
            {
                if (t.gameObject.active)
                {
                    Activate(t.gameObject, on);
                }
            }
        }

        internal static IEnumerable<Object> Find(Type type)
        {
            foreach (GameObject g in all.Where(g => g.activeInHierarchy).ToList())
            {
                if (type.IsInstanceOfType(g))
                {
                    yield return g;
                }
                foreach (Component c in g.comps.Where(c => type.IsInstanceOfType(c) && !c.destroyed))
                {
                    yield return c;
                }
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e, string name)
        {
            if (e == null)
            {
                return null;
            }
            if (Object.Dead(owner) || owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + (owner.gameObject != null ? owner.name : "") + "' is inactive!");
                return null;
            }
            Routine r = new Routine { owner = owner, name = name };
            r.stack.Push(e);
            routines.Add(r);
            r.Step();
            return r.handle;
        }

        internal static void StopRoutines(Predicate<Routine> match)
        {
            foreach (Routine r in routines.Where(r => match(r)))
            {
                r.handle.done = true;
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (Object.Dead(o))
            {
                return;
            }
            GameObject go = o as GameObject;
            Component c = o as Component;
            if (go != null)
            {
                if (go.activeInHierarchy)
                {
                    go.active = false;
                    Activate(go, false);
                }
                List<GameObject> tree = go.Tree(true).ToList();
                foreach (GameObject g in tree)
                {
                    foreach (MonoBehaviour m in g.comps.OfType<MonoBehaviour>().ToList())
                    {
                        Forget(m);
                    }
                }
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    g.comps.ForEach(k => k.destroyed = true);
                    all.Remove(g);
                }
                if (go.transform.parentTransform != null)
                {
                    go.transform.parentTransform.kids.Remove(go.transform);
                }
            }
            else if (c != null && !(c is Transform))
            {
                MonoBehaviour m = c as MonoBehaviour;
                if (m != null)
                {
                    m.enabled = false;
                    Forget(m);
                }
                c.destroyed = true;
                c.gameObject.comps.Remove(c);
            }
            else if (c == null)
            {
                o.destroyed = true;
            }
        }

        static void Forget(MonoBehaviour m)
        {
            StopRoutines(r => r.owner == m);
            invokes.RemoveAll(i => i.owner == m);
            if (m.awoken && !m.destroyed)
            {
                Call(m, "OnDestroy");
            }
        }

        internal static Object Clone(Object original, Vector3? position, Quaternion rotation)
        {
            if (Object.Dead(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject src = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (src == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> sources = new List<Component>();
            GameObject clone = Shell(src, null, map, sources);
            foreach (Component s in sources)
            {
                CopyFields(s, map[s], map, 0);
            }
            clone.name = src.name + "(Clone)";
            if (position != null)
            {
                clone.transform.localPosition = position.Value;
                clone.transform.localRotation = rotation;
            }
            clone.SetActive(src.active);
            return (Object)map[original];
        }

        static GameObject Shell(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> sources)
        {
            GameObject go = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = parent != null && src.active };
            go.transform.parentTransform = parent;
            if (parent != null)
            {
                parent.kids.Add(go.transform);
            }
            map[src] = go;
            foreach (Component c in src.comps.Where(k => !k.destroyed))
            {
                Component n = c is Transform ? go.transform : (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = go;
                if (!(c is Transform))
                {
                    go.comps.Add(n);
                }
                if (n is Behaviour)
                {
                    ((Behaviour)n).enabled = ((Behaviour)c).enabled;
                }
                map[c] = n;
                sources.Add(c);
            }
            foreach (Transform t in src.transform.kids)
            {
                Shell(t.gameObject, go.transform, map, sources);
            }
            return go;
        }

        static Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] found;
            if (!fieldCache.TryGetValue(type, out found))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    list.AddRange(t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && Serializable(f.FieldType)));
                }
                fieldCache[type] = found = list.ToArray();
            }
            return found;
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
            // This stub treats any struct as serializable, whereas Unity's serializer takes only
            // primitives, enums, its own structs such as Vector3 and structs marked
            // [Serializable].
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static void Defaults(object o, int depth)
        {
            foreach (FieldInfo f in Fields(o.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(o) == null && !typeof(Object).IsAssignableFrom(t) && depth < 7)
                {
                    object v = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0)
                        : t.IsAbstract || t.GetConstructor(Type.EmptyTypes) == null ? null : Activator.CreateInstance(t);
                    f.SetValue(o, v);
                    if (v != null && !(v is string) && !(v is IList))
                    {
                        Defaults(v, depth + 1);
                    }
                }
            }
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
            {
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            object mapped;
            if (v == null || v is string || v.GetType().IsValueType)
            {
                return v;
            }
            if (v is Object)
            {
                return map.TryGetValue(v, out mapped) ? mapped : v;
            }
            Type t = v.GetType();
            if (t.IsArray)
            {
                Array a = (Array)v;
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    r.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                }
                return r;
            }
            if (v is IList && t.IsGenericType)
            {
                IList r = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v)
                {
                    r.Add(CopyValue(e, map, depth));
                }
                return r;
            }
            if (depth < 7 && t.IsDefined(typeof(SerializableAttribute), false))
            {
                object r = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, r, map, depth + 1);
                return r;
            }
            return v;
        }
    }
}
