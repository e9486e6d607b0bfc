using System.Collections.Generic;

namespace Prirobex;

/// <summary>
/// Keeps released objects and hands them out again, calling the IObjectPoolToken&lt;T&gt; hooks:
/// OnInitialize when an object is made, OnActive on Get, OnInactive on Release, OnFinalize on Clear.
/// </summary>
public class ObjectPoolBase<T> : IObjectPoolToken<T> where T : class
{
    private readonly Stack<T> pool_ = new Stack<T>();

    /// <summary>
    /// Makes a new object when none is waiting; by default with T's parameterless constructor.
    /// </summary>
    protected virtual T CreateInstance()
    {
        return System.Activator.CreateInstance<T>();
    }

    public T Get()
    {
        T temp;
        if (pool_.Count == 0)
        {
            temp = CreateInstance();
            OnInitialize(temp);
        }
        else
        {
            temp = pool_.Pop();
        }
        OnActive(temp);
        return temp;
    }

    public void Release(T temp)
    {
        if (temp == null)
        {
            return;
        }
        OnInactive(temp);
        pool_.Push(temp);
    }

    public void Clear()
    {
        while (pool_.Count != 0)
        {
            OnFinalize(pool_.Pop());
        }
    }

    public virtual void OnInitialize(T temp)
    {
    }

    public virtual void OnActive(T temp)
    {
    }

    public virtual void OnInactive(T temp)
    {
    }

    public virtual void OnFinalize(T temp)
    {
    }
}
