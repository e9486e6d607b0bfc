/*
 * Declares callback interfaces whose Func method takes zero to two contravariant arguments and
 * returns a covariant result.
 */
namespace Prirobex;

public interface IFunc<out R1>
{
    R1 Func();
}

public interface IFunc<in T1, out R1>
{
    R1 Func(T1 args);
}

public interface IFunc<in T1, in T2, out R1>
{
    R1 Func(T1 args1, T2 args2);
}
