/*
 * Wraps one Base and memoizes its component lookups in a dictionary keyed by the uid or path asked
 * for. A lookup tries the cache first, then the container's null-tolerant find, and stores a
 * non-null result. Manager creates one per registered container, calls OnInitialize on
 * registration and OnFinalize, which empties the cache, on unregistration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Prirobex.Container;

namespace Prirobex.Container
{
    public class Controller
    {
        private const int DictionaryCapacity = 64;

        private Base container_;
        /// <summary>
        /// Keys are boxed ulong uids or path strings; uid 5 and path "5" are different keys, since
        /// object equality also compares types.
        /// </summary>
        private Dictionary<object, Component> cacheDict_;

        public Controller(Base container)
        {
            container_ = container;
            cacheDict_ = new Dictionary<object, Component>(DictionaryCapacity);
        }

        public virtual void OnInitialize()
        {
        }

        public virtual void OnFinalize()
        {
            cacheDict_.Clear();
        }

        /// <summary>
        /// Manager compares this with a container's id to tell whether the controller under a name
        /// still wraps that container.
        /// </summary>
        public int GetInstanceID()
        {
            return container_.GetInstanceID();
        }

        /// <summary>
        /// A cached component that has been destroyed leaves the cache, so it is looked up again.
        /// </summary>
        protected T GetCacheComponent<T>(object key) where T : Component
        {
            Component compo;
            // Unity's != treats a destroyed component as null, so its key is removed and the
            // caller looks it up again; a live entry of another type yields null from as T, and
            // the caller overwrites it.
            if (cacheDict_.TryGetValue(key, out compo) && compo != null)
            {
                return compo as T;
            }
            cacheDict_.Remove(key);
            return null;
        }

        protected TReturnType GetComponentInternal<TReturnType, TCompareType>(object key, Func<TCompareType, TReturnType> findFunc) where TReturnType : Component
        {
            var compo = GetCacheComponent<TReturnType>(key);
            if (compo == null)
            {
                // The key was boxed from TCompareType, so this unboxing cast matches.
                compo = findFunc((TCompareType)key);
                if (compo != null)
                {
                    cacheDict_[key] = compo;
                }
            }
            return compo;
        }

        public T GetComponent<T>(ulong uid) where T : Component
        {
            return GetComponentInternal<T, ulong>(uid, container_.FindFromUIdSafe<T>);
        }

        public T GetComponentFromPath<T>(string path) where T : Component
        {
            return GetComponentInternal<T, string>(path, container_.FindFromPathSafe<T>);
        }

        public T[] GetComponents<T>() where T : Component
        {
            return container_.FindAllSafe<T>();
        }
    }
}
