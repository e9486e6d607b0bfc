using System;
using System.Collections.Generic;
using UnityEngine;
using Prirobex.Container;

namespace Prirobex.Container
{
    public class Controller
    {
        /// <summary>
        /// Initial capacity only; the dictionary still grows past 64 entries.
        /// </summary>
        private const int DictionaryCapacity = 64;

        private Base container_;
        /// <summary>
        /// Keyed by object so uid and path lookups share one cache. A boxed ulong and a string
        /// never compare equal, so the two kinds of key cannot collide.
        /// </summary>
        private Dictionary<object, Component> cacheDict_;

        public virtual void OnInitialize()
        {
        }

        public virtual void OnFinalize()
        {
        }

        public int GetInstanceID()
        {
            return default;
        }

        protected T GetCacheComponent<T>(object key) where T : Component
        {
            return default;
        }

        /// <summary>
        /// key identifies the cache entry; findFunc is what produces the component for that key.
        /// </summary>
        protected TReturnType GetComponentInternal<TReturnType, TCompareType>(object key, Func<TCompareType, TReturnType> findFunc) where TReturnType : Component
        {
            return default;
        }

        public T GetComponent<T>(ulong uid) where T : Component
        {
            return default;
        }

        public T GetComponentFromPath<T>(string path) where T : Component
        {
            return default;
        }

        public T[] GetComponents<T>() where T : Component
        {
            return default;
        }
    }
}
