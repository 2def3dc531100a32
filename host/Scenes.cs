// Stand-in for the game's Unity scenes and prefabs: builds each scene's root objects from type names and fills their inspector fields by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Scenes
{
    /// <summary>
    /// Root types built once by Register with keep set, so they survive every later scene load.
    /// </summary>
    public static readonly string[] Persistent = { "CommonScript", "SoundFxManager", "SoundCandyManager", "UnityAdManager" };

    /// <summary>
    /// Maps a scene index to its root type names; each list becomes a builder in Engine.Scenes
    /// under the same index.
    /// </summary>
    public static readonly Dictionary<int, string[]> Roots = new Dictionary<int, string[]>
    {
        { 1, new[] { "GuiBase", "ConfigPanel", "MainMenuLogic" } },
        { 2, new[] { "GuiBase", "ConfigPanel", "GamePrefabs", "GameLogic", "GameGui", "BoosterPanel", "ResourceListener" } },
        { 3, new[] { "GuiBase", "ConfigPanel", "CampaignMapUnity", "WorldMapLogic", "VideoAdButton", "ResourceListener" } },
        { 4, new[] { "GuiBase", "ConfigPanel", "GamePrefabs", "EditorGuiCod" } },
    };

    // Buttons a scene holds with their onClick joined in the inspector to a method of a root object: root, button, method.
    public static readonly Dictionary<int, string[]> Buttons = new Dictionary<int, string[]>
    {
        { 3, new[] { "WorldMapLogic", "shopButton", "OpenShopPopup" } },
    };

    /// <summary>
    /// Depth at which Fill stops creating single fields: roots fill at depth 0, so created objects
    /// nest at most three levels below a root. Popup collections ignore this limit.
    /// </summary>
    const int MaxDepth = 3;
    static Assembly game;
    /// <summary>
    /// Every root component built so far, across scenes. Make gives one of these to any field whose
    /// type it fits, so roots point at each other rather than at fresh copies.
    /// </summary>
    static readonly List<Component> built = new List<Component>();

    /// <summary>
    /// Must run before any scene loads, since every type lookup uses the assembly stored here. The
    /// camera and the persistent roots are made at once; scene roots are made only when Engine
    /// calls their builders.
    /// </summary>
    public static void Register(Assembly gameAssembly)
    {
        game = gameAssembly;
        foreach (KeyValuePair<int, string[]> scene in Roots)
        {
            string[] names = scene.Value;
            int index = scene.Key;
            Engine.Scenes[index] = () => Build(names, false, index);
        }
        // Scene 0 shares scene 1's builder, so both give the main menu roots.
        Engine.Scenes[0] = Engine.Scenes[1];
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        Object.DontDestroyOnLoad(camera);
        // Index -1 matches no Buttons entry, so no button is wired for the persistent roots.
        Build(Persistent, true, -1);
    }

    static void Build(string[] names, bool keep, int index)
    {
        // Unity's null check drops roots destroyed by earlier scene unloads, so Make never reuses
        // a dead one.
        built.RemoveAll(c => c == null);
        List<Component> made = new List<Component>();
        foreach (string name in names)
        {
            Type t = game.GetType(name);
            // A name that is not a concrete Component type of the game assembly is logged and
            // skipped, not thrown.
            if (t == null || t.IsAbstract || !typeof(Component).IsAssignableFrom(t))
            {
                Debug.LogWarning("host: no scene object type " + name);
                continue;
            }
            GameObject go = Shipped(t, null, name, false) ?? new GameObject(name);
            // Kept inactive while being filled, so components added here do not wake before their
            // fields and buttons are set.
            go.SetActive(false);
            if (keep)
            {
                Object.DontDestroyOnLoad(go);
            }
            // A shipped prefab may already carry the component.
            made.Add(go.GetComponent(t) ?? go.AddComponent(t));
        }
        // Added before filling so one root's fields can point at another root of the same scene.
        built.AddRange(made);
        foreach (Component c in made)
        {
            Fill(c, 0);
        }
        string[] button;
        // owner is the root whose type name matches the entry's first item; with no entry or no
        // match, nothing is wired.
        Component owner = Buttons.TryGetValue(index, out button) ? made.FirstOrDefault(c => c.GetType().Name == button[0]) : null;
        if (owner != null)
        {
            MethodInfo method = owner.GetType().GetMethod(button[2]);
            // A new child named after the button gets a UIButton whose click calls the owner's
            // public method with no arguments.
            EventDelegate.Set(Child(owner.transform, button[1]).AddComponent<UIButton>().onClick, () => method.Invoke(owner, null));
        }
        foreach (Component c in made)
        {
            c.gameObject.SetActive(true);
        }
    }

    static IEnumerable<FieldInfo> Fields(Type type)
    {
        // Stops at the first base type outside the game assembly, so fields of Unity's own classes
        // are never touched. DeclaredOnly yields each field once, at the level that declares it.
        for (Type t = type; t != null && t.Assembly == game; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // Keeps what the inspector would show: public or SerializeField fields that are
                // not readonly, not HideInInspector and not NonSerialized.
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(HideInInspector)) && !f.IsDefined(typeof(NonSerializedAttribute)))
                {
                    yield return f;
                }
            }
        }
    }

    static void Fill(Component c, int depth)
    {
        Type popup = game.GetType("IngamePopupGeneral");
        foreach (FieldInfo f in Fields(c.GetType()))
        {
            object v = f.GetValue(c);
            // Fields that already hold something are left alone: a live Unity object, a non-empty
            // array or list, or any other non-null value. Boxed value types such as int or bool
            // are therefore always skipped, while an empty list counts as unset.
            if (v is Object ? (Object)v != null : v is IList ? ((IList)v).Count > 0 : v != null)
            {
                continue;
            }
            Type ft = f.FieldType;
            // The element type of an array or List<T>, else null.
            Type elem = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
            // A collection of IngamePopupGeneral types gets one instance of each concrete subtype.
            // Other collections stay untouched.
            if (elem != null && popup != null && popup.IsAssignableFrom(elem))
            {
                f.SetValue(c, Popups(c, f.Name, elem, ft, depth));
            }
            else if (elem == null && depth < MaxDepth)
            {
                object made = Make(ft, f.Name, c, depth);
                // Null means Make could not build the type, so the field stays unset.
                if (made != null)
                {
                    f.SetValue(c, made);
                }
            }
        }
    }

    static object Make(Type ft, string name, Component owner, int depth)
    {
        // An asset-like Unity object (neither a component nor a GameObject) is made with its
        // parameterless constructor when it has one and named after the field; otherwise the
        // result is null.
        if (typeof(Object).IsAssignableFrom(ft) && !typeof(Component).IsAssignableFrom(ft) && ft != typeof(GameObject))
        {
            Object art = ft.GetConstructor(Type.EmptyTypes) == null ? null : (Object)Activator.CreateInstance(ft);
            if (art != null)
            {
                art.name = name;
            }
            return art;
        }
        // Plain C# types are never built here.
        if (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft))
        {
            return null;
        }
        Component existing = built.FirstOrDefault(b => b != null && ft.IsInstanceOfType(b));
        if (existing != null)
        {
            return existing;
        }
        // GameObject and Transform fields need no component type. Any other type needs Concrete to
        // find one, or the field is skipped.
        Type ct = ft == typeof(GameObject) || ft == typeof(Transform) ? null : Concrete(ft);
        if (ct == null && ft != typeof(GameObject) && ft != typeof(Transform))
        {
            return null;
        }
        // The match is case-insensitive over the field name joined to the owner's type name: a
        // field named buttonPrefab counts, and so does any field of GamePrefabs.
        bool prefab = (name + owner.GetType().Name).IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
        // A prefab field takes the shipped asset itself, not a copy, or else Engine.NewPrefab.
        // Other fields get a shipped copy or an empty child under the owner.
        GameObject go = Shipped(ct, owner.transform, name, prefab) ?? (prefab ? Engine.NewPrefab(name) : Child(owner.transform, name));
        // For GameObject and Transform fields the transform is used, and nothing gets filled.
        Component comp = ct == null ? go.transform : go.GetComponent(ct) ?? go.AddComponent(ct);
        if (ct != null)
        {
            Fill(comp, depth + 1);
        }
        return ft == typeof(GameObject) ? (object)go : comp;
    }

    static Type Concrete(Type t)
    {
        if (!t.IsAbstract && !t.IsInterface)
        {
            return t;
        }
        // An abstract or interface type resolves only when the game assembly has exactly one
        // concrete subtype. None, or two or more, give null.
        Type[] subs = game.GetTypes().Where(s => t.IsAssignableFrom(s) && !s.IsAbstract).ToArray();
        return subs.Length == 1 ? subs[0] : null;
    }

    // A type whose prefab ships in Resources (TypeName.prefab.json) is built from it, the rest filled as above.
    static GameObject Shipped(Type t, Transform parent, string name, bool asset)
    {
        // Looked up in Resources by the type's short name; a null type finds nothing.
        GameObject art = t == null ? null : Resources.Load(t.Name, typeof(GameObject)) as GameObject;
        // With asset set, the loaded prefab is returned itself, not instantiated.
        if (art == null || asset)
        {
            return art;
        }
        GameObject go = Object.Instantiate(art);
        go.name = name;
        // worldPositionStays false keeps the prefab's local transform under the new parent; a null
        // parent leaves it at the scene root.
        go.transform.SetParent(parent, false);
        return go;
    }

    static GameObject Child(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    static object Popups(Component owner, string name, Type elem, Type listType, int depth)
    {
        // A child named after the field holds every popup.
        Transform holder = Child(owner.transform, name).transform;
        List<Component> popups = new List<Component>();
        // Ordered by type name so the collection's order stays the same from run to run.
        foreach (Type t in game.GetTypes().Where(t => elem.IsAssignableFrom(t) && !t.IsAbstract).OrderBy(t => t.Name))
        {
            GameObject go = Shipped(t, holder, t.Name, false) ?? Child(holder, t.Name);
            go.SetActive(false);
            Component p = go.GetComponent(t) ?? go.AddComponent(t);
            Fill(p, depth + 1);
            popups.Add(p);
        }
        // An array is sized to the popup count and filled by index. A list type is created empty
        // through its parameterless constructor and appended to.
        IList list = listType.IsArray ? Array.CreateInstance(elem, popups.Count) : (IList)Activator.CreateInstance(listType);
        for (int i = 0; i < popups.Count; i++)
        {
            if (listType.IsArray)
            {
                list[i] = popups[i];
            }
            else
            {
                list.Add(popups[i]);
            }
        }
        return list;
    }
}
