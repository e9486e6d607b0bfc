namespace Prirobex;

/// <summary>
/// A game's singleton implements this to be told, through BridgeDone, when SingletonMonoBehaviour is destroyed.
/// </summary>
public interface BridgeMonoBehaviour
{
    void BridgeDone();
}
