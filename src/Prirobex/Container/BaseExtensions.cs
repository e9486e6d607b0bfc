/*
 * Null-tolerant forms of the Base lookups. Each checks self with Unity's overloaded ==, so a
 * destroyed container counts as null; in that case it returns null, or an empty array from
 * FindAllSafe, and otherwise it forwards to the Base method of the same name.
 */
using System;
using UnityEngine;
using Prirobex.Container;

namespace Prirobex.Container
{
    public static class BaseExtensions
    {
        public static Recorder FindRecorderFromUIdSafe<T>(this Base self, ulong uid) where T : Component
        {
            return self == null ? null : self.FindRecorderFromUId<T>(uid);
        }

        public static Recorder FindRecorderFromUIdSafe(this Base self, ulong uid, Type type)
        {
            return self == null ? null : self.FindRecorderFromUId(uid, type);
        }

        public static Recorder FindRecorderFromPathSafe<T>(this Base self, string path)
        {
            return self == null ? null : self.FindRecorderFromPath<T>(path);
        }

        public static Recorder FindRecorderFromPathSafe(this Base self, string path, Type type)
        {
            return self == null ? null : self.FindRecorderFromPath(path, type);
        }

        public static T FindFromUIdSafe<T>(this Base self, ulong uid) where T : Component
        {
            // Controller binds this as a delegate over its container, so lookups through a
            // destroyed container come back null here.
            return self == null ? null : self.FindFromUId<T>(uid);
        }

        public static Component FindFromUIdSafe(this Base self, ulong uid, Type type)
        {
            return self == null ? null : self.FindFromUId(uid, type);
        }

        public static T FindFromPathSafe<T>(this Base self, string path) where T : Component
        {
            // Same binding for path lookups made by Controller.
            return self == null ? null : self.FindFromPath<T>(path);
        }

        public static Component FindFromPathSafe(this Base self, string path, Type type)
        {
            return self == null ? null : self.FindFromPath(path, type);
        }

        public static T FindSafe<T>(this Base self) where T : Component
        {
            return self == null ? null : self.Find<T>();
        }

        public static T[] FindAllSafe<T>(this Base self) where T : Component
        {
            // An empty array rather than null, so callers can loop over the result without a
            // check.
            return self == null ? new T[0] : self.FindAll<T>();
        }
    }
}
