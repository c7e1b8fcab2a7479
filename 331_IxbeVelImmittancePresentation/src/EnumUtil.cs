/*
 * Maps immittance enums and values to WPF drawing values (dash patterns, colors, brushes) and to
 * display strings taken from EnumStrings and StringResource. Nearly every mapping is a switch that
 * throws ArgumentOutOfRangeException for a value it does not list, so adding an enum member means
 * adding a case here. The three unit and quantity string methods honour the chosen AdmittanceUnit
 * only when the probe tone is 226; any other frequency forces a fixed admittance-style result. The
 * only shared state is two lookup tables, each built on the first call of its converter and reused
 * afterwards.
 */
#region Includes

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;

using IxbeVel.Immittance.Utility;

#endregion

namespace IxbeVel.Immittance.Presentation
{
  using System.Collections;
  using System.Globalization;

  using IxbeVel.Immittance.DataModel.Interface.Reflex;

  using IxbeVel.Immittance.Interface;

  using IxbeVel.Immittance.Interface.Reflex;

  using IxbeVel.Immittance.TestModel.Interface;

  using Tymp = IxbeVel.Immittance.Interface.Tymp;

  public static class EnumUtil
  {
    #region Fields

    /// <summary>
    /// Built on the first ReflexSignalTypeToString call and kept for the process; a key missing
    /// from it makes the indexer throw KeyNotFoundException rather than
    /// ArgumentOutOfRangeException.
    /// </summary>
    private static SortedList<ReflexSignalType, string> _reflexSignalTypeConverterDictionary;

    /// <summary>
    /// Built on the first StimulusOutputToString call with only Ipsi and Contra, so any other
    /// StimulusOutput throws KeyNotFoundException.
    /// </summary>
    private static SortedList<StimulusOutput, string> _stimulusOutputConverterDictionary;

    #endregion

    #region Methods

    /// <summary>
    /// Only Phase gets a dash pattern; Admittance and Compliance return null, so no dash pattern is
    /// supplied for them.
    /// </summary>
    public static DoubleCollection GetDashArray(this Tymp.TympQuantity quantity, double lineThickness)
    {
      switch (quantity)
      {
        case Tymp.TympQuantity.Admittance:
          return null;
        case Tymp.TympQuantity.Phase:
          // WPF dash values are multiples of the stroke thickness, so dividing by it keeps the
          // on-screen lengths fixed: thickness 2 gives {1.0, 1.5}, which draws a 2-unit dash and a
          // 3-unit gap.
          return new DoubleCollection { 2.0 / lineThickness, 3.0 / lineThickness };
        case Tymp.TympQuantity.Compliance:
          return null;
        default:
          throw new ArgumentOutOfRangeException("quantity");
      }
    }

    /// <summary>
    /// Only Admittance depends on useComponents, choosing components or magnitude; Phase and
    /// Compliance map to one operation each.
    /// </summary>
    public static ComplexOperation GetComplexOperation(this Tymp.TympQuantity quantity, bool useComponents)
    {
      switch (quantity)
      {
        case Tymp.TympQuantity.Admittance:
          return useComponents ? ComplexOperation.DisplayComponents : ComplexOperation.Magnitude;
        case Tymp.TympQuantity.Phase:
          return ComplexOperation.Phase;
        case Tymp.TympQuantity.Compliance:
          return ComplexOperation.ComplianceVolume;
        default:
          throw new ArgumentOutOfRangeException("Unknown TympQuantity: " + quantity);
      }
    }

    /// <summary>
    /// Right is blue and Left is red, the same scheme EarToBrush uses when the binaural view is
    /// off.
    /// </summary>
    public static Color EarToColor(Ear ear)
    {
      switch (ear)
      {
        case Ear.NoEar:
          return Colors.Transparent;
        case Ear.Right:
          return Colors.Blue;
        case Ear.Left:
          return Colors.Red;
        default:
          throw new ArgumentOutOfRangeException("Unknown ear: " + ear);
      }
    }

    public static Brush EarToBrush(Ear ear, bool useBinauralView)
    {
      // The binaural view overrides per-ear coloring entirely, so even NoEar or an unknown ear
      // value returns black here instead of throwing.
      if (useBinauralView)
      {
        return Brushes.Black;
      }

      switch (ear)
      {
        case Ear.NoEar:
          return Brushes.Transparent;
        case Ear.Right:
          return Brushes.Blue;
        case Ear.Left:
          return Brushes.Red;
        default:
          throw new ArgumentOutOfRangeException("Unknown ear: " + ear);
      }
    }

