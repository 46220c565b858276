// Stand-in for UnityEngine.Transform and RectTransform: local position/rotation/scale under a parent,
// world values derived from the parents, sibling order.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Vector3 localPos, localScl = Vector3.one;
        internal Quaternion localRot = Quaternion.identity;
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        internal void CopyLocal(Transform t) {
            localPos = t.localPos;
            localRot = t.localRot;
            localScl = t.localScl;
            if (t is RectTransform from && this is RectTransform to) {
                to.sizeDelta = from.sizeDelta;
                to.pivot = from.pivot;
            }
        }

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }

        public Vector3 position {
            get => parentTransform == null ? localPos : parentTransform.TransformPoint(localPos);
            set => localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation {
            get => parentTransform == null ? localRot : parentTransform.rotation * localRot;
            set => localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl);

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right => rotation * Vector3.right;

        internal Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p) => Divide(Quaternion.Inverse(rotation) * (p - position), lossyScale);
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;


        static Vector3 Divide(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        public Transform parent { get => parentTransform; set => SetParent(value); }
        internal Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays) {
            if (ReferenceEquals(parent, parentTransform)) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (parentTransform != null) parentTransform.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            parentTransform = parent;
            if (parent != null) parent.children.Add(this);
            else if (gameObject.inScene) Engine.roots.Add(gameObject);
            if (worldPositionStays) {
                position = pos;
                rotation = rot;
                localScl = parent == null ? scale : Divide(scale, parent.lossyScale);
            }
            if (parent != null && parent.gameObject.inScene && !gameObject.inScene) Engine.Enter(gameObject);
            else Engine.Sync(gameObject);
        }

        List<Transform> Siblings => parentTransform != null ? parentTransform.children : null;

        public int GetSiblingIndex() => Siblings?.IndexOf(this) ?? Engine.roots.IndexOf(gameObject);

        public void SetSiblingIndex(int index) {
            // Root objects keep their order here. In Unity, SetSiblingIndex also reorders the root
            // objects of a scene.
            if (Siblings == null) return;
            Siblings.Remove(this);
            Siblings.Insert(Mathf.Clamp(index, 0, Siblings.Count), this);
        }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        /// <summary>A direct child by name.</summary>
        public Transform FindChild(string n) => children.Find(c => c.name == n);
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition {
            // Read and written as the local position, while Unity measures anchoredPosition from
            // the anchors.
            get => localPos;
            set => localPos = new Vector3(value.x, value.y, localPos.z);
        }

        /// <summary>
        /// Only the width is filled, from sizeDelta.x; height and position stay zero. Unity
        /// computes the whole rect from the anchors, size and pivot.
        /// </summary>
        public Rect rect => new Rect { width = sizeDelta.x };
    }
}
