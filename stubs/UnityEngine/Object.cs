// Stand-in for the Unity engine (UnityEngine.Object): not the engine, only what the project's scripts call.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId_;
        private int instanceId_ = Interlocked.Increment(ref nextInstanceId_);
        private string name_;
        internal bool destroyed_;

        public virtual string name { get { return name_; } set { name_ = value; } }

        public int GetInstanceID() { return instanceId_; }

        public override string ToString() { return destroyed_ ? "null" : name + " (" + GetType().FullName + ")"; }

        public override bool Equals(object other) { return other is Object o && this == o; }

        public override int GetHashCode() { return instanceId_; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null || x.destroyed_;
            bool yNull = (object)y == null || y.destroyed_;
            return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        /// <summary>
        /// Destroys at once: a GameObject with its children and components, a component leaves its GameObject.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj == null)
                return;
            if (obj is GameObject go)
                go.DestroyInternal();
            else if (obj is Component compo && !(compo is Transform))
                compo.DestroyInternal();
            else if (!(obj is Transform))
                obj.destroyed_ = true;
        }

        /// <summary>
        /// There are no scenes, so there is nothing to keep across them.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null, false); }

        /// <summary>
        /// The position and rotation are ignored, while Unity places the copy at them.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Instantiate(original, null, false); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return Instantiate(original, parent, false); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }

        /// <summary>
        /// Copies a GameObject with its components (their fields copied) and children, or the GameObject of a
        /// component, and puts the copy under parent.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            if (source == null)
            {
                var copy = (Object)original.MemberwiseClone();
                if (copy is Material material)
                    material.properties_ = new Dictionary<int, object>(material.properties_);
                copy.instanceId_ = Interlocked.Increment(ref nextInstanceId_);
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }

            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneHierarchy(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, map);
            }
            clone.transform.SetParent(parent, worldPositionStays);
            return (T)map[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name) { layer = source.layer };
            clone.activeSelf_ = source.activeSelf_;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (var compo in source.components_)
            {
                if (compo is Transform)
                    continue;
                var copy = (Component)Activator.CreateInstance(compo.GetType(), true);
                copy.gameObject_ = clone;
                clone.components_.Add(copy);
                map[compo] = copy;
            }
            foreach (var child in source.transform.children_)
                CloneHierarchy(child.gameObject, map).transform.Attach(clone.transform);
            return clone;
        }

        private static void CopyFields(Object source, Object copy, Dictionary<Object, Object> map)
        {
            for (Type type = source.GetType(); type != typeof(Component); type = type.BaseType)
            {
                // Every instance field is copied, including private fields without SerializeField.
                // Unity copies only serialized fields and leaves the others at their defaults in
                // the copy.
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(source);
                    if (value is Object reference && map.TryGetValue(reference, out Object mapped))
                        value = mapped;
                    field.SetValue(copy, value);
                }
            }
        }
    }
}
