namespace Prirobex;

public static class ColorUitilityEx
{
    /// <summary>
    /// The place values of count 8-bit channels, lowest first: 1, 256, 65536 for 3.
    /// </summary>
    public static uint[] Hex(int count)
    {
        var hex = new uint[count];
        for (int i = 0; i < count; i++)
        {
            hex[i] = 1u << (8 * i);
        }
        return hex;
    }
}
