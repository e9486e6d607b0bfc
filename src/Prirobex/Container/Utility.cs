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
            // Below the nearest enclosing object that carries a Base, from the top when there is none.
            for (Transform root = compo.transform; root != null; root = root.parent)
            {
                if (root.GetComponent<Base>() != null)
                {
                    return GetTreePathRecursive(root, compo);
                }
            }
            return GetTreePathRecursive(null, compo);
        }

        /// <summary>
        /// Builds the path of compo by walking up from it to root.
        /// </summary>
        public static string GetTreePathRecursive(Transform root, Component compo)
        {
            // The GameObject names from just below root down to compo, joined by "/".
            Transform self = compo.transform;
            if (self == root)
            {
                return string.Empty;
            }
            Transform parent = self.parent;
            if (parent == null || parent == root)
            {
                return self.name;
            }
            return GetTreePathRecursive(root, parent) + "/" + self.name;
        }
    }
}
