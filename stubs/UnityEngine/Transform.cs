// Stand-in for the Unity engine: a Transform keeps its object's place in the tree and its local
// position. The order of the children is the drawing order, back to front.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        private readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }

        public int childCount { get { return children.Count; } }

        private Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 world = position;
            Siblings().Remove(this);
            this.parent = parent;
            Siblings().Add(this);
            if (worldPositionStays)
            {
                localPosition = parent == null ? world : world - parent.position;
            }
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> siblings = Siblings();
            siblings.Remove(this);
            siblings.Insert(Math.Min(Math.Max(index, 0), siblings.Count), this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        //Leaves the tree, as a destroyed object does
        internal void Detach()
        {
            Siblings().Remove(this);
        }

        private List<Transform> Siblings()
        {
            return parent == null ? Frames.roots : parent.children;
        }
    }

    public class RectTransform : Transform
    {
    }
}
