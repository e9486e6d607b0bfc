/*
 * Holds a single shared float constant, named as an alpha threshold, for graphics code.
 */
namespace Prirobex;

public static class GraphicUtility
{
    public const float AlphaThreshold = 0.01f;
}
