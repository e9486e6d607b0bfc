namespace Prirobex;

/// <summary>
/// Lifecycle hooks the pool invokes for each pooled object.
/// </summary>
public interface IObjectPoolToken<in T>
{
    void OnInitialize(T temp);

    void OnActive(T temp);

    void OnInactive(T temp);

    void OnFinalize(T temp);
}

/// <summary>
/// Hooks an object pool calls on the pooled object itself as it is created, handed out, released and destroyed.
/// </summary>
public interface IObjectPoolToken
{
    void OnPoolCreate();

    void OnPoolGet();

    void OnPoolRelease();

    void OnPoolDestroy();
}
