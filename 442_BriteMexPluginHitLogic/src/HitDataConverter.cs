/*
 * Converts hearing-instrument test results between HitData, which holds doubles, nullable ints and
 * plugin enums, and HitSession, which holds shorts in fixed scales and T-prefixed enums. FromNoah
 * reads a session into a new HitData. ToNoah builds a new HitSession and fills the measurement
 * slots it already has. The two sides share one missing-value convention: -32767 in a session
 * field stands for "no value". The From helpers keep that number as -32767.0, and the To helpers
 * write it for any double that CommonConstants.IsNotANumber flags. Level fields are stored in
 * tenths of a dB, and percentages and milliamps in hundredths.
 */
namespace BriteMex.Plugin.Hit.Logic  {

  using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;
  using BriteMex.Data.Common;
using BriteMex.Data.RemHit.Hit200_2;
  using BriteMex.Data.RemHit.RemHit200;
using BriteMex.Diagnostics;
  using BriteMex.Drivers.AuricalHit;
using BriteMex.Plugin.Hit.Common;
using BriteMex.Plugin.Hit.Logic.Data;
using System;
using System.Collections.Generic;

  internal static class HitDataConverter
  {

    /// <summary>
    /// Written into DevTypeCode of every measurement condition that ToNoah fills, together with
    /// manufacturerCode.
    /// </summary>
    internal const int deviceTypeCode = 1;

    /// <summary>
    /// Sentinel that marks a missing session value. The enum sentinels below are this same number
    /// cast, so an enum field can be compared against it.
    /// </summary>
    private const short notANumberTUInt16 = -32767;

    private const THitStandard notANumberTHitStandard = (THitStandard)notANumberTUInt16;

    private const TBattPill notANumberTBatPill = (TBattPill)notANumberTUInt16;

    private const TBattType notANumberTBatType = (TBattType)notANumberTUInt16;

    private const TCouplerType notANumberTCouplerType = (TCouplerType)notANumberTUInt16;

    private const TManufCode manufacturerCode = TManufCode.mfc_GNJaltatec;

