/*
 * Reads primitive values, dates and length-prefixed arrays from a BinaryReader, reporting
 * acceptance through the bool result and handing values back through out or ref parameters. Each
 * scalar reader consumes its bytes first, then passes the value through ValidateValues and, in the
 * min/max overloads, a range check; a rejected value is replaced by the caller's default, but the
 * stream has already moved past it. Array and BitArray readers expect a ushort element count
 * followed by that many elements, the layout BinaryWriterExtension writes. Exceptions from the
 * underlying reader, such as EndOfStreamException when data runs out, reach the caller instead of
 * a false result.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;

namespace Prirobex
{
	/// <summary>
	/// Calls that pass a Type argument bind to the Type overloads, which have no range test; calls
	/// that pass only the out argument, or numeric bounds, bind to the min/max overloads, whose
	/// defaults span the whole type.
	/// </summary>
	public static class BinaryReaderExtension
	{
		/// <summary>
		/// ReadBoolean consumes one byte and treats any nonzero byte as true. ValidateValues
		/// accepts every value, so this returns true whenever the read itself returns.
		/// </summary>
		public static bool ReadSafe(this BinaryReader self,out bool outVal, bool defVal = false)
		{

            bool ansVal = self.ReadBoolean();

            if (!ValidateValues<bool>(ansVal, typeof(bool)))
            {
                outVal = defVal;
                return false;
            }

            outVal = ansVal;

            return true;
        }

        /// <summary>
        /// Acceptance hook shared by every reader here. It returns true for any value, type and
        /// default and inspects none of its arguments, so rejection in this class comes only from
        /// the min/max range checks. Because defVal is marked Optional, callers that omit it pass
        /// default(T).
        /// </summary>
        private static bool ValidateValues<T>(T outVal, Type type, [Optional] T defVal) 
        {         

            return (true);
        }

        /// <summary>
        /// Reads one signed byte and checks it only through ValidateValues with the given type. On
        /// rejection outVal gets defVal and the result is false, but the byte is consumed either
        /// way.
        /// </summary>
        public static bool ReadSafe(this BinaryReader self, out sbyte outVal, Type type, sbyte defVal = 0)
		{

            sbyte ansVal = self.ReadSByte();

            if (!ValidateValues<sbyte>(ansVal, type, defVal))
            {
                outVal = defVal;
                return false;
            }

            outVal = ansVal;

            return true;
        }

		/// <summary>
		/// Same pattern as the sbyte Type overload, consuming exactly one byte whatever the
		/// outcome.
		/// </summary>
		public static bool ReadSafe(this BinaryReader self, out byte outVal, Type type, byte defVal = 0)
		{
            byte ansVal = self.ReadByte();

            if (!ValidateValues<byte>(ansVal, type, defVal))
            {
                outVal = defVal;
                return false;
            }

            outVal = ansVal;

            return true;
        }

		/// <summary>
		/// Consumes two bytes, read little-endian as BinaryReader always does.
		/// </summary>
		public static bool ReadSafe(this BinaryReader self, out short outVal, Type type, short defVal = 0)
		{
            short ansVal = self.ReadInt16();

            if (!ValidateValues<short>(ansVal, type, defVal))
            {
                outVal = defVal;
                return false;
            }

            outVal = ansVal;

            return true;
        }


		public static bool ReadSafe(this BinaryReader self, out ushort outVal, Type type, ushort defVal = 0)
		{
            ushort ansVal = self.ReadUInt16();

            if (!ValidateValues<ushort>(ansVal, type, defVal))
            {
                outVal = defVal;
                return false;
            }

            outVal = ansVal;

            return true;
        }


		/// <summary>
		/// Consumes four little-endian bytes; the bytes 0x2C 0x01 0x00 0x00 give 300.
		/// </summary>
		public static bool ReadSafe(this BinaryReader self, out int outVal, Type type, int defVal = 0)
		{
            int ansVal = self.ReadInt32();

            if (!ValidateValues<int>(ansVal, type, defVal))
            {
                outVal = defVal;
                return false;
            }

            outVal = ansVal;

            return true;
        }


		public static bool ReadSafe(this BinaryReader self, out uint outVal, Type type, uint defVal = 0)
		{
            uint ansVal = self.ReadUInt32();

            if (!ValidateValues<uint>(ansVal, type, defVal))
            {
                outVal = defVal;
                return false;
            }

            outVal = ansVal;

            return true;
        }

		/// <summary>
		/// Consumes eight bytes; there is no range test in this overload.
		/// </summary>
		public static bool ReadSafe(this BinaryReader self, out long outVal, Type type, long defVal = 0)
		{
            long ansVal = self.ReadInt64();

            if (!ValidateValues<long>(ansVal, type, defVal))
            {
                outVal = defVal;
                return false;
            }

            outVal = ansVal;

            return true;
        }


		public static bool ReadSafe(this BinaryReader self, out ulong outVal, Type type, ulong defVal = 0)
		{

            ulong ansVal = self.ReadUInt64();

            if (!ValidateValues<ulong>(ansVal, type, defVal))
            {
                outVal = defVal;
                return false;
            }

            outVal = ansVal;

            return true;
        }




		/// <summary>
		/// Accepts the value only if min &lt;= value &lt;= max, both ends inclusive, and
		/// ValidateValues agrees. Because the bounds default to the full sbyte range, a call with
		/// just the out argument accepts every byte, and the sbyte array reader depends on that.
		/// </summary>
		public static bool ReadSafe(this BinaryReader self, out sbyte outVal, sbyte min = sbyte.MinValue, sbyte max = sbyte.MaxValue, sbyte defVal = 0)
		{
            sbyte ansVal = self.ReadSByte();

            // Example: min 1, max 10, defVal 5; reading 12 makes max < ansVal true, so outVal
            // becomes 5 and the result is false. If min > max, no value can pass. defVal itself is
            // not checked against the range.
            if (ansVal < min || max < ansVal || !ValidateValues<sbyte>(ansVal, typeof(sbyte),defVal))
            {
                outVal = defVal;
                return false;
            }

            outVal = ansVal;

            return true;
        }

		/// <summary>
		/// min defaults to 0, the lowest byte value, so with default bounds only an explicit max
		/// can reject a byte.
		/// </summary>
		public static bool ReadSafe(this BinaryReader self, out byte outVal, byte min = byte.MinValue, byte max = byte.MaxValue, byte defVal = 0)
		{
            byte ansVal = self.ReadByte();

            if (ansVal < min || max < ansVal || !ValidateValues<byte>(ansVal, typeof(byte),defVal))
            {
                outVal = defVal;
                return false;
            }

            outVal = ansVal;

            return true;
        }


		/// <summary>
		/// Consumes two little-endian bytes before the range test, so a rejected value still
		/// advances the stream by two.
		/// </summary>
		public static bool ReadSafe(this BinaryReader self, out short outVal, short min = short.MinValue, short max = short.MaxValue, short defVal = 0)
		{
            short ansVal = self.ReadInt16();

            if (ansVal < min || max < ansVal || !ValidateValues<short>(ansVal, typeof(short),defVal))
            {
                outVal = defVal;
                return false;
            }

            outVal = ansVal;

            return true;
        }

		public static bool ReadSafe(this BinaryReader self, out ushort outVal, ushort min = ushort.MinValue, ushort max = ushort.MaxValue, ushort defVal = 0)
		{
            ushort ansVal = self.ReadUInt16();

            if (ansVal < min || max < ansVal || !ValidateValues<ushort>(ansVal, typeof(ushort),defVal))
            {
                outVal = defVal;
                return false;
            }

            outVal = ansVal;

            return true;
        }


		/// <summary>
		/// Example: the bytes 0x2C 0x01 0x00 0x00 read as 300; with min 0 and max 255 the call
		/// yields defVal and returns false.
		/// </summary>
		public static bool ReadSafe(this BinaryReader self, out int outVal, int min = int.MinValue, int max = int.MaxValue, int defVal = 0)
		{
            int ansVal = self.ReadInt32();

            if (ansVal < min || max < ansVal || !ValidateValues<int>(ansVal, typeof(int),defVal))
            {
                outVal = defVal;
                return false;
            }

            outVal = ansVal;

            return true;
        }


		/// <summary>
		/// Unsigned: min defaults to 0, so only an explicit min above 0 or a max below
		/// uint.MaxValue can reject.
		/// </summary>
		public static bool ReadSafe(this BinaryReader self, out uint outVal, uint min = uint.MinValue, uint max = uint.MaxValue, uint defVal = 0)
		{
            uint ansVal = self.ReadUInt32();

            if (ansVal < min || max < ansVal || !ValidateValues<uint>(ansVal, typeof(uint),defVal))
            {
                outVal = defVal;
                return false;
            }

            outVal = ansVal;

            return true;
        }

		/// <summary>
		/// The DateTime reader uses this overload with its full default range.
		/// </summary>
		public static bool ReadSafe(this BinaryReader self, out long outVal, long min = long.MinValue, long max = long.MaxValue, long defVal = 0)
		{
            long ansVal = self.ReadInt64();

            if (ansVal < min || max < ansVal || !ValidateValues<long>(ansVal, typeof(long),defVal))
            {
                outVal = defVal;
                return false;
            }

            outVal = ansVal;

            return true;
        }

		/// <summary>
		/// Consumes eight bytes; both comparisons are done in ulong, so values above long.MaxValue
		/// compare correctly.
		/// </summary>
		public static bool ReadSafe(this BinaryReader self, out ulong outVal, ulong min = ulong.MinValue, ulong max = ulong.MaxValue, ulong defVal = 0)
		{
            ulong ansVal = self.ReadUInt64();

            if (ansVal < min || max < ansVal || !ValidateValues<ulong>(ansVal, typeof(ulong),defVal))
            {
                outVal = defVal;
                return false;
            }

            outVal = ansVal;

            return true;
        }


		/// <summary>
		/// Consumes four bytes as an IEEE single; there is no range overload, so NaN and infinities
		/// are accepted as read.
		/// </summary>
		public static bool ReadSafe(this BinaryReader self, out float outVal, float defVal = 0)
		{
            float ansVal = self.ReadSingle();

            if (!ValidateValues<float>(ansVal, typeof(float),defVal))
            {
                outVal = defVal;
                return false;
            }

            outVal = ansVal;

            return true;
        }


		/// <summary>
		/// Layout is a ushort bit count followed by one bool byte per bit, not packed bits, so a
		/// 10-bit array takes 2 + 10 = 12 bytes.
		/// </summary>
		public static bool ReadSafe(this BinaryReader self, ref BitArray outArray, bool defVal = false)
		{
            ushort ansSize;

            // Binds to the ushort min/max overload with its full default range; if it returned
            // false, outArray would keep whatever the caller passed in.
            if (!self.ReadSafe(out ansSize))
            {
                return false;
            }

            // The new array is assigned to the ref parameter before any bit is read, so a failure
            // part-way leaves the caller holding it with unread bits equal to defVal. A count of 0
            // yields an empty BitArray and returns true with no further reads.
            outArray = new BitArray((int)ansSize, defVal);

            for (int iIndex = 0; iIndex < ansSize; ++iIndex)
            {
                bool ansVal;

                // Binds to the bool overload at the top of this class.
                if (!self.ReadSafe(out ansVal))
                {
                    return false;
                }

                outArray[iIndex] = ansVal;
            }

            return true;
        }


		/// <summary>
		/// Same layout as the BitArray reader, a ushort count then one byte per element, but
		/// filling a plain bool array.
		/// </summary>
		public static bool ReadsSafe(this BinaryReader self, ref bool[] outArray, bool defVal = false)
		{

            int ansSize;
            int iIndex = 0;

            bool ansVal;


            // The count is read unsigned and widened, so it is always between 0 and 65535 and the
            // int cast cannot go negative.
            ansSize = (int)self.ReadUInt16();

            // ValidateValues accepts any int, so the count always passes this check.
            if (!ValidateValues<int>(ansSize, typeof(int)))
            {
                return false;
            }

            // The ref parameter is replaced before elements are read; a failure at index i would
            // leave entries from i onward as false.
            outArray = new bool[ansSize];

            // The != test ends correctly because the count is never negative; a count of 0 skips
            // the loop and returns an empty array.
            while (iIndex != ansSize)
            {
                if (!self.ReadSafe(out ansVal))
                {
                    return false;
                }

                outArray[iIndex] = ansVal;

                ++iIndex;
            }

            return true;

        }



		/// <summary>
		/// Each element goes through the byte min/max overload with full default bounds, so every
		/// element is accepted; three elements occupy 2 + 3 = 5 bytes.
		/// </summary>
		public static bool ReadsSafe(this BinaryReader self, ref byte[] outArray, byte defVal = 0)
		{

            int iIndex = 0;
            int ansSize;
            byte ansVal;

            ansSize = (int)self.ReadUInt16();

            if (!ValidateValues<int>(ansSize, typeof(int)))
            {
                return false;
            }

            outArray = new byte[ansSize];

            while (iIndex != ansSize)
            {
                if (!self.ReadSafe(out ansVal))
                {
                    return false;
                }

                outArray[iIndex] = ansVal;

                ++iIndex;
            }

            return true;

        }



		/// <summary>
		/// Elements bind to the sbyte min/max overload with full default bounds.
		/// </summary>
		public static bool ReadsSafe(this BinaryReader self, ref sbyte[] outArray, sbyte defVal = 0)
		{

            int ansSize;
            int iIndex = 0;

            sbyte ansVal;


            ansSize = (int)self.ReadUInt16();

            if (!ValidateValues<int>(ansSize, typeof(int)))
            {
                return false;
            }

            outArray = new sbyte[ansSize];

            while (iIndex != ansSize)
            {
                if (!self.ReadSafe(out ansVal))
                {
                    return false;
                }

                outArray[iIndex] = ansVal;

                ++iIndex;
            }

            return true;

        }



		/// <summary>
		/// Total size is 2 + 2n bytes, since each short takes two bytes.
		/// </summary>
		public static bool ReadsSafe(this BinaryReader self, ref short[] outArray, short defVal = 0 )
		{

            int ansSize;
            int iIndex = 0;

            short ansVal;


            ansSize = (int)self.ReadUInt16();

            if (!ValidateValues<int>(ansSize, typeof(int)))
            {
                return false;
            }

            outArray = new short[ansSize];

            while (iIndex != ansSize)
            {
                if (!self.ReadSafe(out ansVal))
                {
                    return false;
                }

                outArray[iIndex] = ansVal;

                ++iIndex;
            }

            return true;

        }



		public static bool ReadsSafe(this BinaryReader self, ref ushort[] outArray, ushort defVal = 0)
		{

            int iIndex = 0;
            int ansSize;
            ushort ansVal;

            ansSize = (int)self.ReadUInt16();

            if (!ValidateValues<int>(ansSize, typeof(int)))
            {
                return false;
            }

            outArray = new ushort[ansSize];

            while (iIndex != ansSize)
            {
                if (!self.ReadSafe(out ansVal))
                {
                    return false;
                }

                outArray[iIndex] = ansVal;

                ++iIndex;
            }

            return true;

        }



		/// <summary>
		/// Total size is 2 + 4n bytes; three ints take 14 bytes, matching WritesSafe for int
		/// arrays.
		/// </summary>
		public static bool ReadsSafe(this BinaryReader self, ref int[] outArray, int defVal = 0)
		{

            int ansSize;
            int iIndex = 0;

            int ansVal;


            ansSize = (int)self.ReadUInt16();

            if (!ValidateValues<int>(ansSize, typeof(int)))
            {
                return false;
            }

            outArray = new int[ansSize];

            while (iIndex != ansSize)
            {
                if (!self.ReadSafe(out ansVal))
                {
                    return false;
                }

                outArray[iIndex] = ansVal;

                ++iIndex;
            }

            return true;

        }



		public static bool ReadsSafe(this BinaryReader self, ref uint[] outArray, uint defVal = 0)
		{

            int ansSize;
            int iIndex = 0;

            uint ansVal;


            ansSize = (int)self.ReadUInt16();

            if (!ValidateValues<int>(ansSize, typeof(int)))
            {
                return false;
            }

            outArray = new uint[ansSize];

            while (iIndex != ansSize)
            {
                if (!self.ReadSafe(out ansVal))
                {
                    return false;
                }

                outArray[iIndex] = ansVal;

                ++iIndex;
            }

            return true;

        }


		/// <summary>
		/// Total size is 2 + 8n bytes.
		/// </summary>
		public static bool ReadsSafe(this BinaryReader self, ref long[] outArray, long defVal = 0)
		{

            int ansSize;
            int iIndex = 0;

            long ansVal;


            ansSize = (int)self.ReadUInt16();

            if (!ValidateValues<int>(ansSize, typeof(int)))
            {
                return false;
            }

            outArray = new long[ansSize];

            while (iIndex != ansSize)
            {
                if (!self.ReadSafe(out ansVal))
                {
                    return false;
                }

                outArray[iIndex] = ansVal;

                ++iIndex;
            }

            return true;

        }


		public static bool ReadsSafe(this BinaryReader self, ref ulong[] outArray, ulong defVal = 0)
		{

            int ansSize;
            int iIndex = 0;

            ulong ansVal;


            ansSize = (int)self.ReadUInt16();

            if (!ValidateValues<int>(ansSize, typeof(int)))
            {
                return false;
            }

            outArray = new ulong[ansSize];

            while (iIndex != ansSize)
            {
                if (!self.ReadSafe(out ansVal))
                {
                    return false;
                }

                outArray[iIndex] = ansVal;

                ++iIndex;
            }

            return true;

        }


		/// <summary>
		/// Elements bind to the float overload, so NaN and infinities pass through unchanged.
		/// </summary>
		public static bool ReadsSafe(this BinaryReader self, ref float[] outArray, float defVal = 0)
		{

            int ansSize;
            int iIndex = 0;

            float ansVal;


            ansSize = (int)self.ReadUInt16();

            if (!ValidateValues<int>(ansSize, typeof(int)))
            {
                return false;
            }

            outArray = new float[ansSize];

            while (iIndex != ansSize)
            {
                if (!self.ReadSafe(out ansVal))
                {
                    return false;
                }

                outArray[iIndex] = ansVal;

                ++iIndex;
            }

            return true;

        }

		/// <summary>
		/// Reads a DateTime stored as an Int64 tick count. The result always has Kind Unspecified,
		/// because DateTime(long) sets it so, whatever kind the source value had.
		/// </summary>
		public static bool ReadSafe(this BinaryReader self, out DateTime outVal)
		{
            long ansDate;
            // Binds to the long min/max overload with its full range, so any eight bytes are
            // accepted here.
            if (!self.ReadSafe(out ansDate))
            {
                // new DateTime() equals DateTime.MinValue, giving callers a defined value on
                // failure.
                outVal = new DateTime();
                return false;
            }
            // DateTime(long) throws ArgumentOutOfRangeException for ticks below 0 or above
            // DateTime.MaxValue.Ticks, so an out-of-range value surfaces as an exception rather
            // than false.
            outVal = new DateTime(ansDate);
            return true;
        }
    }
}
