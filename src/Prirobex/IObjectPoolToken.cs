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
