// A plain stand-in for the Unity engine written for this project: Transform and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentRef;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionValue;
        internal Quaternion localRotationValue = Quaternion.identity;
        internal Vector3 localScaleValue = Vector3.one;

        public virtual Vector3 localPosition { get => localPositionValue; set => localPositionValue = value; }
        public Quaternion localRotation { get => localRotationValue; set => localRotationValue = value.normalized; }
        public Vector3 localScale { get => localScaleValue; set => localScaleValue = value; }
        public Vector3 localEulerAngles { get => localRotationValue.eulerAngles; set => localRotationValue = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => (object)parentRef == null ? localPosition : parentRef.TransformPoint(localPosition);
            set => localPosition = (object)parentRef == null ? value : parentRef.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => (object)parentRef == null ? localRotationValue : parentRef.rotation * localRotationValue;
            set => localRotation = (object)parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => (object)parentRef == null ? localScaleValue : Vector3.Scale(parentRef.lossyScale, localScaleValue);

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

        public Vector3 TransformPoint(Vector3 p)
        {
            var local = localPosition + localRotationValue * Vector3.Scale(localScaleValue, p);
            return (object)parentRef == null ? local : parentRef.TransformPoint(local);
        }
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var inParent = (object)parentRef == null ? p : parentRef.InverseTransformPoint(p);
            return Vector3.InverseScale(Quaternion.Inverse(localRotationValue) * (inParent - localPosition), localScaleValue);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public Vector3 TransformVector(Vector3 v) => TransformPoint(v) - TransformPoint(Vector3.zero);
        public Vector3 InverseTransformVector(Vector3 v) => InverseTransformPoint(v) - InverseTransformPoint(Vector3.zero);

        public void Translate(Vector3 t, Space relativeTo = Space.Self) => position += relativeTo == Space.Self ? TransformDirection(t) : t;
        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = localRotationValue * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) localRotation = localRotationValue * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var d = worldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
        }

        // hierarchy
        public Transform parent { get => (object)parentRef == null || parentRef.destroyed ? null : parentRef; set => SetParent(value, true); }
        public Transform root { get { var t = this; while ((object)t.parentRef != null) t = t.parentRef; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if ((object)p == (object)parentRef) return;
            for (var a = p; (object)a != null; a = a.parentRef)
                if (a == this) { Debug.LogError("Cannot parent a transform to its own child."); return; }
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = gameObjectRef.activeInHierarchy;
            Detach();
            parentRef = p;
            if ((object)p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScaleValue = (object)p == null ? scale : Vector3.InverseScale(scale, p.lossyScale);
            }
            bool now = gameObjectRef.activeInHierarchy;
            if (now && !was) Engine.Activate(gameObjectRef);
            else if (was && !now) Engine.Deactivate(gameObjectRef);
        }
        internal void Detach()
        {
            if ((object)parentRef != null) parentRef.children.Remove(this);
            parentRef = null;
        }
        public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null); }
        public bool IsChildOf(Transform p) { for (var t = this; (object)t != null; t = t.parentRef) if (t == p) return true; return false; }

        public int GetSiblingIndex() => (object)parentRef == null ? Engine.objects.FindAll(g => (object)g.transform.parentRef == null).IndexOf(gameObjectRef) : parentRef.children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            // A transform with no parent is left where it is in this stub, while Unity moves it
            // among the scene's root objects.
            if ((object)parentRef == null) return;
            var list = parentRef.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                t = part == ".." ? t.parentRef : t.children.Find(c => c.gameObjectRef.name == part);
                if ((object)t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string name) => Find(name);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }
        public Vector2 position { get => new Vector2(x, y); set { x = value.x; y = value.y; } }
        public Vector2 size { get => new Vector2(width, height); set { width = value.x; height = value.y; } }
        public Vector2 center => new Vector2(x + width / 2, y + height / 2);
        public Vector2 min => new Vector2(xMin, yMin);
        public Vector2 max => new Vector2(xMax, yMax);
        /// <summary>
        /// xMin, yMin, xMax and yMax are read-only here; in Unity they can also be set, which moves
        /// that edge and changes width or height to match.
        /// </summary>
        public float xMin => x;
        public float yMin => y;
        public float xMax => x + width;
        public float yMax => y + height;
        public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;
        public bool Contains(Vector3 p) => Contains((Vector2)p);
        public override string ToString() => $"(x:{x:F2}, y:{y:F2}, width:{width:F2}, height:{height:F2})";
    }

    // The pivot sits at the anchor reference point plus anchoredPosition, as in Unity.
    public sealed class RectTransform : Transform
    {
        internal Vector2 anchorMinValue = new Vector2(0.5f, 0.5f), anchorMaxValue = new Vector2(0.5f, 0.5f), pivotValue = new Vector2(0.5f, 0.5f);
        internal Vector2 sizeDeltaValue = new Vector2(100, 100), anchoredPositionValue;

        Rect ParentRect => parentRef is RectTransform p ? p.rect : new Rect();
        Vector2 AnchorReference
        {
            get
            {
                var pr = ParentRect;
                var amin = pr.min + Vector2.Scale(anchorMinValue, pr.size);
                var amax = pr.min + Vector2.Scale(anchorMaxValue, pr.size);
                return new Vector2(Mathf.Lerp(amin.x, amax.x, pivotValue.x), Mathf.Lerp(amin.y, amax.y, pivotValue.y));
            }
        }
        public override Vector3 localPosition
        {
            get { var r = AnchorReference + anchoredPositionValue; return new Vector3(r.x, r.y, localPositionValue.z); }
            set { anchoredPositionValue = (Vector2)value - AnchorReference; localPositionValue = new Vector3(0, 0, value.z); }
        }
        public Vector2 anchoredPosition { get => anchoredPositionValue; set => anchoredPositionValue = value; }
        public Vector3 anchoredPosition3D
        {
            get => new Vector3(anchoredPositionValue.x, anchoredPositionValue.y, localPositionValue.z);
            set { anchoredPositionValue = value; localPositionValue.z = value.z; }
        }
        public Vector2 sizeDelta { get => sizeDeltaValue; set => sizeDeltaValue = value; }
        public Vector2 anchorMin { get => anchorMinValue; set => anchorMinValue = value; }
        public Vector2 anchorMax { get => anchorMaxValue; set => anchorMaxValue = value; }
        public Vector2 pivot { get => pivotValue; set => pivotValue = value; }
        public Rect rect
        {
            get
            {
                var size = Vector2.Scale(ParentRect.size, anchorMaxValue - anchorMinValue) + sizeDeltaValue;
                return new Rect(-pivotValue.x * size.x, -pivotValue.y * size.y, size.x, size.y);
            }
        }
        public Vector2 offsetMin
        {
            get => anchoredPositionValue - Vector2.Scale(sizeDeltaValue, pivotValue);
            set { var d = value - offsetMin; sizeDeltaValue -= d; anchoredPositionValue += Vector2.Scale(d, Vector2.one - pivotValue); }
        }
        public Vector2 offsetMax
        {
            get => anchoredPositionValue + Vector2.Scale(sizeDeltaValue, Vector2.one - pivotValue);
            set { var d = value - offsetMax; sizeDeltaValue += d; anchoredPositionValue += Vector2.Scale(d, pivotValue); }
        }
        public enum Axis { Horizontal, Vertical }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var parentSize = ParentRect.size;
            var s = sizeDeltaValue;
            s[(int)axis] = size - parentSize[(int)axis] * (anchorMaxValue[(int)axis] - anchorMinValue[(int)axis]);
            sizeDeltaValue = s;
        }
        /// <summary>
        /// A null array or one with fewer than four slots throws here, while Unity logs an error
        /// and returns without filling anything.
        /// </summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }
    }
}
