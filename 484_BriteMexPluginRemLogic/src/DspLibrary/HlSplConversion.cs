/*
 * Keeps, for each ear, a curve of hearing-level to sound-pressure-level offsets and uses it to
 * convert levels in both directions. UpdateHl2SplConversion must run first: it turns the fitting
 * settings (target rule, transducer, coupler, earpiece, orientation, birth date, fitting mode) and
 * each ear's REUG curve into converter inputs. It then runs the external converter on a zero-HL
 * curve and stores the result per ear in tenths. The HL2SPL and SPL2HL overloads then add or
 * subtract the stored offset. Offsets for frequencies with no stored point are found by
 * log-frequency interpolation and saved into the curve. All callers share one lazily created
 * instance, so they all see the same per-ear curves.
 */
using System;
using System.Collections.Generic;
using JalvetroFtr = ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;
using ValdaVan.Modules.Common.Hl2Spl.RecdPredicter;
using ValdaVan.Modules.Common.Hl2Spl.ReugPredicter;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using JalvetroRccc = ValdaVan.Modules.Common.Hl2Spl.HlSplConverter;
using Resolution = BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution;
using FftCurveTypes = BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes;

namespace BriteMex.Plugin.Rem.Logic.DspLibrary
{
  public class HlSplConversion
  {
    #region Fields (6)

    /// <summary>
    /// Marks a missing level. Input points with this value are passed through unchanged, and
    /// conversions return it when no offset can be found.
    /// </summary>
    private const int EmptyValue = -32767;

    private readonly int[] r9Frequencies = new[]
    {
      250,
      500,
      750,
      1000,
      1500,
      2000,
      3000,
      4000,
      6000
    };



    private static HlSplConversion instance;
    /// <summary>
    /// Offset curve for each ear, in tenths of the converter's level unit. Both ears are created up
    /// front so the indexer never fails for Left or Right. Entries are cleared and refilled in
    /// place, never replaced.
    /// </summary>
    private Dictionary<Ear, ToneAudiogramCurve> hl2spl_ = new Dictionary<Ear, ToneAudiogramCurve>
    {
      {Ear.Left, new ToneAudiogramCurve()},
      {Ear.Right, new ToneAudiogramCurve()}
    };
    #endregion Fields

    #region Properties (1)
    /// <summary>
    /// Created on first access; every later caller gets the same object and its stored curves.
    /// </summary>
    public static HlSplConversion Instance
    {
      get
      {
        if (instance == null)
          instance = new HlSplConversion();
        return instance;
      }
    }
    #endregion Properties

    /// <summary>
    /// Recomputes both ears' offset curves. Each ear gets the same zero-level input and the same
    /// fitting-derived settings. Only the REUG curve and the audiogram timestamp differ between the
    /// ears.
    /// </summary>
    public void UpdateHl2SplConversion(IAudiogramCurveSetPair audiogramData,
      FittingDetailsSettings fittingDetails, Curve appliedReugCurveLeft,
      Curve appliedReugCurveRight, Types.TestModality testModality,
      Types.FittingMode fittingViewMode = Types.FittingMode.Linear)
    {

      // New predicters and a new converter are built on every update; nothing from an earlier call
      // is reused.
      RecdPredicter recdPredicter = new RecdPredicter();
      ReugPredicter reugPredicter = new ReugPredicter();

      var jalvetroHl2Spl = new JalvetroRccc.HlSplConverter(recdPredicter, reugPredicter);

      // All points are 0 HL, so each returned level is the pure HL-to-SPL correction at that
      // frequency.
      var levelCurve = new JalvetroRccc.Curve();
      for (int i = 0; i < CurveHelpers.AnsiFrequencies.Length; i++)
      {
        //workaround for a list of standard frequencies
        //not to be used in hl2pls convertation;
        //only to take correction curve from conversion model
        levelCurve.Add(new JalvetroRccc.Point(CurveHelpers.AnsiFrequencies[i], 0));
      }
      var leftCurve = jalvetroHl2Spl.Hl2Spl(
        levelCurve, //left HL level
        GetCurrentTransducer(fittingDetails),
        GetCurrentCoupler(fittingDetails),
        GetCurrentEarpiece(fittingDetails),
        GetCurrentOrientation(fittingDetails),
        ConvertReugCurve(appliedReugCurveLeft), //left REUG curve
        GetCurrentFittingMode((Types.FittingMode)fittingViewMode),
        GetCurrentBirtdate(fittingDetails),
        audiogramData[EarStates.LeftTimestamped].Timestamp);

      // Cleared before storing, so a null result leaves the ear with an empty curve rather than
      // stale values. After that, every HL2SPL or SPL2HL query for that ear returns EmptyValue.
      hl2spl_[Ear.Left].ClearCurve();
      if (leftCurve != null)
      {
        // Levels are scaled by ten and truncated toward zero: 12.34 becomes 123 and -5.67 becomes
        // -56.
        for (int i = 0; i < leftCurve.Count; i++)
        {
          //store converted left spectrum
          hl2spl_[Ear.Left].SetPoint((int)leftCurve[i].Frequency,
            (int)(leftCurve[i].Level * 10.0));
        }
      }

      var rightCurve = jalvetroHl2Spl.Hl2Spl(
        levelCurve, //right HL level
        GetCurrentTransducer(fittingDetails),
        GetCurrentCoupler(fittingDetails),
        GetCurrentEarpiece(fittingDetails),
        GetCurrentOrientation(fittingDetails),
        ConvertReugCurve(appliedReugCurveRight), //right REUG curve
        GetCurrentFittingMode((Types.FittingMode)fittingViewMode),
        GetCurrentBirtdate(fittingDetails),
        audiogramData[EarStates.RightTimestamped].Timestamp);

      // Same clear-then-fill as the left ear, so each ear's curve reflects only the latest call.
      hl2spl_[Ear.Right].ClearCurve();
      if (rightCurve != null)
      {
        for (int i = 0; i < rightCurve.Count; i++)
        {
          //store converted right spectrum
          hl2spl_[Ear.Right].SetPoint((int)rightCurve[i].Frequency,
            (int)(rightCurve[i].Level * 10.0));
        }
      }
    }

