namespace Prirobex;

/// <summary>
/// The work a ThreadController runs on its thread, once every DelayMilliSec until it is released.
/// </summary>
public interface IThreadUpdater
{
    /// <summary>
    /// Returns whether anything was done.
    /// </summary>
    bool OnThreadUpdate();
}
