/*
 * Helpers over arbitrary objects and Unity objects: a null-safe string form, a lenient cast that
 * falls back to converting the value's string form, and destroy wrappers gated by IsValidateSafe.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Prirobex
{
    /// <summary>
    /// UnityEngine.Object拡張機能クラス
    /// </summary>
    public static class ObjectExtensionMethods
    {
        /// <summary>
        /// objectのtoStringを大量に使用するとGCAllocが大量に発生するので注意
        /// </summary>
        /// <param name="self"></param>
        /// <returns></returns>
        public static string ToDebugLogSafe(this object self)
        {
            return self == null ? "null" : self.ToString();
        }

        /// <summary>
        /// 安全なキャスト
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="self"></param>
        /// <returns></returns>
        public static T CastSafe<T>(this object self)
        {
            object value = self.CastSafe(typeof(T));
            // A null or mismatched result becomes default(T): "3".CastSafe<int>() converts to 3,
            // while "abc".CastSafe<int>() fails conversion and yields 0.
            return value is T ? (T)value : default(T);
        }

        /// <summary>
        /// 安全なキャスト
        /// </summary>
        /// <param name="self"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static object CastSafe(this object self, Type type)
        {
            if (self == null || type == null)
            {
                return null;
            }

            // An object already assignable to type is returned unchanged; anything else is
            // converted from its ToString text.
            return type.IsInstanceOfType(self) ? self : FindValue(type, self.ToDebugLogSafe());
        }

        private static object FindValue(System.Type type, string key)
        {
            // Enum names are matched with Enum.IsDefined before parsing, so a numeric string is
            // not taken as a name here and goes on to ChangeType.
            if (type.IsEnum && Enum.IsDefined(type, key))
            {
                return Enum.Parse(type, key);
            }

            try
            {
                return Convert.ChangeType(key, type);
            }
            catch (Exception)
            {
                // Any conversion failure yields the type's zero value for value types and null for
                // reference types.
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
        }

        /// <summary>
        /// UnityEngine.Object.Destroyのラッパー
        /// </summary>
        /// <param name="self"></param>
        public static void DestroyCloneSafe(this UnityEngine.Object self)
        {
            if (self.IsValidateSafe() && self.name.Contains("(Clone)"))
            {
                self.DestroySafe();
            }
        }
        public static void DestroySafe(this UnityEngine.Object self)
        {
            if(self.IsValidateSafe())
            {
                // Unity's Destroy is deferred, so the object is removed after the current update
                // loop rather than at this call.
                UnityEngine.Object.Destroy(self);
            }
        }
    }
}
