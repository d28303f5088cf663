// Stand-in for the Unity engine: physics (sphere colliders, trigger detection, sphere casts, layers).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;

        /// <summary>World centre and radius of the collider's sphere; false for shapes without one.</summary>
        internal virtual bool WorldSphere(out Vector3 centre, out float radius) { centre = Vector3.zero; radius = 0; return false; }

        /// <summary>The point of the collider nearest to the given world point (the point itself when inside).</summary>
        public Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 c; float r;
            // Shapes without a sphere give the transform's position here, while Unity computes the
            // nearest point on box, capsule and convex mesh colliders.
            if (!WorldSphere(out c, out r)) return transform.position;
            Vector3 d = position - c;
            return d.magnitude <= r ? position : c + d.normalized * r;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override bool WorldSphere(out Vector3 centre, out float r)
        {
            centre = transform.TransformPoint(center);
            Vector3 s = transform.lossyScale;
            r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            return true;
        }
    }

    public struct RaycastHit
    {
        /// <summary>
        /// This stub fills in only the collider; Unity's hits also carry point, normal and
        /// distance.
        /// </summary>
        public Collider collider;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct LayerMask
    {
        static readonly string[] s_Names = new string[32];
        static LayerMask()
        {
            // Layer names come from this fixed table, while Unity reads them from the project's
            // tag settings, so any other layer name gives -1 here.
            s_Names[0] = "Default"; s_Names[1] = "TransparentFX"; s_Names[2] = "Ignore Raycast";
            s_Names[4] = "Water"; s_Names[5] = "UI"; s_Names[8] = "LivingObj";
        }

        public static int NameToLayer(string layerName) { return Array.IndexOf(s_Names, layerName); }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        static HashSet<long> s_Overlaps = new HashSet<long>();

        static bool Live(Collider c) { return !c.m_Destroyed && c.gameObject != null && c.gameObject.activeInHierarchy; }

        static List<Collider> LiveColliders()
        {
            var list = new List<Collider>();
            foreach (GameObject root in EngineHost.RootsSnapshot())
                foreach (Transform t in root.transform.SelfAndDescendants())
                    if (t.gameObject.activeInHierarchy)
                        foreach (Component c in t.gameObject.m_Components)
                            if (c is Collider) list.Add((Collider)c);
            return list;
        }

        /// <summary>
        /// Sends OnTriggerEnter for every pair of live colliders, at least one a trigger, neither's object the
        /// other's or an ancestor of it, whose spheres overlap now and did not at the previous check. Each side
        /// hears it on its object and all its parents.
        /// </summary>
        internal static void DetectTriggers()
        {
            // Only sphere colliders overlap here, no Rigidbody is needed and only OnTriggerEnter
            // is sent; Unity tests every shape, needs a Rigidbody on one side and also sends
            // OnTriggerStay and OnTriggerExit.
            List<Collider> cols = LiveColliders();
            var centres = new Vector3[cols.Count];
            var radii = new float[cols.Count];
            var has = new bool[cols.Count];
            for (int i = 0; i < cols.Count; i++) has[i] = cols[i].WorldSphere(out centres[i], out radii[i]);
            var now = new HashSet<long>();
            var entered = new List<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    if (!has[i] || !has[j] || (!a.isTrigger && !b.isTrigger)) continue;
                    if (a.transform.IsChildOf(b.transform) || b.transform.IsChildOf(a.transform)) continue;
                    float r = radii[i] + radii[j];
                    if ((centres[i] - centres[j]).sqrMagnitude >= r * r) continue;
                    long key = a.m_Id < b.m_Id ? ((long)a.m_Id << 32) | (uint)b.m_Id : ((long)b.m_Id << 32) | (uint)a.m_Id;
                    now.Add(key);
                    if (!s_Overlaps.Contains(key)) entered.Add(new KeyValuePair<Collider, Collider>(a, b));
                }
            s_Overlaps = now;
            foreach (var pair in entered)
            {
                SendTrigger(pair.Key, pair.Value);
                SendTrigger(pair.Value, pair.Key);
            }
        }

        static void SendTrigger(Collider self, Collider other)
        {
            for (Transform t = self.transform; t != null; t = t.m_Parent)
                foreach (Component c in t.gameObject.m_Components.ToArray())
                {
                    if (!Live(self) || !Live(other)) return;
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb.m_Destroyed) EngineHost.Call(mb, "OnTriggerEnter", new object[] { other });
                }
        }

        /// <summary>Colliders on active objects in the layer mask that a sphere swept along the direction meets.</summary>
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            foreach (Collider col in LiveColliders())
            {
                Vector3 c; float r;
                if ((layerMask & (1 << col.gameObject.layer)) == 0 || !col.WorldSphere(out c, out r)) continue;
                float R = radius + r;
                Vector3 m = origin - c;
                float b = Vector3.Dot(m, dir), cc = Vector3.Dot(m, m) - R * R;
                if (cc <= 0f)
                {
                    hits.Add(new RaycastHit { collider = col });
                    continue;
                }
                float disc = b * b - cc;
                if (b > 0f || disc < 0f) continue;
                float dist = -b - Mathf.Sqrt(disc);
                if (dist > maxDistance) continue;
                hits.Add(new RaycastHit { collider = col });
            }
            return hits.ToArray();
        }
    }
}
