/*
 * Mirrors the UnityEngine.Object.Instantiate overloads, both untyped and generic, and after
 * cloning runs an optional callback on the new object before returning it. The action parameter is
 * marked [Optional], so callers may omit it; it then arrives as null and the callback step is
 * skipped. Because the callback runs after Instantiate returns, Awake on the clone's active
 * components has already run when it is invoked.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Prirobex
{
    /// <summary>
    /// UnityEngine.Object.Instantiateのラッパー。生成後に任意の処理を実行できる
    /// </summary>
    public static class Object
    {
        /// <summary>
        /// Position and rotation are world-space values, and the clone is parented to parent.
        /// </summary>
        public static UnityEngine.Object Instantiate(UnityEngine.Object original, Vector3 position, Quaternion rotation, Transform parent, [Optional] Action<UnityEngine.Object> action)
        {
            UnityEngine.Object obj = UnityEngine.Object.Instantiate(original, position, rotation, parent);
            if (action != null)
            {
                action(obj);
            }
            return obj;
        }

        public static UnityEngine.Object Instantiate(UnityEngine.Object original, [Optional] Action<UnityEngine.Object> action)
        {
            UnityEngine.Object obj = UnityEngine.Object.Instantiate(original);
            if (action != null)
            {
                action(obj);
            }
            return obj;
        }

        public static UnityEngine.Object Instantiate(UnityEngine.Object original, Vector3 position, Quaternion rotation, [Optional] Action<UnityEngine.Object> action)
        {
            UnityEngine.Object obj = UnityEngine.Object.Instantiate(original, position, rotation);
            if (action != null)
            {
                action(obj);
            }
            return obj;
        }

        /// <summary>
        /// worldPositionStays true keeps the original's world pose; false treats its local
        /// transform values as relative to parent.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays, [Optional] Action<T> action) where T : UnityEngine.Object
        {
            T obj = UnityEngine.Object.Instantiate(original, parent, worldPositionStays);
            if (action != null)
            {
                action(obj);
            }
            return obj;
        }

        public static T Instantiate<T>(T original, Transform parent, [Optional] Action<T> action) where T : UnityEngine.Object
        {
            // Resolves to the private two-argument overload below, not back to this method,
            // because an overload whose arguments are all supplied wins over one that needs the
            // omitted optional action.
            T obj = Instantiate<T>(original, parent);
            if (action != null)
            {
                action(obj);
            }
            return obj;
        }

        /// <summary>
        /// Gives the public parent overload an exact-arity target that forwards to Unity's
        /// Instantiate(original, parent).
        /// </summary>
        private static T Instantiate<T>(T original, Transform parent) where T : UnityEngine.Object
        {
            return UnityEngine.Object.Instantiate(original, parent);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent, [Optional] Action<T> action) where T : UnityEngine.Object
        {
            T obj = UnityEngine.Object.Instantiate(original, position, rotation, parent);
            if (action != null)
            {
                action(obj);
            }
            return obj;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, [Optional] Action<T> action) where T : UnityEngine.Object
        {
            T obj = UnityEngine.Object.Instantiate(original, position, rotation);
            if (action != null)
            {
                action(obj);
            }
            return obj;
        }

        /// <summary>
        /// Plain clone with no parent, keeping the original's transform values.
        /// </summary>
        public static T Instantiate<T>(T original, [Optional] Action<T> action) where T : UnityEngine.Object
        {
            T obj = UnityEngine.Object.Instantiate(original);
            if (action != null)
            {
                action(obj);
            }
            return obj;
        }

        public static UnityEngine.Object Instantiate(UnityEngine.Object original, Transform parent, bool instantiateInWorldSpace, [Optional] Action<UnityEngine.Object> action)
        {
            UnityEngine.Object obj = UnityEngine.Object.Instantiate(original, parent, instantiateInWorldSpace);
            if (action != null)
            {
                action(obj);
            }
            return obj;
        }

        /// <summary>
        /// Untyped counterpart of the generic parent overload; naming UnityEngine.Object explicitly
        /// binds the call to Unity's method.
        /// </summary>
        public static UnityEngine.Object Instantiate(UnityEngine.Object original, Transform parent, [Optional] Action<UnityEngine.Object> action)
        {
            UnityEngine.Object obj = UnityEngine.Object.Instantiate(original, parent);
            if (action != null)
            {
                action(obj);
            }
            return obj;
        }
    }
}
