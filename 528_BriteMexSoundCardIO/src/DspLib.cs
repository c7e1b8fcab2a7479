/*
 * Static signal-processing helpers. They cover real and complex power-of-two FFT wrappers around
 * DspLibNr.FFTPow2, dB and power conversions, pure-tone frequency, THD+N and amplitude estimation,
 * interpolation, and a family of time windows built by ConstructTimeWindow. A window produced
 * there is passed to the FFT helpers. Their magnitude spectra can then be regrouped into ISO
 * R-series bands by ConvertToIsoR or into arbitrary frequency lists, or spread back onto linear
 * bins by ConvertToLinear. The band conversions weight each bin by how much of it lies inside each
 * band. The ISO weights are built once per resolution, length and series and kept in a
 * lock-guarded static cache, while the frequency tables and dictionaries are built lazily on first
 * read and then shared. Windows cache their weights and rebuild them after Length or a shape
 * setting changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Numerics;
using BriteMex.Diagnostics;

namespace BriteMex.SoundCardIO
{
  /// <summary>
  /// All members are static, so the lazily built tables and the conversion cache below are shared
  /// by every caller in the process.
  /// </summary>
  public static class DspLib
  {
    /// <summary>
    /// Prefixes each message with "DspLib." before writing it to the shared verbose trace.
    /// </summary>
    private static void logVerbose(string text)
    {
      OdsTrace.Instance.WriteVerbose("DspLib." + text);
    }

    public const double PI = Math.PI;
    public const double TWOPI = 2 * Math.PI;

    /// <summary>
    /// Computed at type initialisation rather than declared const because a C# constant cannot
    /// contain a method call such as Math.Sqrt.
    /// </summary>
    public static readonly double SQRT2 = Math.Sqrt(2.0);
    public static readonly double SQRTHALF = Math.Sqrt(0.5);

    /// <summary>
    /// Maps a window type to a new window object of L samples. None yields null, which the FFT
    /// helpers treat as no windowing. Alias values such as Hann10 share the numeric value of their
    /// target and so land on the same case, and Hanning builds the same Hann window as Hann. Only
    /// Tukey reads parameters, taking alpha from its first element. Any other value, including
    /// RectangularNormed, throws ArgumentException.
    /// </summary>
    public static ITimeWindow ConstructTimeWindow(TimeWindowType type, int L, double[] parameters = null)
    {
      switch (type)
      {
        case TimeWindowType.None:
          return null;
        case TimeWindowType.Rectangular:
          return new RectangularTimeWindow(L);
        case TimeWindowType.Hamming:
          return new HammingTimeWindow(L);
        case TimeWindowType.Blackman:
          return new BlackmanTimeWindow(L);
        case TimeWindowType.BlackmanHarris:
          return new BlackmanHarrisTimeWindow(L);
        case TimeWindowType.Nuttall4:
          return new Nuttall4TimeWindow(L);
        case TimeWindowType.Tukey:
          return new TukeyTimeWindow(L, parameters);
        case TimeWindowType.Hann:
          return new HannTimeWindow(L);
        case TimeWindowType.FlatTop:
          return new FlatTopTimeWindow(L);
        case TimeWindowType.Hanning:
          return new HannTimeWindow(L);
        case TimeWindowType.Kaiser:
          return new Kaiser15TimeWindow(L);
        case TimeWindowType.BlackmanHarris74:
          // BlackmanHarris74 has no class of its own: it is a four-term cosine window built inline
          // from these coefficients with half-length overlap.
          return new CosineTermsWindow(L, new List<double>() { 0.40217, -0.49703, 0.09392, -0.00183 }, 0.5, TimeWindowType.BlackmanHarris74);
        case TimeWindowType.Welch0:
          return new WelchTimeWindow(L);
        case TimeWindowType.Kaiser09:
          // Beta 9 is passed as the Kaiser shape factor, and the type is stored so the window
          // reports Kaiser09.
          return new KaiserTimeWindow(L, 9, TimeWindowType.Kaiser09);
        default:
          throw new ArgumentException("ConstructTimeWindow Unknown type: " + type.ToString());
      }
    }

    /// <summary>
    /// Members assigned from another member (Flattop_3, Hamming11, Hann10, Hann5) have the same
    /// underlying value, so every switch in this class treats them exactly like their targets.
    /// </summary>
    public enum TimeWindowType
    {
      None, Rectangular, Hamming, Blackman, BlackmanHarris, Nuttall4, Tukey, Hann, FlatTop, RectangularNormed,
      // names the Aud file player (419) passes for its equaliser FIR
      Welch0, Kaiser09,
      // names the HIT driver (387) passes for its spectra
      Hanning, Kaiser, BlackmanHarris74,
      Flattop_3 = FlatTop,
      // The window the REM equalizer (490) passes for its FIR, the Hamming window
      Hamming11 = Hamming,
      // the Hann windows the sound-card calibration (267) passes
      Hann10 = Hann, Hann5 = Hann
    }

    /// <summary>
    /// Amplitude(n) gives the weight for sample n. Rms is the root mean square of the raw weights,
    /// and CorrectForRms chooses whether Amplitude divides by that Rms. Overlap is a count of
    /// samples.
    /// </summary>
    public interface ITimeWindow
    {
      int Length { get; set; }
      double Amplitude(int n);
      TimeWindowType Type { get; }
      int Overlap { get; }
      double Rms { get; }
      bool CorrectForRms { get; set; }
    }

    /// <summary>
    /// Returns a fixed number per window: 0 for rectangular and none, 2 for Hann and Hamming and
    /// their aliases, 3 for Blackman and Kaiser09, 4 for BlackmanHarris, and 5 for Nuttall4. Every
    /// other type, including FlatTop and Tukey, throws ArgumentException.
    /// </summary>
    public static double FrequencyBandOfWindow(TimeWindowType window)
    {
      switch (window)
      {
        case TimeWindowType.Rectangular:
        case TimeWindowType.RectangularNormed:
          return 0;
        case TimeWindowType.BlackmanHarris: return 4;
        case TimeWindowType.Nuttall4: return 5;
        case TimeWindowType.Blackman: return 3;
        case TimeWindowType.Kaiser09: return 3;
        case TimeWindowType.Hann:
        case TimeWindowType.Hamming:
          return 2;
        case TimeWindowType.None:
          return 0;

        default:
          throw new ArgumentException("Cannot give band of window: " + window);
      }
    }

    /// <summary>
    /// R10, R40 and Db share the values of IsoR10 and IsoR40, so they select the same tables in
    /// every switch below.
    /// </summary>
    public enum IsoRSeries
    {
      IsoR10, IsoR20, IsoR40, IsoR80,
      // name the HIT driver (387) reads
      R10 = IsoR10, R40 = IsoR40,
      // the third-octave series (20 Hz to 20 kHz, 10 bands a decade) the sound-card calibration (267) reads in dB
      Db = IsoR10
    }

    /// <summary>
    /// Builds exact geometric centre frequencies with ppd points per decade from 1 Hz to 100 kHz,
    /// ppd·5 + 1 values in all. Because B = 0.3·ppd and F = 10^0.3, F^(n/B) equals 10^(n/ppd), and
    /// n runs from −3·ppd (1 Hz) to 2·ppd (100 kHz). For ppd = 10, n = −30 gives 10^−3·1000 = 1 Hz
    /// and n = 0 gives 1000 Hz.
    /// </summary>
    private static ReadOnlyCollection<double> calculateRSeries(int ppd)
    {
      double B = (double)ppd / (double)10 * 3;
      double F = Math.Pow(10.0, 0.3);
      List<double> Fm = new List<double>(ppd * 5 + 1);
      for (int n = -ppd * 3; n <= ppd * 2; n++)
      {
        Fm.Add(Math.Pow(F, n / B) * 1000.0);
      }
      return Fm.AsReadOnly();
    }

    /// <summary>
    /// Nominal rounded R10 values, 51 entries from 1 Hz to 100 kHz, index-aligned with IsoR10Fm:
    /// entry 20 is 100 Hz and entry 30 is 1000 Hz.
    /// </summary>
    public static readonly ReadOnlyCollection<double> IsoR10
      = new ReadOnlyCollection<double>(new List<double>()
        {
          1,	1.25,	1.6,	2,	2.5,	3.15,	4,	5,	6.3,	8,
          10,	12.5,	16,	20,	25,	31.5,	40,	50,	63,	80,
          100,	125,	160,	200,	250,	315,	400,	500,	630,	800,
          1000,	1250,	1600,	2000,	2500,	3150,	4000,	5000,	6300,	8000,
          10000,	12500,	16000,	20000,	25000,	31500,	40000,	50000,	63000,	80000,
          100000
        });
    /// <summary>
    /// Lazy cache for the exact R80 centres, filled on first read and never reset. Two threads
    /// reading at once may both compute it, and they produce equal tables.
    /// </summary>
    private static ReadOnlyCollection<double> isoR80Fm = null;
    public static ReadOnlyCollection<double> IsoR80Fm
    {
      get
      {
        if (isoR80Fm == null)
        {
          isoR80Fm = calculateRSeries(80);
        }
        return isoR80Fm;
      }
    }

    private static ReadOnlyCollection<double> isoR40Fm = null;
    public static ReadOnlyCollection<double> IsoR40Fm
    {
      get
      {
        if (isoR40Fm == null)
        {
          // IsoR10Index_10000Hz equals 40, so this builds 40 points per decade, 201 values, the
          // same length as IsoR40.
          isoR40Fm = calculateRSeries(IsoR10Index_10000Hz);
        }
        return isoR40Fm;
      }
    }

    private static ReadOnlyCollection<double> isoR20Fm = null;
    public static ReadOnlyCollection<double> IsoR20Fm
    {
      get
      {
        if (isoR20Fm == null)
        {
          // IsoR10Index_100Hz equals 20, giving 20 points per decade and 101 values, the same
          // length as IsoR20.
          isoR20Fm = calculateRSeries(IsoR10Index_100Hz);
        }
        return isoR20Fm;
      }
    }

    private static ReadOnlyCollection<double> isoR10Fm = null;
    public static ReadOnlyCollection<double> IsoR10Fm
    {
      get
      {
        if (isoR10Fm == null)
        {
          isoR10Fm = calculateRSeries(10);
        }
        return isoR10Fm;
      }
    }

    /// <summary>
    /// Nominal R80 values, 401 entries. Index i corresponds to IsoR80Fm[i], which
    /// IsoR80FmDictionary relies on when it pairs them.
    /// </summary>
    public static readonly ReadOnlyCollection<double> IsoR80
      = new ReadOnlyCollection<double>(new List<double>()
        {1,	1.03,	1.06,	1.09,	1.12,	1.15,	1.18,	1.22,	1.25,	1.28,
          1.32,	1.36,	1.4,	1.45,	1.5,	1.55,	1.6,	1.65,	1.7,	1.75,
          1.8,	1.85,	1.9,	1.95,	2,	2.06,	2.12,	2.18,	2.24,	2.3,
          2.36,	2.43,	2.5,	2.58,	2.65,	2.72,	2.8,	2.9,	3,	3.07,
          3.15,	3.25,	3.35,	3.45,	3.55,	3.65,	3.75,	3.87,	4,	4.12,
          4.25,	4.37,	4.5,	4.62,	4.75,	4.87,	5,	5.15,	5.3,	5.45,
          5.6,	5.8,	6,	6.15,	6.3,	6.5,	6.7,	6.9,	7.1,	7.3,
          7.5,	7.75,	8,	8.25,	8.5,	8.75,	9,	9.25,	9.5,	9.75,
          10,	10.3,	10.6,	10.9,	11.2,	11.5,	11.8,	12.2,	12.5,	12.8,
          13.2,	13.6,	14,	14.5,	15,	15.5,	16,	16.5,	17,	17.5,
          18,	18.5,	19,	19.5,	20,	20.6,	21.2,	21.8,	22.4,	23,
          23.6,	24.3,	25,	25.8,	26.5,	27.2,	28,	29,	30,	30.7,
          31.5,	32.5,	33.5,	34.5,	35.5,	36.5,	37.5,	38.7,	40,	41.2,
          42.5,	43.7,	45,	46.2,	47.5,	48.7,	50,	51.5,	53,	54.5,
          56,	58,	60,	61.5,	63,	65,	67,	69,	71,	73,
          75,	77.5,	80,	82.5,	85,	87.5,	90,	92.5,	95,	97.5,
          100,	103,	106,	109,	112,	115,	118,	122,	125,	128,
          132,	136,	140,	145,	150,	155,	160,	165,	170,	175,
          180,	185,	190,	195,	200,	206,	212,	218,	224,	230,
          236,	243,	250,	258,	265,	272,	280,	290,	300,	307,
          315,	325,	335,	345,	355,	365,	375,	387,	400,	412,
          425,	437,	450,	462,	475,	487,	500,	515,	530,	545,
          560,	580,	600,	615,	630,	650,	670,	690,	710,	730,
          750,	775,	800,	825,	850,	875,	900,	925,	950,	975,
          1000,	1030,	1060,	1090,	1120,	1150,	1180,	1220,	1250,	1280,
          1320,	1360,	1400,	1450,	1500,	1550,	1600,	1650,	1700,	1750,
          1800,	1850,	1900,	1950,	2000,	2060,	2120,	2180,	2240,	2300,
          2360,	2430,	2500,	2580,	2650,	2720,	2800,	2900,	3000,	3070,
          3150,	3250,	3350,	3450,	3550,	3650,	3750,	3870,	4000,	4120,
          4250,	4370,	4500,	4620,	4750,	4870,	5000,	5150,	5300,	5450,
          5600,	5800,	6000,	6150,	6300,	6500,	6700,	6900,	7100,	7300,
          7500,	7750,	8000,	8250,	8500,	8750,	9000,	9250,	9500,	9750,
          10000,	10300,	10600,	10900,	11200,	11500,	11800,	12200,	12500,	12800,
          13200,	13600,	14000,	14500,	15000,	15500,	16000,	16500,	17000,	17500,
          18000,	18500,	19000,	19500,	20000,	20600,	21200,	21800,	22400,	23000,
          23600,	24300,	25000,	25800,	26500,	27200,	28000,	29000,	30000,	30700,
          31500,	32500,	33500,	34500,	35500,	36500,	37500,	38700,	40000,	41200,
          42500,	43700,	45000,	46200,	47500,	48700,	50000,	51500,	53000,	54500,
          56000,	58000,	60000,	61500,	63000,	65000,	67000,	69000,	71000,	73000,
          75000,	77500,	80000,	82500,	85000,	87500,	90000,	92500,	95000,	97500,
          100000});

    public static readonly ReadOnlyCollection<double> IsoR20
      = new ReadOnlyCollection<double>(new List<double>()
        {1, 1.12, 1.25, 1.4, 1.6, 1.8, 2.0, 2.24, 2.5, 2.8, 3.15, 3.55, 4.0, 4.5, 5.0, 5.6, 6.3, 7.1, 8.0, 9.0,
          10.0, 11.2, 12.5, 14.0, 16.0, 18.0, 20.0, 22.4, 25.0, 28.0, 31.5, 35.5, 40.0, 45.0, 50.0, 56.0, 63.0, 71.0, 80.0, 90.0,
          100, 112, 125, 140, 160, 180, 200, 224, 250, 280, 315, 355, 400, 450, 500, 560, 630, 710, 800, 900,
          1000, 1120, 1250, 1400, 1600, 1800, 2000, 2240, 2500, 2800, 3150, 3550, 4000, 4500, 5000, 5600, 6300, 7100, 8000, 9000,
          10000, 11200, 12500, 14000, 16000, 18000, 20000, 22400, 25000, 28000, 31500, 35500, 40000, 45000, 50000, 56000, 63000, 71000, 80000, 90000,
          100000});

    public static readonly ReadOnlyCollection<double> IsoR40
      = new ReadOnlyCollection<double>(new List<double>()
        {1, 1.06, 1.12, 1.18, 1.25, 1.32, 1.4, 1.5, 1.6, 1.7, 1.8, 1.9, 2.0, 2.12, 2.24, 2.36, 2.5, 2.65, 2.8, 3.0,
          3.15, 3.35, 3.55, 3.75, 4.0, 4.25, 4.5, 4.75, 5.0, 5.3, 5.6, 6.0, 6.3, 6.7, 7.1, 7.5, 8.0, 8.5, 9.0, 9.5,
          10.0, 10.6, 11.2, 11.8, 12.5, 13.2, 14.0, 15.0, 16.0, 17.0, 18.0, 19.0, 20.0, 21.2, 22.4, 23.6, 25.0, 26.5, 28.0, 30.0,
          31.5, 33.5, 35.5, 37.5, 40.0, 42.5, 45.0, 47.5, 50.0, 53.0, 56.0, 60.0, 63.0, 67.0, 71.0, 75.0, 80.0, 85.0, 90.0, 95.0,
          100, 106, 112, 118, 125, 132, 140, 150, 160, 170, 180, 190, 200, 212, 224, 236, 250, 265, 280, 300,
          315, 335, 355, 375, 400, 425, 450, 475, 500, 530, 560, 600, 630, 670, 710, 750, 800, 850, 900, 950,
          1000, 1060, 1120, 1180, 1250, 1320, 1400, 1500, 1600, 1700, 1800, 1900, 2000, 2120, 2240, 2360, 2500, 2650, 2800, 3000,
          3150, 3350, 3550, 3750, 4000, 4250, 4500, 4750, 5000, 5300, 5600, 6000, 6300, 6700, 7100, 7500, 8000, 8500, 9000, 9500,
          10000, 10600, 11200, 11800, 12500, 13200, 14000, 15000, 16000, 17000, 18000, 19000, 20000, 21200, 22400, 23600, 25000, 26500, 28000, 30000,
          31500, 33500, 35500, 37500, 40000, 42500, 45000, 47500, 50000, 53000, 56000, 60000, 63000, 67000, 71000, 75000, 80000, 85000, 90000, 95000,
          100000 });

    /// <summary>
    /// Ratio from a band centre to its upper edge; the centre divided by it gives the lower edge,
    /// so each band spans half a series step on either side. For IsoR10, F^(1/6) = 10^0.05 ≈ 1.122,
    /// so the 1000 Hz band spans about 891 to 1122 Hz. Adjacent bands meet because consecutive
    /// centres differ by 10^0.1.
    /// </summary>
    private static double bandEdgeFactor(IsoRSeries isoR)
    {
      double F = Math.Pow(10.0, 0.3);
      switch (isoR)
      {
        case IsoRSeries.IsoR10:
          return Math.Pow(F, 1.0 / 6.0);
        case IsoRSeries.IsoR20:
          return Math.Pow(F, 1.0 / 12.0);
        case IsoRSeries.IsoR40:
          return Math.Pow(F, 1.0 / 24.0);
        case IsoRSeries.IsoR80:
          return Math.Pow(F, 1.0 / 48.0);
        default:
          throw new ArgumentException("bandEdgeFactor, no such IsoRSeries: " + isoR.ToString());
      }
    }

    /// <summary>
    /// Base-10 logarithm of the bandEdgeFactor ratio: for IsoR10 it is log10(10^0.05) = 0.05 =
    /// 3/60, and each finer series halves it.
    /// </summary>
    private static double bandEdgeFactorLog(IsoRSeries isoR)
    {
      switch (isoR)
      {
        case IsoRSeries.IsoR10:
          return 3.0 / 60;
        case IsoRSeries.IsoR20:
          return 3.0 / 120;
        case IsoRSeries.IsoR40:
          return 3.0 / 240;
        case IsoRSeries.IsoR80:
          return 3.0 / 480.0;
        default:
          throw new ArgumentException("bandEdgeFactorLog, no such IsoRSeries: " + isoR.ToString());
      }
    }

    /// <summary>
    /// Exact R80 centres from 100 Hz to 10 kHz inclusive, taken from indices 160 to 320 of
    /// IsoR80Fm, which is 161 values.
    /// </summary>
    private static ReadOnlyCollection<double> isoR80Fm_161 = null;
    public static ReadOnlyCollection<double> IsoR80Fm_161
    {
      get
      {
        if (isoR80Fm_161 == null)
        {
          List<double> subset = new List<double>(161);
          for (int i = IsoR80Index_100Hz; i <= IsoR80Index_10000Hz; i++)
          {
            subset.Add(IsoR80Fm[i]);
          }
          isoR80Fm_161 = new ReadOnlyCollection<double>(subset);
        }
        return isoR80Fm_161;
      }
    }

    /// <summary>
    /// Copies the same 100 Hz to 10 kHz slice (indices 160 to 320) out of any array laid out like
    /// IsoR80. The array a needs at least 321 elements, and the result is index-aligned with
    /// IsoR80Fm_161.
    /// </summary>
    public static double[] IsoR80_161_Subset(double[] a)
    {
      double[] res = new double[161];
      for (int i = 0; i < 161; i++)
      {
        res[i] = a[i + IsoR80Index_100Hz];
      }
      return res;
    }

    /// <summary>
    /// Position of 100 Hz in IsoR10, with each decade adding 10 entries. The R80 indices multiply
    /// by 8 because R80 has eight times as many points per decade, which puts 100 Hz at 160, 1000
    /// Hz at 240 and 10 kHz at 320.
    /// </summary>
    public const int IsoR10Index_100Hz = 20;
    public const int IsoR10Index_1000Hz = IsoR10Index_100Hz + 10;
    public const int IsoR10Index_10000Hz = IsoR10Index_1000Hz + 10;

    public const int IsoR80Index_100Hz = IsoR10Index_100Hz * 8;
    public const int IsoR80Index_1000Hz = IsoR10Index_1000Hz * 8;
    public const int IsoR80Index_10000Hz = IsoR10Index_10000Hz * 8;

    /// <summary>
    /// Values paired in order with the IsoR80 entries starting at 100 Hz, through
    /// IsoR80SpeechLink100Dictionary.
    /// </summary>
    public static readonly ReadOnlyCollection<double> IsoR80SpeechLink100 = new ReadOnlyCollection<double>(new List<double>
      { 100.7, 103.6, 106.6, 109.8, 113, 116.3, 119.7, 123.2, 126.8, 130.5, 134.4, 138.3, 142.3, 146.5, 150.8, 155.2, 159.8, 164.5, 169.3, 174.2,
        179.3, 184.6, 190, 195.6, 201.3, 207.2, 213.3, 219.5, 226, 232.6, 239.4, 246.4, 253.6, 261.1, 268.7, 276.6, 284.7, 293, 301.6, 310.5,
        319.6, 328.9, 338.6, 348.5, 358.7, 369.2, 380, 391.2, 402.6, 414.4, 426.6, 439.1, 451.9, 465.2, 478.8, 492.8, 507.3, 522.1, 537.4, 553.2, 569.4,
        586.1, 603.3, 620.9, 639.1, 657.9, 677.1, 697, 717.4, 738.4, 760.1, 782.3, 805.2, 828.8, 853.1, 878.1, 903.9, 930.3, 957.6, 985.7, 1014.5, 1044.3, 1074.9,
        1106.4, 1138.8, 1172.2, 1206.5, 1241.9, 1278.2, 1315.7, 1354.3, 1393.9, 1434.8, 1476.8, 1520.1, 1564.6, 1610.5, 1657.7, 1706.3, 1756.3, 1807.7, 1860.7, 1915.2, 
        1971.3, 2029.1, 2088.5, 2149.7, 2212.7, 2277.6, 2344.3, 2413, 2483.7, 2556.5, 2631.4, 2708.5, 2787.9, 2869.6, 2953.7, 3040.2, 3129.3, 3221, 3315.4, 3412.5, 3512.5, 3615.4, 
        3721.4, 3830.4, 3942.7, 4058.2, 4177.1, 4299.5, 4425.5, 4555.2, 4688.6, 4826, 4967.4, 5113, 5262.8, 5417, 5575.8, 5739.1, 5907.3, 6080.4, 6258.6, 6442, 6630.7, 6825, 
        7025, 7230.9, 7442.7, 7660.8, 7885.3, 8116.4, 8354.2, 8599, 8851, 9110.3, 9377.3, 9652, 9934.9, 10226 });

    private static Dictionary<double, double> isoR80SpeechLink100Dictionary = null;
    public static Dictionary<double, double> IsoR80SpeechLink100Dictionary
    {
      get
      {
        if (isoR80SpeechLink100Dictionary == null)
        {
          // Scans to the first nominal R80 value not below 100, which is index 160, then keys each
          // value of the list by the nominal frequency at the same offset. Keys are doubles, so
          // lookups must use the exact nominal values from IsoR80.
          int index = 0;
          while (IsoR80[index] < 100) index++;
          isoR80SpeechLink100Dictionary = new Dictionary<double, double>();
          for (int i = 0; i < IsoR80SpeechLink100.Count; i++)
          {
            isoR80SpeechLink100Dictionary.Add(IsoR80[i + index], IsoR80SpeechLink100[i]);
          }
        }
        return isoR80SpeechLink100Dictionary;
      }
    }

    private static Dictionary<double, double> isoR80FmDictionary = null;
    public static Dictionary<double, double> IsoR80FmDictionary
    {
      get
      {
        if (isoR80FmDictionary == null)
        {
          // Maps each nominal R80 value to the exact centre at the same index. For example, key
          // 1.25 (index 8) maps to 10^0.1 ≈ 1.2589.
          isoR80FmDictionary = new Dictionary<double, double>();
          for (int i = 0; i < IsoR80Fm.Count; i++)
          {
            isoR80FmDictionary.Add(IsoR80[i], IsoR80Fm[i]);
          }
        }
        return isoR80FmDictionary;
      }
    }

    /// <summary>
    /// Returns the rounded nominal table for a series. IsoRFmFrequencies returns the exact computed
    /// centres, which the band-edge calculations use.
    /// </summary>
    public static ReadOnlyCollection<double> IsoRFrequencies(IsoRSeries isoRSeries)
    {
      switch (isoRSeries)
      {
        case IsoRSeries.IsoR10: return IsoR10;
        case IsoRSeries.IsoR20: return IsoR20;
        case IsoRSeries.IsoR40: return IsoR40;
        case IsoRSeries.IsoR80: return IsoR80;
        default: throw new ArgumentException("IsoRFrequencies, no such IsoRSeries");
      }
    }

    public static ReadOnlyCollection<double> IsoRFmFrequencies(IsoRSeries isoRSeries)
    {
      switch (isoRSeries)
      {
        case IsoRSeries.IsoR10: return IsoR10Fm;
        case IsoRSeries.IsoR20: return IsoR20Fm;
        case IsoRSeries.IsoR40: return IsoR40Fm;
        case IsoRSeries.IsoR80: return IsoR80Fm;
        default: throw new ArgumentException("IsoRFmFrequencies, no such IsoRSeries");
      }
    }

    /// <summary>
    /// Area of the part of a bin's triangular weight lying within distance d of its zero end, with
    /// d measured in bins. The triangle rises from 0 at f − res to 1 at f and falls back to 0 at f
    /// + res. Normalised by res, each half has area 0.5, so areaOfOverlap(1) = 0.5 and
    /// areaOfOverlap(0.5) = 0.125.
    /// </summary>
    private static double areaOfOverlap(double d)
    {
      return 0.5 * d * d;
    }

    /// <summary>
    /// Cache key for one band-weight table: the bin spacing, the number of bins and the series.
    /// </summary>
    private class CIsoRConvertId
    {
      public double FrequencyResolution { get; private set; }
      public int FftSize { get; private set; }
      public IsoRSeries IsoR { get; private set; }

      public CIsoRConvertId(double frequencyResolution, int fftSize, IsoRSeries isoR)
      {
        FrequencyResolution = frequencyResolution;
        FftSize = fftSize;
        IsoR = isoR;
      }

      public override string ToString()
      {
        return "(" + IsoR.ToString() + "; " + FrequencyResolution.ToString("F2") + "Hz; " + FftSize.ToString() + ")";
      }
    }

    /// <summary>
    /// Resolutions are compared with exact double equality, so values that differ in the last bit
    /// get separate cache entries. The hash XORs the three field hashes, which keeps it consistent
    /// with Equals.
    /// </summary>
    private class CIsoRConvertIdComparer : IEqualityComparer<CIsoRConvertId>
    {
      public bool Equals(CIsoRConvertId x, CIsoRConvertId y)
      {
        return x.FrequencyResolution == y.FrequencyResolution && x.FftSize == y.FftSize && x.IsoR == y.IsoR;
      }

      public int GetHashCode(CIsoRConvertId x)
      {
        return x.FrequencyResolution.GetHashCode() ^ x.FftSize.GetHashCode() ^ x.IsoR.GetHashCode();
      }
    }

    /// <summary>
    /// Sparse row of the weight table for one FFT bin: values[k] is the weight the bin gives to
    /// band index + k.
    /// </summary>
    private struct FrequencyConvertValues
    {
      public int index;
      public double[] values;
    }

    /// <summary>
    /// Shared across threads and guarded by locking on the dictionary itself. One entry is added
    /// per distinct key, and entries are never removed.
    /// </summary>
    private static Dictionary<CIsoRConvertId, FrequencyConvertValues[]> isoRConvertCache = new Dictionary<CIsoRConvertId, FrequencyConvertValues[]>(new CIsoRConvertIdComparer());

    /// <summary>
    /// Builds and stores, once per key, the fraction of each FFT bin's power that falls into each
    /// band. The presence check and the final insert are locked, but the table is built outside the
    /// lock. Two threads may therefore build the same table; only the first one stored is kept, and
    /// both then read it.
    /// </summary>
    private static void ensureKeyInIsoRConvertCache(CIsoRConvertId key)
    {
      lock (isoRConvertCache)
      {
        if (isoRConvertCache.ContainsKey(key))
        {
          return;
        }
      }
      int fftL = key.FftSize;
      double frequencyResolution = key.FrequencyResolution;
      double bandEdgeFactor8 = bandEdgeFactor(key.IsoR);
      ReadOnlyCollection<double> isor = IsoRFmFrequencies(key.IsoR);
      int isorLength = isor.Count;
      // Row 0, the DC bin, stays default with a null values array. ConvertToIsoR starts at bin 1,
      // so it never reads that row.
      FrequencyConvertValues[] vals = new FrequencyConvertValues[fftL];
      double[] areasInt = new double[isorLength];
      for (int nfft = 1; nfft < fftL; nfft++)
      {
        int? index = null;
        int? outsideIndex = null;
        // Bin nfft is treated as a triangle centred at f with its feet one resolution away on each
        // side. Neighbouring triangles overlap so that, added together, they equal one at every
        // frequency between bin centres.
        double f = nfft * frequencyResolution;
        double fLow = f - frequencyResolution;
        double fHigh = f + frequencyResolution;
        for (int i = 0; i < isorLength; i++)
        {
          //[(i-1) (i) (i+1)] = [indexLow, index, indexHigh]
          double isorIndex = isor[i];
          // Band i spans centre/factor to centre·factor. With res = 10 Hz, bin 100 covers 990 to
          // 1010 Hz, which lies wholly inside the R10 1000 Hz band (891 to 1122 Hz), so that band
          // gets weight 1.
          double indexLow = isorIndex / bandEdgeFactor8;
          double indexHigh = isorIndex * bandEdgeFactor8;
          if (indexLow <= fLow && indexHigh >= fHigh)
          {
            if (!index.HasValue) index = i;
            areasInt[i] = 1;
          }
          else if (indexHigh > fLow && indexLow < fHigh)
          {
            // The band cuts the bin's triangle. The left half (fLow to f) and the right half (f to
            // fHigh) are handled separately, each contributing up to 0.5. Example with res = 10
            // and f = 1000: a band with upper edge 1005 takes the whole left half (0.5) plus 0.5 −
            // areaOfOverlap(0.5) = 0.375 of the right half, 0.875 in all. The next band, starting
            // at 1005, gets areaOfOverlap(0.5) = 0.125 from the right half, so the two weights sum
            // to 1.
            double area = 0;

            //first step, indexLow - index
            if (indexLow <= fLow && indexHigh >= f) area += 0.5;
            else if (indexLow <= fLow && indexHigh > fLow) // when indexLow-i-1 == fmin
            {
              // The band ends inside the left half, so its weight is the area from fLow up to the
              // upper edge.
              double x = indexHigh - fLow;
              area += areaOfOverlap(x / frequencyResolution);
            }
            else if (indexLow < f && indexHigh >= f) // when i-indexLow == fmin
            {
              // The band starts inside the left half and runs past f, so its weight is the left
              // half minus the piece before the lower edge.
              double x = indexLow - fLow;
              area += 0.5 - areaOfOverlap(x / frequencyResolution);
            }
            else if (indexLow >= fLow && indexHigh <= f)
            {
              // The band lies wholly inside the left half, so its weight is the difference of two
              // areas measured from fLow.
              double x = indexHigh - fLow;
              double y = indexLow - fLow;
              area += areaOfOverlap(x / frequencyResolution) - areaOfOverlap(y / frequencyResolution);
            }

            //second step index - indexHigh
            if (indexLow <= f && indexHigh >= fHigh) area += 0.5;
            else if (indexLow < fHigh && indexHigh >= fHigh) // when i-1-index == fmax
            {
              // The band starts inside the right half and runs past fHigh, so its weight is the
              // area from the lower edge to fHigh, measured from the falling end.
              double x = fHigh - indexLow;
              area += areaOfOverlap(x / frequencyResolution);
            }
            else if (indexLow <= f && indexHigh > f) // when i-index == fmax
            {
              // The band ends inside the right half, so its weight is the right half minus the
              // piece beyond the upper edge.
              double x = fHigh - indexHigh;
              area += 0.5 - areaOfOverlap(x / frequencyResolution);
            }
            else if (indexLow >= f && indexHigh <= fHigh)
            {
              // The band lies wholly inside the right half, so its weight is the difference of two
              // areas measured from fHigh.
              double x = fHigh - indexLow;
              double y = fHigh - indexHigh;
              area += areaOfOverlap(x / frequencyResolution) - areaOfOverlap(y / frequencyResolution);
            }

            areasInt[i] = area;
            // index records the first band the bin touches. The centres ascend, so the touched
            // bands form one run.
            if (!index.HasValue) index = i;
          }
          else if (index != null && outsideIndex == null)
          {
            // The first band after that run which the bin no longer touches.
            outsideIndex = i;
          }
        }

        // A run that reaches the last band has no band beyond it, so it ends at the last band.
        // The stored range covers index through outsideIndex inclusive.
        if (index.HasValue && !outsideIndex.HasValue) outsideIndex = isorLength - 1;
        if (index.HasValue && outsideIndex.HasValue)
        {
          // Copies the run's weights so that each bin's row stores only the bands it reaches.
          double[] a = new double[outsideIndex.Value - index.Value + 1];
          for (int i = 0; i < a.Length; i++) a[i] = areasInt[i + index.Value];
          vals[nfft] = new FrequencyConvertValues() { index = index.Value, values = a };
        }
        else
        {
          // A bin outside every band, for example above the last band's upper edge, gets an empty
          // row and contributes nothing.
          vals[nfft] = new FrequencyConvertValues() { index = 0, values = new double[0] };
        }
      }
      lock (isoRConvertCache)
      {
        if (!isoRConvertCache.ContainsKey(key)) isoRConvertCache.Add(key, vals);
      }
      OdsTrace.Instance.WriteVerbose("DspLib.ensureKeyInIsoRConvertCache cached values for key: " + key);
    }

    /// <summary>
    /// Band levels of fftValues relative to a flat all-ones spectrum of the same length, in dB.
    /// Each band's dB level has the ones spectrum's level subtracted, so a spectrum of all ones
    /// gives 0 dB in every band and one of all twos gives about +6.02 dB. A band that no bin
    /// reaches comes out NaN, because both of its levels are −Infinity.
    /// </summary>
    public static double[] ConvertToIsoRGain(IEnumerable<double> fftValues, double frequencyResolution, IsoRSeries isoRSeries)
    {
      double[] isor_values = ConvertToIsoR(fftValues, frequencyResolution, isoRSeries, true);
      // ones has the input's length, so the norm uses the same cached weight table as the input.
      double[] ones = new double[fftValues.Count()];
      for (int i = 0; i < ones.Length; i++) { ones[i] = 1; }
      double[] norm = ConvertToIsoR(ones, frequencyResolution, isoRSeries, true);
      for (int i=0; i< isor_values.Length; i++) { isor_values[i] -= norm[i]; }

      return isor_values;
    }

    /// <summary>
    /// Sums each bin's power (value squared) into bands using the cached weight table for this
    /// resolution, length and series. It then returns either 10·log10 of each band's power or its
    /// square root, and bin 0 is skipped. Example: with res = 10 and bin 100 of value 2 (power 4)
    /// split 0.875/0.125, the two bands gain 3.5 and 0.5.
    /// </summary>
    public static double[] ConvertToIsoR(IEnumerable<double> fftValues, double frequencyResolution, IsoRSeries isoRSeries, bool getValuesIn_dB)
    {
      ReadOnlyCollection<double> isor = IsoRFmFrequencies(isoRSeries);
      double[] ret_val = new double[isor.Count];
      double[] fftValues_squared = fftValues.Select(d => d * d).ToArray();
      int isorLength = isor.Count;
      int fftL = fftValues_squared.Length;

      // The key uses the spectrum's length, so spectra of different lengths at the same resolution
      // get separate tables.
      CIsoRConvertId key = new CIsoRConvertId(frequencyResolution, fftL, isoRSeries);
      ensureKeyInIsoRConvertCache(key);
      FrequencyConvertValues[] vals;
      // Reading under the lock keeps this lookup from racing another thread's insert.
      lock (isoRConvertCache) vals = isoRConvertCache[key];

      for (int nfft = 1; nfft < fftL; nfft++)
      {
        var fcv = vals[nfft];
        int fcv_i = fcv.index;
        int fcv_i2 = fcv.index + fcv.values.Length;
        for (int i = fcv_i; i < fcv_i2; i++)
        {
          ret_val[i] += fcv.values[i - fcv_i] * fftValues_squared[nfft];
        }
      }

      if (getValuesIn_dB)
      {
        for (int i = 0; i < ret_val.Length;i++)
        {
          // A band with zero power yields 10·double.MinValue, which overflows to −Infinity.
          ret_val[i] = AbsSqTodB(ret_val[i], double.MinValue);
        }
      }
      else
      {
        for (int i = 0; i < ret_val.Length; i++)
        {
          ret_val[i] = Math.Sqrt(ret_val[i]);
        }
      }

      return ret_val;
    }

    /// <summary>
    /// Spreads band values back onto fftL linear bins, the reverse of ConvertToIsoR. Band edges are
    /// the geometric means of neighbouring frequencies; the first band starts at 0 Hz and the last
    /// ends at res·(fftL + 1). Each bin gets the square root of the weighted sum of the squared
    /// values of the bands it overlaps, so a bin wholly inside one band takes that band's value.
    /// Inputs in dB are converted to power first, and values needs at least as many entries as
    /// frequencies.
    /// </summary>
    public static double[] ConvertToLinear(double frequencyResolution, int fftL, double[] frequencies, double[] values, bool valuesIn_dB = false)
    {
      double[] ret_val = new double[fftL];

      int isorLength = values.Length;

      var values_squares = valuesIn_dB ? values.Select(d => dBToAbsSq(d)).ToArray() : values.Select(d => d * d).ToArray();

      double[] frequencies_squaresRoot = frequencies.Select(d => Math.Sqrt(d)).ToArray();

      double maxFrequency = frequencyResolution * (fftL + 1);

      for (int nfft = 0; nfft < fftL; nfft++)
      {
        double f = nfft * frequencyResolution;
        // Bin 0 has no lower half, so its triangle starts at 0 Hz. Then f = fLow = 0, and the
        // first case below gives the band containing 0 Hz the full 0.5.
        double fLow = nfft > 0 ? f - frequencyResolution : 0;
        double fHigh = f + frequencyResolution;

        double tempValue = 0;
        for (int i = 0; i < frequencies.Length; i++)
        {
          double frequencySquareRoot = frequencies_squaresRoot[i];
          // sqrt(f_i)·sqrt(f_{i−1}) is the geometric mean of the two centres; for example, 1000
          // and 1250 give about 1118 Hz.
          double indexLow = i > 0 ? frequencySquareRoot * frequencies_squaresRoot[i - 1] : 0;
          double indexHigh = i < frequencies.Length - 1 ? frequencySquareRoot * frequencies_squaresRoot[i + 1] : maxFrequency;

          if (indexLow <= fLow && indexHigh >= fHigh)
          {
            // A bin wholly inside band i takes the band's full squared value, not a share of it.
            tempValue += values_squares[i];
            continue;
          }
          else if (indexHigh > fLow && indexLow < fHigh)
          {
            double area = 0;

            //first step, indexLow - index
            if (indexLow <= fLow && indexHigh >= f)
              area += 0.5;
            else if (indexLow <= fLow && indexHigh > fLow) // when indexLow-i-1 == fmin
            {
              double x = indexHigh - fLow;
              area += areaOfOverlap(x / frequencyResolution);
            }
            else if (indexLow < f && indexHigh >= f) // when i-indexLow == fmin
            {
              double x = indexLow - fLow;
              area += 0.5 - areaOfOverlap(x / frequencyResolution);
            }
            else if (indexLow >= fLow && indexHigh <= f)
            {
              double x = indexHigh - fLow;
              double y = indexLow - fLow;
              area += areaOfOverlap(x / frequencyResolution) - areaOfOverlap(y / frequencyResolution);
            }

            //second step index - indexHigh
            if (indexLow <= f && indexHigh >= fHigh) area += 0.5;
            else if (indexLow < fHigh && indexHigh >= fHigh) // when i-1-index == fmax
            {
              double x = fHigh - indexLow;
              area += areaOfOverlap(x / frequencyResolution);
            }
            else if (indexLow <= f && indexHigh > f) // when i-index == fmax
            {
              double x = fHigh - indexHigh;
              area += 0.5 - areaOfOverlap(x / frequencyResolution);
            }
            else if (indexLow >= f && indexHigh <= fHigh)
            {
              double x = fHigh - indexLow;
              double y = fHigh - indexHigh;
              area += areaOfOverlap(x / frequencyResolution) - areaOfOverlap(y / frequencyResolution);
            }

            // Partial overlap uses the same triangle-area split as ensureKeyInIsoRConvertCache. A
            // bin straddling two bands with weights 0.875 and 0.125 therefore gets sqrt(0.875·a² +
            // 0.125·b²).
            tempValue += area * values_squares[i];
          }
        }
        ret_val[nfft] = Math.Sqrt(tempValue);
      }

      return ret_val;
    }

    #region ConvertToCustomFrequencies
    /// <summary>
    /// Works like ConvertToIsoR but for any frequency list and without caching: a weight table is
    /// built on every call. Weighted bin power is summed per frequency and then divided by the
    /// summed weights, so each result is a weighted mean of bin power rather than a total. A
    /// frequency that no bin reaches divides 0 by 0. In dB that becomes −Infinity, because
    /// Log10Safe maps NaN to double.MinValue; in linear form it stays NaN.
    /// </summary>
    public static double[] ConvertToCustomFrequencies(ReadOnlyCollection<double> customFrequencies, double[] fftValues, double frequencyResolution, bool getValuesIn_dB)
    {
      double[] ret_val = new double[customFrequencies.Count];

      double[] savedAreas = new double[customFrequencies.Count];

      double[] fftValues_squared = fftValues.Select(d => d * d).ToArray();

      int isorLength = customFrequencies.Count;

      int fftL = fftValues.Length;

      FrequencyConvertValues[] freqconvvals = makeCustomFrequenciesTable(customFrequencies, fftL, frequencyResolution);

      for (int nfft = 1; nfft < fftL; nfft++)
      {
        var fcv = freqconvvals[nfft];
        int fcv_i = fcv.index;
        int fcv_i2 = fcv.index + fcv.values.Length;
        for (int i = fcv_i; i < fcv_i2; i++)
        {
          ret_val[i] += fcv.values[i - fcv_i] * fftValues_squared[nfft];
          savedAreas[i] += fcv.values[i - fcv_i];
        }
      }

      if (getValuesIn_dB)
      {
        for (int i = 0; i < ret_val.Length; i++)
        {
          ret_val[i] = AbsSqTodB(ret_val[i] / savedAreas[i], double.MinValue);
        }
      }
      else
      {
        for (int i = 0; i < ret_val.Length; i++)
        {
          ret_val[i] = Math.Sqrt(ret_val[i] / savedAreas[i]);
        }
      }

      return ret_val;
    }

    /// <summary>
    /// Band i reaches all the way from the previous centre to the next one, so consecutive bands
    /// overlap and a bin usually feeds two of them. The first band's lower edge is extrapolated as
    /// 2·f0 − f1 and the last band's upper edge as 2·fLast − fPrev, which needs at least two
    /// frequencies. For 100, 200 and 400 Hz the bands span 0–200, 100–400 and 200–600 Hz.
    /// </summary>
    private static FrequencyConvertValues[] makeCustomFrequenciesTable(ReadOnlyCollection<double> customFrequencies, int fftL, double frequencyResolution)
    {
      int isorLength = customFrequencies.Count;
      FrequencyConvertValues[] ret_val = new FrequencyConvertValues[fftL];

      double[] areas_int = new double[fftL];

      for (int nfft = 1; nfft < fftL; nfft++)
      {
        int? index = null;
        int? outsideIndex = null;
        double f = nfft * frequencyResolution;
        double fLow = f - frequencyResolution;
        double fHigh = f + frequencyResolution;

        for (int i = 0; i < isorLength; i++)
        {
          //[(i-1) (i) (i+1)] = [indexLow, i, indexHigh]
          double centerFrequency = customFrequencies[i];
          double centerFrequencyLow = i > 0 ? customFrequencies[i - 1] : centerFrequency * 2 - customFrequencies[1];
          double centerFrequencyHigh = i < isorLength - 1 ? customFrequencies[i + 1] : centerFrequency * 2 - customFrequencies[i-1];

          if (centerFrequencyLow <= fLow && centerFrequencyHigh >= fHigh)
          {
            if (!index.HasValue) index = i;
            areas_int[i] = 1;
          }
          else if (centerFrequencyHigh > fLow && centerFrequencyLow < fHigh)
          {
            double area = 0;

            //first step, indexLow - index
            if (centerFrequencyLow <= fLow && centerFrequencyHigh >= f) area += 0.5;
            else if (centerFrequencyLow <= fLow && centerFrequencyHigh > fLow) // when indexLow-i-1 == fmin
            {
              double x = centerFrequencyHigh - fLow;
              area += areaOfOverlap(x / frequencyResolution);
            }
            else if (centerFrequencyLow < f && centerFrequencyHigh >= f) // when i-indexLow == fmin
            {
              double x = centerFrequencyLow - fLow;
              area += 0.5 - areaOfOverlap(x / frequencyResolution);
            }
            else if (centerFrequencyLow >= fLow && centerFrequencyHigh <= f)
            {
              double x = centerFrequencyHigh - fLow;
              double y = centerFrequencyLow - fLow;
              area += areaOfOverlap(x / frequencyResolution) - areaOfOverlap(y / frequencyResolution);
            }

            //second step index - indexHigh
            if (centerFrequencyLow <= f && centerFrequencyHigh >= fHigh) area += 0.5;
            else if (centerFrequencyLow < fHigh && centerFrequencyHigh >= fHigh) // when i-1-index == fmax
            {
              double x = fHigh - centerFrequencyLow;
              area += areaOfOverlap(x / frequencyResolution);
            }
            else if (centerFrequencyLow <= f && centerFrequencyHigh > f) // when i-index == fmax
            {
              double x = fHigh - centerFrequencyHigh;
              area += 0.5 - areaOfOverlap(x / frequencyResolution);
            }
            else if (centerFrequencyLow >= f && centerFrequencyHigh <= fHigh)
            {
              double x = fHigh - centerFrequencyLow;
              double y = fHigh - centerFrequencyHigh;
              area += areaOfOverlap(x / frequencyResolution) - areaOfOverlap(y / frequencyResolution);
            }

            areas_int[i] = area;

            if (!index.HasValue) index = i;
          }
          else if (index != null && outsideIndex == null)
          {
            outsideIndex = i;
          }
        }

        if (index.HasValue)
        {
          if (!outsideIndex.HasValue)
            outsideIndex = index;
          double[] a = new double[outsideIndex.Value - index.Value + 1];
          for (int i = 0; i < a.Length; i++) a[i] = areas_int[i + index.Value];
          ret_val[nfft] = new FrequencyConvertValues() { index = index.Value, values = a };
        }
        else
        {
          ret_val[nfft] = new FrequencyConvertValues() { index = 0, values = new double[0] };
        }
      }

      return ret_val;
    }
    #endregion

    #region ConvertToCustomFrequenciesPercent
    /// <summary>
    /// Averages the same way as ConvertToCustomFrequencies, but each frequency's band is a fixed
    /// ±percent around it and each bin is a rectangle one resolution wide. A frequency's result is
    /// the mean power of the bins inside its band, weighted by how much of each bin lies inside.
    /// </summary>
    public static double[] ConvertToCustomFrequenciesPercent(ReadOnlyCollection<double> customFrequencies, double[] fftValues, double frequencyResolution, bool getValuesIn_dB, double percentFromCenterfrequencies)
    {
      double[] ret_val = new double[customFrequencies.Count];
      double[] savedAreas = new double[customFrequencies.Count];
      double[] fftValues_squared = fftValues.Select(d => d * d).ToArray();
      int isorLength = customFrequencies.Count;
      int fftL = fftValues.Length;

      FrequencyConvertValues[] freqconvvals = makeCustomFrequenciesTablePercent(customFrequencies, fftL, frequencyResolution, percentFromCenterfrequencies);

      for (int nfft = 1; nfft < fftL; nfft++)
      {
        var fcv = freqconvvals[nfft];
        int fcv_i = fcv.index;
        int fcv_i2 = fcv.index + fcv.values.Length;
        for (int i = fcv_i; i < fcv_i2; i++)
        {
          ret_val[i] += fcv.values[i - fcv_i] * fftValues_squared[nfft];
          savedAreas[i] += fcv.values[i - fcv_i];
        }
      }

      if (getValuesIn_dB)
      {
        for (int i = 0; i < ret_val.Length; i++)
        {
          ret_val[i] = AbsSqTodB(ret_val[i] / savedAreas[i], double.MinValue);
        }
      }
      else
      {
        for (int i = 0; i < ret_val.Length; i++)
        {
          ret_val[i] = Math.Sqrt(ret_val[i] / savedAreas[i]);
        }
      }

      return ret_val;
    }
    
    /// <summary>
    /// A bin's weight for a band is their overlap length divided by the resolution, so it runs from
    /// 0 to 1. Example: with res = 10, bin 100 spans 995 to 1005 Hz. At 1 percent, centre 1000 (990
    /// to 1010 Hz) takes weight 1, and centre 1010 (999.9 to 1020.1 Hz) takes (1005 − 999.9)/10 =
    /// 0.51.
    /// </summary>
    private static FrequencyConvertValues[] makeCustomFrequenciesTablePercent(ReadOnlyCollection<double> customFrequencies, int fftL, double frequencyResolution, double percentFromCenterfrequencies)
    {
      int customFrequenciesCount = customFrequencies.Count;
      FrequencyConvertValues[] ret_val = new FrequencyConvertValues[fftL];

      double[] areas_int = new double[fftL];

      for (int nfft = 1; nfft < fftL; nfft++)
      {
        int? beginIndex = null;
        int? endIndex = null;
        double nFreq = nfft * frequencyResolution;
        double nFreqLow = nFreq - frequencyResolution / 2;
        double nFreqHigh = nFreq + frequencyResolution / 2;

        for (int i = 0; i < customFrequenciesCount; i++)
        {
          var CenterFreq = customFrequencies[i];
          // percentFromCenterfrequencies is in percent, so 1 means ±1 % of the centre frequency.
          double CenterFreqHigh = CenterFreq * (1.0 + 0.01 * percentFromCenterfrequencies);
          double CenterFreqLow = CenterFreq * (1.0 - 0.01 * percentFromCenterfrequencies);

          if (CenterFreqLow <= nFreqHigh && CenterFreqHigh >= nFreqLow)
          {
            if (!beginIndex.HasValue) beginIndex = i;
            areas_int[i] = (Math.Min(CenterFreqHigh, nFreqHigh) - Math.Max(CenterFreqLow, nFreqLow)) / frequencyResolution;
          }
          else
          {     
            // Entries the bin misses are set to zero so they cannot carry over from an earlier
            // bin.
            areas_int[i] =0;
            if (beginIndex != null && endIndex == null)
            {
              endIndex = i;
            }
          }
        }

        if (beginIndex.HasValue)
        {
          if (!endIndex.HasValue)
            endIndex = beginIndex;
          double[] a = new double[endIndex.Value - beginIndex.Value + 1];
          for (int i = 0; i < a.Length; i++) a[i] = areas_int[i + beginIndex.Value];
          ret_val[nfft] = new FrequencyConvertValues() { index = beginIndex.Value, values = a };
        }
        else
        {
          ret_val[nfft] = new FrequencyConvertValues() { index = 0, values = new double[0] };
        }
      }

      return ret_val;
    }
    #endregion
    #region power conversion
    /// <summary>
    /// Shifts 1 left by n. C# keeps only the low five bits of the shift count, so Pow2(31) is
    /// int.MinValue and Pow2(32) is 1.
    /// </summary>
    public static int Pow2(int n)
    {
      return 1 << n;
    }

    /// <summary>
    /// converts amplitude to dB
    /// </summary>
    public static double AbsTodB(double abs, double minValue = double.MinValue)
    {
      // Returns 20·log10 of an amplitude. Zero, negative or NaN input becomes minValue before the
      // multiply, so with the default the result overflows to −Infinity.
      return 20.0 * Log10Safe(abs, minValue);
    }

    /// <summary>
    /// converts power to Db
    /// </summary>
    public static double AbsSqTodB(double absSq, double minValue = double.MinValue)
    {
      // Same rule with 10·log10 for power: AbsSqTodB(100) is 20 dB, and AbsSqTodB(0) is −Infinity
      // with the default.
      return 10.0 * Log10Safe(absSq, minValue);
    }

    /// <summary>
    /// converts dB to Amplitude
    /// </summary>
    public static double dBToAbs(double dB)
    {
      // Inverse of AbsTodB: 20 dB gives 10, and −6 dB gives about 0.501.
      return Math.Pow(10.0, dB / 20.0);
    }

    /// <summary>
    /// converts dB to power
    /// </summary>
    public static double dBToAbsSq(double dB)
    {
      // Inverse of AbsSqTodB: 3 dB gives about 1.995.
      return Math.Pow(10.0, dB / 10.0);
    }

    public static double Log10Safe(double abs, double minValue = double.MinValue)
    {
      // The negated test also catches NaN, which compares false against 0.
      if (!(abs > 0.0)) return minValue;
      return Math.Log10(abs);
    }

    /// <summary>
    /// Applies AbsTodB to each element with the default floor, so zeros become −Infinity.
    /// </summary>
    public static double[] AbsTodB(double[] abs)
    {
      double[] res = new double[abs.Length];
      for (int i = 0; i < abs.Length; i++)
      {
        res[i] = AbsTodB(abs[i]);
      }
      return res;
    }

    /// <summary>
    /// Takes log10 of each element. Non-positive entries become double.MinValue itself, not a
    /// scaled value.
    /// </summary>
    public static double[] Log10(double[] freqs)
    {
      double[] res = new double[freqs.Length];
      for (int i = 0; i < freqs.Length; i++)
      {
        res[i] = Log10Safe(freqs[i]);
      }
      return res;
    }

    #endregion

    #region math shortcuts
    /// <summary>
    /// Reciprocal of ln 2, so that Log2 costs one multiply after Math.Log.
    /// </summary>
    private static readonly double log2inv = 1.0 / Math.Log(2.0);

    public static bool IsPowerOfTwo(int x)
    {
      // x & (x − 1) clears the lowest set bit and is zero only when a single bit is set: 8 & 7 =
      // 0, while 12 & 11 = 8. Zero and negative values give false.
      return x > 0 && (x & (x - 1)) == 0;
    }

    public static int Log2IntFloor(int x)
    {
      // Halves recursively and counts the steps: 5 gives 1 + Log2IntFloor(2) = 2. Values below 2,
      // including negatives, give 0.
      if ((x >= 2))
      {
        if (x == 2) return 1;
        return 1 + Log2IntFloor(x >> 1);
      }
      return 0;
    }

    public static int Log2IntCeil(int x)
    {
      // Returns the smallest i with 2^i ≥ x: 5 gives 3, and 8 also gives 3. Values below 2 give 0.
      if ((x >= 2))
      {
        int i = 0;
        while ((1 << i) < x) i++;
        return i;
      }
      return 0;
    }

    public static double Log2(double x)
    {
      return log2inv * Math.Log(x);
    }

    public static int Pow10(int n)
    {
      // Multiplies by 10 recursively, and any n ≤ 0 gives 1. Pow10Neg handles negative exponents.
      return ((n <= 0) ? 1 : (10 * Pow10(n - 1)));
    }

    public static double Pow(double x, int n)
    {
      // Multiplies x by itself n times recursively; any n ≤ 0 gives 1.0.
      return ((n <= 0) ? 1.0 : (x * Pow(x, n - 1)));
    }


    public static double Square(double x)
    {
      return (x * x);
    }

    public static double AbsSquare(Complex z)
    {
      // Returns |z|² without the square root that Complex.Magnitude takes.
      return (z.Real * z.Real + z.Imaginary * z.Imaginary);
    }

    public static double Norm_dB(Complex z)
    {
      return AbsSqTodB(DspLib.AbsSquare(z));
    }

    /// <summary>
    /// Zero counts as positive and gives 1.
    /// </summary>
    public static int Sign(int x)
    {
      return x >= 0 ? 1 : -1;
    }

    /// <summary>
    /// Zero and NaN give 1, because neither compares below 0.
    /// </summary>
    public static double Sign(double x)
    {
      return x < 0 ? -1 : 1;
    }

    /// <summary>
    /// Returns 10^n for either sign of n: −2 gives 1/100 = 0.01.
    /// </summary>
    public static double Pow10Neg(int n)
    {
      return ((n >= 0) ? Pow10(n) : 1.0 / Pow10(-n));
    }
    #endregion

    #region algorithms
    /// <summary>
    /// performes FFT. Data length has to be power of two. Real part is taken from time domain. 
    /// Complex part is set to zero. Units are sqrt(Power). Normal frequency resolution is 2 * (fftL/2 -1)
    /// </summary>
    public static void FFTPow2TimeToAbsFreq(double[] datain, double[] freq, ITimeWindow fftwindow, bool normalize = true)
    {
      int dataSize = datain.Length;
      int fftL = dataSize / 2;
      // Only the input length must be a power of two. freq needs at least dataSize/2 entries, and
      // if it has one more, that slot receives the Nyquist magnitude.
      if (!IsPowerOfTwo(dataSize))
      {
        throw new ArgumentException("FFTPow2TimeToAbsFreq failed: Array Length is not a power of 2: " + dataSize.ToString());
      }
      if ((freq.Length < fftL))
      {
        throw new ArgumentException(string.Concat("FFTPow2TimeToAbsFreq failed: Frequency array is to short: ", freq.Length.ToString()));
      }
      // A copy is windowed and transformed in place, so datain is left unchanged.
      double[] data = new double[dataSize];

      if (fftwindow != null)
      {
        for (int i = 0; i < dataSize; i++)
        {
          // A window's Amplitude returns 0 past its own Length, so a window shorter than the data
          // zeroes the tail.
          data[i] = datain[i] * fftwindow.Amplitude(i);
        }
      }
      else
      {
        for (int i = 0; i < dataSize; i++)
        {
          data[i] = datain[i];
        }
      }

      DspLibNr.FFTPow2(data, 1);
      // Scales by √2/N. If the transform's peak for a sine of amplitude A is A·N/2, this yields
      // A/√2, the sine's RMS.
      double factor = normalize ? (Math.Sqrt(2) / dataSize) : 1;
      for (int n = 0; n < fftL; n++)
      {
        // The code reads the pair (2n, 2n + 1) as the real and imaginary parts of bin n.
        freq[n] = factor * Math.Sqrt(Square(data[2 * n]) + Square(data[2 * n + 1]));
      }
      // Bin 0 is overwritten from data[0] alone, because the code reads data[1] as the real value
      // of bin fftL rather than as bin 0's imaginary part.
      freq[0] = factor * Math.Abs(data[0]);
      if (freq.Length > fftL)
      {
        freq[fftL] = factor * Math.Abs(data[1]);
      }
    }

    /// <summary>
    /// performes FFT. Data length has to be power of two. Real part is taken from time domain. 
    /// Complex part is set to zero. Units are sqrt(Power). Normal frequency resolution is 2 * (fftL/2 -1)
    /// </summary>
    public static void FFTPow2TimeToAbsFreq(float[] datain, double[] freq, ITimeWindow fftwindow, bool normalize = true)
    {
      // Float overload of the routine above, with the window test folded into one loop. Samples
      // are widened to double before the transform, so the output scaling is the same.
      int dataSize = datain.Length;
      int fftL = dataSize / 2;
      if (!IsPowerOfTwo(dataSize))
      {
        throw new ArgumentException("FFTPow2TimeToAbsFreq failed: Array Length is not a power of 2: " + dataSize.ToString());
      }
      if ((freq.Length < fftL))
      {
        throw new ArgumentException(string.Concat("FFTPow2TimeToAbsFreq failed: Frequency array is to short: ", freq.Length.ToString()));
      }
      double[] data = new double[dataSize];

      for (int i = 0; i < dataSize; i++)
      {
        data[i] = fftwindow != null ? datain[i] * fftwindow.Amplitude(i) : datain[i];
      }

      DspLibNr.FFTPow2(data, 1);
      double factor = normalize ? (Math.Sqrt(2) / dataSize) : 1;
      for (int n = 0; n < fftL; n++)
      {
        freq[n] = factor * Math.Sqrt(Square(data[2 * n]) + Square(data[2 * n + 1]));
      }
      freq[0] = factor * Math.Abs(data[0]);
      if (freq.Length > fftL)
      {
        freq[fftL] = factor * Math.Abs(data[1]);
      }
    }

    /// <summary>
    /// performes complex FFT. Length of x has to be a power of two.
    /// </summary>
    public static Complex[] FFTPow2Complex(Complex[] x, bool inverse)
    {
      // Interleaves real and imaginary parts into one array of 2N doubles for the in-place
      // transform. The second argument is 1 for forward and 0 for inverse, as every call in this
      // class uses it.
      int fftL = x.Length;
      int M = 2 * fftL;
      if (!IsPowerOfTwo(fftL))
      {
        throw new ArgumentException("FFTPow2Complex failed: Array Length is not a power of 2: " + fftL.ToString());
      }
      double[] data = new double[M];
      for (int n = 0; n < fftL; n++)
      {
        data[2 * n] = Convert.ToDouble(x[n].Real);
        data[2 * n + 1] = Convert.ToDouble(x[n].Imaginary);
      }
      DspLibNr.FFTPow2(data, inverse ? 0 : 1);
      // Forward results are divided by N, since 2/M = 1/N (N = 8 gives 0.125); inverse results are
      // returned unscaled.
      double scale = inverse ? 1.0 : (2.0 / M);
      Complex[] f = new Complex[fftL];
      for (int n = 0; n < fftL; n++)
      {
        f[n] = new Complex(scale * data[2 * n], scale * data[2 * n + 1]);
      }
      return f;
    }

    /// <summary>
    /// performes complex FFT. Length of the input arrays has to be a power of two.
    /// </summary>
    public static void FFTPow2Complex<T>(T[] in_real, T[] in_imag, out double[] out_real, out double[] out_imag, bool inverse)
    {
      int fftL = in_real.Length;
      int M = 2 * fftL;
      if (!IsPowerOfTwo(fftL))
      {
        throw new ArgumentException("FFTPow2Complex failed: Array Length is not a power of 2: " + fftL.ToString());
      }
      double[] data = new double[M];
      for (int n = 0; n < fftL; n++)
      {
        data[2 * n] = Convert.ToDouble(in_real[n]);
        data[2 * n + 1] = Convert.ToDouble(in_imag[n]);
      }
      DspLibNr.FFTPow2(data, inverse ? 0 : 1);
      double scale = inverse ? 1.0 : (2.0 / M);
      out_real = new double[fftL];
      out_imag = new double[fftL];
      for (int n = 0; n < fftL; n++)
      {
        out_real[n] = scale * data[2 * n];
        out_imag[n] = scale * data[2 * n + 1];
      }
    }

    /// <summary>
    /// performes inverse FFT. If 'normalize' is false, response can be altered by using apply responseToFftL
    /// </summary>
    public static void FFTPow2FreqRealToTime(double[] freq, double[] data, bool normalize = true, bool timeCentered = true)
    {
      // Takes a real, zero-phase spectrum and fills the packed array the transform reads: real
      // parts scaled by √2, imaginary parts set to 0, and Nyquist placed in data[1]. freq needs at
      // least DataL/2 entries.
      int DataL = data.Length;
      int freqL = DataL / 2;
      if (!IsPowerOfTwo(DataL))
      {
        throw new ArgumentException("FFTPow2FreqRealToTime: data size not a power of 2");
      }
      // Negating every odd bin multiplies bin n by (−1)^n, which shifts the time signal by half
      // the buffer. A zero-phase response therefore comes out centred at DataL/2 instead of
      // wrapped around sample 0.
      if (timeCentered)
      {
        for (int n = 0; n < freqL; n++)
        {
          if (n % 2 == 0)
          {
            data[2 * n] = SQRT2 * freq[n];
            data[2 * n + 1] = 0.0;
          }
          else
          {
            data[2 * n] = -SQRT2 * freq[n];
            data[2 * n + 1] = 0.0;
          }
        }
      }
      else
      {
        for (int n = 0; n < freqL; n++)
        {
          data[2 * n] = SQRT2 * freq[n];
          data[2 * n + 1] = 0.0;
        }
      }
      // Written after the loop because data[1] is bin 0's imaginary slot. When freq has only
      // DataL/2 values, its last bin stands in for Nyquist.
      data[1] = freq.Length > freqL ? SQRT2 * freq[freqL] : SQRT2 * freq[freqL - 1];
      DspLibNr.FFTPow2(data, 0);
      // The √2/N scaling happens only when normalize is false; with normalize true the output
      // keeps the transform's raw scale.
      if (!normalize)
      {
        double scale = Math.Sqrt(2) / DataL;
        for (int n = 0; n < DataL; n++)
        {
          data[n] *= scale;
        }
      }
    }

    /// <summary>
    /// Windowed real FFT returning fftL + 1 complex bins, from DC through Nyquist. The imaginary
    /// part is negated on the way out, flipping the sign convention of the raw transform, and
    /// FFTPow2FrequencyToTime negates it back. A null window means no weighting, and the input is
    /// cloned so it is not changed.
    /// </summary>
    public static Complex[] FFTPow2TimeToFrequency(double[] data, ITimeWindow fftwindow = null, bool normalize = true)
    {
      int dataSize = data.Length;
      if (!IsPowerOfTwo(dataSize))
      {
        throw new ArgumentException("FFTPow2TimeToFrequency: Length of data must be a power of 2 (was " + dataSize + ")");
      }
      int fftL = dataSize / 2;
      double[] work;
      if (fftwindow == null)
      {
        work = data.Clone() as double[];
      }
      else
      {
        work = new double[dataSize];
        for (int i = 0; i < dataSize; i++)
        {
          work[i] = fftwindow.Amplitude(i) * data[i];
        }
      }
      DspLibNr.FFTPow2(work, 1);
      Complex[] freq = new Complex[fftL + 1];
      for (int n = 0; n < fftL; n++)
      {
        freq[n] = new Complex(work[2 * n], -work[2 * n + 1]);
      }
      if (normalize)
      {
        // Uses the same √2/N scaling as FFTPow2TimeToAbsFreq.
        double scale = SQRT2 / dataSize;
        for (int n = 0; n < fftL; n++)
        {
          freq[n] *= scale;
        }
      }
      // Must run before the next line. The packed data[1] arrives as bin 0's negated imaginary
      // part, so negating it again recovers the Nyquist value, already scaled; bin 0 then keeps
      // only its real part. Swapping the two lines would lose the Nyquist value.
      freq[fftL] = -freq[0].Imaginary;
      freq[0] = freq[0].Real;
      return freq;
    }

    /// <summary>
    /// Same transform applied to the L samples starting at offset. Positions outside data count as
    /// zero, so a negative offset pads the front: offset −2 with L = 8 gives two zeros and then
    /// data[0..5]. Window weights are indexed from the start of the segment.
    /// </summary>
    public static Complex[] FFTPow2TimeToFrequency(double[] data, int offset, int L, ITimeWindow fftwindow = null, bool normalize = true)
    {
      if (!IsPowerOfTwo(L))
      {
        throw new ArgumentException("FFTPow2TimeToFrequency: Length of data must be a power of 2 (was " + L + ")");
      }
      int fftL = L / 2;
      double[] work = new double[L];
      if (fftwindow == null)
      {
        for (int i = 0; i < L; i++)
        {
          work[i] = i + offset < 0 || i + offset >= data.Length ? 0 : data[i + offset];
        }
      }
      else
      {
        for (int i = 0; i < L; i++)
        {
          work[i] = i + offset < 0 || i + offset >= data.Length ? 0 : fftwindow.Amplitude(i) * data[i + offset];
        }
      }
      DspLibNr.FFTPow2(work, 1);
      Complex[] freq = new Complex[fftL + 1];
      for (int n = 0; n < fftL; n++)
      {
        freq[n] = new Complex(work[2 * n], -work[2 * n + 1]);
      }
      if (normalize)
      {
        double scale = SQRT2 / L;
        for (int n = 0; n < fftL; n++)
        {
          freq[n] *= scale;
        }
      }
      freq[fftL] = -freq[0].Imaginary;
      freq[0] = freq[0].Real;
      return freq;
    }

    /// <summary>
    /// Inverse of FFTPow2TimeToFrequency. The length is rounded down to even, so 513 bins (fftL +
    /// 1) give 1024 samples with bin 512 as Nyquist. Passing 512 bins also gives 1024 samples, but
    /// bin 511 is reused as Nyquist.
    /// </summary>
    public static double[] FFTPow2FrequencyToTime(Complex[] freq, bool normalize = true)
    {
      int freqL = freq.Length / 2 * 2;
      int dataSize = freqL * 2;
      if (!IsPowerOfTwo(dataSize))
      {
        throw new ArgumentException("FFTPow2FrequencyToTime: Length of data must be a power of 2 (was " + dataSize + ")");
      }
      double[] data = new double[dataSize];
      data[0] = SQRT2 * freq[0].Real;
      data[1] = freq.Length > freqL ? SQRT2 * freq[freqL].Real : SQRT2 * freq[freqL - 1].Real;
      for (int n = 2; n < dataSize; n++)
      {
        // Even slots take real parts and odd slots take negated imaginary parts, undoing the
        // negation in FFTPow2TimeToFrequency. Every value is scaled by √2.
        data[n] = n % 2 == 0 ? SQRT2 * freq[n / 2].Real : -SQRT2 * freq[n / 2].Imaginary;
      }
      // As in FFTPow2FreqRealToTime, the extra √2/N factor applies only when normalize is false,
      // and here it is applied before the transform.
      if (!normalize)
      {
        double scale = SQRT2 / dataSize;
        for (int n = 0; n < dataSize; n++)
        {
          data[n] *= scale;
        }
      }
      DspLibNr.FFTPow2(data, 0);
      return data;
    }

    /// <summary>
    /// Applies a raised-cosine taper in place. Bins up to start are kept and bins from start +
    /// length on are zeroed. Bins in between are multiplied by 0.5 + 0.5·cos(π(n − start)/length),
    /// which falls from 1 to 0. With start = 100 and length = 20, bin 110 is halved.
    /// </summary>
    public static void LowPassFrequencies(Complex[] freq, double start, double length)
    {
      double end = start + length;
      double factor = PI / length;
      for (int n = 0; n < freq.Length; n++)
      {
        if (n >= end)
        {
          freq[n] = 0;
        }
        else if (n > start)
        {
          freq[n] *= 0.5 + 0.5 * Math.Cos((n - start) * factor);
        }
      }
    }

    /// <summary>
    /// Mirror of LowPassFrequencies: bins at or below start − length are zeroed and bins from start
    /// on are kept. The gain in between rises through 0.5 at start − length/2.
    /// </summary>
    public static void HighPassFrequencies(Complex[] freq, double start, double length)
    {
      double begin = start - length;
      double factor = PI / length;
      for (int n = 0; n < freq.Length; n++)
      {
        if (n <= begin)
        {
          freq[n] = 0;
        }
        else if (n < start)
        {
          freq[n] *= 0.5 + 0.5 * Math.Cos((start - n) * factor);
        }
      }
    }

    #endregion


    #region extract parameters from signals and data

    /// <summary>
    /// Multiplies the resolution by FindMainIndex's fractional peak index, so the result can fall
    /// between bins.
    /// </summary>
    public static double FindMainFrequency(double frequencyResolution, ReadOnlyCollection<double> values)
    {
      double index = FindMainIndex(values);
      return index * frequencyResolution;
    }

    /// <summary>
    /// Result bundle: Frequency in the units of the resolution, ThdN in percent, and Amplitude as
    /// computed by CalPureToneAnalyze.
    /// </summary>
    public class PureToneAnalyzation
    {
      public double Frequency;
      public double ThdN;
      public double Amplitude;

      public PureToneAnalyzation(double frequency, double thdN, double amplitude)
      {
        this.Frequency = frequency;
        this.ThdN = thdN;
        this.Amplitude = amplitude;
      }
    }

    /// <summary>
    /// The peak index is found once and reused, so the frequency and the THD+N window share one
    /// centre.
    /// </summary>
    public static PureToneAnalyzation FindPureToneAnalyzation(double frequencyResolution, IList<double> values)
    {
      double mainIndex = FindMainIndex(values);
      double mainFrequency = mainIndex * frequencyResolution;
      double thdn;
      double amp;
      CalPureToneAnalyze(values, mainIndex, out thdn, out amp);
      return new PureToneAnalyzation(mainFrequency, thdn, amp);
    }

    /// <summary>
    /// Finds the largest bin, then returns the power-weighted centroid of the bins within ±max(2,
    /// index/3) of it, clipped to the array. A peak at 30 uses bins 20 to 40; bins 29, 30 and 31
    /// holding 1, 2 and 1 with all others zero give (29 + 120 + 31)/6 = 30. maxV starts at −1, so
    /// values that are all below −1 leave index at 0. If every value in the window is zero the
    /// result is 0/0, which is NaN.
    /// </summary>
    public static double FindMainIndex(IList<double> values)
    {
      double maxV = -1;
      int index = 0;
      int N = values.Count;
      for (int n = 0; n < N; n++)
      {
        if (values[n] > maxV)
        {
          maxV = values[n];
          index = n;
        }
      }
      int NN = index / 3;
      if (NN < 2) NN = 2;
      int Nmin = index - NN;
      int Nmax = index + NN;
      if (Nmin < 0) Nmin = 0;
      if (Nmax >= N) Nmax = N - 1;
      double power = 0, power2 = 0;

      for (int n = Nmin; n <= Nmax; n++)
      {
        double val = values[n];
        double p = val * val;
        power += p;
        power2 += p * n;
      }
      return power2 / power;
    }

    /// <summary>
    /// Rounds the peak index, then counts bins within ±max(1, index/2) of it as the tone and every
    /// other bin, DC included, as noise and distortion. ThdN is 100·sqrt(outside power / total
    /// power), in percent. Amplitude is √2·sqrt(tone power), the factor that turns an RMS value
    /// into a sine's peak. A peak at 40 treats bins 20 to 60 as the tone, and a silent spectrum
    /// gives 0 for both results.
    /// </summary>
    private static void CalPureToneAnalyze(IList<double> values, double mainIndex, out double thdn, out double amp)
    {
      int N = values.Count;
      int index = (int)(mainIndex + 0.5);
      int NN = index / 2;
      if (NN < 1) NN = 1;
      int Nmin = index - NN;
      int Nmax = index + NN;
      if (Nmin < 0) Nmin = 0;
      if (Nmax >= N) Nmax = N - 1;
      double power = 0;
      double powerTotal = 0;
      double powerMain = 0;
      for (int n = 0; n < N; n++)
      {
        double val = values[n];
        double p = val * val;

        if ((n < Nmin) || (n > Nmax))
          power += p;
        else
          powerMain += p;

        powerTotal += p;
      }
      if (powerTotal == 0)
      {
        thdn = 0;
        amp = 0;
      }
      else
      {
        thdn = 100 * Math.Sqrt(power / powerTotal);
        amp = SQRT2 * Math.Sqrt(powerMain);
      }
    }

    /// <summary>
    /// Channel 1 selects Ch1Fft; any other value selects Ch2Fft.
    /// </summary>
    public static PureToneAnalyzation FindPureToneAnalyzation(FftData fftData, int channel)
    {
      double[] values = (channel == 1) ? fftData.Ch1Fft : fftData.Ch2Fft;
      return FindPureToneAnalyzation(fftData.FrequencyResolution, new ReadOnlyCollection<double>(values));
    }

    #endregion


    #region input signal analysis

    /// <summary>
    /// Root of the sum of squares. Unlike RMS it does not divide by the count, so an empty array
    /// gives 0.
    /// </summary>
    public static double RSS(double[] x)
    {
      double v = 0;
      foreach (double a in x) v += a * a;
      return Math.Sqrt(v);
    }

    /// <summary>
    /// An empty array gives sqrt(0/0), which is NaN.
    /// </summary>
    public static double RMS(double[] x)
    {
      double v = 0;
      foreach (double a in x) v += a * a;
      return Math.Sqrt(v / x.Length);
    }
    #endregion

    #region one dimensional interpolation/ extrapolations

    /// <summary>
    /// Positions outside xa's range are clamped to the end values, and positions inside are handed
    /// to DspLibNr.LinearSplint. The clamping compares only against the first and last xa, so xa is
    /// taken to be ascending.
    /// </summary>
    public static double LinearInterpolation(IList<double> xa, IList<double> ya, double x)
    {
      if (x <= xa[0]) return ya[0];
      if (x >= xa[xa.Count - 1]) return ya[xa.Count - 1];
      return DspLibNr.LinearSplint(xa, ya, x);
    }

    public static Complex LinearInterpolationComplex(IList<double> xa, IList<Complex> ya, double x)
    {
      if (x <= xa[0]) return ya[0];
      if (x >= xa[xa.Count - 1]) return ya[xa.Count - 1];
      return DspLibNr.LinearSplint(xa, ya, x);
    }

    /// <summary>
    /// Here the position is a fractional index into ya: 2.5 lies between ya[2] and ya[3]. Indices
    /// outside 0 to Count − 1 are clamped to the end values.
    /// </summary>
    public static double LinearInterpolation(IList<double> ya, double index)
    {
      if (index <= 0) return ya[0];
      if (index >= ya.Count - 1) return ya[ya.Count - 1];
      return DspLibNr.LinearSplint(ya, index);
    }

    public static Complex LinearInterpolationComplex(IList<Complex> ya, double index)
    {
      if (index <= 0) return ya[0];
      if (index >= ya.Count - 1) return ya[ya.Count - 1];
      return DspLibNr.LinearSplint(ya, index);
    }

    /// <summary>
    /// Item1 holds the x values and Item2 the y values.
    /// </summary>
    public static double LinearInterpolation(Tuple<double[], double[]> xy, double x)
    {
      return LinearInterpolation(xy.Item1, xy.Item2, x);
    }

    #endregion

    #region time windows

    /// <summary>
    /// Weights are 1 inside the window and 0 outside. Rms is fixed at 1 and Amplitude ignores
    /// CorrectForRms, so the flag changes nothing even though it starts true.
    /// </summary>
    public class RectangularTimeWindow : ITimeWindow
    {
      public RectangularTimeWindow(int length)
      {
        Length = length;
        CorrectForRms = true;
      }

      public int Length { get; set; }

      public double Amplitude(int n)
      {
        return n < 0 || n >= Length ? 0 : 1;
      }

      public TimeWindowType Type
      {
        get { return TimeWindowType.Rectangular; }
      }

      public int Overlap
      {
        get { return 0; }
      }

      public double Rms
      {
        get { return 1; }
      }

      public bool CorrectForRms { get; set; }
    }

    /// <summary>
    /// Base for windows that compute their weights lazily. The first Amplitude or Rms call after
    /// construction or a Length change fills two tables, raw weights and weights divided by Rms,
    /// and later calls read them. Subclasses supply CalculateAmplitude, Type and Overlap. A
    /// subclass whose shape depends on a setting must set needToCalculateAmplitudes when that
    /// setting changes, as TukeyTimeWindow does.
    /// </summary>
    public abstract class TimeWindowBase : ITimeWindow
    {
      public TimeWindowBase(int length, bool correctForRms = false)
      {
        this.length = length;
        this.CorrectForRms = correctForRms;
      }


      public double Amplitude(int n)
      {
        // Out-of-range indices return 0 without building the tables.
        if (n < 0 || n >= this.Length) return 0;
        if (needToCalculateAmplitudes)
          calculateAmplitudes();

        return CorrectForRms ? amplitudesRmsCorr[n] : amplitudes[n];
      }

      public bool CorrectForRms { get; set; }

      private double[] amplitudes;
      private double[] amplitudesRmsCorr;

      private int length = -1;
      public int Length
      {
        get { return length; }
        set
        {
          // Setting the same length again keeps the cached tables.
          if (length != value)
          {
            length = value;
            needToCalculateAmplitudes = true;
          }
        }
      }
      protected bool needToCalculateAmplitudes = true;

      protected void calculateAmplitudes()
      {
        this.amplitudes = new double[this.Length];
        double second_rms_v = 0;
        for (int n = 0; n < this.Length; n++)
        {
          double v = CalculateAmplitude(n);
          amplitudes[n] = v;
          second_rms_v += v * v;
        }
        // Rms is the root of the mean square of the raw weights. For a long Hann window the mean
        // square is about 0.375, so Rms ≈ 0.612 and the corrected peak is about 1.63. A Length of
        // 0 gives an Rms of NaN.
        this.rms = Math.Sqrt(second_rms_v / Length);

        this.amplitudesRmsCorr = new double[this.Length];
        for (int n = 0; n < this.Length; n++)
        {
          amplitudesRmsCorr[n] = amplitudes[n] / rms;
        }
        // Cleared last, so the tables are marked valid only once both are filled.
        needToCalculateAmplitudes = false;
      }

      protected abstract double CalculateAmplitude(int n);
      public abstract TimeWindowType Type { get; }
      public abstract int Overlap { get; }

      private double rms = -1;
      public double Rms
      {
        get
        {
          // rms starts at −1, meaning "not computed yet".
          if (rms == -1 || needToCalculateAmplitudes) calculateAmplitudes();
          return this.rms;
        }
      }
    }

    /// <summary>
    /// Sum-of-cosines window w(n) = c0 + Σ c_i·cos(2π·i·n/(L − 1)), symmetric and reaching both
    /// ends at n = 0 and n = L − 1. At the centre cos(iπ) = (−1)^i, so the peak is Σ c_i·(−1)^i
    /// over the signed coefficients; for Hann that is 0.5 + 0.5 = 1. Overlap is the given fraction
    /// of Length.
    /// </summary>
    public class CosineTermsWindow : TimeWindowBase, ITimeWindow
    {
      public CosineTermsWindow(int length, IList<double> cofficients, double overlapFraction, TimeWindowType type)
        : base(length)
      {
        // The coefficients are copied, so later changes to the caller's list do not affect the
        // window.
        this.c = cofficients.ToArray();
        this.overlapFraction = overlapFraction;
        this.type = type;
      }

      private double[] c;

      protected override double CalculateAmplitude(int n)
      {
        double cos_comp = TWOPI / (this.Length - 1);
        double v = c[0];
        for (int i = 1; i < c.Length; i++)
        {
          v += c[i] * Math.Cos(i * cos_comp * n);
        }
        return v;
      }

      public override TimeWindowType Type
      {
        get { return this.type; }
      }

      private double overlapFraction;
      public override int Overlap
      {
        // Convert.ToInt32 rounds half to even, so a fraction of 0.5 with Length 1025 gives 512.
        get { return Convert.ToInt32(this.overlapFraction * Length); }
      }

      private TimeWindowType type;
    }

    /// <summary>
    /// Computes 0.54 − 0.46·cos, which ends at 0.08 and peaks at 1.
    /// </summary>
    public class HammingTimeWindow : CosineTermsWindow
    {
      public HammingTimeWindow(int length)
        : base(length, new List<double>() { 0.54, -0.46 }, 0.50, TimeWindowType.Hamming)
      {
      }
    }

    /// <summary>
    /// Computes 0.5 − 0.5·cos, which is 0 at both ends and 1 in the middle. For L = 5, w(2) = 0.5 −
    /// 0.5·cos(π) = 1.
    /// </summary>
    public class HannTimeWindow : CosineTermsWindow, ITimeWindow
    {
      public HannTimeWindow(int length)
        : base(length, new List<double>() { 0.50, -0.5 }, 0.50, TimeWindowType.Hann)
      {
      }
    }

    /// <summary>
    /// The three terms sum to 0 at the ends (0.4200005 − 0.5 + 0.0799995) and to 1 at the centre.
    /// </summary>
    public class BlackmanTimeWindow : CosineTermsWindow, ITimeWindow
    {
      private const double alpha = 0.159999;
      private const double a0 = 0.4200005;
      private const double a1 = 0.5;
      private const double a2 = 0.0799995;
      public BlackmanTimeWindow(int length)
        : base(length, new List<double>() { a0, -a1, a2 }, 0.50, TimeWindowType.Blackman)
      {
      }
    }

    /// <summary>
    /// The signed terms sum to 1 at the centre and to about 0.0021 at the ends.
    /// </summary>
    public class BlackmanHarrisTimeWindow : CosineTermsWindow, ITimeWindow
    {
      private const double a0 = 0.3644694;
      private const double a1 = 0.48829;
      private const double a2 = 0.1365995;
      private const double a3 = 0.0106411;

      public BlackmanHarrisTimeWindow(int length)
        : base(length, new List<double>() { a0, -a1, a2, -a3 }, 0.50, TimeWindowType.BlackmanHarris)
      {
      }
    }

    /// <summary>
    /// The coefficients are not normalised: the centre value is 1 + 1.933 + 1.286 + 0.388 + 0.0322
    /// = 4.6392, so raw amplitudes exceed 1 unless CorrectForRms is set.
    /// </summary>
    public class FlatTopTimeWindow : CosineTermsWindow, ITimeWindow
    {
      private const double a0 = 1.0;
      private const double a1 = 1.933;
      private const double a2 = 1.286;
      private const double a3 = 0.388;
      private const double a4 = 0.0322;

      public FlatTopTimeWindow(int length)
        : base(length, new List<double>() { a0, -a1, a2, -a3, a4 }, 0.50, TimeWindowType.FlatTop)
      {
      }
    }

    /// <summary>
    /// The terms 0.3125, 0.46875, 0.1875 and 0.03125 give exactly 0 at the ends and 1 at the
    /// centre.
    /// </summary>
    public class Nuttall4TimeWindow : CosineTermsWindow, ITimeWindow
    {
      private const double a0 = 0.3125;
      private const double a1 = 0.46875;
      private const double a2 = 0.1875;
      private const double a3 = 0.03125;

      public Nuttall4TimeWindow(int length)
        : base(length, new List<double>() { a0, -a1, a2, -a3 }, 0.50, TimeWindowType.Nuttall4)
      {
      }
    }

    /// <summary>
    /// Five fixed cosine coefficients with half-length overlap, evaluated like the other cosine
    /// windows.
    /// </summary>
    public class Kaiser15TimeWindow : CosineTermsWindow, ITimeWindow
    {
      public Kaiser15TimeWindow(int length)
        : base(length, new List<double>() { 0.3208221983760037, -0.4704954799694064, 0.17788363766266327, -0.029502115935457884, 0.001296568056468766 }, 0.5, TimeWindowType.None)
      {
      }
    }

    /// <summary>
    /// Welch (parabolic) window, zero at both ends: w(n) = 1 − ((2n/(L−1)) − 1)².
    /// </summary>
    public class WelchTimeWindow : TimeWindowBase, ITimeWindow
    {
      public WelchTimeWindow(int length)
        : base(length)
      {
      }

      /// <summary>
      /// x maps n = 0 … L − 1 onto −1 … 1, so the window is 0 at both ends and 1 at the centre. For
      /// L = 5, w(1) = 1 − 0.25 = 0.75.
      /// </summary>
      protected override double CalculateAmplitude(int n)
      {
        double x = 2.0 * n / (Length - 1) - 1;
        return 1 - x * x;
      }

      public override TimeWindowType Type
      {
        get { return TimeWindowType.Welch0; }
      }

      public override int Overlap
      {
        // Integer division, so a Length of 1025 gives 512.
        get { return Length / 2; }
      }
    }

    /// <summary>
    /// Kaiser window of shape factor beta: w(n) = I0(beta·√(1 − x²)) / I0(beta), x = 2n/(L−1) − 1.
    /// Kaiser09 is beta = 9 (Kaiser15TimeWindow above approximates beta = 15 by cosine terms).
    /// </summary>
    public class KaiserTimeWindow : TimeWindowBase, ITimeWindow
    {
      private readonly double beta;
      private readonly TimeWindowType type;

      public KaiserTimeWindow(int length, double beta, TimeWindowType type)
        : base(length)
      {
        this.beta = beta;
        this.type = type;
      }

      /// <summary>
      /// At the ends x = ±1 and the value is 1/I0(beta), about 0.000914 for beta 9; the centre
      /// gives 1.
      /// </summary>
      protected override double CalculateAmplitude(int n)
      {
        double x = 2.0 * n / (Length - 1) - 1;
        return BesselI0(beta * Math.Sqrt(1 - x * x)) / BesselI0(beta);
      }

      // Power series of the modified Bessel function of the first kind, order 0.
      private static double BesselI0(double x)
      {
        // Each term is the previous one times (x/2k)², which builds (x/2)^(2k)/(k!)². The loop
        // stops once a term falls below 1e−16 of the sum. For x = 0 the first term is already 0,
        // and the result is 1.
        double sum = 1, term = 1;
        for (int k = 1; term > 1e-16 * sum; k++)
        {
          term *= (x / (2 * k)) * (x / (2 * k));
          sum += term;
        }
        return sum;
      }

      public override TimeWindowType Type
      {
        get { return type; }
      }

      public override int Overlap
      {
        get { return Length / 2; }
      }
    }

    /// <summary>
    /// Flat-topped window whose outer alpha fraction, split between both ends, is a raised cosine;
    /// alpha is the tapered fraction of the length.
    /// </summary>
    public class TukeyTimeWindow : TimeWindowBase, ITimeWindow
    {
      private double alpha = 0.5;
      public TukeyTimeWindow(int length, double alpha = 0.5)
        : base(length)
      {
        this.alpha = alpha;
      }

      /// <summary>
      /// Takes alpha from parameters[0], while null or empty parameters keep the default of 0.5.
      /// ConstructTimeWindow uses this overload.
      /// </summary>
      public TukeyTimeWindow(int length, double[] parameters)
        : base(length)
      {
        if (parameters != null && parameters.Length > 0)
        {
          alpha = parameters[0];
        }
      }

      public double Alpha
      {
        get { return alpha; }
        // Changing alpha marks the cached weights stale, so the next Amplitude call rebuilds them.
        set
        {
          if (alpha != value)
          {
            alpha = value;
            this.needToCalculateAmplitudes = true;
          }
        }
      }

      /// <summary>
      /// L1 ends the rising cosine and L2 starts the falling one. For L = 101 and alpha = 0.5, L1 =
      /// 25 and L2 = 75. Then n = 0 gives 0, n = 25 and n = 50 give 1, and n = 100 gives 0, since
      /// nnn − 2/alpha + 1 = 4 − 4 + 1 = 1 and cos(π) = −1.
      /// </summary>
      protected override double CalculateAmplitude(int n)
      {
        double L1 = alpha * (Length - 1) / 2;
        double L2 = (Length - 1) * (1 - alpha / 2);

        double nnn = 2.0 * n / (alpha * (Length - 1));
        if (n <= L1)
        {
          return 0.5 * (1 + Math.Cos(PI * (nnn - 1)));
        }
        if (n <= L2)
        {
          return 1;
        }
        return 0.5 * (1 + Math.Cos(PI * (nnn - 2 / alpha + 1)));
      }

      public override TimeWindowType Type
      {
        get { return TimeWindowType.Tukey; }
      }

      public override int Overlap
      {
        // The length of one taper, truncated: 25 for L = 101 and alpha = 0.5.
        get { return (int)(alpha * (Length - 1) / 2); }
      }
    }

    #endregion
  }
}
