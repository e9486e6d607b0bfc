namespace Prirobex;

/// <summary>
/// Interface-based callbacks that an object can implement in place of delegates.
/// </summary>
public interface IAction
{
    void Action();
}

public interface IAction<in T>
{
    void Action(T args);
}

public interface IAction<in T1, in T2>
{
    void Action(T1 args1, T2 args2);
}

public interface IAction<in T1, in T2, in T3>
{
    void Action(T1 args1, T2 args2, T3 args3);
}
