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

    /// <summary>Instantiate: a template is rebuilt from its layout.</summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original)
        {
            GameObject src = original as GameObject;
            if (src == null || src.m_Layout == null) throw new NotSupportedException("Instantiate of an object that is not a loaded prefab");
            GameObject copy = Layout.Build(src.m_Layout, null);
            copy.name = src.name + "(Clone)";
            Layout.MakeLive(copy);
            EngineHost.RefreshActive(copy);
            return copy;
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

        /// <summary>
        /// GameObject: the layout path.prefab as an inert template (built once); TextAsset: path.txt;
        /// AudioClip: any file path.* (a blank placeholder, no sound).
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string dir = Path.Combine(EngineHost.BaseDirectory, "Resources");
            string full = Path.Combine(dir, path.Replace('/', Path.DirectorySeparatorChar));
            Object asset;
            if (s_Cache.TryGetValue(full + ":" + typeof(T).Name, out asset)) return (T)asset;
            if (typeof(T) == typeof(GameObject) && File.Exists(full + ".prefab"))
            {
                List<LayoutNode> roots = Layout.ParseFile(full + ".prefab");
                asset = roots.Count > 0 ? Layout.Build(roots[0], null) : null;
            }
            else if (typeof(T) == typeof(TextAsset) && File.Exists(full + ".txt"))
            {
                asset = new TextAsset(File.ReadAllText(full + ".txt")) { name = Path.GetFileName(full) };
            }
            else if (typeof(T) == typeof(AudioClip) && Directory.Exists(Path.GetDirectoryName(full))
                && Directory.GetFiles(Path.GetDirectoryName(full), Path.GetFileName(full) + ".*").Length > 0)
            {
                asset = new AudioClip(Path.GetFileName(full));
            }
            s_Cache[full + ":" + typeof(T).Name] = asset;
            return (T)asset;
        }
    }
}
