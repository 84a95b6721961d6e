// Stand-in for Unity's UnityEngine.Transform (no engine here): hierarchy, position, scale and the eulerAngles the game sets (no rotation).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        /// <summary>
        /// Unlike Unity, where eulerAngles is a property that sets the world rotation, this is a
        /// plain stored field, so it moves no point and no child.
        /// </summary>
        public Vector3 eulerAngles;

        internal Transform() { }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTransform)
                return;
            for (var t = p; t != null; t = t.parentTransform)
                if (t == this)
                    return;
            var pos = position;
            var scale = lossyScale;
            bool before = gameObject.activeInHierarchy;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
                position = pos;
            }
            Engine.HierarchyChanged(gameObject, before);
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        internal void SetParentRaw(Transform p)
        {
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
        }

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                Transform found = null;
                foreach (var c in t.children)
                    if (c.name == part) { found = c; break; }
                if (found == null)
                    return null;
                t = found;
            }
            return t;
        }

        /// <summary>
        /// Unlike Unity, rotation plays no part here: the world position comes only from each
        /// ancestor's scale and offset.
        /// </summary>
        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        /// <summary>
        /// Unity's lossyScale is public; here it is private and is just the product of the local
        /// scales up the chain.
        /// </summary>
        Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        Vector3 TransformPoint(Vector3 p)
        {
            var inParent = localPosition + Vector3.Scale(localScale, p);
            return parentTransform == null ? inParent : parentTransform.TransformPoint(inParent);
        }

        Vector3 InverseTransformPoint(Vector3 p)
        {
            var inParent = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
            var v = inParent - localPosition;
            return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
        }


        internal virtual Transform CloneFor(GameObject owner)
        {
            var t = (Transform)MemberwiseCloneObject();
            t.Attach(owner);
            t.parentTransform = null;
            t.children = new List<Transform>();
            return t;
        }
    }
}