    /// <summary>
    /// Builds HitData keyed by the action's module id and timestamp. A null session returns that
    /// empty HitData after a trace line, so callers always get a non-null result. Each per-type
    /// curve list in the session is flattened into HitData lists that carry the ear side and data
    /// type.
    /// </summary>
    internal static HitData FromNoah(ActionData actionData, HitSession hitSession)
    {
      HitData result = new HitData(actionData.ModuleId, actionData.ActionId.DateTime);

      if (hitSession == null)
      {
        OdsTrace.Instance.WriteInfo("FromNoah hitSession == null ModuleId: " + actionData.ModuleId + " Format: " + actionData.Format + "-" +
                                                                                actionData.FormatExt   + " No public data to read");
        return result;
      }

      // Exactly three SPA frequencies are copied, so both arrays must hold at least three entries.
      for (int i = 0; i < 3; i++)
      {
        result.MeasCond.SpaFrequencies[i] = FromShort(hitSession.SpaFrequencies[i]);
      }

      // Only DataType.Hit counts as the left ear. Every other data type is treated as right, and
      // that side is stamped on every measurement built below.
      EarStates earState = actionData.ActionId.DataType == DataType.Hit ? EarStates.Left : EarStates.Right;

      // Only the first attack/recover entry is read. Any later entries are ignored.
      if (hitSession.AttackRecover.Count > 0)
      {
        result.AttackTime = FromShort(hitSession.AttackRecover[0].AttackCrv.Result);
        result.ReleaseTime = FromShort(hitSession.AttackRecover[0].ReleaseCrv.Result);
        result.AttackReleaseFrequency = FromShort(hitSession.AttackRecover[0].MeasCond.SignalFreq);
        hitSession.AttackRecover[0].MeasCond.SignalFreq = ToShort(result.AttackReleaseFrequency);
      }

      // Both lists are checked because the current and its frequency sit in the first point of the
      // first battery curve.
      if (hitSession.Battery.Count > 0 && hitSession.Battery[0].BatCrv.Count > 0)
      {
        // A stored 87 becomes 0.87 mA.
        result.BatteryCurrent = FromMa100(hitSession.Battery[0].BatCrv[0].Current);
        result.BatteryCurrentFrequency = FromShort(hitSession.Battery[0].BatCrv[0].Freq);
      }

      // Pill size and chemistry are combined into one Battery value. See FromTBatts for the order
      // of the checks.
      result.Battery = FromTBatts(hitSession.BatteryPill, hitSession.BatteryType);
      result.Coupler = FromTCouplerType(hitSession.CouplerType);
      // A serial number equal to the sentinel becomes null, and ToInt32 turns null back into the
      // sentinel.
      result.HitBoxSerialNumber = FromInt32(hitSession.HitBoxSerialNumber);
      result.HitBoxCouplerMicSerialNumber = FromInt32(hitSession.HitBoxCouplerMicSerialNumber);
      result.DirectionalityAdaptation = hitSession.DirectionalityAdaptation;
      // Only the output level is read. ToNoah writes the input level as a fixed 60 dB.
      result.ReferenceTestGain = FromDb10(hitSession.RefTestGain.RefTestGain.Output);
      result.HitStandard = ToHitStandard(hitSession.HitStandard);

      if (hitSession.EquivInputNoise.Count > 0)
      {
        result.EquivalentInputNoise = FromDb10(hitSession.EquivInputNoise[0].EinRms);
      }

      if (hitSession.TelecoilMasl.IsValid())
      {
        result.TelecoilMasl = new InputOutputPoint(FromDb10(hitSession.TelecoilMasl.Input), FromDb10(hitSession.TelecoilMasl.Output));
      }
      else
      {
        // Null marks an invalid point, and ToNoah then leaves the session's telecoil fields
        // untouched.
        result.TelecoilMasl = null;
      }
      
      // The six curve lists are appended in this order: full-on gain, frequency response,
      // induction coil, SPL90, front-to-back front and front-to-back back. The HitDataTypes tag
      // lets the private ToNoah route each one back to its list.
      for (int i = 0; i < hitSession.FullOnGain.Count; i++)
      {
        result.FrequencyMeasurements.Add(FromNoah(hitSession.FullOnGain[i], HitDataTypes.FullOnGain, earState));
      }

      for (int i = 0; i < hitSession.FreqResp.Count; i++)
      {
        result.FrequencyMeasurements.Add(FromNoah(hitSession.FreqResp[i], HitDataTypes.FrequencyResponse, earState));
      }

      for (int i = 0; i < hitSession.InductionCoil.Count; i++)
      {
        result.FrequencyMeasurements.Add(FromNoah(hitSession.InductionCoil[i], HitDataTypes.InductionCoil, earState));
      }

      for (int i = 0; i < hitSession.SPL90.Count; i++)
      {
        result.FrequencyMeasurements.Add(FromNoah(hitSession.SPL90[i], HitDataTypes.SPL90, earState));
      }

      for (int i = 0; i < hitSession.FrontToBackFront.Count; i++)
      {
        result.FrequencyMeasurements.Add(FromNoah(hitSession.FrontToBackFront[i], HitDataTypes.FrontToBackFront, earState));
      }                                                                                                    
      for (int i = 0; i < hitSession.FrontToBackBack.Count; i++)
      {
        result.FrequencyMeasurements.Add(FromNoah(hitSession.FrontToBackBack[i], HitDataTypes.FrontToBackBack, earState));
      }                                                                                                   
                                                                                                          
      for (int i = 0; i < hitSession.IOMeas.Count; i++)
      {
        // The signal frequency is passed as the raw short, without scaling.
        InputOutputMeasurement inputOutputMeasurement = new InputOutputMeasurement(earState, hitSession.IOMeas[i].MeasCond.SignalFreq);
        foreach (TIOMeasPoint point in hitSession.IOMeas[i].IOCrv)
        {
          // Invalid points are dropped, so a curve can hold fewer points than the session array.
          if (point.IsValid())
          {
            inputOutputMeasurement.Curve.Add(new InputOutputPoint(FromDb10(point.Input), FromDb10(point.Output)));
          }
        }

        result.InputOutputMeasurements.Add(inputOutputMeasurement);
      }

      for (int i = 0; i < hitSession.HarmDistortion.Count; i++)
      {
        // The signal level is kept in tenths of a dB, so 900 becomes 90.0.
        HarmonicDistortionMeasurement harmonicDistortionMeasurement = new HarmonicDistortionMeasurement(earState, hitSession.HarmDistortion[i].MeasCond.SignalLevel * 0.1);
        foreach (TTHDDistMeasPoint point in hitSession.HarmDistortion[i].DistCrv)
        {
          if (point.IsValid())
          {
            harmonicDistortionMeasurement.Curve.Add(new DistortionPoint(point.Freq, FromDb10(point.Input), FromDb10(point.Output1Harm), FromDb10(point.Output2Harm), FromDb10(point.Output3Harm), FromPct100(point.THDPct)));
          }
        }

        result.HarmonicDistortionMeasurements.Add(harmonicDistortionMeasurement);
      }

      // Clone is called on the session strings, so a null serial number or type name throws
      // NullReferenceException.
      result.HiData.SerialNo = hitSession.HiDataSerialNo.Clone() as string;
      result.HiData.TypeName = hitSession.HiDataTypeName.Clone() as string;     
      
      // Free-style measurements are converted one by one by FreeStyleHitDataConverter.
      foreach (TFreeStyleMeasurement freeStyleMeasurement in hitSession.FreeStyleMeasurements)
      {
        result.FreeStyleData.Measurements.Add(FreeStyleHitDataConverter.FromNoah(freeStyleMeasurement));
      }

      return result;
    }


