// Stand-in for the Unity engine: scene and prefab files (a plain text layout reader), Resources, TextAsset, Instantiate.
//
// LAYOUT FORMAT (the plain text that stands in for scene and prefab files)
// Files: Scenes/<Name>.scene and Resources/<path>.prefab under the AppDomain base directory. Scenes/Build.txt
// lists the scene names, one a line, in build order (line 0 is scene index 0).
// - UTF-8 text, one object a line. Two spaces of indentation per depth level; a line's parent is the nearest
//   line above it with one level less. Blank lines and lines whose first non-space character is '#' are skipped.
// - A line is parts separated by " | " (space, bar, space). The first part is the object's name (it may hold
//   spaces, never '|').
// - The other parts, in any order:
//     pos X Y Z          local position (invariant-culture floats)
//     rot X Y Z          local Euler angles in degrees
//     scale X Y Z        local scale
//     layer N            layer number (0 Default, 2 Ignore Raycast, 5 UI, 8 LivingObj)
//     inactive           the object itself starts inactive (activeSelf false)
//     TypeName           a component, found by simple class name among the types deriving from
//                        UnityEngine.Component in the assemblies loaded in the AppDomain. Transform is implicit.
//     TypeName a=v, b=v  the same with initial values for public fields or public settable properties
//                        (inherited ones included, e.g. enabled), separated by ", ". A value is parsed by the
//                        member's type: string (as written, trimmed; it cannot hold ", " or " | "), int, float,
//                        bool (true/false), enum (member name), Vector2/Vector3/Vector4 (numbers separated by
//                        single spaces), Color (#RRGGBB or #RRGGBBAA).
// - A .prefab file holds exactly one root (its first line, no indent). A .scene file may hold several roots.
// - Values are set right after each component is created and before any message, as serialized values are.
//   Messages (Awake, OnEnable) are sent only after the whole tree is built, depth first in file order, to
//   active objects only.
// Example:
//   UI Root | UIRoot | MainUI
//     Top
//       Level | UILabel text=Level 1, width=200, height=40
//   MainCamera | pos 0 8 -14 | rot 25 0 0 | Camera fieldOfView=60
//   Monster | SphereCollider center=0 0.5 0, radius=0.6
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class LayoutNode
    {
        public string Name, Source;
        public int Line, Layer;
        public bool Inactive;
        public Vector3? Pos, Rot, Scale;
        public readonly List<KeyValuePair<string, List<KeyValuePair<string, string>>>> Components = new List<KeyValuePair<string, List<KeyValuePair<string, string>>>>();
        public readonly List<LayoutNode> Children = new List<LayoutNode>();
    }

    internal static class Layout
    {
        static readonly Dictionary<string, List<LayoutNode>> s_Files = new Dictionary<string, List<LayoutNode>>();
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        /// <summary>The roots of a layout file, parsed once; null when the file is missing.</summary>
        internal static List<LayoutNode> ParseFile(string path)
        {
            List<LayoutNode> roots;
            if (s_Files.TryGetValue(path, out roots)) return roots;
            if (!File.Exists(path)) return null;
            roots = Parse(File.ReadAllText(path), path);
            s_Files[path] = roots;
            return roots;
        }

        internal static List<LayoutNode> Parse(string text, string source)
        {
            var roots = new List<LayoutNode>();
            var stack = new List<KeyValuePair<int, LayoutNode>>();
            string[] lines = text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].TrimEnd('\r', ' ', '\t');
                string body = line.TrimStart(' ');
                if (body.Length == 0 || body[0] == '#') continue;
                int depth = (line.Length - body.Length) / 2;
                string[] parts = body.Split(new[] { " | " }, StringSplitOptions.None);
                var node = new LayoutNode { Name = parts[0].Trim(), Source = source, Line = i + 1 };
                for (int p = 1; p < parts.Length; p++) ParsePart(node, parts[p].Trim());
                while (stack.Count > 0 && stack[stack.Count - 1].Key >= depth) stack.RemoveAt(stack.Count - 1);
                if (stack.Count == 0) roots.Add(node); else stack[stack.Count - 1].Value.Children.Add(node);
                stack.Add(new KeyValuePair<int, LayoutNode>(depth, node));
            }
            return roots;
        }

        static void ParsePart(LayoutNode node, string part)
        {
            if (part.Length == 0) return;
            if (part == "inactive") { node.Inactive = true; return; }
            int sp = part.IndexOf(' ');
            string head = sp < 0 ? part : part.Substring(0, sp), rest = sp < 0 ? "" : part.Substring(sp + 1).Trim();
            switch (head)
            {
                case "pos": node.Pos = (Vector3)ParseValue(typeof(Vector3), rest); return;
                case "rot": node.Rot = (Vector3)ParseValue(typeof(Vector3), rest); return;
                case "scale": node.Scale = (Vector3)ParseValue(typeof(Vector3), rest); return;
                case "layer": node.Layer = int.Parse(rest, CultureInfo.InvariantCulture); return;
            }
            var values = new List<KeyValuePair<string, string>>();
            if (rest.Length > 0)
                foreach (string pair in rest.Split(new[] { ", " }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int eq = pair.IndexOf('=');
                    if (eq < 0) { Debug.LogError(node.Source + ":" + node.Line + ": no '=' in \"" + pair + "\""); continue; }
                    values.Add(new KeyValuePair<string, string>(pair.Substring(0, eq).Trim(), pair.Substring(eq + 1).Trim()));
                }
            node.Components.Add(new KeyValuePair<string, List<KeyValuePair<string, string>>>(head, values));
        }

        /// <summary>Builds the node's tree, inert (not live, no messages).</summary>
        internal static GameObject Build(LayoutNode n, Transform parent)
        {
            var go = new GameObject(n.Name, true) { layer = n.Layer, m_Layout = n };
            go.m_ActiveSelf = !n.Inactive;
            if (parent != null) go.transform.SetParent(parent, false);
            if (n.Pos.HasValue) go.transform.localPosition = n.Pos.Value;
            if (n.Rot.HasValue) go.transform.localEulerAngles = n.Rot.Value;
            if (n.Scale.HasValue) go.transform.localScale = n.Scale.Value;
            foreach (var comp in n.Components)
            {
                if (comp.Key == "Transform") continue;
                Type type = FindType(comp.Key);
                if (type == null) { Debug.LogError(n.Source + ":" + n.Line + ": unknown component " + comp.Key); continue; }
                Component c = go.AddComponent(type);
                if (c == null) continue;
                foreach (var kv in comp.Value) SetMember(c, kv.Key, kv.Value, n);
            }
            foreach (LayoutNode child in n.Children) Build(child, go.transform);
            return go;
        }

        /// <summary>Makes an inert tree live (a root among the Roots); the caller then sends the messages.</summary>
        internal static void MakeLive(GameObject root)
        {
            foreach (Transform t in root.transform.SelfAndDescendants()) t.gameObject.m_Inert = false;
            if (root.transform.m_Parent == null) EngineHost.AddRoot(root);
        }

        static Type FindType(string name)
        {
            Type found;
            if (s_Types.TryGetValue(name, out found)) return found;
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                catch (Exception) { continue; }
                foreach (Type t in types)
                    if (t != null && t.Name == name && !t.IsAbstract && !t.IsGenericTypeDefinition && typeof(Component).IsAssignableFrom(t))
                    {
                        s_Types[name] = t;
                        return t;
                    }
            }
            return null;
        }

        static void SetMember(Component c, string member, string text, LayoutNode n)
        {
            try
            {
                for (Type t = c.GetType(); t != null; t = t.BaseType)
                {
                    const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
                    FieldInfo f = t.GetField(member, flags);
                    if (f != null && !f.IsInitOnly) { f.SetValue(c, ParseValue(f.FieldType, text)); return; }
                    PropertyInfo p = t.GetProperty(member, flags);
                    if (p != null && p.GetSetMethod() != null) { p.SetValue(c, ParseValue(p.PropertyType, text), null); return; }
                }
                Debug.LogError(n.Source + ":" + n.Line + ": " + c.GetType().Name + " has no settable public member " + member);
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogError(n.Source + ":" + n.Line + ": cannot set " + c.GetType().Name + "." + member + " to \"" + text + "\": " + e.Message);
            }
        }

        internal static object ParseValue(Type t, string s)
        {
            CultureInfo ci = CultureInfo.InvariantCulture;
            if (t == typeof(string)) return s;
            if (t == typeof(int)) return int.Parse(s, ci);
            if (t == typeof(float)) return float.Parse(s, ci);
            if (t == typeof(double)) return double.Parse(s, ci);
            if (t == typeof(long)) return long.Parse(s, ci);
            if (t == typeof(decimal)) return decimal.Parse(s, ci);
            if (t == typeof(bool)) return bool.Parse(s);
            if (t.IsEnum) return Enum.Parse(t, s, true);
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4) || t == typeof(Color))
            {
                Color c;
                if (t == typeof(Color) && s.StartsWith("#"))
                {
                    if (!ColorUtility.TryParseHtmlString(s, out c)) throw new FormatException("bad colour " + s);
                    return c;
                }
                string[] parts = s.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                var v = new float[4];
                for (int i = 0; i < parts.Length && i < 4; i++) v[i] = float.Parse(parts[i], ci);
                if (t == typeof(Vector2)) return new Vector2(v[0], v[1]);
                if (t == typeof(Vector3)) return new Vector3(v[0], v[1], v[2]);
                if (t == typeof(Vector4)) return new Vector4(v[0], v[1], v[2], v[3]);
                return new Color(v[0], v[1], v[2], parts.Length > 3 ? v[3] : 1f);
            }
            throw new NotSupportedException("no layout value of type " + t.Name);
        }
    }

    /// <summary>Instantiate: a template is rebuilt from its layout; a live object is copied.</summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (src == null)
            {
                if (original is Material) return new Material((Material)original);
                if (original is TextAsset) return new TextAsset(((TextAsset)original).text) { name = original.name + "(Clone)" };
                throw new NotSupportedException("Instantiate of " + original.GetType().Name);
            }
            GameObject copy;
            if (src.m_Inert && src.m_Layout != null) copy = Layout.Build(src.m_Layout, null);
            else
            {
                var map = new Dictionary<Object, Object>();
                copy = CopyTree(src, null, map);
                copy.transform.localPosition = src.transform.position;
                copy.transform.localRotation = src.transform.rotation;
                foreach (var kv in map)
                    if (kv.Key is Component && !(kv.Key is Transform)) CopyFields((Component)kv.Key, (Component)kv.Value, map);
            }
            copy.name = src.name + "(Clone)";
            Layout.MakeLive(copy);
            EngineHost.RefreshActive(copy);
            if (!(original is Component)) return copy;
            int index = src.m_Components.IndexOf((Component)original);
            if (index >= 0 && index < copy.m_Components.Count && copy.m_Components[index].GetType() == original.GetType()) return copy.m_Components[index];
            return copy.GetComponent(original.GetType());
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true) { layer = src.layer };
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_GameObject = go;
                go.m_Components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform.m_Children) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        /// <summary>Copies what the engine would serialize: public fields (all data fields of engine components).</summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour) ((Behaviour)to).m_Enabled = ((Behaviour)from).m_Enabled;
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!engine && !f.IsPublic) continue;
                    object v = f.GetValue(from);
                    if (v is Object) { Object o; if (map.TryGetValue((Object)v, out o)) v = o; }
                    else if (v is Array && !engine)
                    {
                        var a = (Array)((Array)v).Clone();
                        for (int i = 0; i < a.Length; i++) { Object o; if (a.GetValue(i) is Object && map.TryGetValue((Object)a.GetValue(i), out o)) a.SetValue(o, i); }
                        v = a;
                    }
                    else if (v is IList && !engine && v.GetType().IsGenericType)
                    {
                        var l = (IList)Activator.CreateInstance(v.GetType());
                        foreach (object e in (IList)v) { Object o; l.Add(e is Object && map.TryGetValue((Object)e, out o) ? o : e); }
                        v = l;
                    }
                    else if (v != null && !(v is string) && !f.FieldType.IsValueType) continue;
                    f.SetValue(to, v);
                }
            }
        }
    }

    public class TextAsset : Object
    {
        readonly string m_Text;
        public TextAsset(string text) { m_Text = text ?? ""; }
        public string text { get { return m_Text; } }
        public override string ToString() { return m_Text; }
    }

    /// <summary>Assets from the Resources folder beside the game's assembly. A missing file gives null.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static readonly string[] s_TextExt = { ".txt", ".bytes", ".json", ".csv", ".xml" };

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /// <summary>
        /// GameObject: the layout path.prefab as an inert template (built once); TextAsset: path.txt;
        /// AudioClip: any other file path.*; a component type: that component of the prefab.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            List<string> files = Candidates(path);
            if (files.Count == 0) return null;
            string prefab = files.Find(f => f.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase));
            string text = files.Find(f => Array.IndexOf(s_TextExt, Path.GetExtension(f).ToLowerInvariant()) >= 0);
            string other = files.Find(f => f != prefab && f != text);
            if (prefab != null && (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type)))
            {
                var go = (GameObject)Cached(prefab, () =>
                {
                    List<LayoutNode> roots = Layout.ParseFile(prefab);
                    return roots != null && roots.Count > 0 ? Layout.Build(roots[0], null) : null;
                });
                return typeof(Component).IsAssignableFrom(type) ? (go != null ? go.GetComponent(type) : null) : (Object)go;
            }
            if (text != null && type.IsAssignableFrom(typeof(TextAsset)))
                return Cached(text, () => new TextAsset(File.ReadAllText(text)) { name = Path.GetFileNameWithoutExtension(text) });
            if (other != null && type.IsAssignableFrom(typeof(AudioClip)))
                return Cached(other, () => new AudioClip(Path.GetFileNameWithoutExtension(other), WavLength(other)));
            return null;
        }

        static Object Cached(string file, Func<Object> make)
        {
            Object o;
            if (!s_Cache.TryGetValue(file, out o) || o == null) s_Cache[file] = o = make();
            return o;
        }

        /// <summary>Files under Resources whose path without extension is the given one (exact case first, then any case).</summary>
        static List<string> Candidates(string path)
        {
            var result = new List<string>();
            string dir = Path.Combine(EngineHost.BaseDirectory, "Resources");
            string[] segs = path.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (segs.Length == 0 || !Directory.Exists(dir)) return result;
            for (int i = 0; i < segs.Length - 1; i++)
            {
                string next = Path.Combine(dir, segs[i]);
                if (!Directory.Exists(next))
                {
                    next = Array.Find(Directory.GetDirectories(dir), d => string.Equals(Path.GetFileName(d), segs[i], StringComparison.OrdinalIgnoreCase));
                    if (next == null) return result;
                }
                dir = next;
            }
            string last = segs[segs.Length - 1];
            string[] all = Directory.GetFiles(dir);
            foreach (StringComparison cmp in new[] { StringComparison.Ordinal, StringComparison.OrdinalIgnoreCase })
            {
                foreach (string f in all)
                    if (!f.EndsWith(".meta") && string.Equals(Path.GetFileNameWithoutExtension(f), last, cmp)) result.Add(f);
                if (result.Count > 0) break;
            }
            result.Sort(StringComparer.Ordinal);
            return result;
        }

        /// <summary>Seconds of sound in a RIFF/WAVE file; 0 for anything else (a blank placeholder).</summary>
        static float WavLength(string file)
        {
            try
            {
                byte[] b = File.ReadAllBytes(file);
                if (b.Length < 12 || System.Text.Encoding.ASCII.GetString(b, 0, 4) != "RIFF") return 0f;
                int byteRate = 0, pos = 12;
                while (pos + 8 <= b.Length)
                {
                    string id = System.Text.Encoding.ASCII.GetString(b, pos, 4);
                    int size = BitConverter.ToInt32(b, pos + 4);
                    if (id == "fmt " && pos + 16 <= b.Length) byteRate = BitConverter.ToInt32(b, pos + 16);
                    if (id == "data") return byteRate > 0 ? (float)size / byteRate : 0f;
                    pos += 8 + size + (size & 1);
                }
            }
            catch (Exception) { }
            return 0f;
        }
    }
}
