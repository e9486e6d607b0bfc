using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

// The stand-ins keep static state (the engine's objects, the device's mounts), so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The host's part: what the engine does for a script (fill serialized fields, call its messages) and the
    /// device's storage folder.
    /// </summary>
    internal static class Host
    {
        public static void SetField(object target, string name, object value)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    field.SetValue(target, value);
                    return;
                }
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        public static void SendMessage(object target, string message)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (method != null)
                {
                    method.Invoke(target, null);
                    return;
                }
            }
        }

        [DllImport("libc", EntryPoint = "setenv")]
        private static extern int SetEnv(string name, string value, int overwrite);

        /// <summary>
        /// Points the device stand-in at a new empty folder (its native side reads the process environment).
        /// </summary>
        public static string NewStorageRoot()
        {
            string root = Path.Combine(Path.GetTempPath(), "cache_storage_test_" + Guid.NewGuid().ToString("N"));
            SetEnv("CACHE_STORAGE_ROOT", root, 1);
            return root;
        }

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "prirobex_test_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