    /// <summary>
    /// Builds one frequency curve for the given type and ear. The level and each point's input and
    /// output are scaled from tenths of a dB, so 600 becomes 60.0, while the frequency is taken as
    /// stored. Points failing IsValid are skipped.
    /// </summary>
    private static FrequencyMeasurement FromNoah(TFreqMeas freqMeas, HitDataTypes hitDataType, EarStates side)
    {
      FrequencyMeasurement frequencyMeasurement = new FrequencyMeasurement(side, hitDataType, FromDb10(freqMeas.MeasCond.SignalLevel));
      List<FrequencyPoint> curve = new List<FrequencyPoint>();
      foreach (TFreqMeasPoint point in freqMeas.FreqCrv)
      {
        if (point.IsValid())
        {
          FrequencyPoint freqPoint = new FrequencyPoint(point.Freq, FromDb10(point.Input), FromDb10(point.Output));
          curve.Add(freqPoint);
        }
      }

      frequencyMeasurement.Curve = curve;
      return frequencyMeasurement;
    }

    /// <summary>
    /// Both branches give the same number, so the result is the input widened to double, and -32767
    /// comes back as -32767.0.
    /// </summary>
    internal static double FromShort(short value)
    {
      return value == notANumberTUInt16 ? notANumberTUInt16 : value;
    }


    /// <summary>
    /// Converts 653 to 65.3. The sentinel is returned unscaled rather than as -3276.7, so it stays
    /// recognisable.
    /// </summary>
    internal static double FromDb10(short dB10)
    {
      return dB10 == notANumberTUInt16 ? notANumberTUInt16 : dB10 * 0.1;
    }


    /// <summary>
    /// Converts 125 to 1.25 %, and the sentinel stays unscaled.
    /// </summary>
    internal static double FromPct100(short pct100)
    {
      return pct100 == notANumberTUInt16 ? notANumberTUInt16 : pct100 * 0.01;
    }


    /// <summary>
    /// Converts 87 to 0.87 mA, and the sentinel stays unscaled.
    /// </summary>
    internal static double FromMa100(short mA100)
    {
      return mA100 == notANumberTUInt16 ? notANumberTUInt16 : mA100 * 0.01;
    }


