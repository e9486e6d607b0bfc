// Stand-in for the Unity engine (components and behaviours): not the engine, only what the project's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObject_;
        internal bool awoken_;

        public GameObject gameObject { get { return gameObject_; } }

        public Transform transform { get { return gameObject_.transform; } }

        public override string name { get { return gameObject_.name; } set { gameObject_.name = value; } }

        public T GetComponent<T>() { return gameObject_.GetComponent<T>(); }

        public Component GetComponent(Type type) { return gameObject_.GetComponent(type); }

        internal virtual void Wake() { awoken_ = true; }

        internal void DestroyInternal()
        {
            if (awoken_ && this is MonoBehaviour behaviour)
                behaviour.SendMessageInternal("OnDestroy");
            gameObject_.components_.Remove(this);
            destroyed_ = true;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children_ = new List<Transform>();

        public Transform parent { get; private set; }

        public int childCount { get { return children_.Count; } }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Attach(parent);
            gameObject.WakeHierarchy();
        }

        internal void Attach(Transform newParent)
        {
            if ((object)parent != null)
                parent.children_.Remove(this);
            parent = newParent;
            if ((object)newParent != null)
                newParent.children_.Add(this);
        }

        public IEnumerator GetEnumerator() { return children_.ToArray().GetEnumerator(); }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;

        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    /// <summary>
    /// Calls the script's own Awake, OnEnable and OnDestroy by name, private or not, as the engine does.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal override void Wake()
        {
            if (awoken_)
                return;
            awoken_ = true;
            SendMessageInternal("Awake");
            if (enabled)
                SendMessageInternal("OnEnable");
        }

        internal void SendMessageInternal(string message)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, flags, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    // DoNotWrapExceptions lets an exception from Awake, OnEnable or OnDestroy
                    // reach whoever woke or destroyed the object; Unity instead logs such an
                    // exception and carries on.
                    method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }
    }

    public class ScriptableObject : Object
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
