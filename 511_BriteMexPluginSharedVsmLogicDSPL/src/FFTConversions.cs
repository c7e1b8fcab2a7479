/*
 * Resamples level curves between three fixed frequency grids of 11, 21 and 161 points. Level is
 * interpolated linearly against log frequency, and the end levels are held flat beyond the source
 * range. The same interpolation places a short list of frequency/level points onto a grid, and
 * GetHz with the three tables gives each grid index its frequency. Third-octave curves are built
 * by summing FFT bins eight at a time as power, converting through cB, where 100 cB is a factor of
 * ten. int.MinValue marks a missing level throughout, and the static members share only the
 * frequency tables.
 */
using System;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary
{
    /// <summary>
    /// Provides conversion of an <see cref="IFftCurve"/> to a <see cref="BaseFftCurve"/>. 
    /// </summary>
    public static class FFTConversions
    {

        #region Cast Beep Curve to base fft curve

        /// <summary>
        /// Interpolates up to 11 frequency/level points onto castTo's grid. The points are walked
        /// in order, so they are expected in ascending frequency. An empty array passes validation
        /// but throws IndexOutOfRangeException at castFrom[0].
        /// </summary>
        public static void Cast(BaseFftCurve castTo, IFreqAndLevel[] castFrom)
        {
            ValidateInput(castTo, castFrom);

            TonePoint_R11_R21_R161(castTo, castFrom);

        }

        #endregion

        /// <summary>
        /// A null coupler, or one reporting IsEmpty, yields null rather than a curve.
        /// </summary>
        public static CBCurve GetCBCurveFrom(CouplerInfo coupler)
        {
            if (coupler == null || coupler.IsEmpty)
                return null;

            // Coupler values 0 to 20 map in order to the 21 bands from 200 Hz to 20000 Hz, held by
            // position (the R21 points of 314 run from 100 Hz to 10 kHz); CouplerCurve must hold at
            // least 21 values.
            return new CBCurve(21)
                                {
                                    [0] = coupler.CouplerCurve[0],
                                    [1] = coupler.CouplerCurve[1],
                                    [2] = coupler.CouplerCurve[2],
                                    [3] = coupler.CouplerCurve[3],
                                    [4] = coupler.CouplerCurve[4],
                                    [5] = coupler.CouplerCurve[5],
                                    [6] = coupler.CouplerCurve[6],
                                    [7] = coupler.CouplerCurve[7],
                                    [8] = coupler.CouplerCurve[8],
                                    [9] = coupler.CouplerCurve[9],
                                    [10] = coupler.CouplerCurve[10],
                                    [11] = coupler.CouplerCurve[11],
                                    [12] = coupler.CouplerCurve[12],
                                    [13] = coupler.CouplerCurve[13],
                                    [14] = coupler.CouplerCurve[14],
                                    [15] = coupler.CouplerCurve[15],
                                    [16] = coupler.CouplerCurve[16],
                                    [17] = coupler.CouplerCurve[17],
                                    [18] = coupler.CouplerCurve[18],
                                    [19] = coupler.CouplerCurve[19],
                                    [20] = coupler.CouplerCurve[20]
                                };

        }

        #region Cast Between Curves
        /// <summary>
        /// Cast an FftCurve to another.
        /// </summary>
        /// <param name="castTo">Cast to the specified curve</param>
        /// <param name="castFrom">Curve to be casted.</param>
        public static void Cast(BaseFftCurve castTo, BaseFftCurve castFrom)
        {
            // Any curve whose length is not one of the three grid sizes is rejected before the
            // source length picks the conversion path.
            ValidateInput(castTo, castFrom);
            
            switch (castFrom.Length)
            {
                case 11:
                    R11_R21_R161(castTo, castFrom);
                    break;
                case 21:
                    if(castTo.Length == 11)
                        throw new NotImplementedException("Not implemented. Is it needed?");
                    R11_R21_R161(castTo, castFrom);
                    break;
                case 161:
                    throw new NotImplementedException("Not implemented. Is it needed?");
            }
        }

        private static void ValidateInput(BaseFftCurve castTo, BaseFftCurve castFrom)
        {
            if((castTo.Length != 11 && castTo.Length != 21 && castTo.Length != 161) ||
                (castFrom.Length != 11 && castFrom.Length != 21 && castFrom.Length != 161))
                throw new ArgumentException("Only curves with resolution R11, R21, R161 can be casted.");
        }

        private static void ValidateInput(BaseFftCurve castTo, IFreqAndLevel[] castFrom)
        {
            if ((castTo.Length != 11 && castTo.Length != 21 && castTo.Length != 161))
                throw new ArgumentException("Only curves with resolution R11, R21, R161 can be casted.");

            // More than 11 points cannot all sit on the standard audiometric frequencies, so
            // longer arrays are rejected.
            if (castFrom.Length > 11)
                throw new ArgumentException("Can only cast from standard frequencies.");
        }


        /// <summary>
        /// Converts an fft curve with resolution R11, R21 or R161 to the resolution of the target curve.
        /// </summary>
        /// <param name="castTo">The curve receiving the converted levels.</param>
        /// <param name="castFrom">The curve to convert.</param>
        private static void R11_R21_R161(BaseFftCurve castTo, BaseFftCurve castFrom)
        {
            // There are three phases. Target frequencies below the first source frequency take the
            // first level, each source segment fills the targets in [x1, x2), and everything at or
            // above the last source frequency takes the last level.
            int index = 0;
            while (index < castTo.Length && GetHz(index, castTo.Length) < GetHz(0, castFrom.Length))
                castTo[index++] = (int)castFrom[0];

            for(int n = 1; n < castFrom.Length; n++)
            { 

                int y2 = (int)castFrom[n];
                int x2 = GetHz(n, castFrom.Length);

                int y1 = (int)castFrom[n - 1];
                int x1f = GetHz(n - 1, castFrom.Length);

                // A missing level at either end of a segment stops the conversion, since it cannot
                // be interpolated.
                if (y2 == int.MinValue || y1 == int.MinValue)
                    throw new ArgumentException("Curve is not complete");    

                // Example, R11 to R21: for the segment from 125 Hz (100) to 250 Hz (200), scale =
                // 100 / log10(2) = 332.19. The 160 Hz target gets (int)(0.1072 * 332.19) + 100 =
                // 135, and 200 Hz gets 167.
                double scale = (y2 - y1) / Math.Log10((double)x2/(double)x1f);

                while(index < castTo.Length && GetHz(index, castTo.Length) < x2)
                {
                    // The product is truncated toward zero before y1 is added, so fractional steps
                    // are dropped rather than rounded.
                    int yt = (int)(Math.Log10(GetHz(index, castTo.Length) / (double)x1f) * scale) + y1;
                    castTo[index] = yt;
                    index++;
                }



            }

            // Targets above the last source frequency, such as 10000 Hz from an R11 source ending
            // at 8000 Hz, repeat the last level.
            while (index < castTo.Length)
                castTo[index++] = castFrom[castFrom.Length - 1];

        }

        /// <summary>
        /// Works the same as R11_R21_R161, except that the segment ends come from each point's own
        /// Frequency instead of a grid table.
        /// </summary>
        private static void TonePoint_R11_R21_R161(BaseFftCurve castTo, IFreqAndLevel[] castFrom)
        {
            int index = 0;
            while (index < castTo.Length && GetHz(index, castTo.Length) < castFrom[0].Frequency)
                castTo[index++] = (int)castFrom[0].Level;

            for (int n = 1; n < castFrom.Length; n++)
            {

                int y2 = (int)castFrom[n].Level;
                int x2 = castFrom[n].Frequency;

                int y1 = (int)castFrom[n - 1].Level;
                int x1f = castFrom[n - 1].Frequency;

                if (y2 == int.MinValue || y1 == int.MinValue)
                    throw new ArgumentException("Curve is not complete");

                double scale = (y2 - y1) / Math.Log10((double)x2 / (double)x1f);

                while (index < castTo.Length && GetHz(index, castTo.Length) < x2)
                {
                    int yt = (int)(Math.Log10(GetHz(index, castTo.Length) / (double)x1f) * scale) + y1;
                    castTo[index] = yt;
                    index++;
                }

                
            }

            // Any grid frequency at or above the last point's frequency takes that point's level.
            while (index < castTo.Length)
                castTo[index++] = castFrom[castFrom.Length - 1].Level;
        }


        /// <summary>
        /// Maps a grid index to its frequency in Hz, with the table chosen by the curve length; any
        /// other length throws ArgumentException.
        /// </summary>
        private static ushort GetHz(int index, int length)
        {
            switch (length)
            {
                case 11:
                    return Hz11[index];
                case 21:
                    return Hz21[index];
                case 161:
                    return Hz161[index];
                default:
                    throw new ArgumentException("Length not valid. length = " + length);
            }
        }

        #endregion Cast Between Curves

        #region Specialiced transformation

        public static IFftCurve FrequencyShifting(IFftCurve fftCurve)
        {
            ShiftedFftCurve curve = new ShiftedFftCurve();

            // Levels are copied index by index into a new ShiftedFftCurve, so that curve needs at
            // least fftCurve.Length slots.
            for (int i = 0; i < fftCurve.Length; i++)
                curve[i] = fftCurve[i].Level;

            return curve;
        }

        #endregion Frequency Shift

        #region Third Octave Calculations

        /// <summary>
        /// Gets the shifted third octave FFT curve.
        /// </summary>
        /// <param name="fftSourceCurve">Input fft curve.</param>
        /// <returns></returns>
        /// <exception cref="System.NullReferenceException">If input is null.</exception>
        public static IFftCurve ThirdOctaveShiftedFftCurve(IFftCurve fftSourceCurve)
        {
            ThirdOctaveShiftedFrequencies curve = new ThirdOctaveShiftedFrequencies();

            ThirdOctaveCalculation(fftSourceCurve, curve);

            return curve;
        }

        public static IFftCurve ThirdOctaveFftCurve(IFftCurve fftSourceCurve)
        {
            ThirdOctaveCenterFrequencies curve = new ThirdOctaveCenterFrequencies();

            ThirdOctaveCalculation(fftSourceCurve, curve);

            return curve;
        }

        private static void ThirdOctaveCalculation(IFftCurve fftSourceCurve, BaseFftCurve newCurve)
        {
            int index;

            // Bands 1 to Length-2 each sum the power of eight source bins, index*8-4 through
            // index*8+3. For example, band 2 uses bins 12 to 19. Band 0 is not assigned here.
            for (index = 1; index < newCurve.Length - 1;index++)
            {
                double sumPower = 0;
                bool havSum = false;
                for(int s = 0; s < 8;s++)
                {
                    int value = fftSourceCurve[index * 8 + s - 4].Level;
                    // Missing bins are skipped. Two bins at 600 cB give a power of 2e6 and a
                    // result of 630 cB.
                    if(value != int.MinValue)
                    {
                        sumPower += From_cB(value);
                        havSum = true;
                    }
                }

                if(havSum)
                {
                    newCurve[index] = To_cB(sumPower);
                }else
                {
                    // A band whose eight bins are all missing is marked missing as well.
                    newCurve[index] = int.MinValue;
                }
            }


            int j = newCurve.Length - 1;
            double lastSum = 0;
            bool havLastSum = false;

            for (int s = 0; s < 5; s++)
            {
                // The last band reads only five bins, j*8-4 through j*8, so the source needs at
                // least j*8+1 bins.
                int value = fftSourceCurve[j * 8 + s - 4].Level;
                if (value != int.MinValue)
                {
                    lastSum += From_cB(value);
                    havLastSum = true;
                }
            }
            // Scaling by 8/5 estimates a full eight-bin band from five bins. Five bins at 500 cB
            // give 5e5 * 1.6 = 8e5, which is 590 cB.
            lastSum = lastSum * 8 / 5;
            if (havLastSum)
            {
                newCurve[j] = To_cB(lastSum); 
            }else
            {
                newCurve[j] = int.MinValue;
            }
        }

        /// <summary>
        /// Converts sound power to cB.
        /// </summary>
        /// <param name="power">The sound powers</param>
        /// <returns>The level in cB</returns>
        private static int To_cB(double power)
        {
            // The result is truncated toward zero: a power of 1 gives 0 cB, and 8e5 gives 590.
            return (int)(100.0 *  Math.Log10(power));
        }

        /// <summary>
        /// Converts sound power from cB.
        /// </summary>
        /// <param name="level">The sound level in cB</param>
        /// <returns>The sound power</returns>
        private static double From_cB(int level)
        {
            // Each 100 cB multiplies power by ten, so 600 cB becomes 1e6.
            return Math.Pow(10.0, level / 100.0);
        }

        #endregion Third Octave Calculations

        #region Private fields

        /// <summary>
        /// Grid frequencies in Hz for each resolution, indexed by GetHz. They are ascending,
        /// because the interpolation walks them in index order.
        /// </summary>
        private static ushort[] Hz11 = new ushort[] { 125,   250,   500,   750,  1000,  1500,  2000,  3000,  4000,  6000,  8000 };

        /// <summary>
        /// The 21-point grid spans 100 Hz to 10 kHz, a wider range than the 11-point grid's 125 Hz
        /// to 8 kHz.
        /// </summary>
        private static ushort[] Hz21 = new ushort[] { 100,   125,   160,   200,   250,   315,   400,   500,   630,   800,  1000,  1250,  1600,  2000,  2500,  3150,  4000,  5000,   6300,   8000,  10000 };

        /// <summary>
        /// The 161-point grid covers the same 100 Hz to 10 kHz span as the 21-point grid, only more
        /// finely.
        /// </summary>
        private static ushort[] Hz161 = new ushort[] {100,   103,   106,   109,   112,   115,   118,   122,   125,   128,   132,   136,   140,   145,   150,   155,   160,   165,   170,   175,   180,   185,   190,   195,   200,   206,   212,   218,   224,   230,   236,   243,   250,   258,   265,   272,   280,   290,   300,   307,   315,   325,   335,   345,   355,   365,   375,   387,   400,   412,   425,   437,   450,   462,   475,   487,   500,   515,   530,   545,   560,   580,   600,   615,   630,   650,   670,   690,   710,   730,   750,   775,   800,   825,   850,   875,   900,   925,   950,   975,  1000,  1030,  1060,  1090,  1120,  1150,  1180,  1220,  1250,  1280,  1320,  1360,  1400,  1450,  1500,  1550,  1600,  1650,  1700,  1750,  1800,  1850,  1900,  1950,  2000,  2060,  2120,  2180,  2240,  2300,  2360,  2430,  2500,  2580,  2650,  2720,  2800,  2900,  3000,  3070,  3150,  3250,  3350,  3450,  3550,  3650,  3750,  3870,  4000,  4120,  4250,  4370,  4500,  4620,  4750,  4870,  5000,  5150,  5300,  5450,  5600,  5800,  6000,  6150,  6300,  6500,  6700,  6900,  7100,  7300,  7500,  7750,  8000,  8250,  8500,  8750,  9000,  9250,  9500,  9750, 10000 };



        #endregion Private fields
    }
}
