// Stand-in for Unity's Transform: parent and children, paths, positions (parent's position + localPosition,
// no rotation or scale in the hierarchy), localScale and a rotation of its own.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        [NonSerialized] Transform m_Parent;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent
        {
            get { return m_Parent; }
            // Setting parent here keeps localPosition, so the world position shifts by the new
            // parent's position; Unity's parent setter keeps the world position and changes the
            // local one instead.
            set
            {
                if (m_Parent != null) m_Parent.children.Remove(this);
                m_Parent = value;
                if (value != null) value.children.Add(this);
            }
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }


        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.Find(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 worldPosition)
        {
            var dir = worldPosition - position;
            if (dir.magnitude > 0) rotation = Quaternion.LookRotation(dir, Vector3.up);
        }

        public void Rotate(Vector3 eulers) { rotation = rotation * Quaternion.Euler(eulers); }
    }
}
