// Plain stand-in for the Unity engine: position, rotation and parent of a game object.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        private Transform _parent;
        internal readonly List<Transform> children = new();

        /// <summary>Setting the parent keeps the world position and rotation, as in Unity.</summary>
        public Transform parent
        {
            get => _parent;
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                SetParent(value);
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        /// <summary>
        /// Keeps the local position, unlike Unity's public SetParent, which keeps the world
        /// position by default.
        /// </summary>
        internal void SetParent(Transform value)
        {
            _parent?.children.Remove(this);
            _parent = value;
            _parent?.children.Add(this);
        }

        public Vector3 position
        {
            // The parents' scale is ignored here, while Unity applies it.
            get => _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition;
            set => localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 right => rotation * Vector3.right;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public Transform Find(string n) => children.Find(child => child.name == n);

        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation *= Quaternion.Euler(xAngle, yAngle, zAngle);
    }
}