    public static string AdmittanceUnitToSaUnitString(AdmittanceUnit unit, int probeToneFrequency)
    {
      // With any probe tone other than 226 the unit argument is ignored, so 1000 with Cc still
      // returns the mmho string and an invalid unit does not throw.
      if (probeToneFrequency != 226)
      {
        return EnumStrings.Mmho;
      }

      switch (unit)
      {
        case AdmittanceUnit.Mmho:
          return EnumStrings.Mmho;
        case AdmittanceUnit.Cc:
          return EnumStrings.Cc;
        case AdmittanceUnit.Ml:
          return EnumStrings.Ml;
        case AdmittanceUnit.Cm3:
          return EnumStrings.Cm3;
        default:
          throw new ArgumentOutOfRangeException("Unknown TympUnit: " + unit);
      }
    }

    /// <summary>
    /// Same 226 rule as above but with ml as the fallback; at 226, Mmho also maps to ml, while the
    /// volume units keep their own strings.
    /// </summary>
    public static string TympUnitToEcvUnitString(AdmittanceUnit unit, int probeToneFrequency)
    {
      if (probeToneFrequency != 226)
      {
        return EnumStrings.Ml;
      }

      switch (unit)
      {
        case AdmittanceUnit.Mmho:
          return EnumStrings.Ml;
        case AdmittanceUnit.Cc:
          return EnumStrings.Cc;
        case AdmittanceUnit.Ml:
          return EnumStrings.Ml;
        case AdmittanceUnit.Cm3:
          return EnumStrings.Cm3;
        default:
          throw new ArgumentOutOfRangeException("Unknown TympUnit: " + unit);
      }
    }

    public static string TympUnitToQuantityString(AdmittanceUnit unit, int probeToneFrequency)
    {
      // At 226, Mmho yields static admittance and each volume unit yields static compliance; any
      // other frequency always yields static admittance.
      if (probeToneFrequency != 226)
      {
        return StringResource.StaticAdmittance;
      }

      switch (unit)
      {
        case AdmittanceUnit.Mmho:
          return StringResource.StaticAdmittance;
        case AdmittanceUnit.Cc:
        case AdmittanceUnit.Ml:
        case AdmittanceUnit.Cm3:
          return StringResource.StaticCompliance;
        default:
          throw new ArgumentOutOfRangeException("Unknown TympUnit: " + unit);
      }
    }

    /// <summary>
    /// Derives the new tri-state value from the previous measurement type and the tymp toggle: Tymp
    /// gives null when toggled and true otherwise, reflex screening alone the reverse, TympReflex
    /// always false.
    /// </summary>
    public static bool? GetNewBool(MeasurementType oldMeasurementType, bool tympToggle)
    {
      var notToggle = !tympToggle;
      switch (oldMeasurementType)
      {
        case MeasurementType.Tymp:
          return tympToggle ? (bool?)null : true;
        case MeasurementType.ReflexScreening:
          // Here the toggle works the other way round from Tymp: tympToggle false makes notToggle
          // true and returns null, while tympToggle true returns true.
          return notToggle ? (bool?)null : true;
        case MeasurementType.TympReflex:
          return false;
        default:
          throw new ArgumentOutOfRangeException("Unknown MeasurementType: " + oldMeasurementType);
      }
    }

    /// <summary>
    /// Lookup goes through the lazily built table rather than a switch, so an unlisted signal type
    /// fails with KeyNotFoundException.
    /// </summary>
    public static string ReflexSignalTypeToString(this ReflexSignalType reflexSignalType)
    {
      if (_reflexSignalTypeConverterDictionary == null)
      {
        _reflexSignalTypeConverterDictionary = new SortedList<ReflexSignalType, string>
        {
          { ReflexSignalType.None, EnumStrings.None },
          { ReflexSignalType.Freq250Hz, EnumStrings.Freq250Hz },
          { ReflexSignalType.Freq500Hz, EnumStrings.Freq500Hz },
          { ReflexSignalType.Freq1kHz, EnumStrings.Freq1kHz },
          { ReflexSignalType.Freq2kHz, EnumStrings.Freq2kHz },
          { ReflexSignalType.Freq3kHz, EnumStrings.Freq3kHz },
          { ReflexSignalType.Freq4kHz, EnumStrings.Freq4kHz },
          { ReflexSignalType.Freq6kHz, EnumStrings.Freq6kHz },
          { ReflexSignalType.LBN, EnumStrings.LBN },
          { ReflexSignalType.HBN, EnumStrings.HBN },
          { ReflexSignalType.BBN, EnumStrings.BBN }
        };
      }

      return _reflexSignalTypeConverterDictionary[reflexSignalType];
    }

