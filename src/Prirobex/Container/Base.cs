using System;
using System.Collections.Generic;
using UnityEngine;
using Prirobex.Container;

namespace Prirobex.Container
{
    public class Base : MonoBehaviour
    {
        /// <summary>
        /// Must match the name of the masterUId_ field exactly. Any code that reaches the field by
        /// its serialized name stops finding it if only one of the two is renamed.
        /// </summary>
        public const string MasterUIdSerializeFieldName = "masterUId_";
        /// <summary>
        /// Zero is the value a serialized ulong takes when nothing was assigned, so this is the "no
        /// id" marker.
        /// </summary>
        public const ulong DEFAULT_UID = 0UL;

        [SerializeField] protected ulong masterUId_;
        [SerializeField] protected string scriptAssetName_;
        [SerializeField] protected List<Recorder> recorderList_;

        /// <summary>
        /// The public Find methods search this set, not recorderList_. Their results therefore
        /// depend on what has been put into the cache.
        /// </summary>
        private HashSet<Recorder> cacheHash_;
        private bool cached_;
        private HashSet<Type> serializeTypeHash_;
        private HashSet<Recorder> removeHash_;

        private void Awake()
        {
        }

        private void Update()
        {
        }

        private void OnDestroy()
        {
        }

        /// <summary>
        /// compareType is the type asked for; on return outType is null whenever the result is
        /// false.
        /// </summary>
        private bool TryGetType(Type compareType, out Type outType)
        {
            outType = null;
            return default;
        }

        private bool CreateCacheInternal()
        {
            return default;
        }

        private void OnInitializeInternal()
        {
        }

        protected virtual void OnInitialize()
        {
        }

        protected virtual void OnFinalize()
        {
        }

        private static bool CompareUId(Recorder recorder, ulong uid)
        {
            return default;
        }

        private static bool ComparePath(Recorder recorder, string path)
        {
            return default;
        }

        /// <summary>
        /// One generic search shared by every lookup. compareFunc decides whether a recorder
        /// matches value, so uid and path searches reuse the same walk.
        /// </summary>
        private static Recorder FindRecorderInternal<T>(HashSet<Recorder> hashSet, T value, Func<Recorder, T, bool> compareFunc)
        {
            return null;
        }

        private static Recorder FindRecorderInternal<TType, TCompareType>(HashSet<Recorder> hash, TCompareType compareValue, Func<Recorder, TCompareType, bool> compareFunc)
        {
            return null;
        }

        /// <summary>
        /// Takes the component type as a runtime Type value, for callers that have no compile-time
        /// type argument.
        /// </summary>
        private static Recorder FindRecorderInternal<TCompareType>(HashSet<Recorder> hash, TCompareType compareValue, Type type, Func<Recorder, TCompareType, bool> compareFunc)
        {
            return null;
        }

        public Recorder FindRecorderFromUId<T>(ulong uid) where T : Component
        {
            return null;
        }

        public Recorder FindRecorderFromUId(ulong uid, Type type)
        {
            return null;
        }

        public Recorder FindRecorderFromPath<T>(string path)
        {
            return null;
        }

        public Recorder FindRecorderFromPath(string path, Type type)
        {
            return null;
        }

        private static TType FindInternal<TType, TCompareType>(HashSet<Recorder> hashSet, TCompareType value, Func<Recorder, TCompareType, bool> compareFunc) where TType : Component
        {
            // The recorder is resolved first; the component is only read from it once it exists.
            var recorder = FindRecorderInternal<TType, TCompareType>(hashSet, value, compareFunc);
            // A missing recorder gives null instead of calling GetComponent on a null reference.
            if (recorder == null)
            {
                return default;
            }
            return recorder.GetComponent<TType>();
        }

        /// <summary>
        /// Non-generic twin of the method above, for a type known only at runtime. A missing
        /// recorder likewise yields null.
        /// </summary>
        private static Component FindInternal<TCompareType>(HashSet<Recorder> hashSet, TCompareType value, Type type, Func<Recorder, TCompareType, bool> compareFunc)
        {
            var recorder = FindRecorderInternal(hashSet, value, type, compareFunc);
            if (recorder == null)
            {
                return null;
            }
            return recorder.GetComponent(type);
        }

        /// <summary>
        /// Looks up by uid with CompareUId over cacheHash_. If no recorder matches, the result is
        /// null.
        /// </summary>
        public T FindFromUId<T>(ulong uid) where T : Component
        {
            return FindInternal<T, ulong>(cacheHash_, uid, CompareUId);
        }

        public T[] FindsFromUId<T>(params ulong[] uids) where T : Component
        {
            return default;
        }

        public Component FindFromUId(ulong uid, Type type)
        {
            return FindInternal(cacheHash_, uid, type, CompareUId);
        }

        public Component[] FindsFromUId(Type type, params ulong[] uids)
        {
            return default;
        }

        /// <summary>
        /// Same search as FindFromUId, but matched by hierarchy path through ComparePath.
        /// </summary>
        public T FindFromPath<T>(string path) where T : Component
        {
            return FindInternal<T, string>(cacheHash_, path, ComparePath);
        }

        public Component FindFromPath(string path, Type type)
        {
            return FindInternal(cacheHash_, path, type, ComparePath);
        }

        public T Find<T>() where T : Component
        {
            return default;
        }

        public T[] FindAll<T>() where T : Component
        {
            return default;
        }

        /// <summary>
        /// Subclasses override this to supply the set of types they serialize.
        /// </summary>
        protected virtual HashSet<Type> GetSerializeTypeHash()
        {
            return default;
        }

        public string ScriptAssetName { get { return default; } }
        public ulong MasterUId { get { return default; } }
        protected HashSet<Recorder> CacheHash { get { return default; } }
        protected bool Cached { get { return default; } }
    }
}
