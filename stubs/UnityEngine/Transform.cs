// Stand-in for Unity's Transform and RectTransform. Every GameObject's transform is a RectTransform.
// Find(path) on a path that does not exist creates the missing children (active, blank) and returns
// the last: a canvas or prefab hierarchy comes into being as the code looks it up. Rotation is kept
// as Euler angles and does not turn positions.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parent_;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; }
        public Quaternion localRotation { get { return Quaternion.Euler(localEulerAngles); } set { localEulerAngles = value.eulerAngles; } }
        /// <summary>
        /// World rotation is the local rotation here, ignoring the parents' rotations, whereas
        /// Unity combines them.
        /// </summary>
        public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }

        public Transform parent { get { return parent_; } set { SetParent(value); } }
        public Transform root { get { var t = this; while (t.parent_ != null) t = t.parent_; return t; } }
        public int childCount { get { return children.Count; } }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public Vector3 lossyScale
        {
            get { var s = localScale; return parent_ == null ? s : Vector3.Scale(parent_.lossyScale, s); }
        }
        public Vector3 position
        {
            get { return parent_ == null ? localPosition : parent_.position + Vector3.Scale(parent_.lossyScale, localPosition); }
            set
            {
                if (parent_ == null) { localPosition = value; return; }
                var s = parent_.lossyScale;
                var d = value - parent_.position;
                localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            var world = position;
            bool was = gameObject.activeInHierarchy;
            parent_?.children.Remove(this);
            parent_ = p;
            p?.children.Add(this);
            if (worldPositionStays) position = world;
            if (was != gameObject.activeInHierarchy) Player.ActiveChanged(gameObject, !was);
        }
        public void DetachChildren() { foreach (var c in children.ToList()) c.SetParent(null); }

        /// <summary>Finds a child by a path of names; the missing part of the path is created.</summary>
        public Transform Find(string path)
        {
            // A missing path creates the objects here, whereas Unity's Find returns null.
            var t = this;
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                var next = t.children.FirstOrDefault(c => c.gameObject.name == part && !c.destroyed);
                if (next == null)
                {
                    var go = new GameObject(part, t.gameObject.isTemplate);
                    go.transform.SetParent(t, false);
                    next = go.transform;
                    Player.ApplyPrefabList(go, next.Path());
                }
                t = next;
            }
            return t;
        }

        public void Rotate(Vector3 e) { localEulerAngles += e; }

        internal IEnumerable<Transform> Descend()
        {
            yield return this;
            foreach (var c in children.ToList())
                foreach (var d in c.Descend()) yield return d;
        }
        internal string Path() { return parent_ == null ? gameObject.name : parent_.Path() + "/" + gameObject.name; }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public new T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Walk(includeInactive).SelectMany(t => t.gameObject.components.Where(c => !c.destroyed).OfType<T>()).ToArray();
        }
        /// <summary>The object itself always, then its children that are active (or all with includeInactive).</summary>
        private IEnumerable<Transform> Walk(bool includeInactive)
        {
            yield return this;
            foreach (var c in children.ToList())
                if (includeInactive || c.gameObject.activeSelf)
                    foreach (var d in c.Walk(includeInactive)) yield return d;
        }
        public new T GetComponentInParent<T>()
        {
            // Inactive parents are searched too, whereas Unity's GetComponentInParent with no
            // argument returns only components on active objects.
            for (var t = this; t != null; t = t.parent_)
            {
                var c = t.gameObject.components.Where(x => !x.destroyed).OfType<T>().FirstOrDefault();
                if (c != null) return c;
            }
            return default(T);
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
    }
}
