// Stand-in for Unity's scene/prefab loader: builds objects from manifests, fills serialized fields, clones (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Filler
    {
        // One fill: its root objects and each root's `field = N` counts.
        internal sealed class Ctx
        {
            internal readonly List<GameObject> roots = new List<GameObject>();
            internal readonly Dictionary<GameObject, Dictionary<string, int>> counts = new Dictionary<GameObject, Dictionary<string, int>>();
        }

        /// <summary>
        /// Nested serialized objects are filled and copied only to this depth here, while Unity's
        /// serializer allows ten levels.
        /// </summary>
        const int MaxDepth = 8;
        static readonly Dictionary<Type, List<FieldInfo>> fields = new Dictionary<Type, List<FieldInfo>>();
        static Dictionary<string, Type> types;
        static bool dirLoaded;

        // Lines: a component type of the root; `field = N`; `path/to/child: Type, Type` (a child object, its first
        // segment searched among the filled descendants, a blank field object of that name moved there with its
        // holder); `path.member = value` (a serialized value; `active` for the object itself); `path -> Method` or
        // `path -> Type.Method` (the Button at path calls a public method of the root's or the fill's component,
        // as the editor's On Click list does); `name = X` names a scene root (else its first type's name).
        static (List<Type>, Dictionary<string, int>, List<string>) Parse(string manifest)
        {
            var comps = new List<Type>();
            var counts = new Dictionary<string, int>();
            var later = new List<string>();
            foreach (var raw in manifest.Split('\n'))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#") || line.StartsWith("//") || line.StartsWith("name =")) continue;
                int eq = line.IndexOf('='), colon = line.IndexOf(':');
                if (line.Contains("->") || (eq > 0 && line.Substring(0, eq).Contains('.')) || (colon > 0 && eq < 0)) later.Add(line);
                else if (eq > 0) counts[line.Substring(0, eq).Trim()] = int.Parse(line.Substring(eq + 1).Trim());
                else comps.Add(ComponentType(line));
            }
            return (comps, counts, later);
        }

        // Runs a child, value or On Click line once the fill is done.
        static void Apply(GameObject root, string line, Ctx ctx)
        {
            int arrow = line.IndexOf("->"), eq = line.IndexOf('=');
            if (arrow > 0)
            {
                var go = ChildAt(root, line.Substring(0, arrow).Trim());
                var button = go.GetComponent<UI.Button>() ?? go.AddComponent<UI.Button>();
                string call = line.Substring(arrow + 2).Trim();
                int dot = call.LastIndexOf('.');
                var owners = dot < 0 ? root.components : ctx.roots.SelectMany(r => r.GetComponentsInChildren<Component>(true))
                    .Where(c => c.GetType().Name == call.Substring(0, dot) || c.GetType().FullName == call.Substring(0, dot)).ToList();
                string name = call.Substring(dot + 1);
                var target = owners.FirstOrDefault(c => c.GetType().GetMethod(name, Type.EmptyTypes) != null)
                    ?? throw new ArgumentException("No component with a public method for: " + line);
                // The method is added as a runtime listener, so onClick.RemoveAllListeners clears
                // it here, whereas Unity keeps On Click entries set in the editor as persistent
                // listeners that RemoveAllListeners leaves in place.
                button.onClick.AddListener((Events.UnityAction)Delegate.CreateDelegate(typeof(Events.UnityAction), target, name));
            }
            else if (eq > 0)
            {
                string[] left = line.Substring(0, eq).Trim().Split('.');
                string value = line.Substring(eq + 1).Trim();
                var go = ChildAt(root, left[0]);
                if (left[1] == "active")
                {
                    go.SetActive(bool.Parse(value));
                    return;
                }
                object owner = go.components.FirstOrDefault(c => Member(c.GetType(), left[1]) != null)
                    ?? throw new ArgumentException("No component with member for: " + line);
                for (int i = 1; i < left.Length - 1; i++)
                {
                    var m = owner is IList ? null : Member(owner.GetType(), left[i]);
                    owner = m is FieldInfo f ? f.GetValue(owner) : m is PropertyInfo p ? p.GetValue(owner) : ((IList)owner)[int.Parse(left[i])];
                }
                var member = Member(owner.GetType(), left[left.Length - 1]);
                Type t = member is FieldInfo mf ? mf.FieldType : ((PropertyInfo)member).PropertyType;
                object v = t == typeof(GameObject) ? ChildAt(root, value) : typeof(Component).IsAssignableFrom(t) ? ChildAt(root, value).GetComponent(t)
                    : t.IsEnum ? Enum.Parse(t, value) : Convert.ChangeType(value, t, System.Globalization.CultureInfo.InvariantCulture);
                if (member is FieldInfo fi) fi.SetValue(owner, v);
                else ((PropertyInfo)member).SetValue(owner, v);
            }
            else
            {
                int colon = line.IndexOf(':');
                var child = ChildAt(root, line.Substring(0, colon).Trim());
                AddAll(child, line.Substring(colon + 1).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Select(ComponentType).ToList());
                foreach (var c in child.components.ToArray()) Fill(c, child, ctx, 1);
            }
        }

        static MemberInfo Member(Type t, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (; t != null; t = t.BaseType)
            {
                var m = (MemberInfo)t.GetField(name, flags | BindingFlags.DeclaredOnly) ?? t.GetProperty(name, flags | BindingFlags.DeclaredOnly);
                if (m != null) return m;
            }
            return null;
        }

        static Type ComponentType(string name)
        {
            return FindType(name) ?? throw new ArgumentException("Unknown component type in manifest: " + name);
        }

        // The first segment is searched among the root's objects, each next one under the last; a blank field
        // object of that name elsewhere in the fill (in its `<name>Panel` holder) is moved there with its holder.
        static GameObject ChildAt(GameObject root, string path)
        {
            var parts = path.Split('/');
            var cur = Named(root, parts[0]) ?? Child(root, parts[0], false);
            foreach (var part in parts.Skip(1))
            {
                var next = Named(cur, part);
                if (next is null && Named(root, part) is GameObject blank && blank.transform.parent?.name == part + "Panel")
                {
                    blank.transform.parent.SetParent(cur.transform, false);
                    next = blank;
                }
                cur = next ?? Child(cur, part, false);
            }
            return cur;
        }

        static GameObject Named(GameObject under, string name)
        {
            return under.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == name)?.gameObject;
        }

        static void AddAll(GameObject go, List<Type> comps)
        {
            foreach (var t in comps)
                if (!typeof(Transform).IsAssignableFrom(t) && !go.components.Any(c => c.GetType() == t)) go.AddComponent(t);
        }

        // Prefab asset: components only, never filled or woken; Instantiate builds from its manifest.
        internal static GameObject Template(string manifest, string name)
        {
            var go = new GameObject(name, true, true) { manifest = manifest };
            AddAll(go, Parse(manifest).Item1);
            return go;
        }

        // Builds and fills the root objects of a scene or prefab; they stay held until woken.
        internal static List<GameObject> Build(IEnumerable<string> manifests, string name)
        {
            var ctx = new Ctx();
            var later = new List<List<string>>();
            foreach (var m in manifests)
            {
                var (comps, counts, lines) = Parse(m);
                later.Add(lines);
                string named = m.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith("name ="))?.Substring(6).Trim();
                var go = new GameObject(name ?? named ?? (comps.Count > 0 ? comps[0].Name : "GameObject"), true, false);
                AddAll(go, comps);
                ctx.roots.Add(go);
                ctx.counts[go] = counts;
            }
            foreach (var go in ctx.roots)
                foreach (var c in go.components.ToArray()) Fill(c, go, ctx, 0);
            for (int i = 0; i < ctx.roots.Count; i++)
                foreach (var line in later[i]) Apply(ctx.roots[i], line, ctx);
            return ctx.roots;
        }

        // Fills the empty serialized fields of a component or [Serializable] object. Without ctx (AddComponent)
        // object references stay null.
        internal static void Fill(object target, GameObject owner, Ctx ctx, int depth)
        {
            foreach (var f in Fields(target.GetType()))
            {
                var cur = f.GetValue(target);
                var v = Value(f.FieldType, f.Name, cur, owner, ctx, depth);
                if (!ReferenceEquals(v, cur)) f.SetValue(target, v);
            }
        }

        static object Value(Type t, string name, object cur, GameObject owner, Ctx ctx, int depth)
        {
            if (t == typeof(string)) return cur ?? "";
            var et = t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;
            if (et != null)
            {
                int n = 0;
                if (ctx != null && ctx.counts.TryGetValue(owner.transform.root.gameObject, out var counts)) counts.TryGetValue(name, out n);
                var list = cur as IList;
                if (list == null || (list.Count == 0 && n > 0))
                {
                    list = t.IsArray ? Array.CreateInstance(et, n) : (IList)Activator.CreateInstance(t);
                    for (int i = 0; !t.IsArray && i < n; i++) list.Add(et.IsValueType ? Activator.CreateInstance(et) : null);
                }
                for (int i = 0; !et.IsValueType && i < list.Count; i++)
                {
                    var e = list[i];
                    var ne = Value(et, name + i, e, owner, ctx, depth + 1);
                    if (!ReferenceEquals(ne, e)) list[i] = ne;
                }
                return list;
            }
            // An empty object reference gets a component found up the parent chain or on a fill
            // root, or else a new blank object, where Unity's loader leaves unassigned references
            // null; without ctx, as from AddComponent, or past MaxDepth, the field keeps its
            // current value.
            if (typeof(Object).IsAssignableFrom(t))
                return ctx == null || (cur is Object o && !o.destroyed) || depth > MaxDepth ? cur : Make(t, name, owner, ctx, depth);
            if (IsSerializableClass(t) && depth <= MaxDepth)
            {
                var obj = cur ?? New(t);
                Fill(obj, owner, ctx, depth + 1);
                return obj;
            }
            return cur;
        }

        static Object Make(Type t, string name, GameObject owner, Ctx ctx, int depth)
        {
            if (t == typeof(GameObject)) return Child(owner, name);
            if (!typeof(Component).IsAssignableFrom(t))
            {
                try
                {
                    return (Object)Activator.CreateInstance(t);
                }
                catch (MemberAccessException)
                {
                    return null;
                }
            }
            // A component of this object or its parents, or of a root of this fill; Transform fields get their own child.
            if (!typeof(Transform).IsAssignableFrom(t))
            {
                for (var p = owner.transform; !(p is null); p = p.parent)
                    if (p.gameObject.GetComponent(t) is Component c) return c;
                foreach (var r in ctx.roots)
                    if (r.GetComponent(t) is Component c) return c;
            }
            if (t.IsAbstract) return null;
            var go = Child(owner, name);
            if (typeof(Transform).IsAssignableFrom(t)) return go.transform;
            var made = go.AddComponent(t);
            foreach (var c in go.components.ToArray()) Fill(c, go, ctx, depth + 1);
            return made;
        }

        // A field's blank object sits in a blank holder of its own, so hiding `field.transform.parent` hides only it.
        static GameObject Child(GameObject owner, string name, bool holder = true)
        {
            if (holder) owner = Child(owner, name + "Panel", false);
            var g = new GameObject(name, true, false);
            g.transform.SetParent(owner.transform, false);
            return g;
        }

        static object New(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src is null) return original.CloneAsset();
            // A prefab asset is rebuilt from its manifest, so values set on the asset's fields at
            // run time don't reach the copy, whereas Unity's Instantiate copies the asset's
            // current values.
            var copy = src.template ? Build(new[] { src.manifest }, src.name)[0] : Clone(src);
            copy.name = src.name + "(Clone)";
            if (!(parent is null)) copy.transform.SetParent(parent, worldPositionStays);
            PlayerLoop.Wake(copy);
            return original is Component oc ? copy.components[src.components.IndexOf(oc)] : (Object)copy;
        }

        // Unity's copy of a live object: same tree, serialized fields copied, references inside the tree remapped.
        static GameObject Clone(GameObject src)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject Copy(GameObject s, Transform parent)
            {
                var g = new GameObject(s.name, true, false);
                if (!s.activeSelf) g.SetActive(false);
                g.transform.CopyFrom(s.transform);
                if (!(parent is null)) g.transform.SetParent(parent, false);
                map[s] = g;
                map[s.transform] = g.transform;
                foreach (var c in s.components.Skip(1))
                {
                    var n = (Component)Activator.CreateInstance(c.GetType(), true);
                    g.Attach(n);
                    map[c] = n;
                }
                foreach (var child in s.transform.children.ToArray()) Copy(child.gameObject, g.transform);
                return g;
            }
            var root = Copy(src, null);
            foreach (var kv in map.ToList())
            {
                if (!(kv.Key is Component) || kv.Key is Transform) continue;
                CopyFields(kv.Key, kv.Value, map, 0);
                if (kv.Key is Behaviour b) ((Behaviour)kv.Value).enabled = b.enabled;
            }
            return root;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var m) ? m : o;
                case string _:
                case ValueType _:
                    return v;
                case IList list:
                    var copy = list is Array a ? Array.CreateInstance(a.GetType().GetElementType(), a.Length) : (IList)Activator.CreateInstance(list.GetType());
                    for (int i = 0; i < list.Count; i++)
                    {
                        var e = CopyValue(list[i], map, depth);
                        if (copy.IsFixedSize) copy[i] = e;
                        else copy.Add(e);
                    }
                    return copy;
                default:
                    if (depth > MaxDepth) return null;
                    var n = New(v.GetType());
                    CopyFields(v, n, map, depth + 1);
                    return n;
            }
        }

        // Unity's serialized fields: public or [SerializeField], not static/readonly/[NonSerialized], of a serializable type; base class first.
        internal static List<FieldInfo> Fields(Type type)
        {
            lock (fields)
            {
                if (fields.TryGetValue(type, out var list)) return list;
                list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType, false)));
                return fields[type] = list;
            }
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        internal static bool Serializable(Type t, bool element)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return !element && t.GetArrayRank() == 1 && Serializable(t.GetElementType(), true);
            if (IsList(t)) return !element && Serializable(t.GetGenericArguments()[0], true);
            if ((t.Namespace ?? "").StartsWith("System") || typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            // Any value type outside System namespaces counts as serializable here, while Unity
            // needs [Serializable] on user-defined structs.
            return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && t != typeof(string) && !t.IsArray && !IsList(t) && !typeof(Object).IsAssignableFrom(t) && Serializable(t, false);
        }

        // Component type by full or simple name over the loaded assemblies (engine types win simple names).
        static Type FindType(string name)
        {
            if (types == null || !types.ContainsKey(name)) Scan();
            if (!types.ContainsKey(name) && !dirLoaded)
            {
                dirLoaded = true;
                foreach (var f in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                {
                    try
                    {
                        Assembly.Load(AssemblyName.GetAssemblyName(f));
                    }
                    catch (Exception)
                    {
                        // not a loadable managed assembly
                    }
                }
                Scan();
            }
            types.TryGetValue(name, out var type);
            return type;
        }

        static void Scan()
        {
            types = new Dictionary<string, Type>();
            foreach (var t in GameAssemblies().SelectMany(Types).Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsGenericTypeDefinition))
            {
                types.TryAdd(t.FullName, t);
                types.TryAdd(t.Name, t);
            }
        }

        // The engine stand-in's assembly first, then the assemblies that reference it.
        static IEnumerable<Assembly> GameAssemblies()
        {
            var own = typeof(Object).Assembly;
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == own || !a.IsDynamic && a.GetReferencedAssemblies().Any(r => r.Name == own.GetName().Name))
                .OrderBy(a => a != own).ToList();
        }

        static IEnumerable<Type> Types(Assembly a)
        {
            try
            {
                return a.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        internal static void RuntimeInit(RuntimeInitializeLoadType when)
        {
            var flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (var m in GameAssemblies().SelectMany(Types).SelectMany(t => t.GetMethods(flags)).ToList())
            {
                var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                if (a == null || a.loadType != when || m.ContainsGenericParameters || m.GetParameters().Length > 0) continue;
                try
                {
                    m.Invoke(null, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
        }
    }
}
