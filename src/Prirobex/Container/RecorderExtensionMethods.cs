/*
 * Equality helpers for Recorder that treat a null recorder or null argument as unequal rather than
 * throwing; Base matches recorders on uid and path through them.
 */
using UnityEngine;
using Prirobex.Container;

namespace Prirobex.Container
{
    public static class RecorderExtensionMethods
    {
        public static bool EqualsComponentSafe(this Recorder self, Component compo)
        {
            // GetComponent<Component> returns the recorded component itself, so this compares that
            // reference with compo.
            return self != null && compo != null && self.GetComponent<Component>() == compo;
        }

        public static bool EqualsUIdSafe(this Recorder self, Recorder compare)
        {
            return self != null && compare != null && self.UId == compare.UId;
        }

        public static bool EqualsUIdSafe(this Recorder self, ulong uid)
        {
            // Every recorder whose uid stayed at DEFAULT_UID matches a lookup for 0.
            return self != null && self.UId == uid;
        }

        public static bool EqualsNameSafe(this Recorder self, Recorder compare)
        {
            return self != null && self.EqualsName(compare);
        }

        public static bool EqualsPathSafe(this Recorder self, Recorder compare)
        {
            return self != null && compare != null && self.Path == compare.Path;
        }

        public static bool EqualsPathSafe(this Recorder self, string path)
        {
            // A null path never matches, even against a recorder whose Path is null.
            return self != null && path != null && self.Path == path;
        }
    }
}
