namespace Prirobex;

/// <summary>
/// Marks the tokens a ThreadController works with.
/// </summary>
public interface IThreadToken<T>
{
}
