// Stands in for UnityEngine.Transform, RectTransform and RectTransformUtility: a real hierarchy with TRS math, UI rects without layout.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_parent;
        [NonSerialized] internal readonly List<Transform> m_children = new List<Transform>();
        Vector3 m_localPosition;
        Quaternion m_localRotation = Quaternion.identity;
        Vector3 m_localScale = Vector3.one;

        internal virtual void CopyLocalFrom(Transform o) { m_localPosition = o.m_localPosition; m_localRotation = o.m_localRotation; m_localScale = o.m_localScale; }

        public Transform parent { get => m_parent; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
        public int childCount => m_children.Count;
        public Transform GetChild(int index) => m_children[index];
        public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.m_parent) if (t == p) return true; return false; }
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.m_children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_parent && !(p is null)) return;
            if (p != null && p.IsChildOf(this)) return;
            bool was = gameObject.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            m_parent?.m_children.Remove(this);
            m_parent = p;
            p?.m_children.Add(this);
            if (worldPositionStays)
            {
                rotation = rot; position = pos;
                var ps = p != null ? p.lossyScale : Vector3.one;
                m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (was != gameObject.activeInHierarchy) UnityPlayer.ActivationChanged(gameObject, !was);
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public int GetSiblingIndex() => m_parent != null ? m_parent.m_children.IndexOf(this) : 0;
        public void SetSiblingIndex(int index)
        {
            if (m_parent == null) return;
            var list = m_parent.m_children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }
        public Quaternion localRotation { get => m_localRotation; set => m_localRotation = value; }
        public Vector3 localScale { get => m_localScale; set => m_localScale = value; }
        public Vector3 localEulerAngles { get => m_localRotation.eulerAngles; set => m_localRotation = Quaternion.Euler(value); }
        public Vector3 position
        {
            get => m_parent != null ? m_parent.TransformPoint(m_localPosition) : m_localPosition;
            set => m_localPosition = m_parent != null ? m_parent.InverseTransformPoint(value) : value;
        }
        public Quaternion rotation
        {
            get => m_parent != null ? m_parent.rotation * m_localRotation : m_localRotation;
            set => m_localRotation = m_parent != null ? Quaternion.Inverse(m_parent.rotation) * value : value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => m_parent != null ? Vector3.Scale(m_parent.lossyScale, m_localScale) : m_localScale;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
            return m_parent != null ? m_parent.TransformPoint(v) : v;
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (m_parent != null) p = m_parent.InverseTransformPoint(p);
            var v = Quaternion.Inverse(m_localRotation) * (p - m_localPosition);
            return new Vector3(Div(v.x, m_localScale.x), Div(v.y, m_localScale.y), Div(v.z, m_localScale.z));
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) m_localRotation = m_localRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) m_localRotation = m_localRotation * q; else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void Translate(Vector3 t, Space relativeTo = Space.Self) => position += relativeTo == Space.Self ? TransformDirection(t) : t;
    }

    public sealed class RectTransform : Transform
    {
        Vector2 m_anchorMin = new Vector2(0.5f, 0.5f), m_anchorMax = new Vector2(0.5f, 0.5f), m_pivot = new Vector2(0.5f, 0.5f), m_sizeDelta = new Vector2(100, 100);

        internal override void CopyLocalFrom(Transform o)
        {
            base.CopyLocalFrom(o);
            if (o is RectTransform r) { m_anchorMin = r.m_anchorMin; m_anchorMax = r.m_anchorMax; m_pivot = r.m_pivot; m_sizeDelta = r.m_sizeDelta; }
        }

        Rect parentRect => m_parent is RectTransform p ? p.rect : new Rect(0, 0, 0, 0);
        Vector2 anchorReference
        {
            get
            {
                var pr = parentRect;
                var a = new Vector2(Mathf.LerpUnclamped(m_anchorMin.x, m_anchorMax.x, m_pivot.x), Mathf.LerpUnclamped(m_anchorMin.y, m_anchorMax.y, m_pivot.y));
                return new Vector2(pr.x + a.x * pr.width, pr.y + a.y * pr.height);
            }
        }
        public Vector2 anchoredPosition
        {
            get => (Vector2)localPosition - anchorReference;
            set { var r = anchorReference; localPosition = new Vector3(value.x + r.x, value.y + r.y, localPosition.z); }
        }
        public Vector3 anchoredPosition3D
        {
            get { var a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
            set { anchoredPosition = value; localPosition = new Vector3(localPosition.x, localPosition.y, value.z); }
        }
        public Vector2 anchorMin { get => m_anchorMin; set { m_anchorMin = value; DimensionsChanged(); } }
        public Vector2 anchorMax { get => m_anchorMax; set { m_anchorMax = value; DimensionsChanged(); } }
        public Vector2 pivot { get => m_pivot; set { m_pivot = value; DimensionsChanged(); } }
        public Vector2 sizeDelta { get => m_sizeDelta; set { if (m_sizeDelta == value) return; m_sizeDelta = value; DimensionsChanged(); } }
        public Rect rect
        {
            get
            {
                var pr = parentRect;
                var size = m_sizeDelta + Vector2.Scale(m_anchorMax - m_anchorMin, pr.size);
                return new Rect(-m_pivot.x * size.x, -m_pivot.y * size.y, size.x, size.y);
            }
        }
        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(m_sizeDelta, m_pivot);
            set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - m_pivot); }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(m_sizeDelta, Vector2.one - m_pivot);
            set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, m_pivot); }
        }
        public enum Axis { Horizontal, Vertical }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var pr = parentRect.size;
            var s = m_sizeDelta;
            if (axis == Axis.Horizontal) s.x = size - (m_anchorMax.x - m_anchorMin.x) * pr.x; else s.y = size - (m_anchorMax.y - m_anchorMin.y) * pr.y;
            sizeDelta = s;
        }
        public void GetLocalCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin); corners[1] = new Vector3(r.xMin, r.yMax);
            corners[2] = new Vector3(r.xMax, r.yMax); corners[3] = new Vector3(r.xMax, r.yMin);
        }
        public void GetWorldCorners(Vector3[] corners)
        {
            GetLocalCorners(corners);
            for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
        }

        void DimensionsChanged()
        {
            if (m_gameObject == null) return;
            UnityPlayer.SendToObject(m_gameObject, "OnRectTransformDimensionsChange");
            foreach (var c in m_children) if (c is RectTransform rt) rt.DimensionsChanged();
        }
    }

    public static class RectTransformUtility
    {
        // Screen-space overlay: screen points are world points.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => rect.rect.Contains(rect.InverseTransformPoint(screenPoint));
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) => RectangleContainsScreenPoint(rect, screenPoint);
    }
}
