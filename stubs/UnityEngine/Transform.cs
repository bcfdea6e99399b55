// Stands in for UnityEngine.Transform and RectTransform: the hierarchy and its world<->local conversions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { Self = 1 }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform padre;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition = Vector3.zero;
        internal Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return padre; } set { SetParent(value, true); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// Enumerates a copy of the child list taken at the start, so reparenting inside a foreach
        /// does not disturb the loop; Unity's enumerator reads the live children by index.
        /// </summary>
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == padre) return;
            Vector3 pos = position, esc = lossyScale; Quaternion rot = rotation;
            if (padre != null) padre.children.Remove(this);
            padre = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(esc.x, ps.x), Div(esc.y, ps.y), Div(esc.z, ps.z));
            }
        }
        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        Vector3 lossyScale
        {
            get { return padre == null ? localScale : Vector3.Scale(padre.lossyScale, localScale); }
        }
        public Vector3 position
        {
            get { return padre == null ? localPosition : padre.TransformPoint(localPosition); }
            set { localPosition = padre == null ? value : padre.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return padre == null ? localRotation : padre.rotation * localRotation; }
            set { localRotation = padre == null ? value : Quaternion.Inverse(padre.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = Quaternion.Inverse(rotation) * (p - position);
            var s = lossyScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        /// <summary>
        /// relativeTo is ignored, and the step always follows this Transform's own rotation, as
        /// Unity does for Space.Self; Space here has no World member.
        /// </summary>
        public void Translate(Vector3 t, Space relativeTo) { position += rotation * t; }
        public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target)
        {
            var d = target.position - position;
            if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d, Vector3.up);
        }

        public Transform Find(string n)
        {
            var t = this;
            foreach (var parte in n.Split('/'))
            {
                Transform hallado = null;
                foreach (var c in t.children) if (c.go.name == parte) { hallado = c; break; }
                if (hallado == null) return null;
                t = hallado;
            }
            return t;
        }

        // Swaps this Transform for a RectTransform keeping its place in the hierarchy.
        internal RectTransform ToRect()
        {
            var r = new RectTransform { localPosition = localPosition, localRotation = localRotation, localScale = localScale };
            r.go = go; r.padre = padre; r.children = children;
            if (padre != null) padre.children[padre.children.IndexOf(this)] = r;
            foreach (var c in children) c.padre = r;
            go.components[0] = r;
            return r;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        /// <summary>
        /// Maps straight onto the x and y of localPosition and ignores the anchors and sizeDelta,
        /// while Unity measures it from the anchors' reference point.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