    /// <summary>
    /// Writes into element 0 of AttackRecover, Battery, Battery[0].BatCrv and EquivInputNoise on a
    /// freshly constructed session, so those elements must exist after construction. Every block it
    /// fills is stamped with deviceTypeCode, manufacturerCode and its measurement kind.
    /// </summary>
    internal static HitSession ToNoah(HitData hitData)
    {
      HitSession hitSession = new HitSession();
      hitSession.AttackRecover[0].MeasCond.DevTypeCode = deviceTypeCode;
      hitSession.AttackRecover[0].MeasCond.ManufCode = manufacturerCode;
      hitSession.AttackRecover[0].MeasCond.Measurement = BriteMex.Data.RemHit.RemHit200.TMeasurement.ATR;

      hitSession.AttackRecover[0].AttackCrv.Result = ToShort(hitData.AttackTime);
      hitSession.AttackRecover[0].ReleaseCrv.Result = ToShort(hitData.ReleaseTime);
      hitSession.AttackRecover[0].MeasCond.SignalFreq = ToShort(hitData.AttackReleaseFrequency);

      hitSession.HitStandard = ToTHitStandard(hitData.HitStandard);
      hitSession.RefTestGain.MeasCond.DevTypeCode = deviceTypeCode;
      hitSession.RefTestGain.MeasCond.ManufCode = manufacturerCode;
      // The input level is always 60 dB, stored as 600. Only the output comes from HitData.
      hitSession.RefTestGain.RefTestGain.Input = ToDb10(60.0);
      hitSession.RefTestGain.RefTestGain.Output = ToDb10(hitData.ReferenceTestGain);

      hitSession.Battery[0].MeasCond.DevTypeCode = deviceTypeCode;
      hitSession.Battery[0].MeasCond.ManufCode = manufacturerCode;
      // Signal level, voltage and impedance of the battery measurement are written as zero, not as
      // the sentinel.
      hitSession.Battery[0].MeasCond.SignalLevel = 0;
      hitSession.Battery[0].MeasCond.BattVoltage = 0;
      hitSession.Battery[0].MeasCond.BattImp = 0;
      hitSession.Battery[0].MeasCond.Measurement = BriteMex.Data.RemHit.RemHit200.TMeasurement.Batt;
      hitSession.Battery[0].BatCrv[0].Current = ToMa100(hitData.BatteryCurrent);
      hitSession.Battery[0].BatCrv[0].Freq = ToShort(hitData.BatteryCurrentFrequency);

      // One Battery value is split into pill size and chemistry, and FromTBatts recombines them
      // when reading back.
      hitSession.BatteryPill = ToTBattPill(hitData.Battery);
      hitSession.BatteryType = ToTBattType(hitData.Battery);
      hitSession.CouplerType = ToTCouplerType(hitData.Coupler);
      hitSession.HitBoxSerialNumber = ToInt32(hitData.HitBoxSerialNumber);
      hitSession.HitBoxCouplerMicSerialNumber = ToInt32(hitData.HitBoxCouplerMicSerialNumber);
      hitSession.DirectionalityAdaptation = hitData.DirectionalityAdaptation;

      hitSession.EquivInputNoise[0].MeasCond.DevTypeCode = deviceTypeCode;
      hitSession.EquivInputNoise[0].MeasCond.ManufCode = manufacturerCode;
      hitSession.EquivInputNoise[0].MeasCond.Measurement = BriteMex.Data.RemHit.RemHit200.TMeasurement.EIN;
      hitSession.EquivInputNoise[0].EinRms = ToDb10(hitData.EquivalentInputNoise);

      // With a null point the session keeps whatever telecoil values its constructor set.
      if (hitData.TelecoilMasl != null)
      {
        hitSession.TelecoilMasl.Input = ToDb10(hitData.TelecoilMasl.Input);
        hitSession.TelecoilMasl.Output = ToDb10(hitData.TelecoilMasl.Output);
      }

      // Each measurement is routed by its HitDataTypes into the matching session list. See the
      // private ToNoah.
      foreach (FrequencyMeasurement measurement in hitData.FrequencyMeasurements)
      {
        ToNoah(hitSession, measurement);
      }

      // The index advances only when a slot is written. Measurements with empty curves use no
      // slot, and those beyond the list's Capacity are dropped.
      int index = 0;
      foreach (InputOutputMeasurement measurement in hitData.InputOutputMeasurements)
      {
        if (measurement.Curve.Count > 0 && index < hitSession.IOMeas.Capacity)
        {
          hitSession.IOMeas[index].MeasCond.DevTypeCode = deviceTypeCode;
          hitSession.IOMeas[index].MeasCond.ManufCode = manufacturerCode;
          hitSession.IOMeas[index].MeasCond.Measurement = BriteMex.Data.RemHit.RemHit200.TMeasurement.IO_Mod;
          hitSession.IOMeas[index].MeasCond.SignalFreq = ToShort(measurement.SignalFreq);

          // Points are written by position, so IOCrv must have at least as many entries as the
          // curve.
          for (int i = 0; i < measurement.Curve.Count; i++)
          {
            hitSession.IOMeas[index].IOCrv[i].Input = ToDb10(measurement.Curve[i].Input);
            hitSession.IOMeas[index].IOCrv[i].Output = ToDb10(measurement.Curve[i].Output);
          }

          index++;
        }
      }

      // Same slot scheme as the input/output loop: empty curves are skipped and anything beyond
      // Capacity is dropped.
      index = 0;
      foreach (HarmonicDistortionMeasurement measurement in hitData.HarmonicDistortionMeasurements)
      {
        if (measurement.Curve.Count > 0 && index < hitSession.HarmDistortion.Capacity)
        {
          hitSession.HarmDistortion[index].MeasCond.DevTypeCode = deviceTypeCode;
          hitSession.HarmDistortion[index].MeasCond.ManufCode = manufacturerCode;
          hitSession.HarmDistortion[index].MeasCond.Measurement = BriteMex.Data.RemHit.RemHit200.TMeasurement.THD;
          hitSession.HarmDistortion[index].MeasCond.SignalLevel = ToDb10(measurement.SignalLevel);

          for (int i = 0; i < measurement.Curve.Count; i++)
          {
            hitSession.HarmDistortion[index].DistCrv[i].Freq = ToShort(measurement.Curve[i].Freq);
            hitSession.HarmDistortion[index].DistCrv[i].Input = ToDb10(measurement.Curve[i].Input);
            hitSession.HarmDistortion[index].DistCrv[i].Output1Harm = ToDb10(measurement.Curve[i].Output1Harm);
            hitSession.HarmDistortion[index].DistCrv[i].Output2Harm = ToDb10(measurement.Curve[i].Output2Harm);
            hitSession.HarmDistortion[index].DistCrv[i].Output3Harm = ToDb10(measurement.Curve[i].Output3Harm);
            // The percentage is scaled to hundredths, the inverse of FromPct100, so 1.25 becomes
            // 125.
            hitSession.HarmDistortion[index].DistCrv[i].THDPct = ToPct100(measurement.Curve[i].DistortionPct);
          }

          index++;
        }
      }

      for (int i = 0; i < 3; i++)
      {
        hitSession.SpaFrequencies[i] = ToShort(hitData.MeasCond.SpaFrequencies[i]);
      }

      // A null serial number or type name in HitData throws here.
      hitSession.HiDataSerialNo = (string)hitData.HiData.SerialNo.Clone();
      hitSession.HiDataTypeName = (string)hitData.HiData.TypeName.Clone();

      foreach (FreeStyleMeasurement freeStyleMeasurement in hitData.FreeStyleData.Measurements)
      {
        hitSession.FreeStyleMeasurements.Add(FreeStyleHitDataConverter.ToNoah(freeStyleMeasurement));
      }

      return hitSession;
    }


