// Stand-in for UnityEngine.Transform: a parent/children tree; world position from the parents' positions and scales (rotation not applied).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform up;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; } = new Vector3(0, 0, 0);
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        public Vector3 localEulerAngles { get; set; } = new Vector3(0, 0, 0);

        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        static float D(float a, float b) => b == 0 ? 0 : a / b;
        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(D(a.x, b.x), D(a.y, b.y), D(a.z, b.z));
        static Vector3 Add(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        static Vector3 Sub(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public Vector3 lossyScale => up == null ? localScale : Mul(up.lossyScale, localScale);
        public Vector3 position
        {
            get => up == null ? localPosition : up.TransformPoint(localPosition);
            set => localPosition = up == null ? value : up.InverseTransformPoint(value);
        }
        public Vector3 eulerAngles
        {
            // World angles are the parent's and local angles added per axis; Unity composes
            // rotations, which gives the same result only when every turn is about one shared
            // axis.
            get => up == null ? localEulerAngles : Add(up.eulerAngles, localEulerAngles);
            set => localEulerAngles = up == null ? value : Sub(value, up.eulerAngles);
        }
        public Vector3 TransformPoint(Vector3 p) => Add(position, Mul(lossyScale, p));
        public Vector3 InverseTransformPoint(Vector3 p) => Div(Sub(p, position), lossyScale);

        public Transform parent { get => up; set => SetParent(value, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == up) return;
            Vector3 pos = position, scale = lossyScale, euler = eulerAngles;
            var was = Engine.ActiveTree(go);
            up?.children.Remove(this);
            up = p;
            p?.children.Add(this);
            if (worldPositionStays) { position = pos; localScale = up == null ? scale : Div(scale, up.lossyScale); eulerAngles = euler; }
            bool now = go.activeInHierarchy;
            if (was.Count > 0 && !now) Engine.Deactivate(was); else if (was.Count == 0 && now) Engine.Activate(go);
        }
        public Transform root => up == null ? this : up.root;
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/')) if ((t = t.children.FirstOrDefault(c => c.name == part)) == null) return null;
            return t;
        }
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }
}
