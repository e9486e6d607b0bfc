using System.Collections.Generic;
using UnityEngine;
using Prirobex.Container;

namespace Prirobex.Container
{
    public class Manager
    {
        /// <summary>
        /// One shared instance behind the static API.
        /// </summary>
        private static Manager instance_;

        /// <summary>
        /// Initial capacity only, not a limit on how many containers can be registered.
        /// </summary>
        private const int DictionaryCapacity = 128;

        /// <summary>
        /// Controllers are keyed by a reference-name string, separately from the containers
        /// themselves.
        /// </summary>
        private Dictionary<string, Controller> controllerDict_;
        /// <summary>
        /// Containers are keyed by int instance id, the same key that Unregister(int) takes.
        /// </summary>
        private Dictionary<int, Base> containerDict_;

        public static Manager Instance
        {
            get
            {
                return default;
            }
        }

        public bool Exists(Base container)
        {
            return default;
        }

        private static bool IsValidateInstance()
        {
            return default;
        }

        /// <summary>
        /// Produces the string key under which a container's controller is stored.
        /// </summary>
        private static string GetReferenceName(Base container)
        {
            return default;
        }

        public static Controller GetController<TOwner>() where TOwner : class
        {
            return default;
        }

        public Controller GetController(string key)
        {
            return default;
        }

        public static TComponent GetComponent<TOwner, TComponent>(ulong uid) where TOwner : class where TComponent : Component
        {
            return default;
        }

        public Component GetComponent<TOwner>(ulong uid) where TOwner : class
        {
            return default;
        }

        public static TComponent GetComponent<TOwner, TComponent>(string path) where TOwner : class where TComponent : Component
        {
            return default;
        }

        public static TComponent[] GetComponents<TOwner, TComponent>() where TOwner : class where TComponent : Component
        {
            return default;
        }

        /// <summary>
        /// Static entry point. The instance-level Register overload pairs the controller with its
        /// container.
        /// </summary>
        public static void Register(Base container)
        {
        }

        private static Controller CreateController(Base container)
        {
            return null;
        }

        private bool Register(Controller controller, Base container)
        {
            return default;
        }

        public static bool Unregister(Base container)
        {
            return default;
        }

        public bool Unregister(int instanceId)
        {
            return default;
        }

        /// <summary>
        /// Removes by owner type, mirroring the static GetController&lt;TOwner&gt; lookup.
        /// </summary>
        public bool Unregister<TOwner>()
        {
            return default;
        }
    }
}
