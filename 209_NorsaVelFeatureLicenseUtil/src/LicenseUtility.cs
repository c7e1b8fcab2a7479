/*
 * Packs feature numbers into a byte-array bitmask, reads the set numbers back out, and merges two
 * masks with a bitwise OR. Number n sits in byte n/8 at bit n%8, with bits counted from the least
 * significant.
 */
using System.Collections.Generic;
using System.Linq;

namespace NorsaVel.FeatureLicense.Util
{
    public class LicenseUtility
    {
        private static readonly byte[] bitNoMask = new byte[] { 1, 2, 4, 8, 16, 32, 64, 128 };

        /// <summary>
        /// A function that or the value for either audiology or immittance
        /// </summary>
        public static void OrSingleValue(ref byte[] a, int featureValue, int offset = 0)
        {

            // For example, featureValue 5 with offset 30 gives bit 35, so byte 4 is ORed with mask
            // 8. The array must reach that byte, or the indexing throws.
            int BitPosition = featureValue + offset;
            int IndexOfByte = BitPosition / 8;
            int IndexOfBitFiled = BitPosition % 8;

            a[IndexOfByte] |= bitNoMask[IndexOfBitFiled];
        }
        //(b) Get all the features(number) set in the byte array:
        public static int[] BitPosSet2Numbers(byte[] data, int offset)
        {
            // Here offset skips whole bytes, not bits as in OrSingleValue, and numbers are counted
            // from that byte: bit 2 of byte offset+1 yields 10.
            List<int> ret = new List<int>(53);
            for (int index = offset; index < data.Length; index++)
            {
                // Zero bytes are skipped and bits are tested low to high, so the numbers come out
                // in ascending order.
                if (data[index] != 0)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        if ((data[index] & (bitNoMask[i])) != 0)
                        {
                            ret.Add(((index - offset) * 8) + i);
                        }
                    }
                }
            }
            return ret.ToArray();
        }

        public static byte[] OrFeatures(byte[] a, byte[] b)
        {
            byte[] base1;
            byte[] base2;

            // The longer array, or b when the lengths are equal, gets the OR in place and is
            // returned, so that caller's array is changed.
            if (a.Length > b.Length)
            {
                base1 = a;
                base2 = b;
            }
            else
            {
                base1 = b;
                base2 = a;
            }
            for (int i = 0; i < base2.Length; i++)
                base1[i] |= base2[i];
            return base1;
        }
    }
}
