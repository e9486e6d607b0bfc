/*
 * Generic wrappers over Enum name and value lookup, with a value list that can leave out given
 * members.
 */
using System;
using System.Collections.Generic;

namespace Prirobex
{
    public static class EnumUtility
    {
        public static string[] GetNames<T>() where T : Enum
        {
            return Enum.GetNames(typeof(T));
        }

        /// <summary>
        /// Keeps Enum.GetValues order, dropping each value equal to any ignoreValues entry; with no
        /// arguments it returns all values. Every value is checked against the whole ignore list.
        /// </summary>
        public static T[] GetValues<T>(params T[] ignoreValues) where T : Enum
        {
            var values = (T[])Enum.GetValues(typeof(T));
            List<T> list = new List<T>(values.Length);
            for (int i = 0; i < values.Length; i++)
            {
                var value = values[i];
                if (Array.Exists(ignoreValues, ignoreValue => EqualityComparer<T>.Default.Equals(value, ignoreValue)))
                {
                    continue;
                }
                list.Add(value);
            }
            return list.ToArray();
        }
    }
}
