using UnityEngine;

namespace Prirobex;

/// <summary>
/// Restricts the pool to Unity components.
/// </summary>
public class ObjectPoolComponentBase<T> : ObjectPoolBase<T> where T : Component
{
    /// <summary>
    /// Makes each component on a new GameObject of its own, named after T.
    /// </summary>
    protected override T CreateInstance()
    {
        return new GameObject(typeof(T).Name).AddComponent<T>();
    }
}
