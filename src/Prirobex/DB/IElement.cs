/*
 * Marks an element that reports its own identifier, with a covariant type TK.
 */
namespace Prirobex.DB;

public interface IElement<out TK>
{
    TK GetID();
}
