/*
 * Bounds-checked get, set and clear for BitArray bits by int or uint index, where an out-of-range
 * index changes nothing and yields false instead of an ArgumentOutOfRangeException.
 */
using System.Collections;

namespace Prirobex
{
    public static class BitArrayExtensions
    {
        static bool IsRangeSafe(this BitArray self, int index)
        {
            return (0 <= index) && (index < self.Length);
        }

        /// <summary>
        /// Comparing uint with the int Length promotes both to long, so there is no wraparound;
        /// passing this check also guarantees index fits in int for the casts below.
        /// </summary>
        static bool IsRangeSafe(this BitArray self, uint index)
        {
            return index < self.Length;
        }

        /// <summary>
        /// Returns false both for an out-of-range index and for a clear bit, so callers cannot tell
        /// the two apart.
        /// </summary>
        public static bool IsSafe(this BitArray self, int index)
        {
            if (self.IsRangeSafe(index) == true)
            {
                return self[index];
            }
            return false;
        }

        public static bool IsSafe(this BitArray self, uint index)
        {
            if (self.IsRangeSafe(index) == true)
            {
                return self[(int)index];
            }
            return false;
        }

        /// <summary>
        /// Returns true whenever the index is in range, even if the bit was already set.
        /// </summary>
        public static bool SetSafe(this BitArray self, int index)
        {
            if (self.IsRangeSafe(index) == true)
            {
                self.Set(index, true);
                return true;
            }
            return false;
        }

        public static bool SetSafe(this BitArray self, uint index)
        {
            if (self.IsRangeSafe(index) == true)
            {
                self.Set((int)index, true);
                return true;
            }
            return false;
        }

        public static bool ClearSafe(this BitArray self, uint index)
        {
            if (self.IsRangeSafe(index) == true)
            {
                self.Set((int)index, false);
                return true;
            }
            return false;
        }

        public static bool ClearSafe(this BitArray self, int index)
        {
            if (self.IsRangeSafe(index) == true)
            {
                self.Set(index, false);
                return true;
            }
            return false;
        }
    }
}
