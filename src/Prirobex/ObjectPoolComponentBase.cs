using UnityEngine;

namespace Prirobex;

/// <summary>
/// Restricts the pool to Unity components.
/// </summary>
public class ObjectPoolComponentBase<T> : ObjectPoolBase<T> where T : Component
{
}
