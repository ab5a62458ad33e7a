// Stand-in for Unity's UnityEngine.Transform and RectTransform: plain data with a parent/child tree (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 lossyScale => m_Parent is null ? localScale : Mul(m_Parent.lossyScale, localScale);

        // World values: parent position + parent rotation * (parent scale * local position).
        public Vector3 position
        {
            get { return m_Parent is null ? localPosition : m_Parent.position + m_Parent.rotation * Mul(m_Parent.lossyScale, localPosition); }
            set
            {
                if (m_Parent is null) { localPosition = value; return; }
                Vector3 v = Inverse(m_Parent.rotation) * (value - m_Parent.position), s = m_Parent.lossyScale;
                localPosition = new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
            }
        }

        public Quaternion rotation
        {
            get { return m_Parent is null ? localRotation : m_Parent.rotation * localRotation; }
            set { localRotation = m_Parent is null ? value : Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
        static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public Transform root => m_Parent is null ? this : m_Parent.root;

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 world = position;
            Quaternion worldRotation = rotation;
            m_Parent?.children.Remove(this);
            m_Parent = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
                rotation = worldRotation;
            }
            PlayerLoop.Refresh(gameObject);
        }

        // Path of child names separated by '/', inactive children included.
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t is null) return null;
            }
            return t;
        }

        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, unlike Unity,
        /// which throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }


        public void SetSiblingIndex(int index)
        {
            // A transform without a parent is left where it is here, whereas Unity also reorders
            // root objects in the scene.
            if (m_Parent is null) return;
            var list = m_Parent.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        internal virtual void CopyFrom(Transform t)
        {
            localPosition = t.localPosition;
            localRotation = t.localRotation;
            localScale = t.localScale;
        }
    }

    public class RectTransform : Transform
    {
        internal RectTransform() { }

        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        // Anchors sit at the parent's pivot here, so the anchored position is the local x/y.
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        internal override void CopyFrom(Transform t)
        {
            base.CopyFrom(t);
            if (t is RectTransform r)
            {
                sizeDelta = r.sizeDelta;
                pivot = r.pivot;
            }
        }
    }
}
