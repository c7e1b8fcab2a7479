/*
 * Produces randomized demo loudness-scaling data for a left and a right ear and answers scores
 * from it as if a measurement were running. Each ear's data is built on first read: for seven
 * frequencies a curve is fitted through four shifted anchor points, sampled at ten levels, rounded
 * to a step of 5 and sometimes moved one step. GetNextFreqAndLevel walks the same frequency and
 * level grid, levels first. GetScore reads back the stored loudness for a side, frequency and
 * level and maps it to a score. ClearCurrentDemoData makes the next read build new random data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using BriteMex.LoudnessScaling.DataUtil;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Logic.LoudnessScaling
{
  public static class DemoData
  {
    /// <summary>Gets the current, static demo data left.</summary>
    /// <value>Some <see cref="LoudnessScalingData">loudness scaling data</see>, created on first access.</value>
    public static LoudnessScalingData CurrentDemoDataL
    {
      get
      {
        // Stays null until the first read or after ClearCurrentDemoData; afterwards the same
        // instance is returned.
        return DemoData.currentDemoDataL ?? (DemoData.currentDemoDataL = CreateData());
      }
    }

    static LoudnessScalingData currentDemoDataL;

    /// <summary>Gets the current, static demo data right.</summary>
    /// <value>Some <see cref="LoudnessScalingData">loudness scaling data</see>, created on first access.</value>
    public static LoudnessScalingData CurrentDemoDataR
    {
      get
      {
        return DemoData.currentDemoDataR ?? (DemoData.currentDemoDataR = CreateData());
      }
    }

    static LoudnessScalingData currentDemoDataR;
    /// <summary>
    /// One generator is shared by both ears and all frequencies.
    /// </summary>
    static Random rnd = new Random();

    /// <summary>Clears the current static demo data so that <see cref="CreateData"/> will really create a fresh set of data.</summary>
    public static void ClearCurrentDemoData()
    {
      // Clearing both means the next read of either property builds fresh random data for that
      // ear.
      currentDemoDataL = null;
      currentDemoDataR = null;
    }

    static LoudnessScalingData CreateData()
    {
      LoudnessScalingData data = new LoudnessScalingData();
      data.ResetMeasurementSettings();

      data.LoudnessScalingFunctions.Add(CreateLoudnessScalingFunction(125));
      data.LoudnessScalingFunctions.Add(CreateLoudnessScalingFunction(250));
      data.LoudnessScalingFunctions.Add(CreateLoudnessScalingFunction(500));
      data.LoudnessScalingFunctions.Add(CreateLoudnessScalingFunction(1000));
      data.LoudnessScalingFunctions.Add(CreateLoudnessScalingFunction(2000));
      data.LoudnessScalingFunctions.Add(CreateLoudnessScalingFunction(4000));
      data.LoudnessScalingFunctions.Add(CreateLoudnessScalingFunction(8000));

      return data;
    }

    static LoudnessScalingFunction CreateLoudnessScalingFunction(int frequency)
    {
      LoudnessScalingFunction func = new LoudnessScalingFunction() { Frequency = frequency };

      List<Point> points = new List<Point>(4);
      // Shifts the curve by frequency, e.g. 125 Hz gives 10*(-875)/7000 = -1.25, raising every
      // anchor by 1.25; 1000 Hz gives 0; 8000 Hz gives 10, lowering them by 10.
      double yShifting = 10.0 * (frequency - 1000) / 7000;
      points.Add(new Point(20.0, 5 - yShifting));
      points.Add(new Point(65.0, 15 - yShifting));
      points.Add(new Point(80.0, 30 - yShifting));
      points.Add(new Point(100.0, 45 - yShifting));
      FunctionGraphFit functionGraphFit = new FunctionGraphFit(points);

      // Levels are in dB; GetRandomPoint stores them as tenths of dB, so 65.0 becomes 650,
      // matching the entries in levels.
      func.AddToData(GetRandomPoint(functionGraphFit, 10.0));
      func.AddToData(GetRandomPoint(functionGraphFit, 20.0));
      func.AddToData(GetRandomPoint(functionGraphFit, 30.0));
      func.AddToData(GetRandomPoint(functionGraphFit, 40.0));
      func.AddToData(GetRandomPoint(functionGraphFit, 50.0));
      func.AddToData(GetRandomPoint(functionGraphFit, 65.0));
      func.AddToData(GetRandomPoint(functionGraphFit, 75.0));
      func.AddToData(GetRandomPoint(functionGraphFit, 90.0));
      func.AddToData(GetRandomPoint(functionGraphFit, 100.0));
      func.AddToData(GetRandomPoint(functionGraphFit, 110.0));

      return func;
    }

    static LoudnessScalingPoint GetRandomPoint(FunctionGraphFit fit, double dbLevel)
    {
      var loudness = GetRandomValue(fit, dbLevel);
      return new LoudnessScalingPoint((short)(dbLevel * 10), loudness, false);
    }

    static short GetRandomValue(FunctionGraphFit fit, double dbLevel)
    {
      // A fitted value of about 0 or 50 is returned truncated, without rounding or randomizing.
      var f_of_dbLevel = fit.F(dbLevel);

      // Just leave the outer bounds like they are.
      if (f_of_dbLevel.AreApproxEqual(0) || f_of_dbLevel.AreApproxEqual(50))
        return (short)f_of_dbLevel;

      // Randomize in order to create doublettes and shift by 5.
      var roundingSelection = (short)((int)((f_of_dbLevel / 5.0) + 0.5) * 5);
      // Other values are rounded to the nearest multiple of 5, e.g. 22.3 gives int(4.96)*5 = 20
      // and 23 gives int(5.1)*5 = 25. A draw below 10 lowers the result by 5, and a draw between
      // 10 and 20 raises it by 5. A draw of exactly 10 leaves it unchanged.
      var randomSelection = rnd.NextDouble() * 100;
      if (randomSelection < 10)
        roundingSelection -= 5;
      if (randomSelection > 10 && randomSelection < 20)
        roundingSelection += 5;

      // Just to be safe, make sure that we don't leave the outer bounds.
      if (roundingSelection < 0) roundingSelection = 0;
      // Clamping keeps the result in 0..50, the range NumberToScore accepts.
      if (roundingSelection > 50) roundingSelection = 50;

      return roundingSelection;
    }

    /// <summary>
    /// Maps the multiples of 5 from 0 to 50 onto Score0..Score10. Any other value throws.
    /// </summary>
    static LoudnessScalingScore NumberToScore(short number)
    {
      if (number == 0) return LoudnessScalingScore.Score0;
      if (number == 5) return LoudnessScalingScore.Score1;
      if (number == 10) return LoudnessScalingScore.Score2;
      if (number == 15) return LoudnessScalingScore.Score3;
      if (number == 20) return LoudnessScalingScore.Score4;
      if (number == 25) return LoudnessScalingScore.Score5;
      if (number == 30) return LoudnessScalingScore.Score6;
      if (number == 35) return LoudnessScalingScore.Score7;
      if (number == 40) return LoudnessScalingScore.Score8;
      if (number == 45) return LoudnessScalingScore.Score9;
      if (number == 50) return LoudnessScalingScore.Score10;
      throw new ArgumentException("NumberToScore says: I cannot handle this number: " + number);
    }

    /// <summary>
    /// 70 equals 7 frequencies times 10 levels, the number of grid cells GetNextFreqAndLevel steps
    /// through.
    /// </summary>
    internal static short RunsPerEar
    {
      get { return 70; }
    }

    /// <summary>
    /// Same frequencies as CreateData; levels holds the dB levels of CreateLoudnessScalingFunction
    /// in tenths of dB.
    /// </summary>
    static readonly short[] frequencies = new short[] { 125, 250, 500, 1000, 2000, 4000, 8000 };
    static readonly short[] levels = new short[] { 100, 200, 300, 400, 500, 650, 750, 900, 1000, 1100 };

    internal static Tuple<short, short> GetNextFreqAndLevel(short oldFreq, short oldLevel)
    {
      // Single throws when the old value is not in the array.
      var oldFreqIndex = frequencies.IndexesWhere(freq => freq == oldFreq).Single();
      var oldLevelIndex = levels.IndexesWhere(level => level == oldLevel).Single();

      // Examples: (125, 650) gives (125, 750), (125, 1100) gives (250, 100), and (8000, 1100)
      // throws.
      if (oldFreqIndex >= frequencies.Length - 1 && oldLevelIndex >= levels.Length - 1)
        throw new ArgumentException("This is the end! There is no more.");

      if (oldLevelIndex < levels.Length - 1)
        return new Tuple<short, short>(oldFreq, levels[oldLevelIndex + 1]);

      return new Tuple<short, short>(frequencies[oldFreqIndex + 1], levels[0]);
    }

    internal static LoudnessScalingScore GetScore(RightLeft side, short frequency, short dB10Level)
    {
      // Reading the property creates that ear's data if needed. The stored loudness comes from
      // GetRandomValue and is converted by NumberToScore.
      return NumberToScore((side == RightLeft.Left ? CurrentDemoDataL : CurrentDemoDataR).GetFunction(frequency).GetLoudness(dB10Level));
    }
  }
}