    /// <summary>
    /// Picks the element at position Count of the list that matches the measurement type, but only
    /// while Count is below Capacity. If the list is full, freqMeas stays null and the measurement
    /// is not written.
    /// </summary>
    private static void ToNoah(HitSession hitSession, FrequencyMeasurement frequencyMeasurement)
    {
      TFreqMeas freqMeas = null;
      switch (frequencyMeasurement.HitDataType)
      {
        case HitDataTypes.FullOnGain:
          {
            if (hitSession.FullOnGain.Count < hitSession.FullOnGain.Capacity)
            {
              freqMeas = hitSession.FullOnGain[hitSession.FullOnGain.Count];
              freqMeas.MeasCond.Measurement = BriteMex.Data.RemHit.RemHit200.TMeasurement.FG;
            }

            break;
          }

        case HitDataTypes.SPL90:
          {
            if (hitSession.SPL90.Count < hitSession.SPL90.Capacity)
            {
              freqMeas = hitSession.SPL90[hitSession.SPL90.Count];
              freqMeas.MeasCond.Measurement = BriteMex.Data.RemHit.RemHit200.TMeasurement.SPL90;
            }

            break;
          }

        case HitDataTypes.FrequencyResponse:
          {
            if (hitSession.FreqResp.Count < hitSession.FreqResp.Capacity)
            {
              freqMeas = hitSession.FreqResp[hitSession.FreqResp.Count];
              freqMeas.MeasCond.Measurement = BriteMex.Data.RemHit.RemHit200.TMeasurement.FR;
            }

            break;
          }

        case HitDataTypes.InductionCoil:
          {
            if (hitSession.InductionCoil.Count < hitSession.InductionCoil.Capacity)
            {
              freqMeas = hitSession.InductionCoil[hitSession.InductionCoil.Count];
              freqMeas.MeasCond.Measurement = BriteMex.Data.RemHit.RemHit200.TMeasurement.Coil;
            }

            break;
          }

        case HitDataTypes.FrontToBackFront:
          {
            if (hitSession.FrontToBackFront.Count < hitSession.FrontToBackFront.Capacity)
            {
              freqMeas = hitSession.FrontToBackFront[hitSession.FrontToBackFront.Count];
              freqMeas.MeasCond.Measurement = BriteMex.Data.RemHit.RemHit200.TMeasurement.FtBF;
            }

            break;
          }

        case HitDataTypes.FrontToBackBack:
          {
            if (hitSession.FrontToBackBack.Count < hitSession.FrontToBackBack.Capacity)
            {
              freqMeas = hitSession.FrontToBackBack[hitSession.FrontToBackBack.Count];
              freqMeas.MeasCond.Measurement = BriteMex.Data.RemHit.RemHit200.TMeasurement.FtBF;
            }

            break;
          }

        // This type has no session list, so it is deliberately not written.
        case HitDataTypes.FrontToBackDistance:
          {
            break;
          }

        default: 
          {
            // Free-style types pass through without being written here. Any other unlisted type
            // throws ArgumentOutOfRangeException.
            if(!Converter.IsFreeStyle(frequencyMeasurement.HitDataType))
            {
              throw new ArgumentOutOfRangeException();
            }

            break;
          }
      }

      // Conditions and points are written only when a slot was found. The curve is copied point by
      // point, so FreqCrv must be at least as long as the curve.
      if (freqMeas != null)
      {
        freqMeas.MeasCond.DevTypeCode = deviceTypeCode;
        freqMeas.MeasCond.ManufCode = manufacturerCode;
        freqMeas.MeasCond.SignalLevel = ToDb10(frequencyMeasurement.SignalLevel);

        for (int i = 0; i < frequencyMeasurement.Curve.Count; i++)
        {
          freqMeas.FreqCrv[i].Freq = ToShort(frequencyMeasurement.Curve[i].Freq);
          freqMeas.FreqCrv[i].Input = ToDb10(frequencyMeasurement.Curve[i].Input);
          freqMeas.FreqCrv[i].Output = ToDb10(frequencyMeasurement.Curve[i].Output);
        }
      }
    }


