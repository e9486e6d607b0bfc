namespace Prirobex;

public static class MathUtility
{
    /// <summary>
    /// The largest value of one 8-bit colour channel, as a float: 255.
    /// </summary>
    public const float HALF_UINT_MAX = byte.MaxValue;
}
