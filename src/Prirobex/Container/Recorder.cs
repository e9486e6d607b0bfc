using System;
using UnityEngine;
using Prirobex.Container;

namespace Prirobex.Container
{
    [Serializable]
    public class Recorder
    {
        /// <summary>
        /// Zero, the default of an unassigned serialized ulong, marks a recorder with no id.
        /// </summary>
        public const ulong DEFAULT_UID = 0UL;
        public static readonly Type DefaultComponentType = default;

        /// <summary>
        /// These fields are serialized, so the component reference, id, names and path are stored
        /// with the scene object.
        /// </summary>
        [SerializeField] private Component compo_;
        [SerializeField] private ulong uid_;
        [SerializeField] private string gameObjectName_;
        /// <summary>
        /// The type is kept as a name string beside compo_, so the type can still be named even
        /// when compo_ is not set.
        /// </summary>
        [SerializeField] private string componentTypeName_;
        /// <summary>
        /// Hierarchy path of the component, the key that ComparePath lookups match against.
        /// </summary>
        [SerializeField] private string path_;

        public void OnInitialize()
        {
        }

        public void OnUpdate()
        {
        }

        public void OnFinalize()
        {
        }

        /// <summary>
        /// Runtime-Type overload, used by the non-generic Find methods in Base.
        /// </summary>
        public Component GetComponent(Type type)
        {
            return null;
        }

        public T GetComponent<T>() where T : Component
        {
            return default;
        }

        public Type GetComponentType()
        {
            return null;
        }

        public bool EqualsName(Component compo)
        {
            return default;
        }

        public bool EqualsName(Recorder recorder)
        {
            return default;
        }

        public bool IsEmpty()
        {
            return default;
        }

        public bool ValidatePath()
        {
            return default;
        }

        public ulong UId { get { return default; } }
        public string GameObjectName { get { return default; } }
        public string ComponentTypeName { get { return default; } }
        public string Path { get { return default; } }
    }
}
