// The Unity player's part: `dotnet run --project host -- [--data DIR] [COMPONENT ...]` starts the game as Unity would
// (see README), then runs the loop and reads one command a line from standard input between frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

public static class Program
{
    public static int Main(string[] args)
    {
        var components = new List<string>();
        for (int i = 0; i < args.Length; i++)
        {
            // A trailing "--data" with no value after it is taken as a component name.
            if (args[i] == "--data" && i + 1 < args.Length) Resources.Folders.Add(Path.GetFullPath(args[++i]));
            else components.Add(args[i]);
        }

        Start(components);
        string line;
        // Stops at end of input, at a "quit" line, or once the game has quit.
        while (!Application.HasQuit && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit") break;
            Command(line);
        }
        return 0;
    }

    /// <summary>What Unity does at start. No components: the game's first scene, LogoInitialize, with the before-scene initialize
    /// methods, the scene (Awake, OnEnable), the after-scene ones, its first frame. Named components: a scene loaded after the
    /// boot, which finds the initialize methods' objects there (both kinds run first), then its first frame.</summary>
    public static List<Component> Start(IEnumerable<string> components)
    {
        bool first = !components.Any();
        // Before-scene methods always run first. With named components, the after-scene ones also
        // run before Build, so the scene finds the objects they make.
        HostScene.RunInitializeMethods(false);
        if (!first) HostScene.RunInitializeMethods(true);
        var made = HostScene.Build(first ? new[] { "LogoInitialize" } : components);
        if (first) HostScene.RunInitializeMethods(true);
        EngineLoop.Frame();
        return made;
    }

