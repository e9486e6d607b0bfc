/*
 * Lets a container expose its contents as a non-generic enumerable for iteration.
 */
using System.Collections;

namespace Prirobex.DB;

public interface IContainer
{
    IEnumerable GetEnumerable();
}