    #region Private Methods (7)

    /// <summary>
    /// Picks the birth date field that belongs to the active target rule. DSL80, INTUITIVE and any
    /// unlisted rule fall back to the general BirthDate.
    /// </summary>
    private static DateTime GetCurrentBirtdate(FittingDetailsSettings fittingDetails)
    {
      switch (fittingDetails.TargetRule.Rule)
      {
        case TargetRule.DSL5:
          return fittingDetails.DslBirthDate;
        case TargetRule.NAL1:
          return fittingDetails.NalNl1BirthDate;
        case TargetRule.NAL2:
          return fittingDetails.NalNl2BirthDate;
        case TargetRule.DSL80:
          return fittingDetails.BirthDate;
        case TargetRule.INTUITIVE:
          return fittingDetails.BirthDate;
        case TargetRule.DSL4:
          return fittingDetails.Dsl4BirthDate;
        case TargetRule.Custom:
          return fittingDetails.CustomBirthDate;
        default:
          return fittingDetails.BirthDate;
      }
    }


    /// <summary>
    /// Any fitting mode other than Linear or Nonlinear is passed to the converter as None.
    /// </summary>
    private static JalvetroFtr.FittingMode GetCurrentFittingMode(Types.FittingMode fittingMode)
    {
      switch (fittingMode)
      {
        case Types.FittingMode.Linear:
          return JalvetroFtr.FittingMode.Linear;
        case Types.FittingMode.Nonlinear:
          return JalvetroFtr.FittingMode.Nonlinear;
        default:
          return JalvetroFtr.FittingMode.None;
      }
    }
    /// <summary>
    /// Reads the orientation setting of the active target rule. A value not matched in its inner
    /// switch breaks out to the final None. DSL80 and INTUITIVE always give None, as does any
    /// unlisted rule.
    /// </summary>
    private static JalvetroFtr.ReugOrientation GetCurrentOrientation(FittingDetailsSettings fittingDetails)
    {
      switch (fittingDetails.TargetRule.Rule)
      {
        case TargetRule.DSL5:
          switch (fittingDetails.DslReugOrientation)
          {
            case DslReugOrientation.UK:
              return JalvetroFtr.ReugOrientation.UK;
            case DslReugOrientation.US:
              return JalvetroFtr.ReugOrientation.US;
            case DslReugOrientation.Zero:
              return JalvetroFtr.ReugOrientation.Zero;
          }
          break;
        case TargetRule.NAL1:
          switch (fittingDetails.NalNl1Orientation)
          {
            case NalNl1Orientation.US:
              return JalvetroFtr.ReugOrientation.US;
            case NalNl1Orientation.UK:
              return JalvetroFtr.ReugOrientation.UK;
          }
          break;
        case TargetRule.NAL2:
          switch (fittingDetails.NalNl2Orientation)
          {
            case NalNl2Orientation.US:
              return JalvetroFtr.ReugOrientation.US;
            case NalNl2Orientation.UK:
              return JalvetroFtr.ReugOrientation.UK;
          }
          break;
        case TargetRule.DSL80:
          return JalvetroFtr.ReugOrientation.None;
        case TargetRule.INTUITIVE:
          return JalvetroFtr.ReugOrientation.None;
        case TargetRule.DSL4:
          switch (fittingDetails.Dsl4ROrientation)
          {
            case Dsl4Orientation.UK:
              return JalvetroFtr.ReugOrientation.UK;
            case Dsl4Orientation.US:
              return JalvetroFtr.ReugOrientation.US;
            case Dsl4Orientation.Zero:
              return JalvetroFtr.ReugOrientation.Zero;
          }
          break;
        case TargetRule.Custom:
          switch (fittingDetails.CustomReugOrientation)
          {
            case CustomReugOrientation.US:
              return JalvetroFtr.ReugOrientation.US;
            case CustomReugOrientation.UK:
              return JalvetroFtr.ReugOrientation.UK;
            case CustomReugOrientation.Zero:
              return JalvetroFtr.ReugOrientation.Zero;
          }
          break;
      }

      return JalvetroFtr.ReugOrientation.None;
    }
    /// <summary>
    /// Derives the earpiece from the rule-specific setting. For DSL5 the RECD type decides, and for
    /// NAL1 the transducer does. Unmatched values and unlisted rules fall through to ER3A.
    /// </summary>
    private static JalvetroFtr.Earpiece GetCurrentEarpiece(FittingDetailsSettings fittingDetails)
    {
      switch (fittingDetails.TargetRule.Rule)
      {
        case TargetRule.DSL5:
          switch (fittingDetails.DslRecdType)
          {
            case DslRecdType.DomeClosed:
              return JalvetroFtr.Earpiece.Dome;
            case DslRecdType.DomeOpen:
              return JalvetroFtr.Earpiece.Dome;
            case DslRecdType.ShellAdaptive:
              return JalvetroFtr.Earpiece.Earmould;
            case DslRecdType.ShellFixed:
              return JalvetroFtr.Earpiece.Earmould;
          }
          break;
        case TargetRule.NAL1:
          switch (fittingDetails.NalNl1Transducer)
          {
            case NalNl1Transducer.ER3A:
              return JalvetroFtr.Earpiece.ER3A;
            case NalNl1Transducer.HA1:
              return JalvetroFtr.Earpiece.Dome;
            case NalNl1Transducer.HA2:
              return JalvetroFtr.Earpiece.Earmould;
            case NalNl1Transducer.HA4:
              return JalvetroFtr.Earpiece.ER3A;
          }
          break;
        case TargetRule.NAL2:
          switch (fittingDetails.NalNl2Earpiece)
          {
            case NalNl2Earpiece.SlimTip:
              return JalvetroFtr.Earpiece.Dome;
            case NalNl2Earpiece.Hearing_Aid:
              return JalvetroFtr.Earpiece.Earmould;
          }
          break;
        case TargetRule.DSL80:
          return JalvetroFtr.Earpiece.ER3A;
        case TargetRule.INTUITIVE:
          return JalvetroFtr.Earpiece.ER3A;
        case TargetRule.DSL4:
          switch (fittingDetails.Dsl4Transducer)
          {
            case Dsl4Transducer.ER3A:
              return JalvetroFtr.Earpiece.Dome;
            case Dsl4Transducer.IER3A:
              return JalvetroFtr.Earpiece.ER3A;
            case Dsl4Transducer.ER5:
              return JalvetroFtr.Earpiece.ER3A;
            case Dsl4Transducer.CCP:
              return JalvetroFtr.Earpiece.ER3A;
            case Dsl4Transducer.Cosmea:
              return JalvetroFtr.Earpiece.ER3A;
            case Dsl4Transducer.EarmoldClosed:
              return JalvetroFtr.Earpiece.Earmould;
          }
          break;
        case TargetRule.Custom:
          switch (fittingDetails.CustomEarpiece)
          {
            case CustomEarpiece.ER3A:
              return JalvetroFtr.Earpiece.Dome;
            case CustomEarpiece.ER13A:
              return JalvetroFtr.Earpiece.Earmould;
          }
          break;
      }
      return JalvetroFtr.Earpiece.ER3A;
    }
    /// <summary>
    /// Derives the coupler from the rule-specific setting. For NAL1 with RECD type Auto, the NAL1
    /// transducer decides: ER3A and HA4 give None, HA1 gives NBS9A and HA2 gives NBS9. Anything
    /// unmatched ends in None.
    /// </summary>
    private static JalvetroFtr.Coupler GetCurrentCoupler(FittingDetailsSettings fittingDetails)
    {
      switch (fittingDetails.TargetRule.Rule)
      {
        case TargetRule.DSL5:
          switch (fittingDetails.DslRecdType)
          {
            case DslRecdType.DomeClosed:
              return JalvetroFtr.Coupler.NBS9;
            case DslRecdType.DomeOpen:
              return JalvetroFtr.Coupler.NBS9A;
            case DslRecdType.ShellAdaptive:
              return JalvetroFtr.Coupler.NBS9;
            case DslRecdType.ShellFixed:
              return JalvetroFtr.Coupler.NBS9A;
          }
          break;
        case TargetRule.NAL1:
          switch (fittingDetails.NalNl1RECDType)
          {
            case NalNl1RECDType.Auto:
              switch (fittingDetails.NalNl1Transducer)
              {
                case NalNl1Transducer.ER3A:
                  return JalvetroFtr.Coupler.None;
                case NalNl1Transducer.HA1:
                  return JalvetroFtr.Coupler.NBS9A;
                case NalNl1Transducer.HA2:
                  return JalvetroFtr.Coupler.NBS9;
                case NalNl1Transducer.HA4:
                  return JalvetroFtr.Coupler.None;
              }
              break;
            case NalNl1RECDType.NBS9:
              return JalvetroFtr.Coupler.NBS9;
            case NalNl1RECDType.NBS9A:
              return JalvetroFtr.Coupler.NBS9A;
          }
          break;
        case TargetRule.NAL2:
          switch (fittingDetails.NalNl2Coupler)
          {
            case NalNl2Coupler.NBS9:
              return JalvetroFtr.Coupler.NBS9;
            case NalNl2Coupler.NBS9A:
              return JalvetroFtr.Coupler.NBS9A;
          }
          break;
        case TargetRule.DSL80:
          return JalvetroFtr.Coupler.None;
        case TargetRule.INTUITIVE:
          return JalvetroFtr.Coupler.None;
        case TargetRule.DSL4:
          switch (fittingDetails.Dsl4RecdType)
          {
            case Dsl4RecdType.NBS9:
              return JalvetroFtr.Coupler.NBS9;
            case Dsl4RecdType.NBS9A:
              return JalvetroFtr.Coupler.NBS9A;
          }
          break;
        case TargetRule.Custom:
          switch (fittingDetails.CustomCouplerAdapter)
          {
            case CustomCouplerAdapter.NBS9:
              return JalvetroFtr.Coupler.NBS9;
            case CustomCouplerAdapter.NBS9A:
              return JalvetroFtr.Coupler.NBS9A;
          }
          break;
      }
      return JalvetroFtr.Coupler.None;
    }
    /// <summary>
    /// Chosen from CurrentTransducer alone, not from the target rule. Unlisted transducers map to
    /// None. The insert phones (HA1/HA2 couplers), TDH and the loudspeakers map to the six the
    /// converter supports; the others are names it rejects.
    /// </summary>
    private static JalvetroFtr.Transducer GetCurrentTransducer(FittingDetailsSettings fittingDetails)
    {
      switch (fittingDetails.CurrentTransducer)
      {
        case DslTransducer.ER3A:
          return JalvetroFtr.Transducer.ER3AISTS;
        case DslTransducer.ER5:
          return JalvetroFtr.Transducer.ER3AISTS;
        case DslTransducer.HA1:
          return JalvetroFtr.Transducer.InsertPhone0Degree;
        case DslTransducer.HA2:
          return JalvetroFtr.Transducer.InsertPhone0Degree;
        case DslTransducer.Tdh:
          return JalvetroFtr.Transducer.TDHHeadphone;
        case DslTransducer.Ls0:
          return JalvetroFtr.Transducer.SoundField0;
        case DslTransducer.Ls45:
          return JalvetroFtr.Transducer.SoundField45;
        case DslTransducer.Ls90:
          return JalvetroFtr.Transducer.SoundField90;
        case DslTransducer.CCP1:
          return JalvetroFtr.Transducer.CCP;
        case DslTransducer.IER3A:
          return JalvetroFtr.Transducer.ER3AADULT;
        case DslTransducer.EarmoldClosed:
          return JalvetroFtr.Transducer.SlimTube02;
        case DslTransducer.CosmeaClosed:
          return JalvetroFtr.Transducer.Cosmea;
      }
      return JalvetroFtr.Transducer.None;
    }


