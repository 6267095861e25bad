// Stand-in for the engine's Transform: a parent/child hierarchy with world poses composed from local ones.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Stores local position and rotation and builds world values up the parent chain; setting a
    /// world value converts it back into the parent's frame.
    /// </summary>
    public sealed class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        Quaternion localRot = Quaternion.identity;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation { get => localRot; set => localRot = value.Normalized(); }

        // Setting the parent keeps the world pose.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Vector3 position
        {
            // Parent scale is not applied here, unlike Unity, where a scaled parent also scales
            // its children's world positions.
            get => parentTransform is null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
            set => localPosition = parentTransform is null ? value : parentTransform.rotation.Inverse() * (value - parentTransform.position);
        }

        public Quaternion rotation
        {
            get => parentTransform is null ? localRot : parentTransform.rotation * localRot;
            set => localRotation = parentTransform is null ? value : parentTransform.rotation.Inverse() * value.Normalized();
        }

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set => rotation = Quaternion.LookRotation(value);
        }
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        // A direct child by name.
        public Transform Find(string childName) => children.Find(c => c.name == childName);

        public void Rotate(Vector3 eulers) => localRotation = localRot * Quaternion.Euler(eulers);
        public void Rotate(Vector3 axis, float angle) => localRotation = localRot * Quaternion.AngleAxis(angle, axis);
        public void Translate(Vector3 translation) => position += rotation * translation;
    }
}
