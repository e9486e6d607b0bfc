using UnityEngine;
using Prirobex.Container;

namespace Prirobex.Container
{
    public static class Utility
    {
        /// <summary>
        /// Returns the path string for compo, of the kind stored in Recorder.Path.
        /// </summary>
        public static string GetContainerPath(Component compo)
        {
            return default;
        }

        /// <summary>
        /// Builds the path of compo by walking up from it to root.
        /// </summary>
        public static string GetTreePathRecursive(Transform root, Component compo)
        {
            return default;
        }
    }
}