    /// <summary>
    /// Brings the REUG curve to R21 resolution and converts it to the converter's point type. Only
    /// R161 and R21 are accepted; any other resolution throws ArgumentOutOfRangeException.
    /// </summary>
    private static JalvetroRccc.Curve ConvertReugCurve(Curve inputCurve)
    {
      Curve convertedCurve = new Curve(Resolution.R21);
      // An R161 curve is down-sampled into the fresh R21 curve. An R21 curve is used as it is,
      // replacing the fresh one.
      if (inputCurve.Resolution == Resolution.R161)
        CurveHelpers.CastR161CurveToR21Curve(inputCurve.cB.FftPoints, convertedCurve.cB.FftPoints);
      else if (inputCurve.Resolution == Resolution.R21)
        convertedCurve = inputCurve;
      else
        throw new ArgumentOutOfRangeException("inputCurve", String.Format("Curve resolution must be R161 or R21. Actual curve resolution = {0}", inputCurve.Resolution));

      JalvetroRccc.Curve outCurve = new JalvetroRccc.Curve();
      int i = 0;
      // Walks the converter's R21 frequency table and reads FftPoints by a parallel counter, so
      // the two are matched by position.
      foreach (var item in JalvetroRccc.CurveTypes.r21Values)
      {
        // Divides by ten to undo the tenths scaling: 85 becomes 8.5. A missing point is sent as 0
        // rather than as the marker.
        double outValue = convertedCurve.cB.FftPoints[i] != EmptyValue ? convertedCurve.cB.FftPoints[i] / 10.0 : 0;
        outCurve.Add(new JalvetroRccc.Point(item.Value, outValue));

        i++;
      }
      return outCurve;
    }
    #endregion Private Methods
    #region dl conversion
    /// <summary>
    /// Converts every point of the curve's resolution one by one. Missing points stay missing and
    /// the rest go through the single-point overload.
    /// </summary>
    public void HL2SPL(Curve curve, Curve resultCurve, Ear ear)
    {
      foreach (Enum type in Enum.GetValues(FftCurveTypes.R2Type(curve.Resolution)))
      {
        if (curve.cB[type] == EmptyValue)
          resultCurve.cB[type] = EmptyValue;
        else
          resultCurve.cB[type] = HL2SPL(FftCurveTypes.Rx2Frequency(type), curve.cB[type], ear);
      }
    }

