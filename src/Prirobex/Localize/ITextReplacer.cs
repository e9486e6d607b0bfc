/*
 * Declares replacement of a Unity component's font, or of its text, looked up by a string key.
 */
using UnityEngine;

namespace Prirobex.Localize;

public interface ITextReplacer
{
    void ReplaceFont(Component compo, string key);

    void Replace(Component compo, string key);
}
