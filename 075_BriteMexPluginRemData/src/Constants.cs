/*
 * Holds fixed curve tables and limits for the plugin as static properties. Each property builds
 * its Curve once on first read and returns that same cached instance afterwards. Several
 * properties are derived from others: P2S expands the 21-point P2S21 table to 161 points, and
 * Kemar161 casts Kemar21 to 161 points and clamps its leading negatives. The two Iso_389_7 sums
 * add Kemar, and in one case a fixed 20, frequency by frequency. The first read of a derived
 * property also builds every table it reads.
 */
using System;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary;
using BriteMex.Modules.FftCurve.Interface;
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;
using BriteMex.Plugin.Rem.Utility;

namespace BriteMex.Plugin.Rem.Data
{
    public static class Constants
    {
        /// <summary>
        /// Compile-time constants: assemblies that read them embed these values when they are
        /// built, so changing them means rebuilding those assemblies too.
        /// </summary>
        public const int DefaultUcl_cBHl = 900;
        public const int DefaultHtl_cBHl = 0;

        /// <summary>
        /// Lower and upper limits for the _pm values; this class never uses or enforces them
        /// itself.
        /// </summary>
        public const int Min_pm = 0;
        public const int Max_pm = 1000;

        /// <summary>
        /// Cache for P2S, which stays null until the getter first runs.
        /// </summary>
        private static Curve p2s = null;

        public static Curve P2S
        {
            get
            {
                // Built only once, so every later read returns the same Curve object, and a caller
                // that changes its points changes them for all other readers too.
                if (p2s == null)
                {
                    var SP21Curve = P2S21;
                    var SP = new IntVector21();
                    // The points are copied into a fixed-size vector because R21_R161 works on
                    // IntVector21 and IntVector161 rather than on a Curve; the loop bound is the
                    // source curve's length, and its table has 21 entries.
                    for (var i = 0; i < SP21Curve.cB.FftPoints.Length; i++)
                    {
                        SP[i] = SP21Curve.cB.FftPoints[i];
                    }

                    var SP161 = new IntVector161();
                    // Fills SP161 from the 21 points, and those 161 values become the cached
                    // curve.
                    CurveHelpers.R21_R161(SP, SP161);

                    p2s = new Curve(new CBCurve(SP161.Data));
                }

                return p2s;
            }
        }

        private static Curve p2s21 = null;

        public static Curve P2S21
        {
            get
            {
                if (p2s21 == null)
                {
                    // 21 literal points with zero at both ends; the first read of P2S also builds
                    // this table, because P2S is expanded from it.
                    p2s21 =
                        new Curve(
                            new CBCurve(new int[]
                                    {
                                        0,
                                        -9,
                                        -13,
                                        -4,
                                        -1,
                                        18,
                                        10,
                                        15,
                                        4,
                                        6,
                                        17,
                                        16,
                                        -14,
                                        -5,
                                        11,
                                        25,
                                        21,
                                        23,
                                        4,
                                        5,
                                        0,
                                    }));
                }

                return p2s21;
            }
        }

        private static Curve kemar = null;

        public static Curve Kemar
        {
            get
            {
                if (kemar == null)
                {
                    // 11 literal points, which the two sums below pair frequency by frequency with
                    // Iso_389_7.
                    kemar =
                        new Curve(
                            new CBCurve(new int[]
                                    {
                                        0,
                                        1,
                                        12,
                                        21,
                                        24,
                                        39,
                                        104,
                                        167,
                                        147,
                                        66,
                                        24,
                                    }));
                }

                return kemar;
            }
        }

        private static Curve kemar21 = null;

        public static Curve Kemar21
        {
            get
            {
                if (kemar21 == null)
                {
                    // 21-point table that Kemar161 is cast from.
                    kemar21 =
                        new Curve(
                            new CBCurve(new int[]
                                    {
                                        0,
                                        0,
                                        0,
                                        0,
                                        1,
                                        4,
                                        10,
                                        12,
                                        17,
                                        22,
                                        24,
                                        25,
                                        44,
                                        104,
                                        167,
                                        167,
                                        147,
                                        120,
                                        51,
                                        24,
                                        0,
                                    }));
                }

                return kemar21;
            }
        }

        private static Curve kemar161 = null;

        public static Curve Kemar161
        {
            get
            {
                if (kemar161 == null)
                {
                    // Starts an empty 161-point curve and casts the 21-point table into it.
                    kemar161 = new Curve(CurveType.CurveTypes.Resolution.R161);
                    FFTConversions.Cast(kemar161.cB, Kemar21.cB);

                    // Enum.GetValues returns values in ascending numeric order, so this walks up
                    // from the lowest value and zeroes negative points only until it meets the
                    // first non-negative one; negatives after that stay. For example, leading
                    // points -3, -1, 0, -2 become 0, 0, 0, -2.
                    foreach (CurveType.CurveTypes.R161 freq in Enum.GetValues(typeof(CurveType.CurveTypes.R161)))
                    {
                        if (kemar161.cB[freq] >= 0)
                        {
                            break;
                        }

                        kemar161.cB[freq] = 0;
                    }
                }

                return kemar161;
            }
        }

        private static Curve iso_389_7 = null;

        public static Curve Iso_389_7
        {
            get
            {
                if (iso_389_7 == null)
                {
                    // 11 literal points; the two sums below take their frequency enum from this
                    // curve's resolution.
                    iso_389_7 =
                        new Curve(
                            new CBCurve(new int[]
                                    {
                                        227,
                                        110,
                                        38,
                                        20,
                                        26,
                                        -4,
                                        -15,
                                        -56,
                                        -72,
                                        28,
                                        113,
                                    }));
                }

                return iso_389_7;
            }
        }

        private static Curve iso_389_7AndKemar = null;

        public static Curve Iso_389_7AndKemar
        {
            get
            {
                if (iso_389_7AndKemar == null)
                {
                    iso_389_7AndKemar = new Curve(CurveType.CurveTypes.Resolution.R2);
                    // R2Type maps this curve's resolution to its frequency enum, and each
                    // frequency gets the plain sum of the two tables, so where they hold 110 and 1
                    // the result is 111.
                    foreach (Enum freq in Enum.GetValues(CurveType.CurveTypes.R2Type(Iso_389_7.Resolution)))
                    {
                        iso_389_7AndKemar.cB[freq] = Iso_389_7.cB[freq] + Kemar.cB[freq];
                    }
                }

                return iso_389_7AndKemar;
            }
        }

        private static Curve iso_389_7AndKemarAndMonaural = null;

        public static Curve Iso_389_7AndKemarAndMonaural
        {
            get
            {
                if (iso_389_7AndKemarAndMonaural == null)
                {
                    iso_389_7AndKemarAndMonaural = new Curve(CurveType.CurveTypes.Resolution.R2);
                    foreach (Enum freq in Enum.GetValues(CurveType.CurveTypes.R2Type(Iso_389_7.Resolution)))
                    {
                        // Same per-frequency sum as Iso_389_7AndKemar plus a fixed 20, so a
                        // frequency where the tables hold 227 and 0 gets 247.
                        iso_389_7AndKemarAndMonaural.cB[freq] = Iso_389_7.cB[freq] + Kemar.cB[freq] + 20;
                    }
                }

                return iso_389_7AndKemarAndMonaural;
            }
        }
    }
}