    /// <summary>
    /// The cast truncates toward zero, so 1000.7 Hz is stored as 1000.
    /// </summary>
    internal static short ToShort(double value)
    {
      return (short)(CommonConstants.IsNotANumber(value) ? notANumberTUInt16 : value);
    }


    /// <summary>
    /// Math.Round rounds half to even by default, so 0.25 dB, which is 2.5 tenths, is stored as 2
    /// and not 3.
    /// </summary>
    internal static short ToDb10(double dB)
    {
      // 65.3 dB is stored as 653. The scaled value is rounded to the nearest step, and values beyond about
      // ±3276.7 dB wrap around on overflow instead of failing.
      return (short)(CommonConstants.IsNotANumber(dB) ? notANumberTUInt16 : Math.Round(dB * 10.0));
    }


    /// <summary>
    /// Half steps round to even, so 0.125 % is stored as 12.
    /// </summary>
    internal static short ToPct100(double pct)
    {
      // 1.25 % is stored as 125. Fractions smaller than 0.01 % are rounded.
      return (short)(CommonConstants.IsNotANumber(pct) ? notANumberTUInt16 : Math.Round(pct * 100.0));
    }


    /// <summary>
    /// Half steps round to even, so 0.125 mA is stored as 12.
    /// </summary>
    internal static short ToMa100(double mA)
    {
      // 0.87 mA is stored as 87. Fractions smaller than 0.01 mA are rounded.
      return (short)(CommonConstants.IsNotANumber(mA) ? notANumberTUInt16 : Math.Round(mA * 100.0));
    }


