// Stand-in for the engine's UnityEngine.Transform and RectTransform: the hierarchy and local/world position, rotation and scale (a rect's anchors and pivot sit at its parent's and its own centre).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;
        [System.NonSerialized] internal Transform parentT;
        [System.NonSerialized] internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition
        {
            get => localPos;
            set => localPos = value;
        }

        public Quaternion localRotation
        {
            get => localRot;
            set => localRot = value;
        }

        public Vector3 localScale
        {
            get => localScl;
            set => localScl = value;
        }

        public Vector3 position
        {
            get => parentT == null ? localPos : parentT.TransformPoint(localPos);
            set => localPos = parentT == null ? value : parentT.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentT == null ? localRot : parentT.rotation * localRot;
            set => localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        /// <summary>
        /// Read-only here; Unity's eulerAngles can also be set.
        /// </summary>
        public Vector3 eulerAngles => rotation.eulerAngles;

        public Vector3 lossyScale => parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl);


        public Vector3 TransformPoint(Vector3 point)
        {
            for (Transform t = this; t != null; t = t.parentT)
            {
                point = t.localRot * Vector3.Scale(t.localScl, point) + t.localPos;
            }
            return point;
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            if (parentT != null)
            {
                point = parentT.InverseTransformPoint(point);
            }
            return Vector3.Scale(Inverse(localScl), Quaternion.Inverse(localRot) * (point - localPos));
        }

        static Vector3 Inverse(Vector3 s) => new Vector3(s.x == 0f ? 0f : 1f / s.x, s.y == 0f ? 0f : 1f / s.y, s.z == 0f ? 0f : 1f / s.z);

        public Transform parent
        {
            get => parentT;
            set => SetParent(value, true);
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentT != null)
                {
                    t = t.parentT;
                }
                return t;
            }
        }

        public int childCount => children.Count;

        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
        /// throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) => children[index];

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT)
            {
                return;
            }
            for (Transform t = p; t != null; t = t.parentT)
            {
                if (t == this)
                {
                    Debug.LogError("Cannot make " + name + " a child of its own descendant");
                    return;
                }
            }
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool wasActive = go.activeInHierarchy;
            if (parentT != null)
            {
                parentT.children.Remove(this);
            }
            else
            {
                Engine.roots.Remove(go);
            }
            parentT = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            else if (!go.isAsset)
            {
                Engine.roots.Add(go);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScl = p == null ? scale : Vector3.Scale(scale, Inverse(p.lossyScale));
            }
            bool nowActive = go.activeInHierarchy;
            if (!Engine.building && Engine.IsLive(go) && wasActive != nowActive)
            {
                if (nowActive)
                {
                    Engine.Activate(go);
                }
                else
                {
                    Engine.Deactivate(go);
                }
            }
        }

        internal RectTransform ReplaceWithRect()
        {
            var rt = new RectTransform();
            rt.localPos = localPos;
            rt.localRot = localRot;
            rt.localScl = localScl;
            rt.parentT = parentT;
            rt.children = children;
            foreach (Transform child in children)
            {
                child.parentT = rt;
            }
            if (parentT != null)
            {
                parentT.children[parentT.children.IndexOf(this)] = rt;
            }
            go.SetTransform(rt);
            destroyed = true;
            return rt;
        }
    }

    public class RectTransform : Transform
    {
        Vector2 size = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector2 sizeDelta
        {
            get => size;
            set => size = value;
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            float w = size.x / 2f;
            float h = size.y / 2f;
            corners[0] = TransformPoint(new Vector3(-w, -h, 0f));
            corners[1] = TransformPoint(new Vector3(-w, h, 0f));
            corners[2] = TransformPoint(new Vector3(w, h, 0f));
            corners[3] = TransformPoint(new Vector3(w, -h, 0f));
        }
    }
}