    /// <summary>
    /// Adds the ear's stored offset to an HL level. With an offset of 125 at 1000 Hz, level 300
    /// gives 425. With no stored point at that frequency, one is interpolated and written into the
    /// ear's curve, so later calls find it directly.
    /// </summary>
    public int HL2SPL(int frequency, int level, Ear ear)
    {
      if (hl2spl_[ear].GetTonePoint(frequency) == null)
      {
        if (level != EmptyValue)
        {
          // Interpolation returns EmptyValue only when the ear's curve is empty. In that case
          // nothing is stored, the lookup below stays null and the method returns EmptyValue.
          int interpolatedLevel = Interpolation(frequency, ear);
          if (interpolatedLevel != EmptyValue)
            hl2spl_[ear].SetPoint(frequency, interpolatedLevel);

          var tonePoint = hl2spl_[ear].GetTonePoint(frequency);
          if (tonePoint != null)
            return tonePoint.Level + level;
        }
      }
      else
      {
        if (level != EmptyValue)
          return hl2spl_[ear].GetTonePoint(frequency).Level + level;
      }
      return EmptyValue;
    }

    /// <summary>
    /// Inverse of the curve overload of HL2SPL, with the same handling of missing points.
    /// </summary>
    public void SPL2HL(Curve curve, Curve resultCurve, Ear ear)
    {
      foreach (Enum type in Enum.GetValues(FftCurveTypes.R2Type(curve.Resolution)))
      {
        if (curve.cB[type] == EmptyValue)
          resultCurve.cB[type] = EmptyValue;
        else
          resultCurve.cB[type] = SPL2HL(FftCurveTypes.Rx2Frequency(type), curve.cB[type], ear);
      }
    }