    /// <summary>
    /// The sentinel maps to Proprietary. Any other value is shifted up by one before the switch, so
    /// an underlying -1 gives NoSelection, 0 gives NoH458 and so on up to 4, which gives
    /// Iec60118HA1. Anything else throws ArgumentException.
    /// </summary>
    internal static HitStandard ToHitStandard(THitStandard value)
    {
      if(value == notANumberTHitStandard)
      {
        return HitStandard.Proprietary;
      }

      switch ((int)value + 1)
      {
        case 0: return HitStandard.NoSelection;
        case 1: return HitStandard.NoH458;
        case 2: return HitStandard.H458Exception;
        case 3: return HitStandard.H458PC;
        case 4: return HitStandard.H458BTE;
        case 5: return HitStandard.Iec60118HA1;
        default: throw new ArgumentException("ToHitStandard CUnknown value: " + value);
      }
    }

    /// <summary>
    /// Maps by name, and Proprietary becomes hsNotValid. Unlisted values throw ArgumentException.
    /// </summary>
    internal static THitStandard ToTHitStandard(HitStandard value)
    {
      switch (value)
      {
        case HitStandard.NoSelection: return THitStandard.hsNoSelection;
        case HitStandard.NoH458: return THitStandard.hsNoH458;
        case HitStandard.H458Exception: return THitStandard.hsH458Exception;
        case HitStandard.H458PC: return THitStandard.hsH458PC;
        case HitStandard.H458BTE: return THitStandard.hsH458BTE;
        case HitStandard.Iec60118HA1: return THitStandard.hsIec60118HA1;
        case HitStandard.Proprietary: return THitStandard.hsNotValid;
        default: throw new ArgumentException("ToTHitStandard CUnknown value: " + value);
      }
    }


    /// <summary>
    /// Plain and rechargeable variants of a size share one pill code, and Battery.Battery maps to
    /// bp10. BatteryNotDetected and any unlisted value give the pill sentinel.
    /// </summary>
    internal static TBattPill ToTBattPill(Battery battery)
    {
      switch (battery)
      {
        case Battery.Battery: return TBattPill.bp10;
        case Battery.ZincAir10:
        case Battery.ZincAir10Rechargeable: return TBattPill.bp10Zinc;
        case Battery.ZincAir13:
        case Battery.ZincAir13Rechargeable: return TBattPill.bp13Zinc;
        case Battery.ZincAir675:
        case Battery.ZincAir675Rechargeable: return TBattPill.bp675Zinc;
        case Battery.Cell312:
        case Battery.Cell312Rechargeable: return TBattPill.bp312;
        case Battery.Cell675:
        case Battery.Cell675Rechargeable: return TBattPill.bp675;
        case Battery.Cell5:return TBattPill.bpRechargeable;

        case Battery.BatteryNotDetected:
        default: return notANumberTBatPill;
      }
    }


