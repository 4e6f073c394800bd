// Stand-in for Unity's serialization side: Instantiate's deep copy, JsonUtility (field based, System.Text.Json), and Resources.Load from JSON files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Stands in for Unity's cloning, JSON and resource loading, using reflection and
    /// System.Text.Json. Serial walks the fields of each type, skipping the engine base classes,
    /// and is shared by all of it: Cloner uses it to deep-copy objects, and JsonUtility, Resources
    /// and Prefab use it to read and write JSON. Cloner first rebuilds the GameObject tree and
    /// fills a map from each original to its clone, and only then copies component fields, so
    /// references that point inside the tree are redirected to the matching clones. Resources looks
    /// for &lt;path&gt;.json in Folders, newest folder first, and caches results by path until
    /// EngineLoop.OnReset clears the cache. Prefab.Build creates the whole hierarchy before it
    /// fills any component fields, so path references can find objects created later in the file.
    /// </summary>
    internal static class Serial
    {
        const BindingFlags Decl = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<Type, FieldInfo[]> s_All = new Dictionary<Type, FieldInfo[]>();
        static readonly HashSet<Type> s_Engine = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(GameObject), typeof(Transform), typeof(RectTransform), typeof(object), typeof(ValueType) };
        static readonly string[] s_StubNs = { "UnityEngine", "TMPro", "RTLTMPro", "Febucci", "DG.", "EnhancedUI", "Rewired", "Com.LuisPedroFonseca", "MoreMountains", "Cysharp", "UniRx" };

        internal static FieldInfo[] AllFields(Type t)
        {
            if (s_All.TryGetValue(t, out var r)) return r;
            var l = new List<FieldInfo>();
            for (var x = t; x != null && !s_Engine.Contains(x); x = x.BaseType) l.InsertRange(0, x.GetFields(Decl));
            return s_All[t] = l.Where(f => !f.IsStatic && !f.IsLiteral).ToArray();
        }
        internal static bool IsSerialized(FieldInfo f) => !f.IsInitOnly && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)
            && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.IsDefined(typeof(SerializeReference)));
        internal static bool IsStub(Type t) { var ns = t.Namespace ?? ""; foreach (var s in s_StubNs) if (ns.StartsWith(s)) return true; return false; }
        /// <summary>
        /// Besides serialized fields, this also copies compiler-generated auto-property backing
        /// fields and every field declared in a stub-namespace type. Unity's Instantiate copies
        /// only serialized fields, so in Unity the clone would leave such fields at their defaults.
        /// </summary>
        static bool Copied(FieldInfo f) => !typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsNotSerialized
            && (IsSerialized(f) || f.Name.Contains("k__BackingField") || IsStub(f.DeclaringType));
        internal static bool IsSimple(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal);
        internal static object New(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) return Activator.CreateInstance(t, true);
            var r = RuntimeHelpers.GetUninitializedObject(t);
            if (r is Object o) o.InitId();
            return r;
        }
        static Type ElemOf(Type t) => t.IsArray ? t.GetElementType() : t.IsGenericType && typeof(IList).IsAssignableFrom(t) ? t.GetGenericArguments()[0] : null;

        // ---- deep copy (Instantiate) ----
        internal static readonly object Skip = new object();
        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in AllFields(src.GetType()))
            {
                if (!Copied(f) || f.IsInitOnly && !f.Name.Contains("k__BackingField")) continue;
                var v = CopyValue(f.GetValue(src), map, depth, IsStub(f.DeclaringType));
                if (v != Skip) try { f.SetValue(dst, v); } catch (Exception) { }
            }
        }
        internal static object CopyValue(object v, Dictionary<Object, Object> map, int depth, bool stub)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType || v is string || v is Type) return v;
            if (v is Delegate) return Skip;
            if (depth > 8) return stub ? v : Skip;
            if (v is Array a)
            {
                var et = t.GetElementType();
                if (typeof(Delegate).IsAssignableFrom(et)) return Array.CreateInstance(et, 0);
                var r = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) { var x = CopyValue(a.GetValue(i), map, depth + 1, stub); r.SetValue(x == Skip ? null : x, i); }
                return r;
            }
            if (v is IList list && t.IsGenericType)
            {
                var r = (IList)Activator.CreateInstance(t);
                if (typeof(Delegate).IsAssignableFrom(t.GetGenericArguments()[0])) return r;
                foreach (var e in list) { var x = CopyValue(e, map, depth + 1, stub); r.Add(x == Skip ? null : x); }
                return r;
            }
            if (v is IDictionary dict)
            {
                if (!stub) return Skip;
                var r = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) { var x = CopyValue(e.Value, map, depth + 1, stub); r[e.Key] = x == Skip ? e.Value : x; }
                return r;
            }
            if (t.IsSerializable || IsStub(t))
            {
                object r;
                try { r = New(t); } catch (Exception) { return stub ? v : Skip; }
                CopyFields(v, r, map, depth + 1);
                return r;
            }
            return stub ? v : Skip;
        }

        // ---- JSON reading ----
        internal delegate Object RefResolver(JsonElement e, Type t, Object current);
        internal static object Read(JsonElement e, Type t, object current, RefResolver refs)
        {
            if (e.ValueKind == JsonValueKind.Null || e.ValueKind == JsonValueKind.Undefined) return t.IsValueType ? Activator.CreateInstance(t) : null;
            var nt = Nullable.GetUnderlyingType(t);
            if (nt != null) t = nt;
            if (typeof(Object).IsAssignableFrom(t)) return refs != null ? refs(e, t, current as Object) : current;
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t.IsEnum)
            {
                if (e.ValueKind == JsonValueKind.String) { var s = e.GetString(); return long.TryParse(s, out long n) ? Enum.ToObject(t, n) : Enum.Parse(t, s, true); }
                return Enum.ToObject(t, e.GetInt64());
            }
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0 || e.ValueKind == JsonValueKind.String && bool.Parse(e.GetString());
            if (t.IsPrimitive || t == typeof(decimal))
            {
                var s = e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
                if (t == typeof(char)) return s.Length == 1 ? s[0] : (char)int.Parse(s);
                if (t == typeof(float) || t == typeof(double) || t == typeof(decimal)) return Convert.ChangeType(double.Parse(s, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
                return Convert.ChangeType(decimal.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
            }
            var et = ElemOf(t);
            if (et != null && e.ValueKind == JsonValueKind.Array)
            {
                var items = new List<object>();
                var old = current as IList;
                int i = 0;
                foreach (var x in e.EnumerateArray()) { items.Add(Read(x, et, old != null && i < old.Count ? old[i] : null, refs)); i++; }
                if (t.IsArray) { var a = Array.CreateInstance(et, items.Count); for (int k = 0; k < items.Count; k++) a.SetValue(items[k], k); return a; }
                var l = (IList)Activator.CreateInstance(t);
                foreach (var x in items) l.Add(x);
                return l;
            }
            if (typeof(IDictionary).IsAssignableFrom(t) && t.IsGenericType && e.ValueKind == JsonValueKind.Object)
            {
                var ga = t.GetGenericArguments();
                var d = (IDictionary)Activator.CreateInstance(t);
                foreach (var p in e.EnumerateObject())
                {
                    object key = ga[0] == typeof(string) ? p.Name : ga[0].IsEnum ? Enum.Parse(ga[0], p.Name, true) : Convert.ChangeType(p.Name, ga[0], CultureInfo.InvariantCulture);
                    d[key] = Read(p.Value, ga[1], null, refs);
                }
                return d;
            }
            var obj = current ?? New(e.ValueKind == JsonValueKind.Object && e.TryGetProperty("$type", out var dt) && Engine.ResolveType(dt.GetString()) is Type rt && t.IsAssignableFrom(rt) ? rt : t);
            if (e.ValueKind == JsonValueKind.Object) Populate(obj, e, refs);
            else if (e.ValueKind == JsonValueKind.Array)
            {
                var fs = AllFields(t).Where(IsSerialized).ToArray();
                int i = 0;
                foreach (var x in e.EnumerateArray()) { if (i >= fs.Length) break; fs[i].SetValue(obj, Read(x, fs[i].FieldType, fs[i].GetValue(obj), refs)); i++; }
            }
            return obj;
        }
        internal static void Populate(object target, JsonElement e, RefResolver refs)
        {
            var t = target.GetType();
            var fs = AllFields(t);
            foreach (var p in e.EnumerateObject())
            {
                if (p.Name == "$type") continue;
                // Matching is looser here than in Unity's JsonUtility, which sets only serialized
                // fields by exact name. This stub also accepts non-serialized fields,
                // auto-property backing fields and case-insensitive names, and after that falls
                // back to any writable, non-indexed property.
                var f = fs.FirstOrDefault(x => x.Name == p.Name && IsSerialized(x)) ?? fs.FirstOrDefault(x => x.Name == p.Name)
                    ?? fs.FirstOrDefault(x => x.Name == "<" + p.Name + ">k__BackingField") ?? fs.FirstOrDefault(x => string.Equals(x.Name, p.Name, StringComparison.OrdinalIgnoreCase))
                    ?? fs.FirstOrDefault(x => x.GetCustomAttributes<Serialization.FormerlySerializedAsAttribute>().Any(a => a.oldName == p.Name));
                try
                {
                    if (f != null) { f.SetValue(target, Read(p.Value, f.FieldType, f.GetValue(target), refs)); continue; }
                    var prop = t.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase);
                    if (prop != null && prop.CanWrite && prop.GetIndexParameters().Length == 0)
                        prop.SetValue(target, Read(p.Value, prop.PropertyType, prop.CanRead ? prop.GetValue(target) : null, refs));
                }
                catch (Exception ex) { Debug.LogWarning($"JSON: cannot set {t.Name}.{p.Name}: {ex.Message}"); }
            }
        }

        // ---- JSON writing ----
        internal static void Write(Utf8JsonWriter w, object v, int depth)
        {
            switch (v)
            {
                case null: w.WriteNullValue(); return;
                case Object o: w.WriteStartObject(); w.WriteNumber("instanceID", o.GetInstanceID()); w.WriteEndObject(); return;
                case string s: w.WriteStringValue(s); return;
                case bool b: w.WriteBooleanValue(b); return;
                case Enum en: w.WriteNumberValue(Convert.ToInt64(en)); return;
                case float f: w.WriteRawValue(f.ToString("R", CultureInfo.InvariantCulture).Replace("E+", "e+")); return;
                case double d: w.WriteRawValue(d.ToString("R", CultureInfo.InvariantCulture)); return;
                case char c: w.WriteNumberValue(c); return;
                case IList l: w.WriteStartArray(); foreach (var x in l) Write(w, x, depth + 1); w.WriteEndArray(); return;
            }
            var t = v.GetType();
            if (t.IsPrimitive || v is decimal) { w.WriteRawValue(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
            w.WriteStartObject();
            if (depth < 10)
                foreach (var f in AllFields(t))
                {
                    if (!IsSerialized(f)) continue;
                    var x = f.GetValue(v);
                    var ft = f.FieldType;
                    if (x is IDictionary || !(IsSimple(ft) || ft.IsValueType || typeof(Object).IsAssignableFrom(ft) || ElemOf(ft) != null || ft.IsSerializable || IsStub(ft))) continue;
                    w.WritePropertyName(f.Name);
                    Write(w, x, depth + 1);
                }
            w.WriteEndObject();
        }
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot, bool hasParent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.m_GameObject;
            if (srcGo == null)
            {
                var copy = (Object)Serial.New(original.GetType());
                var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance) { [original] = copy };
                Serial.CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so) { Engine.Assets.Add(so); Engine.AwakeAsset(so); }
                return copy;
            }
            var m = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var root = CloneTree(srcGo, m);
            foreach (var kv in m)
                if (kv.Key is Component sc && !(sc is Transform)) Serial.CopyFields(sc, kv.Value, m, 0);
            root.name = srcGo.name + "(Clone)";
            var st = srcGo.m_Transform; var rt = root.m_Transform;
            if (hasParent && parent != null)
            {
                if (worldStays) { var wp = st.position; var wr = st.rotation; rt.SetParent(parent, false); rt.position = wp; rt.rotation = wr; }
                else rt.SetParent(parent, false);
            }
            else if (!srcGo.m_Template) { rt.m_LocalPosition = st.position; rt.m_LocalRotation = st.rotation; }
            if (pos.HasValue) { rt.position = pos.Value; rt.rotation = rot.Value; }
            if (root.activeInHierarchy) Engine.SyncTree(root);
            return m[original];
        }
        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var tr = src.m_Transform is RectTransform ? new RectTransform() : new Transform();
            tr.CopyFrom(src.m_Transform);
            var g = new GameObject(src.name, tr, true) { tag = src.tag, layer = src.layer, hideFlags = src.hideFlags };
            g.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = g; map[src.m_Transform] = tr;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)nc).m_Enabled = b.m_Enabled;
                Engine.Attach(g, nc);
                map[c] = nc;
            }
            foreach (var ch in src.m_Transform.m_Children)
            {
                var cg = CloneTree(ch.m_GameObject, map);
                cg.m_Transform.m_Parent = tr; tr.m_Children.Add(cg.m_Transform);
            }
            return g;
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            using var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                if (obj is Object)
                {
                    w.WriteStartObject();
                    foreach (var f in Serial.AllFields(obj.GetType())) if (Serial.IsSerialized(f)) { w.WritePropertyName(f.Name); Serial.Write(w, f.GetValue(obj), 1); }
                    w.WriteEndObject();
                }
                else Serial.Write(w, obj, 0);
            }
            return Encoding.UTF8.GetString(ms.ToArray());
        }
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            using var doc = JsonDocument.Parse(json, Options);
            return Serial.Read(doc.RootElement, type, null, Resources.ResolveRef);
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            using var doc = JsonDocument.Parse(json, Options);
            Serial.Populate(objectToOverwrite, doc.RootElement, Resources.ResolveRef);
        }
        internal static readonly JsonDocumentOptions Options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
    }

    public static class Resources
    {
        /// <summary>Folders searched for &lt;path&gt;.json, the last added first. Default: "Resources" beside the game assembly.</summary>
        public static readonly List<string> Folders = new List<string> { Path.Combine(AppContext.BaseDirectory, "Resources") };
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static Resources() { EngineLoop.OnReset += () => s_Cache.Clear(); }

        static string FindFile(string path)
        {
            for (int i = Folders.Count - 1; i >= 0; i--) { var f = Path.Combine(Folders[i], path + ".json"); if (File.Exists(f)) return f; }
            return null;
        }
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            path = path.Replace('\\', '/').Trim('/');
            var t = systemTypeInstance ?? typeof(Object);
            if (s_Cache.TryGetValue(path, out var hit) && hit != null)
            {
                var r = Fit(hit, t);
                if (r != null) return r;
            }
            var file = FindFile(path);
            Object made = null;
            if (file != null)
            {
                try { made = FromFile(file, path, t); }
                catch (Exception e) { Debug.LogException(new Exception($"Resources.Load(\"{path}\"): {e.Message}", e)); }
                if (made != null) { s_Cache[path] = made; return Fit(made, t); }
            }
            // In this stub, a missing file does not always mean failure. For a concrete Object
            // type that is not a Component, GameObject or ScriptableObject, it returns a new empty
            // instance named after the last path segment, unlike Unity, which returns null when no
            // asset is found.
            if (!t.IsAbstract && t != typeof(Object) && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject) && !typeof(ScriptableObject).IsAssignableFrom(t)
                && !t.ContainsGenericParameters)
            {
                made = (Object)Serial.New(t);
                made.name = path.Substring(path.LastIndexOf('/') + 1);
                s_Cache[path + "|" + t.FullName] = made;
                s_Cache.TryAdd(path, made);
                return made;
            }
            return null;
        }
        static Object Fit(Object o, Type t)
        {
            if (t.IsInstanceOfType(o)) return o;
            if (o is GameObject g && typeof(Component).IsAssignableFrom(t)) return g.GetComponent(t);
            return null;
        }
        static Object FromFile(string file, string path, Type t)
        {
            using var doc = JsonDocument.Parse(File.ReadAllText(file), JsonUtility.Options);
            var e = doc.RootElement;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("components", out _) && (t == typeof(Object) || t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)))
                return Prefab.Build(e, name);
            var st = e.ValueKind == JsonValueKind.Object && e.TryGetProperty("$type", out var tp) ? Engine.ResolveType(tp.GetString()) : null;
            if (st == null || !t.IsAssignableFrom(st)) st = t;
            if (!typeof(ScriptableObject).IsAssignableFrom(st) || st.IsAbstract)
            {
                if (typeof(Object).IsAssignableFrom(st) && !st.IsAbstract && !typeof(Component).IsAssignableFrom(st) && st != typeof(GameObject))
                {
                    var a = (Object)Serial.New(st);
                    if (e.ValueKind == JsonValueKind.Object) Serial.Populate(a, e, ResolveRef);
                    if (string.IsNullOrEmpty(a.name)) a.name = name;
                    return a;
                }
                return null;
            }
            return Asset(st, e, name);
        }
        static ScriptableObject Asset(Type st, JsonElement e, string name)
        {
            var so = Engine.NewAsset(st);
            if (name != null) so.name = name;
            Serial.Populate(so, e, ResolveRef);
            Engine.AwakeAsset(so);
            return so;
        }
        internal static Object ResolveRef(JsonElement e, Type t, Object current)
        {
            if (e.ValueKind == JsonValueKind.String) return Load(e.GetString(), t);
            if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("$type", out var tp) && Engine.ResolveType(tp.GetString()) is Type st
                && typeof(ScriptableObject).IsAssignableFrom(st) && t.IsAssignableFrom(st)) // a sub-asset held in the file (a Timeline's tracks and clips)
                return Asset(st, e, null);
            return current;
        }
        /// <summary>
        /// Unity frees assets that nothing references. This stub frees nothing and returns an
        /// operation that is already finished.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var r = new AsyncOperation(); r.Finish(); return r; }
        /// <summary>
        /// Empty in this stub: the asset stays loaded and in the cache, unlike Unity, which unloads
        /// it from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
    }

    internal static class Prefab
    {
        internal static GameObject Build(JsonElement e, string name)
        {
            var fix = new List<Action>();
            Engine.NoRegister++;
            GameObject root;
            try { root = Make(e, null, name, fix, null); }
            finally { Engine.NoRegister--; }
            foreach (var f in fix) f();
            return root;
        }
        static GameObject Make(JsonElement e, Transform parent, string name, List<Action> fix, GameObject root)
        {
            if (e.TryGetProperty("name", out var n)) name = n.GetString();
            bool rect = e.TryGetProperty("components", out var comps) && comps.EnumerateArray().Any(c => c.TryGetProperty("type", out var ct) && ct.GetString() == "RectTransform");
            var g = new GameObject(name, rect ? new RectTransform() : new Transform(), false);
            if (root == null) { root = g; g.m_Template = true; }
            if (e.TryGetProperty("active", out var a)) g.m_ActiveSelf = a.ValueKind != JsonValueKind.False;
            if (e.TryGetProperty("tag", out var tg)) g.tag = tg.GetString();
            if (e.TryGetProperty("layer", out var ly) && ly.TryGetInt32(out int li)) g.layer = li;
            if (parent != null) { g.m_Transform.m_Parent = parent; parent.m_Children.Add(g.m_Transform); }
            if (comps.ValueKind == JsonValueKind.Array)
                foreach (var c in comps.EnumerateArray())
                {
                    var tn = c.TryGetProperty("type", out var ct) ? ct.GetString() : null;
                    var type = Engine.ResolveType(tn);
                    if (type == null || !typeof(Component).IsAssignableFrom(type)) { Debug.LogWarning($"Prefab '{name}': unknown component type '{tn}'"); continue; }
                    var comp = typeof(Transform).IsAssignableFrom(type) ? g.m_Transform : g.AddComponent(type);
                    if (c.TryGetProperty("enabled", out var en) && comp is Behaviour b) b.m_Enabled = en.ValueKind != JsonValueKind.False;
                    if (c.TryGetProperty("fields", out var fields))
                    {
                        var fe = fields.Clone(); var r = root;
                        fix.Add(() => Serial.Populate(comp, fe, (v, t, cur) =>
                        {
                            if (v.ValueKind != JsonValueKind.String) return cur;
                            var s = v.GetString();
                            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
                            {
                                var tr = s == "" || s == "." ? r.m_Transform : r.m_Transform.Find(s);
                                if (tr == null) return t == typeof(GameObject) ? Resources.Load<GameObject>(s) : null; // another prefab
                                return t == typeof(GameObject) ? tr.m_GameObject : tr.m_GameObject.GetComponent(t);
                            }
                            return Resources.Load(s, t);
                        }));
                    }
                }
            if (e.TryGetProperty("children", out var ch))
                foreach (var x in ch.EnumerateArray()) Make(x, g.m_Transform, "GameObject", fix, root);
            return g;
        }
    }
}
