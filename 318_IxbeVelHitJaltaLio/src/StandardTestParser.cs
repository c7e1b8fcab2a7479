/*
 * Converts one deserialized hearing-instrument test session into a StandardTestSet through the
 * single entry point ParseStandardTestSet. That method gathers instrument identity and serial
 * numbers, translates the battery, coupler and standard enums, and collects every frequency sweep
 * and input/output curve. It also adds the distortion, attack/release, current, noise, gain and
 * telecoil results. Raw values arrive as Int16: levels are divided by ten, currents and
 * percentages by a hundred, and -32767 marks a missing value that becomes NaN. Many fields are
 * read by casting the session to the Hit200 session type.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.Hit.Interface;
using IxbeVel.Hit.StandardTestModel.Interface;
using BriteMex.Data.RemHit.Hit200;
using BriteMex.Data.RemHit.RemHit200;
using HitSession = BriteMex.Data.RemHit.Hit200_1.HitSession;
using Hit200Session = BriteMex.Data.RemHit.Hit200.HitSession;

namespace IxbeVel.Hit.JaltaLio
{
    public sealed class StandardTestParser
    {
        /// <summary>
        /// Sentinel for a missing raw value. ParseLevel and Parse100 map it to NaN, while the I/O
        /// curves pass it unchanged as the frequency of every point.
        /// </summary>
        private const Int16 VALUE_IS_UNDEFINED = -32767;

        private readonly HitSession _hitSession;

        public StandardTestParser(HitSession hitSession, ISolnotiaActionData actionGroup)
        {
            _hitSession = hitSession;
        }

        /// <summary>
        /// Returns null for a null session. The arguments follow the StandardTestSet constructor
        /// order, so reordering them would silently swap values of the same type, such as the two
        /// serial-number strings. The casts to Hit200Session depend on the runtime session being of
        /// that type.
        /// </summary>
        public StandardTestSet ParseStandardTestSet()
        { 
            if (_hitSession == null)
            {
                return null;
            }
            return new StandardTestSet(
                ParseHearingInstrumentData(_hitSession),
                _hitSession.HitBoxSerialNumber.ToString(),
                _hitSession.HitBoxCouplerMicSerialNumber.ToString(),
                TranslateBatteryType(_hitSession.BatteryType, _hitSession.BatteryPill),
                TranslateCouplerType(_hitSession.CouplerType),
                TranslateTestStandard(_hitSession.HitStandard),
                ParseMeasurementCurves(_hitSession),
                ParseDistortionMeasurement(((Hit200Session)_hitSession).HarmDistortion),
                ParseAttackReleaseMeasurement(((Hit200Session)_hitSession).AttackRecover),
                ParseCurrentComptionMeasurement(((Hit200Session)_hitSession).Battery),
                ParseEquivalentInputNoise(((Hit200Session)_hitSession).EquivInputNoise),
                ParseReferenceTestGain(_hitSession.RefTestGain),
                ParseTeleCoiMasl(_hitSession.TelecoilMasl),
                _hitSession.DirectionalityAdaptation
                );
        }

        private HearingInstrumentData ParseHearingInstrumentData(HitSession hitSession)
        {
            return new HearingInstrumentData(hitSession.HiDataTypeName, hitSession.HiDataSerialNo);
        }

        /// <summary>
        /// Only the output of the reference test gain is used; for example, an output of 1105 gives
        /// 110.5.
        /// </summary>
        private double ParseReferenceTestGain(TRefTestGain refTestGain)
        {
            return ParseLevel(refTestGain.RefTestGain.Output);
        }

        /// <summary>
        /// Each point replaces the previous result, so the value returned comes from the last point
        /// of the last battery curve. With no batteries or no points, the parameterless instance is
        /// returned. The second constructor argument is always NaN.
        /// </summary>
        private CurrentComptionMeasurement ParseCurrentComptionMeasurement(TBatMeas2 hitSessionBattery)
        {
            var currentComptionMeasurement = new CurrentComptionMeasurement();
            for (int i = 0; i < hitSessionBattery.Count; i++)
            {
                TBatMeas battery = hitSessionBattery[i];
                for (int j = 0; j < battery.BatCrv.Count; j++)
                {
                    TBatMeasPoint currentPoint = battery.BatCrv[j];
                    currentComptionMeasurement = new CurrentComptionMeasurement(
                        Parse100(currentPoint.Current),
                        Double.NaN,
                        currentPoint.Freq);
                }
            }
            return currentComptionMeasurement;
        }

        /// <summary>
        /// Scales hundredths: 2550 gives 25.5, and the sentinel -32767 gives NaN.
        /// </summary>
        private double Parse100(Int16 value100)
        {
            if (value100 == VALUE_IS_UNDEFINED)
            {
                return Double.NaN;
            }
            return value100/100.0;
        }

        /// <summary>
        /// Only the first noise measurement is read; an empty collection gives NaN instead of
        /// throwing.
        /// </summary>
        private double ParseEquivalentInputNoise(TEinMeas2 equivInputNoise)
        {
            return equivInputNoise.Count > 0 ? ParseLevel(equivInputNoise[0].EinRms) : Double.NaN;
        }

        /// <summary>
        /// The order of these calls fixes the order of curves in the result: SPL90, full-on gain,
        /// RTS, telecoil, front directionality, rear directionality, then the I/O curves.
        /// </summary>
        private IEnumerable<StandardSweepMeasurement> ParseMeasurementCurves(HitSession hitSession)
        {
            List<StandardSweepMeasurement> allSweepMeasurements = new List<StandardSweepMeasurement>();

            ParseSPL90Curve(hitSession, allSweepMeasurements);
            ParseFullOnGainCurve(hitSession, allSweepMeasurements);
            ParseRTSFreqResponseCurve(hitSession, allSweepMeasurements);
            ParseTeleCoil_InductionCurve(hitSession, allSweepMeasurements);
            ParseDirectionalityFrontCurve(hitSession, allSweepMeasurements);
            ParseDirectionalityRearCurve(hitSession, allSweepMeasurements);
            ParseIOMeasurementCurve(hitSession, allSweepMeasurements);

            return allSweepMeasurements;
        }

        private void ParseSPL90Curve(HitSession hitSession, List<StandardSweepMeasurement> allSweepMeasurements)
        {
            // SPL90, full-on gain, RTS and telecoil are read through the Hit200 cast, while the
            // front and rear directionality curves are read from the session directly.
            CreateAndAddSweepPoints(allSweepMeasurements, ((Hit200Session)hitSession).SPL90, StandardSweepTestType.SPL90);
        }

        private void ParseFullOnGainCurve(HitSession hitSession, List<StandardSweepMeasurement> allSweepMeasurements)
        {
            CreateAndAddSweepPoints(allSweepMeasurements, ((Hit200Session)hitSession).FullOnGain, StandardSweepTestType.FullOnGain);
        }

        private void ParseRTSFreqResponseCurve(HitSession hitSession, List<StandardSweepMeasurement> allSweepMeasurements)
        {
            CreateAndAddSweepPoints(allSweepMeasurements, ((Hit200Session)hitSession).FreqResp, StandardSweepTestType.RTS);
        }

        private void ParseTeleCoil_InductionCurve(HitSession hitSession,
            List<StandardSweepMeasurement> allSweepMeasurements)
        {
            CreateAndAddSweepPoints(allSweepMeasurements, ((Hit200Session)hitSession).InductionCoil, StandardSweepTestType.TeleCoil);
        }

        private void ParseDirectionalityFrontCurve(HitSession hitSession,
            List<StandardSweepMeasurement> allSweepMeasurements)
        {
            CreateAndAddSweepPoints(allSweepMeasurements, hitSession.FrontToBackFront,
                StandardSweepTestType.Directionality0deg);
        }

        private void ParseDirectionalityRearCurve(HitSession hitSession,
            List<StandardSweepMeasurement> allSweepMeasurements)
        {
            CreateAndAddSweepPoints(allSweepMeasurements, hitSession.FrontToBackBack,
                StandardSweepTestType.Directionality180deg);
        }

        /// <summary>
        /// Each I/O measurement becomes one sweep with the gain flag false. Its points carry no
        /// frequency, so the sentinel is passed as the frequency and stored as the raw Int16, not
        /// as NaN.
        /// </summary>
        private void ParseIOMeasurementCurve(HitSession hitSession,
            List<StandardSweepMeasurement> allSweepMeasurements)
        {
            for (int i = 0; i < ((Hit200Session)hitSession).IOMeas.Count; i++)
            {
                TIOMeas ioMeas = ((Hit200Session)hitSession).IOMeas[i];
                List<MeasurementPoint> measurementPoints = new List<MeasurementPoint>();
                for (int j = 0; j < ioMeas.IOCrv.Count; j++)
                {
                    TIOMeasPoint point = ioMeas.IOCrv[j];
                    MeasurementPoint measurementPoint = GetMeasurementPoint(VALUE_IS_UNDEFINED, point.Input,
                        point.Output);
                    measurementPoints.Add(measurementPoint);
                }

                // The signal level is scaled by ten, while the signal frequency is passed
                // unchanged.
                StandardSweepMeasurement sweepMeasurement = new StandardSweepMeasurement(
                    ParseLevel(ioMeas.MeasCond.SignalLevel), ioMeas.MeasCond.SignalFreq, false, measurementPoints,
                    StandardSweepTestType.IOCurves);
                allSweepMeasurements.Add(sweepMeasurement);
            }
        }

        /// <summary>
        /// Adds one sweep per entry in the collection, each holding all of that entry's curve
        /// points in their stored order. An empty collection adds nothing.
        /// </summary>
        private void CreateAndAddSweepPoints(ICollection<StandardSweepMeasurement> allSweepMeasurements,
            TFreqMeas2 freqMeasCollection, StandardSweepTestType standardSweepTestType)
        {
            for (int i = 0; i < freqMeasCollection.Count; i++)
            {
                TFreqMeas freqMeasurement = freqMeasCollection[i];
                List<MeasurementPoint> measurementPoints = new List<MeasurementPoint>();
                for (int j = 0; j < freqMeasurement.FreqCrv.Count; j++)
                {
                    TFreqMeasPoint point = freqMeasurement.FreqCrv[j];
                    MeasurementPoint measurementPoint = GetMeasurementPoint(point.Freq, point.Input, point.Output);
                    measurementPoints.Add(measurementPoint);
                }

                bool isIsGain = ConvertToIsIsGainMeasurement(standardSweepTestType);
                StandardSweepMeasurement sweepMeasurement = new StandardSweepMeasurement(
                    ParseLevel(freqMeasurement.MeasCond.SignalLevel), freqMeasurement.MeasCond.SignalFreq, isIsGain,
                    measurementPoints, standardSweepTestType);
                allSweepMeasurements.Add(sweepMeasurement);
            }
        }

        /// <summary>
        /// Only full-on gain and RTS sweeps are flagged as gain measurements; SPL90, telecoil,
        /// directionality and any other type give false.
        /// </summary>
        private bool ConvertToIsIsGainMeasurement(StandardSweepTestType standardSweepTestType)
        {
            switch (standardSweepTestType)
            {
                case StandardSweepTestType.FullOnGain:
                    return true;
                case StandardSweepTestType.RTS:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only the first distortion measurement is read, and an empty collection gives null. Per
        /// point, input and the three harmonic outputs are divided by ten and THD by a hundred, so
        /// THDPct 350 gives 3.5.
        /// </summary>
        private DistortionMeasurement ParseDistortionMeasurement(TTHDDistMeas2 hitSessionHarmDistortion)
        {
            if (hitSessionHarmDistortion.Count > 0)
            {
                TTHDDistMeas thdMeasurement = hitSessionHarmDistortion[0];
                List<DistortionPoint> distortionPoints = new List<DistortionPoint>();
                for (int i = 0; i < thdMeasurement.DistCrv.Count; i++)
                {
                    TTHDDistMeasPoint thdMeasurementPoint = thdMeasurement.DistCrv[i];
                    var distortionPoint = new DistortionPoint(thdMeasurementPoint.Freq,
                        ParseLevel(thdMeasurementPoint.Input),
                        ParseLevel(thdMeasurementPoint.Output1Harm), ParseLevel(thdMeasurementPoint.Output2Harm),
                        ParseLevel(thdMeasurementPoint.Output3Harm), Parse100(thdMeasurementPoint.THDPct));
                    distortionPoints.Add(distortionPoint);
                }
                // The signal level is passed raw here, not through ParseLevel as in the sweep
                // parsers.
                return new DistortionMeasurement(
                    thdMeasurement.MeasCond.SignalLevel, distortionPoints);
            }
            return null;
        }

        /// <summary>
        /// Each entry replaces the previous one, so the last attack/release measurement wins. An
        /// empty collection returns the parameterless instance.
        /// </summary>
        private AttackReleaseMeasurement ParseAttackReleaseMeasurement(TARMeas4 hitSessionAttackRecover)
        {
            AttackReleaseMeasurement attackReleaseMeasurement = new AttackReleaseMeasurement();
            for (int i = 0; i < hitSessionAttackRecover.Count; i++)
            {
                TARMeas arMeasurement = hitSessionAttackRecover[i];
                attackReleaseMeasurement = new AttackReleaseMeasurement(arMeasurement.MeasCond.SignalFreq, 
                    arMeasurement.AttackCrv.Result,
                    arMeasurement.ReleaseCrv.Result);
            }
            return attackReleaseMeasurement;
        }

        /// <summary>
        /// The frequency is fixed at -1 and the input is passed as the raw Int16. Only the output
        /// is scaled, so an output of 900 gives 90.0.
        /// </summary>
        private MeasurementPoint ParseTeleCoiMasl(TIOMeasPoint hitTelecoilMasl)
        {
            return new MeasurementPoint(-1, hitTelecoilMasl.Input, ParseLevel(hitTelecoilMasl.Output));
        }

        /// <summary>
        /// Pill size matters only for non-rechargeable batteries. Size_Other gives
        /// BatteryUndefined, while an unlisted pill size breaks out of the switch and ends as
        /// Undefined.
        /// </summary>
        private Battery TranslateBatteryType(TBattType hitSessionBatteryType, TBattPill hitSessionBatteryPill)
        {
            switch (hitSessionBatteryType)
            {
                case TBattType.btUndefined:
                    return Battery.Undefined;
                case TBattType.btRechargeable:
                    return Battery.NiMH;
                case TBattType.btRechargeableLiIon:
                    return Battery.LiIon;
                case TBattType.btNonRechargeable:
                    switch (hitSessionBatteryPill)
                    {
                        case TBattPill.Size_675:
                            return Battery.Battery675;
                        case TBattPill.Size_13:
                            return Battery.Battery13;
                        case TBattPill.Size_312:
                            return Battery.Battery312;
                        case TBattPill.Size_10:
                            return Battery.Battery10;
                        case TBattPill.Size_Other:
                            return Battery.BatteryUndefined;
                    }
                    break;
                case TBattType.btExternal:
                    return Battery.Cable;
            }

            return Battery.Undefined;
        }

        /// <summary>
        /// HA1, HA2, HA4 and HA6 couplers break out of the switch and, like any unlisted value,
        /// reach the final return of Undefined.
        /// </summary>
        private CouplerType TranslateCouplerType(TCouplerType hitSessionCouplerType)
        {
            switch (hitSessionCouplerType)
            {
                case TCouplerType.ctUndefined:
                    return CouplerType.Undefined;
                case TCouplerType.ctHA1:
                case TCouplerType.ctHA2:
                case TCouplerType.ctHA4:
                case TCouplerType.ctHA6:
                    break;
                case TCouplerType.ctRister:
                    return CouplerType.RIS;
                case TCouplerType.ctHA1_Insitu:
                case TCouplerType.ctHA3_Insitu:
                    return CouplerType.Insitu;
            }
            return CouplerType.Undefined;
        }

        /// <summary>
        /// Any standard not listed here maps to Undefined.
        /// </summary>
        private TestStandard TranslateTestStandard(THitStandard hitStandard)
        {
            switch (hitStandard)
            {
                case THitStandard.hsUndefined:
                    return TestStandard.Undefined;
                case THitStandard.hsISO_387_7_2003:
                    return TestStandard.ISO;
                case THitStandard.hsIEC_60118_7_2005:
                    return TestStandard.IEC;
                case THitStandard.hsANSI_S3_22_2009:
                    return TestStandard.ANSIS322009;
                case THitStandard.hsANSI_S3_22_2014:
                    return TestStandard.ANSIS322014;
                case THitStandard.hsPrescriptionFormulaDuringProgramming:
                    return TestStandard.PrescriptionDuringProgramming;
                case THitStandard.hsPrescriptionFormulaDuringFitting:
                    return TestStandard.PrescriptionDuringFitting;
            }
            return TestStandard.Undefined;
        }

        /// <summary>
        /// The frequency is passed unchanged; only input and output go through ParseLevel.
        /// </summary>
        private MeasurementPoint GetMeasurementPoint(Int16 freq, Int16 input, Int16 output)
        {
            return new MeasurementPoint(freq, ParseLevel(input), ParseLevel(output));
        }

        /// <summary>
        /// Divides by ten: 655 gives 65.5. Only the exact sentinel becomes NaN; there is no
        /// clamping, so -32766 gives -3276.6.
        /// </summary>
        private double ParseLevel(Int16 levelDb10)
        {
            if (levelDb10 == VALUE_IS_UNDEFINED)
            {
                return Double.NaN;
            }
            return levelDb10/10.0;
        }
    }
}