    /// <summary>Runs one command (see README), then one frame.</summary>
    public static void Command(string line)
    {
        var parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and '#' lines return before the frame, so they take no time.
        if (parts.Length == 0 || parts[0].StartsWith("#")) return;
        // Joins the remaining words, so paths may hold spaces.
        string Rest(int from) => string.Join(" ", parts.Skip(from));
        try
        {
            switch (parts[0])
            {
                case "press": Rewired.ReInput.Press(parts[1]); break;
                case "hold": Rewired.ReInput.Simulate(parts[1], true); break;
                case "release": Rewired.ReInput.Simulate(parts[1], false); break;
                case "key": Input.SimulateKey(Enum.Parse<KeyCode>(parts[1], true)); break;
                case "mouse": Input.SimulateMouse(new Vector3(Float(parts[1]), Float(parts[2]), 0f)); break;
                case "controller": Rewired.ReInput.ConnectJoystick(parts[1], Guid.Parse(parts[2])); break;
                case "click": EventSystem.SimulateClick(Get(Rest(1))); break;
                case "select": EventSystem.current.SetSelectedGameObject(Get(Rest(1))); break;
                case "call": Call(parts); break;
                case "set": Set(parts); break;
                case "get": Console.WriteLine($"{Rest(1)} = {Read(parts)}"); break;
                // The last word is the component type; every word before it is the path.
                case "add": Add(string.Join(" ", parts.Skip(1).SkipLast(1)), parts[^1]); break;
                case "menu":
                    // The menu name is the words between the command and the last word. A last
                    // word of "on" turns the menu on; any other word turns it off.
                    var menu = AC.PlayerMenus.GetMenuWithName(string.Join(" ", parts.Skip(1).Take(parts.Length - 2)));
                    if (parts[^1] == "on") menu.TurnOn(); else menu.TurnOff();
                    break;
                case "action": RunAction(parts[1], parts.Skip(2)); break;
                // Returns instead of breaking, so no extra frame follows the wait.
                case "wait": EngineLoop.Run(Float(parts[1])); return;
                case "show": Console.Write(Show(parts.Length > 1 ? Get(Rest(1)) : null)); break;
                default: Console.WriteLine($"host: unknown command {parts[0]}"); break;
            }
        }
        catch (Exception e)
        {
            // Reflection wraps the game's exception; the inner one is shown. A failed command is
            // still followed by its frame.
            var error = e is TargetInvocationException t ? t.InnerException : e;
            Console.WriteLine($"host: {line}: {error.GetType().Name}: {error.Message}");
        }
        EngineLoop.Frame();
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses the same under every locale.
    /// </summary>
    static float Float(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static GameObject Get(string path) => HostScene.Find(path) ?? throw new ArgumentException($"no object {path}");

    static Component GetComponent(GameObject go, string typeName) =>
        go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == typeName || c.GetType().FullName == typeName)
        ?? throw new ArgumentException($"no {typeName} on {go.name}");

    // call PATH COMPONENT.METHOD [ARGS]
    static void Call(string[] parts)
    {
        var (path, comp, member, args) = Target(parts);
        var c = Instance(path, comp);
        // Overloads are told apart only by argument count; if two share a count, the first found
        // is used.
        var method = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .FirstOrDefault(m => m.Name == member && m.GetParameters().Length == args.Length)
            ?? throw new ArgumentException($"no {comp}.{member} taking {args.Length} arguments");
        var ps = method.GetParameters();
        var r = method.Invoke(c, args.Select((a, i) => Convert(a, ps[i].ParameterType)).ToArray());
        // Only strings, primitives and enums are printed.
        if (r is string || r != null && (r.GetType().IsPrimitive || r.GetType().IsEnum)) Console.WriteLine($"{comp}.{member} -> {r}");
    }

    // set PATH COMPONENT.FIELD VALUE
    static void Set(string[] parts)
    {
        var (path, comp, member, args) = Target(parts);
        var c = Instance(path, comp);
        foreach (var m in member.Split('.')[..^1]) c = Value(c, m); // a field of a serialized class: "getIconFade.Duration"
        member = member.Split('.')[^1];
        var value = string.Join(" ", args);
        switch (Member(c, member))
        {
            case FieldInfo f: f.SetValue(c, Convert(value, f.FieldType)); break;
            case PropertyInfo p when p.CanWrite: p.SetValue(c, Convert(value, p.PropertyType)); break;
            default: throw new ArgumentException($"no {comp}.{member}");
        }
    }

    // get PATH COMPONENT.MEMBER: the value a field or property holds (as the inspector shows it)
    static string Read(string[] parts)
    {
        var (path, comp, member, _) = Target(parts);
        // Each dotted part is read from the previous value: "list.0.name" is a member, then an
        // element, then a member.
        var v = member.Split('.').Aggregate(Instance(path, comp), Value);
        // Unity's bool conversion makes a destroyed object print as "null".
        string Text(object x) => x is Object o ? (o ? o.name : "null") : string.Format(CultureInfo.InvariantCulture, "{0}", x ?? "null");
        return v is System.Collections.IEnumerable e && v is not (string or Object) ? string.Join(", ", e.Cast<object>().Select(Text)) : Text(v); // a list: its elements
    }

    /// <summary>
    /// An index is read only when no member has that name.
    /// </summary>
    static object Value(object c, string member) => Member(c, member) switch
    {
        FieldInfo f => f.GetValue(c),
        PropertyInfo p => p.GetValue(c),
        _ when c is System.Collections.IList l && int.TryParse(member, out int i) => l[i], // a list's element: "tracks.0"
        _ => throw new ArgumentException($"no {c.GetType().Name}.{member}"),
    };

    // the field (or else property) of that name, declared by the object's type or a base type
    static MemberInfo Member(object c, string member)
    {
        // Each type is searched with DeclaredOnly so private fields of base classes are found too;
        // within one type a field wins over a property.
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (var t = c.GetType(); t != null; t = t.BaseType)
            if (((MemberInfo)t.GetField(member, flags) ?? t.GetProperty(member, flags)) is MemberInfo m) return m;
        return null;
    }

    // the component at PATH; PATH "SRDebugger": the options container the SRDebugger panel shows (SROptions)
    static object Instance(string path, string typeName) =>
        path == "SRDebugger" && HostScene.Find(path) == null
            ? SRF.Service.SRServiceManager.GetService<SRDebugger.Internal.InternalOptionsRegistry>().Containers.FirstOrDefault(o => o.GetType().Name == typeName)
              ?? throw new ArgumentException($"no option container {typeName}")
            : typeName == "GameObject" ? Get(path) : GetComponent(Get(path), typeName);

    // add PATH COMPONENT: a component the scene holds on that object, its fields filled as the scene's are
    static void Add(string path, string typeName)
    {
        var type = HostScene.FindType(typeName) ?? throw new ArgumentException($"no component {typeName}");
        var go = HostScene.Find(path);
        if (go == null) // a scene object not made yet: made along the path
            foreach (var name in path.Split('/'))
            {
                // The first root with a matching name is followed, then children by
                // Transform.Find; missing steps are made.
                var next = go == null ? HostScene.Roots().FirstOrDefault(g => g.name == name) : go.transform.Find(name)?.gameObject;
                if (next == null) { next = new GameObject(name); if (go != null) next.transform.SetParent(go.transform, false); }
                go = next;
            }
        // Every component under every root, inactive ones included, counts as the scene.
        EngineLoop.AddComponent(go, type, c => HostScene.Fill(c, HostScene.Roots().SelectMany(g => g.GetComponentsInChildren<Component>(true)).ToList(), 0));
    }

    // PATH is everything before the word that holds "Component.Member"
    static (string path, string comp, string member, string[] args) Target(string[] parts)
    {
        // The search starts after the command and at least one path word. The word must start with
        // a letter or '_' and name a known type before its dot: "call Menu/Panel Fader.Show 2"
        // gives path "Menu/Panel", type "Fader", member "Show" and arguments ["2"].
        int i = Array.FindIndex(parts, 2, p => p.Contains('.') && (char.IsLetter(p[0]) || p[0] == '_') && HostScene.FindType(p.Split('.')[0]) != null);
        if (i < 0) throw new ArgumentException("expected COMPONENT.MEMBER");
        var dot = parts[i].IndexOf('.');
        return (string.Join(" ", parts.Skip(1).Take(i - 1)), parts[i][..dot], parts[i][(dot + 1)..], parts.Skip(i + 1).ToArray());
    }

    /// <summary>A command-line value as the given type: numbers, bools, enums, strings, and objects by path.</summary>
    public static object Convert(string s, Type type)
    {
        if (type == typeof(string)) return s;
        if (type.IsEnum) return Enum.Parse(type, s, true);
        if (type == typeof(bool)) return bool.Parse(s);
        if (type == typeof(Vector2)) { var v = s.Split(','); return new Vector2(Float(v[0]), Float(v[1])); }
        // A missing z is 0; for Color a missing alpha is 1, so "1,0,0" gives Color(1, 0, 0, 1).
        if (type == typeof(Vector3)) { var v = s.Split(','); return new Vector3(Float(v[0]), Float(v[1]), v.Length > 2 ? Float(v[2]) : 0f); }
        if (type == typeof(Color)) { var v = s.Split(','); return new Color(Float(v[0]), Float(v[1]), Float(v[2]), v.Length > 3 ? Float(v[3]) : 1f); }
        // A string target never gets here, so a string value starting with '[' is kept as text.
        if ((s.StartsWith("[") || s.StartsWith("{")) && !IsPlainValue(type)) return Json(System.Text.Json.JsonDocument.Parse(s).RootElement, type);
        // The last Get only produces the "no object" error.
        if (type == typeof(GameObject)) return HostScene.Find(s) ?? Resources.Load<GameObject>(s) ?? Get(s); // a scene object, or a prefab
        if (typeof(Component).IsAssignableFrom(type)) return Get(s).GetComponent(type);
        if (typeof(Object).IsAssignableFrom(type)) return Resources.Load(s, type); // an asset (sprite, clip...) by name
        return System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
    }

    static bool IsPlainValue(Type t) => t.IsPrimitive || t == typeof(string) || t.IsEnum || t == typeof(Vector2) || t == typeof(Vector3);

    // a JSON value (lists, [Serializable] classes) as the inspector holds it; object references by scene path
    static object Json(System.Text.Json.JsonElement e, Type type)
    {
        // Arrays and List<T> are both built as a List, then copied into an array where one is
        // needed.
        var el = type.IsArray ? type.GetElementType() : type.IsGenericType && typeof(System.Collections.IList).IsAssignableFrom(type) ? type.GetGenericArguments()[0] : null;
        if (el != null)
        {
            var list = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(el));
            foreach (var x in e.EnumerateArray()) list.Add(Json(x, el));
            if (!type.IsArray) return list;
            var arr = Array.CreateInstance(el, list.Count); list.CopyTo(arr, 0); return arr;
        }
        // Scalars go to Convert: JSON strings by their content (so a path becomes an object
        // reference), other values by their raw text.
        if (e.ValueKind != System.Text.Json.JsonValueKind.Object) return Convert(e.ValueKind == System.Text.Json.JsonValueKind.String ? e.GetString() : e.GetRawText(), type);
        // Reference types without a parameterless constructor are handed to JsonUtility whole.
        if (!type.IsValueType && type.GetConstructor(Type.EmptyTypes) == null) return JsonUtility.FromJson(e.GetRawText(), type);
        var o = Activator.CreateInstance(type);
        // Keys that name no field are ignored.
        foreach (var p in e.EnumerateObject())
            if (type.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) is FieldInfo f) f.SetValue(o, Json(p.Value, f.FieldType));
        return o;
    }

    /// <summary>What an ActionList in a scene would do: runs one Action of that class with those field values.</summary>
    public static AC.ActionList RunAction(string className, IEnumerable<string> assignments)
    {
        var type = HostScene.GameTypes.FirstOrDefault(t => t.Name == className && typeof(AC.Action).IsAssignableFrom(t))
            ?? throw new ArgumentException($"no Action {className}");
        var action = (AC.Action)Activator.CreateInstance(type);
        foreach (var a in assignments)
        {
            // Each word is "field=value", split at the first '=', so a value may hold '=' but no
            // spaces.
            var eq = a.IndexOf('=');
            var f = type.GetField(a[..eq], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?? throw new ArgumentException($"no field {a[..eq]} in {className}");
            f.SetValue(action, Convert(a[(eq + 1)..], f.FieldType));
        }
        // Each call leaves its own Cutscene GameObject in the scene.
        var go = new GameObject("ActionList: " + className);
        var list = go.AddComponent<AC.Cutscene>();
        list.actions.Add(action);
        list.Interact();
        return list;
    }

    /// <summary>The active objects under the path (or the whole scene) with their texts, values and alpha.</summary>
    public static string Show(GameObject root)
    {
        var sb = new StringBuilder();
        void Walk(GameObject go, int depth)
        {
            // An inactive object hides all of its children.
            if (!go.activeInHierarchy) return;
            sb.Append(' ', depth * 2).Append(go.name);
            var parts = new List<string>();
            foreach (var c in go.GetComponents<Component>())
            {
                switch (c)
                {
                    // Order matters: the text, Slider, Toggle and Image cases must stay before
                    // Behaviour, which would also match them.
                    case Transform: break;
                    case TMPro.TMP_Text t: parts.Add($"{c.GetType().Name} \"{t.text}\""); break;
                    case UnityEngine.UI.Slider s: parts.Add($"Slider {s.value.ToString(CultureInfo.InvariantCulture)}"); break;
                    case UnityEngine.UI.Toggle t: parts.Add($"Toggle {(t.isOn ? "on" : "off")}"); break;
                    case CanvasGroup g: parts.Add($"CanvasGroup alpha={g.alpha.ToString("0.##", CultureInfo.InvariantCulture)}"); break;
                    case UnityEngine.UI.Image i: parts.Add($"Image{(i.sprite != null ? " " + i.sprite.name : "")} alpha={i.color.a.ToString("0.##", CultureInfo.InvariantCulture)}"); break;
                    case Behaviour b: parts.Add(b.enabled ? c.GetType().Name : c.GetType().Name + " (disabled)"); break;
                    default: parts.Add(c.GetType().Name); break;
                }
            }
            if (parts.Count > 0) sb.Append(" [").Append(string.Join(", ", parts)).Append(']');
            sb.Append('\n');
            // Each level down is indented by two more spaces.
            foreach (Transform child in go.transform) Walk(child.gameObject, depth + 1);
        }
        foreach (var go in root != null ? new[] { root } : HostScene.Roots()) Walk(go, 0);
        return sb.ToString();
    }
}
