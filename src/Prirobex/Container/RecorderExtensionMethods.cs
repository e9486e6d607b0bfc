using UnityEngine;
using Prirobex.Container;

namespace Prirobex.Container
{
    public static class RecorderExtensionMethods
    {
        /// <summary>
        /// "Safe" forms are extension methods, so C# can call them on a null Recorder without the
        /// call itself throwing.
        /// </summary>
        public static bool EqualsComponentSafe(this Recorder self, Component compo)
        {
            return default;
        }

        public static bool EqualsUIdSafe(this Recorder self, Recorder compare)
        {
            return default;
        }

        /// <summary>
        /// Compares the recorder's uid against a raw value. Recorder.DEFAULT_UID (0) is the
        /// unassigned id.
        /// </summary>
        public static bool EqualsUIdSafe(this Recorder self, ulong uid)
        {
            return default;
        }

        public static bool EqualsNameSafe(this Recorder self, Recorder compare)
        {
            return default;
        }

        public static bool EqualsPathSafe(this Recorder self, Recorder compare)
        {
            return default;
        }

        /// <summary>
        /// Path overload that takes a string; the other overload compares against another
        /// recorder's path.
        /// </summary>
        public static bool EqualsPathSafe(this Recorder self, string path)
        {
            return default;
        }
    }
}
