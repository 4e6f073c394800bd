// The Unity player's part: what Unity does when the game starts. Runs the [RuntimeInitializeOnLoadMethod] methods,
// makes the scene from component names (serialized fields filled as a scene would fill them) and finds objects by path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

public static class HostScene
{
    /// <summary>
    /// Nesting bound for filling: at this depth scene-object fields stay null and arrays or lists
    /// of them stay empty, so types that refer to each other cannot recurse without end.
    /// </summary>
    const int MaxDepth = 3;
    static readonly BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>The game's types: the Game assembly and InGameLayout.</summary>
    public static readonly Type[] GameTypes = new[] { typeof(MonoBehaviour).Assembly, Assembly.Load("InGameLayout") }
        .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } }).ToArray();

    /// <summary>
    /// An exact full name wins over a short name; among types sharing a short name, the first in
    /// GameTypes order is taken.
    /// </summary>
    public static Type FindType(string name) =>
        GameTypes.FirstOrDefault(t => t.FullName == name) ?? GameTypes.FirstOrDefault(t => t.Name == name);

    /// <summary>Runs the game's [RuntimeInitializeOnLoadMethod] methods: the before-scene ones, or the after-scene ones (the default kind).</summary>
    public static void RunInitializeMethods(bool afterScene)
    {
        // Generic type definitions are skipped, as their static methods cannot be invoked without
        // type arguments. With afterScene false, every load type other than AfterSceneLoad runs.
        var methods = GameTypes.Where(t => !t.IsGenericTypeDefinition)
            .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Select(m => (m, a: m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()))
            .Where(x => x.a != null && (x.a.loadType == RuntimeInitializeLoadType.AfterSceneLoad) == afterScene)
            .ToList();
        foreach (var (m, _) in methods)
        {
            // A failing method is logged with the game's own exception, and the rest still run.
            try { m.Invoke(null, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }

    /// <summary>Makes the scene: an EventSystem, then each component on its own GameObject with its fields filled.</summary>
    public static List<Component> Build(IEnumerable<string> componentNames)
    {
        var roots = new List<GameObject>();
        var made = new List<Component>();
        var placed = new List<Component>();
        // Every root starts inactive, so no Awake or OnEnable runs before the fields are filled;
        // all are activated together at the end.
        var es = new GameObject("EventSystem");
        es.SetActive(false);
        es.AddComponent<EventSystem>();
        es.AddComponent<Rewired.Integration.UnityUI.RewiredStandaloneInputModule>(); // the scenes' EventSystem takes UI input from Rewired
        roots.Add(es);
        foreach (var names in componentNames)
        {
            GameObject go = null;
            foreach (var name in names.Split('+')) // "A+B": components on one GameObject, as a scene holds them
            {
                var type = FindType(name);
                var prefab = type == null ? Resources.Load<GameObject>(name) : null; // a prefab (Resources or --data) placed in the scene
                // The asset is deactivated only while it is cloned, so the clone starts inactive;
                // the asset's own flag is then restored, and the clone's name is reset to drop
                // Unity's "(Clone)" suffix.
                if (prefab != null) { bool active = prefab.activeSelf; prefab.SetActive(false); var p = Object.Instantiate(prefab); prefab.SetActive(active); p.name = prefab.name; roots.Add(p); placed.AddRange(p.GetComponentsInChildren<Component>(true)); continue; }
                // A name matching a component inside an already placed prefab reuses that
                // component, so the prefab must be named earlier in the list.
                var inPrefab = type == null ? null : placed.FirstOrDefault(c => c.GetType() == type); // a component the placed prefab holds
                if (inPrefab != null) { made.Add(inPrefab); continue; }
                if (type == null || !typeof(Component).IsAssignableFrom(type)) { Console.WriteLine($"host: no component {name}"); continue; }
                // One GameObject for each "+" group, named after the group's first component type.
                if (go == null) { go = new GameObject(type.Name); go.SetActive(false); roots.Add(go); }
                made.Add(go.AddComponent(type));
            }
        }
        // Components taken from a prefab keep the plain values they already hold.
        foreach (var c in made) Fill(c, made, 0, placed.Contains(c));
        foreach (var c in placed.Except(made)) Fill(c, made, 0, true); // a prefab's fields it leaves unset, filled as above
        foreach (var go in roots) go.SetActive(true);
        return made;
    }

    /// <summary>Fills the serialized fields of a component or [Serializable] object as a scene would.</summary>
    public static void Fill(object target, List<Component> scene, int depth, bool keep = false)
    {
        // Only game-declared fields are filled; the walk stops at MonoBehaviour and at UnityEngine
        // types of the engine assembly.
        for (var t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
        {
            if (t.Assembly == typeof(MonoBehaviour).Assembly && t.Namespace != null && t.Namespace.StartsWith("UnityEngine")) break;
            foreach (var f in t.GetFields(Fields | BindingFlags.DeclaredOnly))
            {
                if (!IsSerialized(f)) continue;
                var current = f.GetValue(target);
                // A destroyed Object compares equal to null and is made again. Without keep, a
                // value-type field still reaches Make, which returns null for it, so it keeps its
                // value too.
                if (current is Object o && o != null || keep && current is not (null or Object) || current is string) continue; // plain values keep their initializers
                var value = Make(f.FieldType, f.Name, target as Component, scene, depth);
                if (value != null) f.SetValue(target, value);
            }
        }
    }

    /// <summary>
    /// Matches Unity's rule: no static, readonly or [NonSerialized] fields, and private ones only
    /// with [SerializeField]. Auto-property backing fields, whose names hold '&lt;', are left out.
    /// </summary>
    static bool IsSerialized(FieldInfo f) =>
        !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField)))
        && !f.Name.Contains('<');

    static object Make(Type type, string name, Component owner, List<Component> scene, int depth)
    {
        // Only null strings reach here, because Fill skips strings that hold a value.
        if (type == typeof(string)) return "";
        if (type.IsArray)
        {
            var el = type.GetElementType();
            // Only scene-object arrays get elements, three of them, named like "slots0".."slots2"
            // for a field "slots". The depth is not raised for the elements.
            var n = IsSceneObject(el) ? (depth < MaxDepth ? 3 : 0) : 0;
            var arr = Array.CreateInstance(el, n);
            for (int i = 0; i < n; i++) arr.SetValue(Make(el, $"{name}{i}", owner, scene, depth), i);
            return arr;
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            var el = type.GetGenericArguments()[0];
            var list = (IList)Activator.CreateInstance(type);
            if (IsSceneObject(el) && depth < MaxDepth)
                for (int i = 0; i < 3; i++) list.Add(Make(el, $"{name}{i}", owner, scene, depth));
            return list;
        }
        if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
        {
            // Owner is null inside a plain [Serializable] object, so references held there stay
            // null.
            if (depth >= MaxDepth || owner == null) return null;
            if (type == typeof(GameObject) && Resources.Load<GameObject>(name) is GameObject prefab) return prefab; // a prefab asset: the Resources/--data prefab named as the field
            // engine parts (CanvasGroup, Image, Button, texts...) are the owner's own; game components are shared
            if (typeof(Component).IsAssignableFrom(type) && (!new[] { "UnityEngine", "TMPro", "RTLTMPro" }.Any((type.Namespace ?? "").StartsWith) || type == typeof(EventSystem)))
            {
                // Game components are shared: the first instance of the type in the scene list is
                // reused.
                var existing = scene.FirstOrDefault(c => type.IsInstanceOfType(c));
                if (existing == null && type == typeof(EventSystem)) existing = EventSystem.current;
                if (existing != null) return existing;
            }
            var concrete = Concrete(type);
            if (concrete == null) return null;
            // Otherwise a new child of the owner, named after the field.
            var child = new GameObject(name);
            child.transform.SetParent(owner.transform, false);
            if (concrete == typeof(GameObject)) return child;
            if (concrete == typeof(Transform)) return child.transform;
            return EngineLoop.AddComponent(child, concrete, comp => Fill(comp, scene, depth + 1)); // its fields filled before Awake and OnEnable, as a scene's are
        }
        if (typeof(Object).IsAssignableFrom(type))
        {
            // assets: a blank placeholder where the type can be made
            if (type.IsAbstract || typeof(ScriptableObject).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null) return null;
            var asset = (Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }
        // Plain serializable classes are made and filled one level deeper; delegates are excluded.
        if (type.IsClass && !type.IsAbstract && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
        {
            if (depth >= MaxDepth) return null;
            var obj = Activator.CreateInstance(type);
            Fill(obj, scene, depth + 1);
            return obj;
        }
        return null;
    }

    static bool IsSceneObject(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);

    static Type Concrete(Type type)
    {
        // For an abstract type, this takes the least-derived concrete game type; on a tie,
        // GameTypes order decides, since OrderBy is stable.
        if (type == typeof(GameObject) || !type.IsAbstract) return type;
        return GameTypes.Where(t => type.IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition && t.GetConstructor(Type.EmptyTypes) != null)
            .OrderBy(t => Depth(t)).FirstOrDefault();
    }

    static int Depth(Type t) { int d = 0; for (; t != null; t = t.BaseType) d++; return d; }

    /// <summary>Every live GameObject at the root of the hierarchy, in creation order.</summary>
    public static IEnumerable<GameObject> Roots() =>
        Object.FindObjectsOfType<Transform>(true).Where(t => t.parent == null).Select(t => t.gameObject).Distinct();

    /// <summary>The object at a hierarchy path ("a/b/c") or with that name, active or not.</summary>
    public static GameObject Find(string path)
    {
        var all = Object.FindObjectsOfType<Transform>(true);
        // A '#' at the start does not count, and a suffix that is not a number leaves the whole
        // string as the path. "Button#1" is the second match.
        int hash = path.LastIndexOf('#'); // "PATH#N": the Nth (from 0) of the objects at that path, as clones share a name
        if (hash > 0 && int.TryParse(path[(hash + 1)..], out int n))
            return all.Where(t => t.GetFullPath() == path[..hash] || t.name == path[..hash] || t.GetFullPath().EndsWith("/" + path[..hash])).Skip(n).FirstOrDefault()?.gameObject;
        // An exact full path wins, then an exact name, then a path ending; the "#N" form mixes all
        // three into one list.
        return (all.FirstOrDefault(t => t.GetFullPath() == path) ?? all.FirstOrDefault(t => t.name == path)
            ?? all.FirstOrDefault(t => t.GetFullPath().EndsWith("/" + path)))?.gameObject;
    }
}
