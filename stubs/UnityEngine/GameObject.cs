// Stand-in for the Unity engine (GameObject): not the engine, only what the project's scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components_ = new List<Component>();
        internal bool activeSelf_ = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject_ = this;
            components_.Add(transform);
        }

        public Transform transform { get; }

        public int layer { get; set; }

        public bool activeSelf { get { return activeSelf_; } }

        public bool activeInHierarchy
        {
            get { return activeSelf_ && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Like the engine, a MonoBehaviour wakes (Awake, OnEnable) when it is added to an active object.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            var compo = (T)Activator.CreateInstance(typeof(T), true);
            compo.gameObject_ = this;
            components_.Add(compo);
            if (activeInHierarchy)
                compo.Wake();
            return compo;
        }

        public T GetComponent<T>()
        {
            foreach (var compo in components_)
            {
                if (compo is T found)
                    return found;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return components_.Find(compo => type.IsInstanceOfType(compo));
        }

        /// <summary>
        /// Depth first from this object; inactive objects only when includeInactive.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            CollectComponents(list, includeInactive);
            return list.ToArray();
        }

        private void CollectComponents<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            foreach (var compo in components_)
            {
                if (compo is T found)
                    list.Add(found);
            }
            foreach (var child in transform.children_)
                child.gameObject.CollectComponents(list, includeInactive);
        }

        /// <summary>
        /// The first activation wakes the MonoBehaviours below, so a host can fill serialized fields first.
        /// </summary>
        public void SetActive(bool value)
        {
            // Unity calls OnDisable when an object is deactivated and OnEnable again each time it
            // is reactivated; here awoken_ stops any later Wake, so OnEnable runs only on the
            // first activation and OnDisable is never sent.
            activeSelf_ = value;
            WakeHierarchy();
        }

        internal void WakeHierarchy()
        {
            if (!activeInHierarchy)
                return;
            foreach (var compo in components_.ToArray())
                compo.Wake();
            foreach (var child in transform.children_.ToArray())
                child.gameObject.WakeHierarchy();
        }

        internal void DestroyInternal()
        {
            foreach (var child in transform.children_.ToArray())
                child.gameObject.DestroyInternal();
            foreach (var compo in components_.ToArray())
                compo.DestroyInternal();
            transform.Attach(null);
            destroyed_ = true;
        }
    }
}