    /// <summary>
    /// Carries the chemistry: rechargeable variants map to lithium iron disulfide, Cell5 to NiMH,
    /// the plain sizes to alkaline and Battery.Battery to zinc-air. Anything else gives the type
    /// sentinel.
    /// </summary>
    internal static TBattType ToTBattType(Battery battery)
    {
      switch (battery)
      {
        case Battery.Battery: return TBattType.btZincAir;
        case Battery.Cell312Rechargeable:
        case Battery.ZincAir10Rechargeable:
        case Battery.ZincAir13Rechargeable:
        case Battery.ZincAir675Rechargeable:
        case Battery.Cell675Rechargeable: return TBattType.btLithiumFerrousDisulfide;
        case Battery.Cell5: return TBattType.btNiMH;
        case Battery.Cell312:
        case Battery.ZincAir10:
        case Battery.ZincAir13:
        case Battery.ZincAir675:
        case Battery.Cell675: return TBattType.btAlkaline;

        case Battery.BatteryNotDetected:
        default: return notANumberTBatType;
      }
    }


    /// <summary>
    /// Checks run in order: a sentinel in either part gives BatteryNotDetected, then a rechargeable
    /// pill or NiMH gives Cell5, then any chemistry other than alkaline or lithium gives Battery.
    /// Only after that does the pill decide. For example, ZincAir10Rechargeable writes bp10Zinc
    /// with lithium and reads back as ZincAir10, while Battery.Battery writes bp10 with zinc-air
    /// and reads back as Battery.
    /// </summary>
    internal static Battery FromTBatts(TBattPill pill, TBattType type)
    {
      if (pill == notANumberTBatPill || type == notANumberTBatType)
      {
        return Battery.BatteryNotDetected;
      }
      if (pill == TBattPill.bpRechargeable || type == TBattType.btNiMH)
      {
        return Battery.Cell5;
      }
      if (type != TBattType.btAlkaline && type != TBattType.btLithiumFerrousDisulfide)
      {
        return Battery.Battery;
      }
      switch (pill)
      {
        case TBattPill.bpRechargeable: return Battery.Cell5;
        case TBattPill.bp10:
        case TBattPill.bp13: return Battery.Battery;
        case TBattPill.bp312: return Battery.Cell312;
        case TBattPill.bp675Zinc: return Battery.ZincAir675;
        case TBattPill.bp675: return Battery.Cell675;
        case TBattPill.bp10Zinc: return Battery.ZincAir10;
        case TBattPill.bp13Zinc: return Battery.ZincAir13;
      }
      return Battery.BatteryNotDetected;
    }


    /// <summary>
    /// Only Normal and Open have session codes. Every other coupler is written as the sentinel.
    /// </summary>
    internal static TCouplerType ToTCouplerType(Coupler coupler)
    {
      switch (coupler)
      {
        case Coupler.Normal: return TCouplerType.clModularCoupler;
        case Coupler.Open: return TCouplerType.clOpenFitRITEOpenDomeRechargeable;
        default: return notANumberTCouplerType;
      }
    }

    /// <summary>
    /// The sentinel becomes null, and any other value is kept.
    /// </summary>
    internal static int? FromInt32(int value)
    {
      return value == notANumberTUInt16 ? null : (int?)value;
    }

    /// <summary>
    /// Null becomes the sentinel, so a null serial number survives a trip through ToInt32 and back
    /// through FromInt32.
    /// </summary>
    internal static int ToInt32(int? value)
    {
      return value == null ? notANumberTUInt16 : value.Value;
    }

    /// <summary>
    /// The sentinel and any code other than the two known ones both become Coupler.NotANumber.
    /// </summary>
    internal static Coupler FromTCouplerType(TCouplerType tcoupler)
    {
      if(tcoupler != notANumberTCouplerType)
      {
        switch(tcoupler)
        {
          case TCouplerType.clModularCoupler: return Coupler.Normal;

          case TCouplerType.clOpenFitRITEOpenDomeRechargeable: return Coupler.Open;
        }
      }

      return Coupler.NotANumber;
    }
  }
}
