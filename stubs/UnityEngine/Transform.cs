// Stands in for the Unity engine's Transform and RectTransform: hierarchy, sibling order and local/world space.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform parentField;
        internal Quaternion localRotationField = Quaternion.identity;
        internal Vector3 localScaleField = Vector3.one;
        private Vector3 localPositionField;

        internal virtual Vector3 LocalPosition
        {
            get => localPositionField;
            set => localPositionField = value;
        }

        /// <summary>
        /// Read-only in this stub; in Unity, parent also has a setter that reparents while keeping
        /// the world position, rotation and scale.
        /// </summary>
        public Transform parent => parentField;

        public Transform root => parentField == null ? this : parentField.root;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public Vector3 localPosition
        {
            get => LocalPosition;
            set => LocalPosition = value;
        }

        public Vector3 localScale
        {
            get => localScaleField;
            set => localScaleField = value;
        }

        public Vector3 position
        {
            get => parentField == null ? LocalPosition : parentField.TransformPoint(LocalPosition);
            set => LocalPosition = parentField == null ? value : parentField.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentField == null ? localRotationField : parentField.rotation * localRotationField;
            set => localRotationField = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }

        public Vector3 localEulerAngles
        {
            get => localRotationField.eulerAngles;
            set => localRotationField = Quaternion.Euler(value);
        }

        /// <summary>
        /// Multiplies the scales axis by axis, unlike Unity's lossyScale, which reads the world
        /// matrix, so a child that is turned under a non-uniformly scaled parent picks up that
        /// parent's scale on its other axes there but not here.
        /// </summary>
        public Vector3 lossyScale => parentField == null ? localScaleField : Vector3.Scale(parentField.lossyScale, localScaleField);

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = LocalPosition + localRotationField * Vector3.Scale(localScaleField, p);
            return parentField == null ? local : parentField.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentField == null ? p : parentField.InverseTransformPoint(p);
            return Divide(Quaternion.Inverse(localRotationField) * (inParent - LocalPosition), localScaleField);
        }

        private static Vector3 Divide(Vector3 v, Vector3 s)
        {
            return new Vector3(s.x != 0f ? v.x / s.x : 0f, s.y != 0f ? v.y / s.y : 0f, s.z != 0f ? v.z / s.z : 0f);
        }

        /// <summary>Turns about the transform's own axes.</summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotationField *= Quaternion.Euler(xAngle, yAngle, zAngle);

        public void Rotate(Vector3 axis, float angle) => localRotationField *= Quaternion.AngleAxis(angle, axis);

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (ReferenceEquals(newParent, parentField))
            {
                return;
            }
            for (Transform t = newParent; t != null; t = t.parentField)
            {
                if (t == this)
                {
                    Debug.LogError("Cannot parent '" + name + "' under itself or its children.");
                    return;
                }
            }
            bool wasActive = gameObject.activeInHierarchy;
            bool keep = root.gameObject.dontDestroy;
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            Siblings().Remove(this);
            parentField = newParent;
            Siblings().Add(this);
            if (newParent == null)
            {
                gameObject.dontDestroy = keep;
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                localScaleField = newParent == null ? worldScale : Divide(worldScale, newParent.lossyScale);
            }
            Engine.ActiveChanged(gameObject, wasActive);
        }

        /// <summary>The list this transform sits in: its parent's children, or the scene's roots.</summary>
        private List<Transform> Siblings() => parentField != null ? parentField.children : gameObject.isAsset ? new List<Transform>() : Engine.roots;

        public void SetSiblingIndex(int index)
        {
            List<Transform> list = Siblings();
            list.Remove(this);
            list.Insert(System.Math.Clamp(index, 0, list.Count), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        /// <summary>Finds a child by name or by a path of names such as "BG/ButtonStar1"; inactive children count.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.gameObject.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        internal virtual void CopyLocal(Transform from)
        {
            LocalPosition = from.LocalPosition;
            localRotationField = from.localRotationField;
            localScaleField = from.localScaleField;
        }

        /// <summary>AddComponent&lt;RectTransform&gt; swaps the plain transform for a rect transform in place.</summary>
        internal RectTransform ReplaceWithRect()
        {
            RectTransform rt = new RectTransform { gameObject = gameObject, parentField = parentField };
            List<Transform> list = Siblings();
            int index = list.IndexOf(this);
            if (index >= 0)
            {
                list[index] = rt;
            }
            rt.CopyLocal(this);
            foreach (Transform child in children)
            {
                child.parentField = rt;
                rt.children.Add(child);
            }
            destroyed = true;
            return rt;
        }
    }

    /// <summary>
    /// A transform laid out in its parent's rect: the anchored position is kept relative to the
    /// anchor reference point, so it survives parent size and anchor changes as in Unity.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        private Vector2 anchoredPositionField;
        private float z;

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            get => anchoredPositionField;
            set => anchoredPositionField = value;
        }

        internal override Vector3 LocalPosition
        {
            get
            {
                Vector2 p = AnchorReference() + anchoredPositionField;
                return new Vector3(p.x, p.y, z);
            }
            set
            {
                anchoredPositionField = (Vector2)value - AnchorReference();
                z = value.z;
            }
        }

        /// <summary>The rect in local space, around the pivot.</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = Vector2.Scale(ParentSize(), anchorMax - anchorMin) + sizeDelta;
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin => anchoredPositionField - Vector2.Scale(sizeDelta, pivot);

        private Vector2 ParentSize() => parentField is RectTransform p ? p.rect.size : Vector2.zero;

        private Vector2 AnchorReference()
        {
            if (!(parentField is RectTransform p))
            {
                return Vector2.zero;
            }
            Rect r = p.rect;
            Vector2 a = anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot);
            return new Vector2(r.x + r.width * a.x, r.y + r.height * a.y);
        }

        internal override void CopyLocal(Transform from)
        {
            if (from is RectTransform r)
            {
                anchorMin = r.anchorMin;
                anchorMax = r.anchorMax;
                pivot = r.pivot;
                sizeDelta = r.sizeDelta;
                anchoredPositionField = r.anchoredPositionField;
                z = r.z;
                localRotationField = r.localRotationField;
                localScaleField = r.localScaleField;
            }
            else
            {
                base.CopyLocal(from);
            }
        }
    }
}