    public static string StimulusOutputToString(StimulusOutput stimulusOutput)
    {
      if (_stimulusOutputConverterDictionary == null)
      {
        _stimulusOutputConverterDictionary = new SortedList<StimulusOutput, string>
        {
          { StimulusOutput.Ipsi, EnumStrings.Ipsi },
          { StimulusOutput.Contra, EnumStrings.Contra }
        };
      }

      return _stimulusOutputConverterDictionary[stimulusOutput];
    }

    /// <summary>
    /// Two legends are needed only when admittance and phase are drawn together; every other
    /// presentation uses one.
    /// </summary>
    public static bool ShowTwoLegends(Tymp.TympCurvePresentation presentation)
    {
      return presentation == Tymp.TympCurvePresentation.AdmittanceAndPhase;
    }

    /// <summary>
    /// Null gives an empty string and 0 means manual; only 50, 100, 200, 400 and 600 are otherwise
    /// accepted, so 300 throws.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static string SweepSpeedToString(int? speed)
    {
      if (speed == null)
      {
        return "";
      }

      switch (speed.Value)
      {
        case 0:
          return StringResource.SweepSpeedManual;
        case 50:
          return StringResource.SweepSpeed50;
        case 100:
          return StringResource.SweepSpeed100;
        case 200:
          return StringResource.SweepSpeed200;
        case 400:
          return StringResource.SweepSpeed400;
        case 600:
          return StringResource.SweepSpeed600;
        default:
          throw new ArgumentOutOfRangeException("Unknown SweepSpeed: " + speed);
      }
    }

    /// <summary>
    /// Returns the same strings as the int overload, with Manual matching the 0 case there.
    /// </summary>
    public static string SweepSpeedToString(Tymp.TympSweepSpeed speed)
    {
      switch (speed)
      {
        case Tymp.TympSweepSpeed.Ps50:
          return StringResource.SweepSpeed50;
        case Tymp.TympSweepSpeed.Ps100:
          return StringResource.SweepSpeed100;
        case Tymp.TympSweepSpeed.Ps200:
          return StringResource.SweepSpeed200;
        case Tymp.TympSweepSpeed.Ps400:
          return StringResource.SweepSpeed400;
        case Tymp.TympSweepSpeed.Ps600:
          return StringResource.SweepSpeed600;
        case Tymp.TympSweepSpeed.Manual:
          return StringResource.SweepSpeedManual;
        default:
          throw new ArgumentOutOfRangeException("speed");
      }
    }

    /// <summary>
    /// Both sealed states share one Seal text, Blocked is shown as occluded, and KlNoised shows
    /// nothing.
    /// </summary>
    public static string ProbeStatusToString(ProbeStatus status)
    {
      switch (status)
      {
        case ProbeStatus.Unknown:
          return StringResource.Unknown;
        case ProbeStatus.SealedNonPure:
        case ProbeStatus.SealedPure:
          return StringResource.Seal;
        case ProbeStatus.Leaked:
          return StringResource.Leak;
        case ProbeStatus.Idle:
          return StringResource.Idle;
        case ProbeStatus.Blocked:
          return StringResource.Occluded;
        case ProbeStatus.KlNoised:
          return "";
        default:
          throw new ArgumentOutOfRangeException("status");
      }
    }

    /// <summary>
    /// Builds the reflex result text: empty for a null test, the level while running or once a
    /// threshold is found, and a status marker for the other stopped results.
    /// </summary>
    public static string GetStimulusLevelText(IReflexTest test)
    {
      if (test == null)
      {
        return "";
      }

      var stimulusLevel = "";

      // A NaN level leaves the text empty, so a stopped suprathreshold test then reads as NR
      // followed by empty parentheses.
      if (!double.IsNaN(test.StimulusLevel))
      {
        // Invariant culture keeps the decimal point fixed, so 85.5 prints as "85.5" under any
        // locale.
        stimulusLevel = test.StimulusLevel.ToString(CultureInfo.InvariantCulture);
      }

      // A running test skips the status switch and always shows its current level.
      if (!test.IsRunning)
      {
        switch (test.ThresholdStatus)
        {
          case ThresholdStatus.Found:
            return stimulusLevel;
          case ThresholdStatus.Suprathreshold:
          case ThresholdStatus.Atypical:
            return string.Format("{0}({1})", StringResource.NR, stimulusLevel);
          case ThresholdStatus.NoThreshold:
            return StringResource.NT;
          // Searching, and any status not listed (there is no default case), falls through to the
          // plain level text.
          case ThresholdStatus.Searching:
            break;
        }
      }
      return stimulusLevel;
    }
    #endregion
  }
}
