/*
 * Process-wide registry that maps each live Base by instance id, and its Controller by the
 * container's ScriptAssetName, so code can reach a container's components through an owner type's
 * name. Base.Awake calls Register, which builds a Controller, records both and initializes the
 * controller. Base.OnDestroy calls Unregister, which removes the container and finalizes the
 * controller only if that controller still wraps it. Instance creates the manager lazily; the
 * static getters do not create it and return null until it exists.
 */
using System.Collections.Generic;
using UnityEngine;
using Prirobex.Container;

namespace Prirobex.Container
{
    public class Manager
    {
        private static Manager instance_;

        private const int DictionaryCapacity = 128;

        /// <summary>
        /// One controller per name: a second container with the same ScriptAssetName takes the
        /// entry, while both containers stay in containerDict_.
        /// </summary>
        private Dictionary<string, Controller> controllerDict_;
        private Dictionary<int, Base> containerDict_;

        /// <summary>
        /// Creates the manager together with both dictionaries, so instance methods called through
        /// it never see a null dictionary.
        /// </summary>
        public static Manager Instance
        {
            get
            {
                if (instance_ == null)
                {
                    instance_ = new Manager();
                    instance_.controllerDict_ = new Dictionary<string, Controller>(DictionaryCapacity);
                    instance_.containerDict_ = new Dictionary<int, Base>(DictionaryCapacity);
                }
                return instance_;
            }
        }

        public bool Exists(Base container)
        {
            return container != null && containerDict_.ContainsKey(container.GetInstanceID());
        }

        private static bool IsValidateInstance()
        {
            return instance_ != null;
        }

        private static string GetReferenceName(Base container)
        {
            // A null ScriptAssetName registers under the empty string, so all such containers
            // share one controller slot.
            return container.ScriptAssetName ?? string.Empty;
        }

        /// <summary>
        /// The controller of the container whose ScriptAssetName is TOwner's name.
        /// </summary>
        public static Controller GetController<TOwner>() where TOwner : class
        {
            // Uses the type's short Name without namespace, so owner types with equal names in
            // different namespaces reach the same controller.
            return IsValidateInstance() ? instance_.GetController(typeof(TOwner).Name) : null;
        }

        public Controller GetController(string key)
        {
            Controller controller;
            // A null key returns null instead of reaching TryGetValue, which throws on a null key.
            return key != null && controllerDict_.TryGetValue(key, out controller) ? controller : null;
        }

        public static TComponent GetComponent<TOwner, TComponent>(ulong uid) where TOwner : class where TComponent : Component
        {
            var controller = GetController<TOwner>();
            return controller == null ? null : controller.GetComponent<TComponent>(uid);
        }

        public Component GetComponent<TOwner>(ulong uid) where TOwner : class
        {
            var controller = GetController(typeof(TOwner).Name);
            // Asking for Component, which the recorded component always is, returns the recorded
            // component itself for that uid.
            return controller == null ? null : controller.GetComponent<Component>(uid);
        }

        public static TComponent GetComponent<TOwner, TComponent>(string path) where TOwner : class where TComponent : Component
        {
            var controller = GetController<TOwner>();
            return controller == null ? null : controller.GetComponentFromPath<TComponent>(path);
        }

        public static TComponent[] GetComponents<TOwner, TComponent>() where TOwner : class where TComponent : Component
        {
            var controller = GetController<TOwner>();
            // Returns null, not an empty array, when no controller is registered under the owner's
            // name.
            return controller == null ? null : controller.GetComponents<TComponent>();
        }

        public static void Register(Base container)
        {
            if (container != null)
            {
                // The first registration creates the manager through Instance.
                Instance.Register(CreateController(container), container);
            }
        }

        private static Controller CreateController(Base container)
        {
            return new Controller(container);
        }

        private bool Register(Controller controller, Base container)
        {
            int instanceId = container.GetInstanceID();
            // An id already registered keeps its entry and the new controller is dropped, so a
            // repeated Register neither replaces nor re-initializes it.
            if (containerDict_.ContainsKey(instanceId))
            {
                return false;
            }
            // Assignment overwrites any controller already under this name without finalizing it.
            controllerDict_[GetReferenceName(container)] = controller;
            containerDict_.Add(instanceId, container);
            controller.OnInitialize();
            return true;
        }

        public static bool Unregister(Base container)
        {
            // The object cast makes this a plain reference test instead of Unity's overloaded ==;
            // with no manager, nothing was registered and the result is false.
            return (object)container != null && IsValidateInstance() && instance_.Unregister(container.GetInstanceID());
        }

        /// <summary>
        /// Drops the container and its controller, and finalizes the controller.
        /// </summary>
        public bool Unregister(int instanceId)
        {
            Base container;
            if (!containerDict_.TryGetValue(instanceId, out container))
            {
                return false;
            }
            containerDict_.Remove(instanceId);
            string key = GetReferenceName(container);
            Controller controller = GetController(key);
            // The controller goes only if it wraps this container; if a later container with the
            // same name took the slot, that controller stays.
            if (controller != null && controller.GetInstanceID() == instanceId)
            {
                controllerDict_.Remove(key);
                controller.OnFinalize();
            }
            return true;
        }

        /// <summary>
        /// Resolves the owner's controller by type name and unregisters the container it wraps,
        /// which also removes and finalizes that controller.
        /// </summary>
        public bool Unregister<TOwner>()
        {
            var controller = GetController(typeof(TOwner).Name);
            return controller != null && Unregister(controller.GetInstanceID());
        }
    }
}
