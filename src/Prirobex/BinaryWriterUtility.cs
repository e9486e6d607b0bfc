/*
 * Checks that a count fits the ushort length prefix and writes it, returning false with nothing
 * written when it does not fit.
 */
using System.IO;

namespace Prirobex
{
	public static class BinaryWriterUtility
	{
		public static bool IsValidate<T>(BinaryWriter writer,T [] array)
		{
			return IsValidate(writer,array.Length);
		}



		public static bool IsValidate(BinaryWriter writer,int size = 0)
		{
            // Example: size 300 writes 0x2C 0x01; 65536 or -1 returns false.
            if (size < 0 || ushort.MaxValue < size)
            {
                return false;
            }

            if (!writer.WriteSafe((ushort)size))
            {
                return false;
            }

            return true;
        }
	}
}
