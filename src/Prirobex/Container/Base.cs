/*
 * Holds a serialized list of recorders, each pointing at one component, and answers lookups for
 * those components by uid, by hierarchy path or by type. On Awake it caches the recorders that
 * still hold a component and builds the set of component types it serves from that cache. It then
 * registers itself with Manager, which wraps it in a Controller, and runs the OnInitialize hook.
 * Every Update drops recorders whose component is gone and lets the rest refresh their path;
 * OnDestroy runs OnFinalize, unregisters, and empties the cache. All lookups scan cacheHash_, so
 * they see only what the cache holds at that moment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Prirobex.Container;

namespace Prirobex.Container
{
    public class Base : MonoBehaviour
    {
        /// <summary>
        /// Equals the name of the masterUId_ field, so code that reaches that serialized field by
        /// name can use this constant.
        /// </summary>
        public const string MasterUIdSerializeFieldName = "masterUId_";
        public const ulong DEFAULT_UID = 0UL;

        [SerializeField] protected ulong masterUId_;
        [SerializeField] protected string scriptAssetName_;
        /// <summary>
        /// Filled by serialization; entries may be null or hold a destroyed component, and only
        /// those still holding one enter the cache on Awake.
        /// </summary>
        [SerializeField] protected List<Recorder> recorderList_;

        /// <summary>
        /// The working set behind every lookup. HashSet enumeration order is not defined, so when
        /// several recorders match, which one a Find returns is not fixed.
        /// </summary>
        private HashSet<Recorder> cacheHash_;
        /// <summary>
        /// False when recorderList_ was null on Awake, and again after OnDestroy.
        /// </summary>
        private bool cached_;
        /// <summary>
        /// Types this container serves; the by-uid and by-path recorder lookups return null at once
        /// for a requested type that none of these is assignable to.
        /// </summary>
        private HashSet<Type> serializeTypeHash_;
        /// <summary>
        /// Scratch set for Update: recorders cannot be removed from cacheHash_ while it is being
        /// enumerated, so they are gathered here and removed after the loop.
        /// </summary>
        private HashSet<Recorder> removeHash_;

        /// <summary>
        /// Order matters: GetSerializeTypeHash reads cacheHash_ by default, so the cache must exist
        /// first, and Manager.Register runs before OnInitialize so an override can already reach
        /// this container through Manager.
        /// </summary>
        private void Awake()
        {
            cached_ = CreateCacheInternal();
            serializeTypeHash_ = GetSerializeTypeHash();
            Manager.Register(this);
            OnInitializeInternal();
        }

        /// <summary>
        /// Recorders whose component has been destroyed leave the cache.
        /// </summary>
        private void Update()
        {
            foreach (var recorder in cacheHash_)
            {
                if (recorder.IsEmpty())
                {
                    removeHash_.Add(recorder);
                }
                else
                {
                    recorder.OnUpdate();
                }
            }
            // Clearing afterwards leaves the scratch set empty for the next frame.
            cacheHash_.ExceptWith(removeHash_);
            removeHash_.Clear();
        }

        /// <summary>
        /// OnFinalize runs while the cache is still full; afterwards each recorder drops its
        /// component reference and the cache is emptied.
        /// </summary>
        private void OnDestroy()
        {
            OnFinalize();
            Manager.Unregister(this);
            foreach (var recorder in cacheHash_)
            {
                recorder.OnFinalize();
            }
            cacheHash_.Clear();
            cached_ = false;
        }

        /// <summary>
        /// Returns the first serialized type that is compareType or derives from it; the callers
        /// here use only the bool.
        /// </summary>
        private bool TryGetType(Type compareType, out Type outType)
        {
            outType = null;
            foreach (var type in serializeTypeHash_)
            {
                if (compareType.IsAssignableFrom(type))
                {
                    outType = type;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Caches the recorders that hold a component.
        /// </summary>
        private bool CreateCacheInternal()
        {
            // Both sets are created even when recorderList_ is null, so Update and the lookups run
            // over an empty cache instead of a null one.
            cacheHash_ = new HashSet<Recorder>();
            removeHash_ = new HashSet<Recorder>();
            if (recorderList_ == null)
            {
                return false;
            }
            foreach (var recorder in recorderList_)
            {
                if (recorder != null && !recorder.IsEmpty())
                {
                    // Each kept recorder fills its missing names and path before it is cached.
                    recorder.OnInitialize();
                    cacheHash_.Add(recorder);
                }
            }
            return true;
        }

        private void OnInitializeInternal()
        {
            OnInitialize();
        }

        /// <summary>
        /// Hook for subclasses, run once on Awake after registration.
        /// </summary>
        protected virtual void OnInitialize()
        {
        }

        /// <summary>
        /// Hook for subclasses, run first in OnDestroy, before unregistering and before the
        /// recorders release their components.
        /// </summary>
        protected virtual void OnFinalize()
        {
        }

        private static bool CompareUId(Recorder recorder, ulong uid)
        {
            return recorder.EqualsUIdSafe(uid);
        }

        private static bool ComparePath(Recorder recorder, string path)
        {
            return recorder.EqualsPathSafe(path);
        }

        /// <summary>
        /// Linear scan returning the first recorder the comparer accepts, or null when none does or
        /// the set is empty.
        /// </summary>
        private static Recorder FindRecorderInternal<T>(HashSet<Recorder> hashSet, T value, Func<Recorder, T, bool> compareFunc)
        {
            foreach (var recorder in hashSet)
            {
                if (compareFunc(recorder, value))
                {
                    return recorder;
                }
            }
            return null;
        }

        private static Recorder FindRecorderInternal<TType, TCompareType>(HashSet<Recorder> hash, TCompareType compareValue, Func<Recorder, TCompareType, bool> compareFunc)
        {
            // Four arguments with a Type select the overload below, which adds the component-type
            // test to the comparer.
            return FindRecorderInternal(hash, compareValue, typeof(TType), compareFunc);
        }

        private static Recorder FindRecorderInternal<TCompareType>(HashSet<Recorder> hash, TCompareType compareValue, Type type, Func<Recorder, TCompareType, bool> compareFunc)
        {
            // The recorded component's type has to be the one asked for, or derive from it.
            return FindRecorderInternal(hash, compareValue, (recorder, value) => compareFunc(recorder, value) && type.IsAssignableFrom(recorder.GetComponentType()));
        }

        public Recorder FindRecorderFromUId<T>(ulong uid) where T : Component
        {
            return FindRecorderFromUId(uid, typeof(T));
        }

        /// <summary>
        /// With the default type set, if the cache holds a BoxCollider and a Rigidbody, asking for
        /// Collider passes the gate and the scan runs, while asking for Camera returns null without
        /// scanning.
        /// </summary>
        public Recorder FindRecorderFromUId(ulong uid, Type type)
        {
            Type serializeType;
            return TryGetType(type, out serializeType) ? FindRecorderInternal(cacheHash_, uid, type, CompareUId) : null;
        }

        public Recorder FindRecorderFromPath<T>(string path)
        {
            return FindRecorderFromPath(path, typeof(T));
        }

        public Recorder FindRecorderFromPath(string path, Type type)
        {
            Type serializeType;
            return TryGetType(type, out serializeType) ? FindRecorderInternal(cacheHash_, path, type, ComparePath) : null;
        }

        /// <summary>
        /// Finds the recorder by value and type, then reads its component as TType; default, which
        /// is null, when no recorder matches.
        /// </summary>
        private static TType FindInternal<TType, TCompareType>(HashSet<Recorder> hashSet, TCompareType value, Func<Recorder, TCompareType, bool> compareFunc) where TType : Component
        {
            var recorder = FindRecorderInternal<TType, TCompareType>(hashSet, value, compareFunc);
            if (recorder == null)
            {
                return default;
            }
            return recorder.GetComponent<TType>();
        }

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
        /// Unlike FindRecorderFromUId, this skips the serialized-type gate and scans the cache
        /// directly.
        /// </summary>
        public T FindFromUId<T>(ulong uid) where T : Component
        {
            return FindInternal<T, ulong>(cacheHash_, uid, CompareUId);
        }

        /// <summary>
        /// One result for each uid, in order, null where none.
        /// </summary>
        public T[] FindsFromUId<T>(params ulong[] uids) where T : Component
        {
            // ConvertAll keeps the length and order of uids: for uids 4 and 9 the result has two
            // entries, the second null if no cached recorder has uid 9.
            return Array.ConvertAll(uids, FindFromUId<T>);
        }

        public Component FindFromUId(ulong uid, Type type)
        {
            return FindInternal(cacheHash_, uid, type, CompareUId);
        }

        public Component[] FindsFromUId(Type type, params ulong[] uids)
        {
            return Array.ConvertAll(uids, uid => FindFromUId(uid, type));
        }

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
            // Type test only: the first cached recorder whose component type is T or derives from
            // T.
            var recorder = FindRecorderInternal(cacheHash_, typeof(T), (r, type) => type.IsAssignableFrom(r.GetComponentType()));
            return recorder == null ? null : recorder.GetComponent<T>();
        }

        /// <summary>
        /// Collects every match; a component destroyed since the last Update still has its recorder
        /// cached and gives a null entry.
        /// </summary>
        public T[] FindAll<T>() where T : Component
        {
            var list = new List<T>();
            foreach (var recorder in cacheHash_)
            {
                if (typeof(T).IsAssignableFrom(recorder.GetComponentType()))
                {
                    list.Add(recorder.GetComponent<T>());
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Virtual, so a subclass can change which types the gated recorder lookups accept.
        /// </summary>
        protected virtual HashSet<Type> GetSerializeTypeHash()
        {
            // By default, the types its recorders hold.
            var hash = new HashSet<Type>();
            foreach (var recorder in cacheHash_)
            {
                hash.Add(recorder.GetComponentType());
            }
            return hash;
        }

        public string ScriptAssetName { get { return scriptAssetName_; } }
        public ulong MasterUId { get { return masterUId_; } }
        /// <summary>
        /// The live cache itself, the same set Update prunes each frame.
        /// </summary>
        protected HashSet<Recorder> CacheHash { get { return cacheHash_; } }
        protected bool Cached { get { return cached_; } }
    }
}
