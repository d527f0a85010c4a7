// Stand-in for UnityEngine.Transform: a hierarchy with local and world position and rotation.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get { return _parent; } }
        public Transform root { get { return _parent == null ? this : _parent.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int i) { return children[i]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            if (_parent != null)
            {
                _parent.children.Remove(this);
            }
            _parent = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            Player.Refresh(gameObject);
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public Vector3 position
        {
            // This stub has no scale, so world position ignores it. Unity's world position also
            // applies the parent's scale.
            get { return _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition; }
            set { localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 target) { rotation = Quaternion.LookRotation(target - position); }

        /// <summary>
        /// Only direct children are matched. Unity's Find also accepts a slash-separated path.
        /// </summary>
        public Transform Find(string name) { return children.FirstOrDefault(c => c.gameObject.name == name); }
    }
}
