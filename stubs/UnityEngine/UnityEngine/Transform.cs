// Stands in for UnityEngine.Transform, RectTransform and RectTransformUtility: a real hierarchy with TRS math, UI rects (centre anchors and pivot) without layout.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component
    {
        [NonSerialized] internal Transform m_parent;
        [NonSerialized] internal readonly List<Transform> m_children = new List<Transform>();
        Vector3 m_localPosition;
        Quaternion m_localRotation = Quaternion.identity;
        Vector3 m_localScale = Vector3.one;

        internal virtual void CopyLocalFrom(Transform o) { m_localPosition = o.m_localPosition; m_localRotation = o.m_localRotation; m_localScale = o.m_localScale; }

        public Transform parent => m_parent;
        bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.m_parent) if (t == p) return true; return false; }
        /// <summary>
        /// Unity's Transform.Find is public. Here it is internal to this assembly.
        /// </summary>
        internal Transform Find(string path)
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

        /// <summary>
        /// Unity's SetSiblingIndex is public, and on a root object it reorders that object among
        /// the scene roots. Here it is private and does nothing without a parent.
        /// </summary>
        void SetSiblingIndex(int index)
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
        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 lossyScale => m_parent != null ? Vector3.Scale(m_parent.lossyScale, m_localScale) : m_localScale;
        public Vector3 up => rotation * Vector3.up;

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

        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) m_localRotation = m_localRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
    }

    // anchors and pivot stay at the centre (nothing sets them), so the anchored position is the local one
    public sealed class RectTransform : Transform
    {
        Vector2 m_sizeDelta = new Vector2(100, 100);

        internal override void CopyLocalFrom(Transform o)
        {
            base.CopyLocalFrom(o);
            if (o is RectTransform r) m_sizeDelta = r.m_sizeDelta;
        }

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        public Vector2 pivot => new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get => m_sizeDelta; set { if (m_sizeDelta == value) return; m_sizeDelta = value; DimensionsChanged(); } }
        public Rect rect => new Rect(-m_sizeDelta.x / 2, -m_sizeDelta.y / 2, m_sizeDelta.x, m_sizeDelta.y);
        public void GetWorldCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = TransformPoint(new Vector3(r.x, r.y)); corners[1] = TransformPoint(new Vector3(r.x, r.y + r.height));
            corners[2] = TransformPoint(new Vector3(r.x + r.width, r.y + r.height)); corners[3] = TransformPoint(new Vector3(r.x + r.width, r.y));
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
    }
}