    /// <summary>
    /// Subtracts the ear's stored offset from an SPL level. With an offset of 125 at 1000 Hz, level
    /// 425 gives 300, which undoes HL2SPL. It interpolates and caches missing points the same way.
    /// </summary>
    public int SPL2HL(int frequency, int level, Ear ear)
    {
      if (hl2spl_[ear].GetTonePoint(frequency) == null)
      {
        if (level != EmptyValue)
        {
          int interpolatedLevel = Interpolation(frequency, ear);
          if (interpolatedLevel != EmptyValue)
            hl2spl_[ear].SetPoint(frequency, interpolatedLevel);

          var tonePoint = hl2spl_[ear].GetTonePoint(frequency);
          if (tonePoint != null)
            return level - tonePoint.Level;
        }
      }
      else
      {
        if (level != EmptyValue)
          return level - hl2spl_[ear].GetTonePoint(frequency).Level;
      }
      return EmptyValue;
    }


    /// <summary>
    /// Returns the ear's stored curve object itself. A later UpdateHl2SplConversion clears and
    /// refills that same object, so holders of the reference see the new values.
    /// </summary>
    public IToneAudiogramCurve HlSplConversionReferenceCurve(Ear ear)
    {
      return hl2spl_[ear];
    }

    /// <summary>
    /// Linear interpolation over log10 of frequency between two stored points, truncated to int. It
    /// reads points by index, treating the first as the lowest frequency and the last as the
    /// highest. An empty curve gives EmptyValue, and a single point is used as a flat offset.
    /// </summary>
    private int Interpolation(int frequency, Ear ear)
    {
      //log interpolation
      if (hl2spl_[ear].Count == 0) return EmptyValue;
      if (hl2spl_[ear].Count == 1) return hl2spl_[ear][0].Level;

      double freqLog = Math.Log10(frequency);
      double levelLo = 0;
      double levelHi = 0;
      double freqLogLo = 0;
      double freqLogHi = 0;
      // Below the first point, the line through the first two points is extended. With 1000 Hz at
      // 100 and 2000 Hz at 200, 500 Hz gives (100·0.602 + 200·(−0.301)) / 0.301 = 0.
      if (frequency < hl2spl_[ear][0].Frequency)
      {
        SetInterpolationParameters(ear, 0, 1, out levelLo, out levelHi, out freqLogLo, out freqLogHi);
      }
      else if (frequency > hl2spl_[ear][hl2spl_[ear].Count - 1].Frequency)
      {
        SetInterpolationParameters(ear, hl2spl_[ear].Count - 2, hl2spl_[ear].Count - 1, out levelLo, out levelHi, out freqLogLo, out freqLogHi);
      }
      else
      {
        // Finds the pair of points that strictly bracket the frequency.
        for (int i = 0; i < hl2spl_[ear].Count - 1; i++)
        {
          if (frequency < hl2spl_[ear][i + 1].Frequency && frequency > hl2spl_[ear][i].Frequency)
          {
            SetInterpolationParameters(ear, i, i + 1, out levelLo, out levelHi, out freqLogLo, out freqLogHi);
            break;
          }
        }
      }

      // Weights each level by the log distance to the opposite end. With 1000 Hz at 100 and 2000
      // Hz at 200, 1414 Hz gives (100·0.1506 + 200·0.1505) / 0.3010 ≈ 149.98, which truncates to
      // 149.
      double val = ((levelLo * (freqLogHi - freqLog) + levelHi * (freqLog - freqLogLo)) / (freqLogHi - freqLogLo));
      return ((int)val);
    }
    /// <summary>
    /// Gives the interpolation the two points' levels and the log10 of their frequencies, looked up
    /// by index in the given ear's curve.
    /// </summary>
    private void SetInterpolationParameters(Ear Ear, int IdxLo, int IdxHi, out double LevelLo, out double LevelHi, out double FreqLogLo, out double FreqLogHi)
    {
      LevelLo = hl2spl_[Ear][IdxLo].Level;
      LevelHi = hl2spl_[Ear][IdxHi].Level;
      FreqLogLo = Math.Log10(hl2spl_[Ear][IdxLo].Frequency);
      FreqLogHi = Math.Log10(hl2spl_[Ear][IdxHi].Frequency);
    }
    #endregion
  }
}
