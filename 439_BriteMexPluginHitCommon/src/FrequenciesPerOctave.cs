/*
 * Supplies a frequency grid at a chosen number of points per octave. Resolutions 1, 3, 6, 12 and
 * 24 read fixed tables, and any other resolution computes powers of two from 1 Hz. Length and the
 * indexer switch on the same resolution, and IndexFromFrequency walks them to map a frequency to a
 * grid position.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriteMex.Plugin.Hit.Common
{
    public class FrequenciesPerOctave
    {
        private int ppo;
        private double ppod;

        public FrequenciesPerOctave(int ppo)
        {
            this.ppo = ppo;
            this.ppod = ppo;
            // The 3, 6 and 12 tables are built only while one is still null, so later instances
            // share them. Taking every 8th, 4th and 2nd of ppo24's 161 entries gives 21, 41 and 81
            // points, each ending at 10000; the 3-per-octave table starts 100, 125, 160, 200.
            if (ppo3 == null || ppo6 == null || ppo12 == null)
            {
                var t3 = new List<double>();
                var t6 = new List<double>();
                var t12 = new List<double>();
                for (int i = 0; i < ppo24.Length; i += 8)
                {
                    t3.Add(ppo24[i]);
                    t6.Add(ppo24[i]);
                    t12.Add(ppo24[i]);
                    // These bound checks matter only in the last block, where i is 160 and only
                    // ppo24[160] exists.
                    if (i + 2 < ppo24.Length) t12.Add(ppo24[i + 2]);
                    if (i + 4 < ppo24.Length)
                    {
                        t6.Add(ppo24[i + 4]);
                        t12.Add(ppo24[i + 4]);
                    }
                    if (i + 6 < ppo24.Length) t12.Add(ppo24[i + 6]);
                }
                ppo3 = t3.ToArray();
                ppo6 = t6.ToArray();
                ppo12 = t12.ToArray();
            }
        }

        public int Length
        {
            get
            {
                switch (ppo)
                {
                    case 1: return ppo1.Length;
                    case 3: return ppo3.Length;
                    case 6: return ppo6.Length;
                    case 12: return ppo12.Length;
                    case 24: return ppo24.Length;
                    // Other resolutions run from 1 Hz up to about 20 kHz, which gives
                    // round(log2(20000) × ppo) points; for example, ppo 2 gives round(28.58) = 29.
                    default: return (int)(Math.Log(20000) * ppod / Math.Log(2) + 0.5);
                }
            }
        }

        public double this[int index]
        {
            get
            {
                switch (ppo)
                {
                    case 1: return ppo1[index];
                    case 3: return ppo3[index];
                    case 6: return ppo6[index];
                    case 12: return ppo12[index];
                    case 24: return ppo24[index];
                    // Point index is 2^(index/ppo), so index 0 is 1 Hz, and with ppo 2 index 28 is
                    // 16384 Hz.
                    default: return Math.Pow(2, 1.0 * index / ppod);
                }
            }
        }

        /// <summary>
        /// Counts the leading points at or below frequency, which gives the first point above it;
        /// lower steps back one. With ppo 3 and 300 Hz, the result is 5 (315 Hz), or 4 (250 Hz)
        /// with lower. Frequencies above the grid clamp to the last index, and one below the first
        /// point with lower gives -1.
        /// </summary>
        public int IndexFromFrequency(double frequency, bool lower)
        {
            var index = 0;
            while ((index < Length) && (this[index] <= frequency)) index++;
            if (lower) index--;
            if (index >= Length) index = Length - 1;
            return index;
        }

        private static readonly double[] ppo24 =
            {
                100, 103, 106, 109, 112, 115, 118, 122, 125, 128,
                132, 136, 140, 145, 150, 155, 160, 165, 170, 175,
                180, 185, 190, 195, 200, 206, 212, 218, 224, 230,
                236, 243, 250, 258, 265, 272, 280, 290, 300, 307,
                315, 325, 335, 345, 355, 365, 375, 387, 400, 412,
                425, 437, 450, 462, 475, 487, 500, 515, 530, 545,
                560, 580, 600, 615, 630, 650, 670, 690, 710, 730,
                750, 775, 800, 825, 850, 875, 900, 925, 950, 975,
                1000, 1030, 1060, 1090, 1120, 1150, 1180, 1220, 1250, 1280,
                1320, 1360, 1400, 1450, 1500, 1550, 1600, 1650, 1700, 1750,
                1800, 1850, 1900, 1950, 2000, 2060, 2120, 2180, 2240, 2300,
                2360, 2430, 2500, 2580, 2650, 2720, 2800, 2900, 3000, 3070,
                3150, 3250, 3350, 3450, 3550, 3650, 3750, 3870, 4000, 4120,
                4250, 4370, 4500, 4620, 4750, 4870, 5000, 5150, 5300, 5450,
                5600, 5800, 6000, 6150, 6300, 6500, 6700, 6900, 7100, 7300,
                7500, 7750, 8000, 8250, 8500, 8750, 9000, 9250, 9500, 9750,
                10000
            };

        private static readonly double[] ppo1 =
            {
                2, 4, 8, 16, 31.5, 63, 125, 250, 500, 1000, 2000, 4000, 8000, 16000, 36000
            };

        private static double[] ppo3 = null;
        private static double[] ppo6 = null;
        private static double[] ppo12 = null;
    }
}
