/*
 * Serializable record of one component: the reference itself, a uid, and the GameObject name,
 * assembly-qualified type name and container-relative path captured from it. Base initializes each
 * cached recorder once, calls OnUpdate every frame to keep the path current and OnFinalize on
 * destroy; lookups match on uid or path and read the component or its type back.
 */
using System;
using System.Linq;
using UnityEngine;
using Prirobex.Container;

namespace Prirobex.Container
{
    [Serializable]
    public class Recorder
    {
        public const ulong DEFAULT_UID = 0UL;
        /// <summary>
        /// Returned by GetComponentType when neither the stored name nor a live component gives a
        /// type.
        /// </summary>
        public static readonly Type DefaultComponentType = typeof(Component);

        /// <summary>
        /// Emptiness is judged on this field with Unity's ==, so a destroyed component makes the
        /// recorder empty.
        /// </summary>
        [SerializeField] private Component compo_;
        /// <summary>
        /// Read only through UId; left at DEFAULT_UID when the serialized data holds no other
        /// value.
        /// </summary>
        [SerializeField] private ulong uid_;
        [SerializeField] private string gameObjectName_;
        [SerializeField] private string componentTypeName_;
        [SerializeField] private string path_;

        /// <summary>
        /// Names and path are taken from the component where the serialized ones are empty.
        /// </summary>
        public void OnInitialize()
        {
            // An empty recorder has nothing to capture from, so its serialized values stay as they
            // are.
            if (IsEmpty())
            {
                return;
            }
            if (string.IsNullOrEmpty(gameObjectName_))
            {
                gameObjectName_ = compo_.gameObject.name;
            }
            if (string.IsNullOrEmpty(componentTypeName_))
            {
                // Stored assembly-qualified so GetComponentType can resolve it later with
                // Type.GetType.
                componentTypeName_ = compo_.GetType().AssemblyQualifiedName;
            }
            if (string.IsNullOrEmpty(path_))
            {
                path_ = Utility.GetContainerPath(compo_);
            }
        }

        /// <summary>
        /// The path is renewed when the component has moved.
        /// </summary>
        public void OnUpdate()
        {
            // ValidatePath recomputes the path for the comparison, so each frame walks the
            // component's parents.
            if (!IsEmpty() && !ValidatePath())
            {
                path_ = Utility.GetContainerPath(compo_);
            }
        }

        public void OnFinalize()
        {
            compo_ = null;
        }

        public Component GetComponent(Type type)
        {
            // The recorded component when it is of that type, else that type's component on the same GameObject.
            if (IsEmpty())
            {
                return null;
            }
            // A recorded Rigidbody asked for Collider returns the Collider on the same GameObject,
            // or null if it has none.
            return type.IsInstanceOfType(compo_) ? compo_ : compo_.GetComponent(type);
        }

        public T GetComponent<T>() where T : Component
        {
            return GetComponent(typeof(T)) as T;
        }

        public Type GetComponentType()
        {
            if (!string.IsNullOrEmpty(componentTypeName_))
            {
                // Tries Type.GetType, then each loaded assembly; a resolved stored name wins over
                // the live component's own type.
                Type type = Type.GetType(componentTypeName_) ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(componentTypeName_)).FirstOrDefault(t => t != null);
                if (type != null)
                {
                    return type;
                }
            }
            return IsEmpty() ? DefaultComponentType : compo_.GetType();
        }

        public bool EqualsName(Component compo)
        {
            // The recorded name is not refreshed once set, so a renamed GameObject no longer
            // matches.
            return compo != null && GameObjectName == compo.gameObject.name;
        }

        public bool EqualsName(Recorder recorder)
        {
            return recorder != null && GameObjectName == recorder.GameObjectName;
        }

        public bool IsEmpty()
        {
            return compo_ == null;
        }

        public bool ValidatePath()
        {
            return !IsEmpty() && path_ == Utility.GetContainerPath(compo_);
        }

        public ulong UId { get { return uid_; } }
        public string GameObjectName { get { return gameObjectName_; } }
        public string ComponentTypeName { get { return componentTypeName_; } }
        public string Path { get { return path_; } }
    }
}
