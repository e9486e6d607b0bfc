namespace Prirobex;

/// <summary>
/// Makes its objects with new T() and calls each object's own IObjectPoolToken hooks.
/// </summary>
public class ObjectPool<T> : ObjectPoolBase<T> where T : class, IObjectPoolToken, new()
{
    protected override T CreateInstance()
    {
        return new T();
    }

    public override void OnInitialize(T temp)
    {
        temp.OnPoolCreate();
    }

    public override void OnActive(T temp)
    {
        temp.OnPoolGet();
    }

    public override void OnInactive(T temp)
    {
        temp.OnPoolRelease();
    }

    public override void OnFinalize(T temp)
    {
        temp.OnPoolDestroy();
    }
}
