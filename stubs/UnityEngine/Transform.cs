// Stand-in for Unity's Transform and RectTransform (engine not available here): hierarchy, sibling order, local and world placement.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Quaternion localRotation = Quaternion.identity;
        Vector3 localPos;
        Vector3 scale = Vector3.one;

        internal Transform()
        {
        }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Vector3 localScale { get { return scale; } set { scale = value; } }
        public Transform parent { get { return parentT; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }

        /// <summary>Product of the local scales up the hierarchy (rotation ignored).</summary>
        internal Vector3 lossyScale
        {
            // Internal in this stub, so game code cannot read it; Unity's Transform exposes
            // lossyScale publicly.
            get { return parentT is null ? scale : Vector3.Mul(parentT.lossyScale, scale); }
        }

        /// <summary>World position = parent position + parent rotation * (parent scale * local position).</summary>
        public Vector3 position
        {
            get { return parentT is null ? localPos : parentT.position + Quaternion.Mul(parentT.rotation, Vector3.Mul(parentT.lossyScale, localPos)); }
            set
            {
                localPos = parentT is null ? value : Vector3.Div(Quaternion.Mul(Quaternion.Inverse(parentT.rotation), value - parentT.position), parentT.lossyScale);
            }
        }

        public Quaternion rotation
        {
            get { return parentT is null ? localRotation : Quaternion.Mul(parentT.rotation, localRotation); }
            set { localRotation = parentT is null ? value : Quaternion.Mul(Quaternion.Inverse(parentT.rotation), value); }
        }

        public Transform GetChild(int index)
        {
            // An index out of range throws the list's ArgumentOutOfRangeException here, whereas
            // Unity throws its own exception for a child index out of bounds.
            return children[index];
        }

        /// <summary>Keeps the world position, rotation and scale; the object goes last among its new siblings.</summary>
        public void SetParent(Transform parent)
        {
            if (ReferenceEquals(parent, parentT))
            {
                return;
            }
            for (Transform p = parent; p is not null; p = p.parentT)
            {
                if (ReferenceEquals(p, this))
                {
                    return;
                }
            }
            Vector3 worldPos = position, worldScale = lossyScale;
            Quaternion worldRot = rotation;
            bool was = gameObject.activeInHierarchy;
            Link(parent);
            position = worldPos;
            rotation = worldRot;
            scale = parent is null ? worldScale : Vector3.Div(worldScale, parent.lossyScale);
            Engine.ActiveChanged(gameObject, was);
        }

        /// <summary>Moves this into parent's children (or the scene roots) without touching placement or lifecycle.</summary>
        internal void Link(Transform parent)
        {
            Siblings().Remove(this);
            parentT = parent;
            Siblings().Add(this);
        }

        internal List<Transform> Siblings()
        {
            if (parentT is not null)
            {
                return parentT.children;
            }
            return gameObject.isAsset || destroyed ? new List<Transform>() : Engine.roots;
        }

        /// <summary>Takes the place of another transform of the same object (Transform replaced by RectTransform).</summary>
        internal void TakeOver(Transform old)
        {
            List<Transform> siblings = old.Siblings();
            int i = siblings.IndexOf(old);
            if (i >= 0)
            {
                siblings[i] = this;
            }
            parentT = old.parentT;
            children.AddRange(old.children);
            foreach (Transform child in children)
            {
                child.parentT = this;
            }
            localPos = old.localPos;
            localRotation = old.localRotation;
            scale = old.scale;
        }

        /// <summary>Unity 5's name for Transform.Find: a child by name, or a descendant by "a/b/c" path.</summary>
        public Transform FindChild(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next is null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public void DetachChildren()
        {
            foreach (Transform child in children.ToArray())
            {
                child.SetParent(null);
            }
        }

        public int GetSiblingIndex()
        {
            return Siblings().IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> siblings = Siblings();
            siblings.Remove(this);
            siblings.Insert(Math.Clamp(index, 0, siblings.Count), this);
        }

        /// <summary>Turns about the local axis (Space.Self).</summary>
        public void Rotate(Vector3 axis, float angle)
        {
            localRotation = Quaternion.Mul(localRotation, Quaternion.AngleAxis(angle, axis));
        }
    }

    public class RectTransform : Transform
    {
        [SerializeField] Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 m_SizeDelta = new Vector2(100, 100);

        internal RectTransform()
        {
        }

        /// <summary>
        /// Both setters only store the value; unlike Unity, nothing resizes the rect or lays it
        /// out, and anchorMin is not modelled at all.
        /// </summary>
        public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
    }
}
