/*
 * Supplies the frequency grid for a points-per-octave setting. Settings 1, 3, 6, 12 and 24 read
 * fixed tables; the 3, 6 and 12 tables are thinned from the 24-point table on first construction
 * and then shared by all instances. Any other setting computes powers of two. IndexFromFrequency
 * turns start and stop frequencies into indices on that grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriteMex.Drivers.AuricalHit {
  public  class FrequenciesPerOctave {

        readonly int ppo;
      readonly double ppod;

        static double[] ppo3 = null;
        static double[] ppo6 = null; 
        static double[] ppo12 = null; 

        static readonly double[] ppo24 = new double[] {
          100, 103, 106, 109, 112, 115, 118, 122, 125, 128, 132, 136, 140, 145, 150, 155, 160,
          165, 170, 175, 180, 185, 190, 195, 200, 206, 212, 218, 224, 230, 236, 243, 250, 258,
          265, 272, 280, 290, 300, 307, 315, 325, 335, 345, 355, 365, 375, 387, 400, 412, 425,
          437, 450, 462, 475, 487, 500, 515, 530, 545, 560, 580, 600, 615, 630, 650, 670, 690,
          710, 730, 750, 775, 800, 825, 850, 875, 900, 925, 950, 975, 1000, 1030, 1060, 1090,
          1120, 1150, 1180, 1220, 1250, 1280, 1320, 1360, 1400, 1450, 1500, 1550, 1600, 1650, 1700,
          1750, 1800, 1850, 1900, 1950, 2000, 2060, 2120, 2180, 2240, 2300, 2360, 2430, 2500,
          2580, 2650, 2720, 2800, 2900, 3000, 3070, 3150, 3250, 3350, 3450, 3550, 3650, 3750,
          3870, 4000, 4120, 4250, 4370, 4500, 4620, 4750, 4870, 5000, 5150, 5300, 5450, 5600,
          5800, 6000, 6150, 6300, 6500, 6700, 6900, 7100, 7300, 7500, 7750, 8000, 8250, 8500,
          8750, 9000, 9250, 9500, 9750, 10000 };

        static readonly double[] ppo1 = {2, 4, 8, 16, 31.5, 63, 125, 250, 500, 1000, 2000, 4000, 8000, 16000, 36000 };
       
        public FrequenciesPerOctave (int ppo)
        {
            this.ppo = ppo;
            this.ppod = (double)ppo;

            // fill pp3, pp6 and pp12 when necessary
            if (ppo3 == null || ppo6 == null || ppo12 == null) {

                List<double> freqs3 = new List<double>();
                List<double> freqs6 = new List<double>();
                List<double> freqs12 = new List<double>();

                for (int i = 0; i < ppo24.Length; i += 8) {
                    freqs3.Add(ppo24[i]);
                    freqs6.Add(ppo24[i]);
                    freqs12.Add(ppo24[i]);

                    if (i + 2 < ppo24.Length) freqs12.Add(ppo24[i + 2]);

                    if (i + 4 < ppo24.Length) {
                        freqs6.Add(ppo24[i + 4]);
                        freqs12.Add(ppo24[i + 4]);
                    }
                    if (i + 6 < ppo24.Length) {
                        freqs12.Add(ppo24[i + 6]);
                    }
                }

                ppo3 = freqs3.ToArray();
                ppo6 = freqs6.ToArray();
                ppo12 = freqs12.ToArray();
            }
        }

        public double this[int index]
        {
            get {
                switch (ppo) {
                    case 1:  return ppo1 [index];
                    case 3:  return ppo3 [index];
                    case 6:  return ppo6 [index];
                    case 12: return ppo12[index];
                    case 24: return ppo24[index];
                    // For other settings, entry index is 2^(index/ppo) Hz, so ppo 2 at index 4
                    // gives 4 Hz. With the table settings, an out-of-range index throws from the
                    // array access.
                    default: return Math.Pow(2.0, (1.0 * index) / ppod);
                }
            }
        }

        public int Length
        {
            get {
                switch (ppo) {
                    case 1:  return ppo1.Length;
                    case 3:  return ppo3.Length;
                    case 6:  return ppo6.Length;
                    case 12: return ppo12.Length;
                    case 24: return ppo24.Length;
                    // Counts entries up to 20 kHz: log2(20000) × ppo, rounded by adding 0.5 and
                    // truncating. For ppo 2 that is 29 entries, ending at 2^14 = 16384 Hz.
                    default: return (int) ( Math.Log (20000) * ppod / Math.Log (2.0) + 0.5);
                }
            }
        }

        /// <summary>
        /// The loop stops at the first entry above frequency. A start frequency steps back to the
        /// last entry not above it, while a stop frequency keeps the first entry above it, so the
        /// range covers the request. The result is clamped to 0 .. Length - 1. With ppo 3, 150 Hz
        /// gives start index 1 (125 Hz) and stop index 2 (160 Hz).
        /// </summary>
        public int IndexFromFrequency(double frequency, bool isStartFrequency) {
          int index;
          for (index = 0; index < Length && (this[index] <= frequency); index++);

          if (isStartFrequency) {
            index = index - 1;
          }
          if (index < 0) {
            index = 0;
          }
          return (index >= Length) ? Length - 1 : index;
        }
    }
}
