/*
 * Writes primitives and length-prefixed arrays to a BinaryWriter in the layout
 * BinaryReaderExtension reads back. Scalar writers pass straight to BinaryWriter.Write and return
 * true, so writer errors appear as exceptions. Array and BitArray writers first call
 * BinaryWriterUtility.IsValidate, which rejects counts above 65535 and otherwise writes the ushort
 * count, then write each element through the scalar WriteSafe. A false result from them means the
 * count did not fit, and in that case nothing was written.
 */
using System.Collections;
using System.IO;

namespace Prirobex
{
	public static class BinaryWriterExtension
	{
		/// <summary>
		/// BinaryWriter writes a bool as one byte, 1 or 0, which ReadBoolean reads back.
		/// </summary>
		public static bool WriteSafe(this BinaryWriter self,bool inVal)
		{

            self.Write(inVal);

            return true;
        }


		public static bool WriteSafe(this BinaryWriter self,sbyte inVal)
		{
            self.Write(inVal);

            return true;
        }

		public static bool WriteSafe(this BinaryWriter self,byte inVal)
		{
            self.Write(inVal);

            return true;
        }

		/// <summary>
		/// Writes two bytes, little-endian.
		/// </summary>
		public static bool WriteSafe(this BinaryWriter self,short inVal)
		{
            self.Write(inVal);

            return true;

        }


		public static bool WriteSafe(this BinaryWriter self,ushort inVal)
		{
            self.Write(inVal);

            return true;
        }


		public static bool WriteSafe(this BinaryWriter self,int inVal)
		{
            self.Write(inVal);

            return true;
        }

		public static bool WriteSafe(this BinaryWriter self,uint inVal)
		{
            self.Write(inVal);

            return true;
        }

		public static bool WriteSafe(this BinaryWriter self,long inVal)
		{
            self.Write(inVal);

            return true;
        }

		public static bool WriteSafe(this BinaryWriter self,ulong inVal)
		{
            self.Write(inVal);

            return true;
        }


		/// <summary>
		/// Writes four bytes as an IEEE single.
		/// </summary>
		public static bool WriteSafe(this BinaryWriter self,float inVal)
		{
            self.Write(inVal);

            return true;
        }


		/// <summary>
		/// Each bit is written as a full bool byte, not packed, so 16 bits take 2 + 16 = 18 bytes.
		/// A 70000-bit array fails the count check and writes nothing.
		/// </summary>
		public static bool WriteSafe(this BinaryWriter self,BitArray bitArray )
		{
            if (!BinaryWriterUtility.IsValidate(self, bitArray.Length))
            {
                return false;
            }

            // Scalar WriteSafe returns true, so once the count is written every bit follows.
            for (int iIndex = 0; iIndex < bitArray.Length; ++iIndex)
            {
                if (!self.WriteSafe(bitArray[iIndex]))
                {
                    return false;
                }
            }

            return true;
        }


		/// <summary>
		/// The generic IsValidate overload takes the count from the array's Length.
		/// </summary>
		public static bool WritesSafe(this BinaryWriter self,bool [] inArray)
		{
            if (!BinaryWriterUtility.IsValidate(self, inArray))
            {
                return false;
            }

            for (int iIndex = 0; iIndex < inArray.Length; ++iIndex)
            {
                if (!self.WriteSafe(inArray[iIndex]))
                {
                    return false;
                }
            }

            return true;
        }


		public static bool WritesSafe(this BinaryWriter self,sbyte [] inArray)
		{
            if (!BinaryWriterUtility.IsValidate(self, inArray))
            {
                return false;
            }

            for (int iIndex = 0; iIndex < inArray.Length; ++iIndex)
			{
                if (!self.WriteSafe(inArray[iIndex]))
                {
                    return false;
                }
            }

            return true;

        }



		public static bool WritesSafe(this BinaryWriter self,byte [] inArray)
		{

            if (!BinaryWriterUtility.IsValidate(self, inArray))
            {
                return false;
            }

            for (int iIndex = 0; iIndex < inArray.Length; ++iIndex)
            {
                if (!self.WriteSafe(inArray[iIndex]))
                {
                    return false;
                }
            }

            return true;
        }



		/// <summary>
		/// Writes 2 + 2n bytes in total.
		/// </summary>
		public static bool WritesSafe(this BinaryWriter self,short [] inArray)
		{
            if (!BinaryWriterUtility.IsValidate(self, inArray))
            {
                return false;
            }

            for (int iIndex = 0; iIndex < inArray.Length; ++iIndex)
            {
				if (!self.WriteSafe(inArray[iIndex]))
				{
					return false;
				}
			}
            return true;
        }



		public static bool WritesSafe(this BinaryWriter self,ushort [] inArray)
		{
            if (!BinaryWriterUtility.IsValidate(self, inArray))
            {
                return false;
            }

            for (int iIndex = 0; iIndex < inArray.Length; ++iIndex)
            {
                if (!self.WriteSafe(inArray[iIndex]))
                {
                    return false;
                }
            }
            return true;
        }



		/// <summary>
		/// Three ints write 2 + 12 = 14 bytes, which ReadsSafe for int arrays reads back.
		/// </summary>
		public static bool WritesSafe(this BinaryWriter self,int [] inArray)
		{
            if (!BinaryWriterUtility.IsValidate(self, inArray))
            {
                return false;
            }

            for (int iIndex = 0; iIndex < inArray.Length; ++iIndex)
            {
                if (!self.WriteSafe(inArray[iIndex]))
                {
                    return false;
                }
            }

            return true;
        }


		public static bool WritesSafe(this BinaryWriter self,uint [] inArray)
		{

            if (!BinaryWriterUtility.IsValidate(self, inArray))
            {
                return false;
            }

            for (int iIndex = 0; iIndex < inArray.Length; ++iIndex)
            {
                if (!self.WriteSafe(inArray[iIndex]))
                {
                    return false;
                }
            }

            return true;
        }


		/// <summary>
		/// Writes 2 + 8n bytes in total.
		/// </summary>
		public static bool WritesSafe(this BinaryWriter self,long [] inArray)
		{
            if (!BinaryWriterUtility.IsValidate(self, inArray))
            {
                return false;
            }

            for (int iIndex = 0; iIndex < inArray.Length; ++iIndex)
            {
                if (!self.WriteSafe(inArray[iIndex]))
                {
                    return false;
                }
            }

            return true;
        }


		public static bool WritesSafe(this BinaryWriter self,ulong [] inArray)
		{
            if (!BinaryWriterUtility.IsValidate(self, inArray))
            {
                return false;
            }

            for (int iIndex = 0; iIndex < inArray.Length; ++iIndex)
            {
                if (!self.WriteSafe(inArray[iIndex]))
                {
                    return false;
                }
            }

            return true;
        }


		/// <summary>
		/// Floats are written as read back, including NaN and infinities.
		/// </summary>
		public static bool WritesSafe(this BinaryWriter self,float [] inArray)
		{
            if (!BinaryWriterUtility.IsValidate(self, inArray))
            {
                return false;
            }

            for (int iIndex = 0; iIndex < inArray.Length; ++iIndex)
            {
                if (!self.WriteSafe(inArray[iIndex]))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
