/*
 * Converts a versioned session (AuricalHit_0_5 through this 0_9 type) into the Hit200_1 and
 * Hit200_2 session types. ToFormat200_1 builds the base result and rewrites zero-valued conditions
 * and curve points to Int16.MinValue + 1 (-32767). It copies the first three frequencies into
 * SpaFrequencies before clearing the leading curve points, then adds the data for each version
 * that formatExt allows, and finally packs every array so valid entries come first. ToFormat200_2
 * runs ToFormat200_1 and then turns the 0.6 manual and knee curves into free-style measurements.
 * formatExt must not exceed the version of the object passed in, because each higher step casts
 * the input to that version's type.
 */
using System;
using System.Xml.Serialization;

using BriteMex.Data.RemHit.RemHit200;
using BriteMex.Data.RemHit.Hit200;
using BriteMex.Data.RemHit.Hit200_1;
using BriteMex.Data.RemHit.AuricalHit_0_5;
using BriteMex.Data.RemHit.AuricalHit_0_6;
using BriteMex.Data.RemHit.AuricalHit_0_7;
using BriteMex.Data.RemHit.AuricalHit_0_8;

using NorsaVel.BinarySerializer;
using BriteMex.Data.Common;
using NorsaVel.NoahDataTypeCodes;

namespace BriteMex.Data.RemHit.AuricalHit_0_9 {
    /// <summary>
    /// Extends the 0.8 session with three extra single measurements that are written to XML only
    /// when valid; the attributes take the nameSpace constant declared below.
    /// </summary>
    [XmlType(Namespace = nameSpace)]
    [XmlRoot(Namespace = nameSpace)]
    public class HitSession : AuricalHit_0_8.HitSession {
        /// <summary>
        /// The new modifier hides the inherited nameSpace constant, so this class uses its own
        /// namespace string while the 0.8 base keeps its own.
        /// </summary>
        public new const string nameSpace = "urn:schemas-jaldera-com:auricalhit_0_9";

        /// <summary>
        /// Starts as a fresh TIOMeas, so the getter and ShouldSerializeIOMeasExtra have an object
        /// to work on unless the setter stores null.
        /// </summary>
        private TIOMeas ioMeasExtra = new TIOMeas();
        public TIOMeas IOMeasExtra {
            get { return ioMeasExtra; }
            set { ioMeasExtra = value; }
        }
        /// <summary>
        /// XmlSerializer calls ShouldSerializeIOMeasExtra to decide whether to write IOMeasExtra,
        /// so the element is left out whenever IsValid returns false; the two methods below follow
        /// the same pattern for their fields.
        /// </summary>
        public bool ShouldSerializeIOMeasExtra() { return ioMeasExtra.IsValid(); }
        private Hit200.TARMeas attackRecoverExtra = new Hit200.TARMeas();
        public Hit200.TARMeas AttackRecoverExtra {
            get { return attackRecoverExtra; }
            set { attackRecoverExtra = value; }
        }
        public bool ShouldSerializeAttackRecoverExtra() { return attackRecoverExtra.IsValid(); }

        private TFreqMeas inductionCoilExtra = new TFreqMeas();
        public TFreqMeas InductionCoilExtra {
            get { return inductionCoilExtra; }
            set { inductionCoilExtra = value; }
        }
        public bool ShouldSerializeInductionCoilExtra() { return inductionCoilExtra.IsValid(); }
        #region Conversion to ",osgn" format

        /// <summary>
        /// Return dfHit_200_1 from Hit_Auricula_0_5 + e.g. ref test gains
        /// </summary>
        public static Hit200_1.HitSession ToFormat200_1(AuricalHit_0_5.HitSession auricalPublic, int formatExt, DataType dataType) {
            Hit200_1.HitSession retval = Hit200_1.HitSession.FromFormat200_X((Hit200.HitSession)auricalPublic);
            // Fix garbage
            FixMeasCond(retval.SPL90[0].MeasCond);
            FixMeasCond(retval.SPL90[1].MeasCond);
            FixMeasCond(retval.FullOnGain[0].MeasCond);
            FixMeasCond(retval.FullOnGain[1].MeasCond);
            FixMeasCond(retval.FreqResp[0].MeasCond);
            FixMeasCond(retval.FreqResp[1].MeasCond);
            FixMeasCond(retval.Battery[0].MeasCond);
            FixMeasCond(retval.Battery[1].MeasCond);
            FixMeasCond(retval.HarmDistortion[0].MeasCond);
            FixMeasCond(retval.HarmDistortion[1].MeasCond);
            FixMeasCond(retval.InterDistortion[0].MeasCond);
            FixMeasCond(retval.InterDistortion[1].MeasCond);
            FixMeasCond(retval.EquivInputNoise[0].MeasCond);
            FixMeasCond(retval.EquivInputNoise[1].MeasCond);
            FixMeasCond(retval.IOMeas[0].MeasCond);
            FixMeasCond(retval.IOMeas[1].MeasCond);
            FixMeasCond(retval.AttackRecover[0].MeasCond);
            FixMeasCond(retval.AttackRecover[1].MeasCond);
            FixMeasCond(retval.AttackRecover[2].MeasCond);
            FixMeasCond(retval.AttackRecover[3].MeasCond);
            FixMeasCond(retval.InductionCoil[0].MeasCond);
            FixMeasCond(retval.InductionCoil[1].MeasCond);
            // Runs for every slot up to Capacity, so unused IOMeas slots are rewritten as well.
            for (int indexKEEP = 0; indexKEEP < retval.IOMeas.Capacity; indexKEEP++) {
                FixIoCurves(retval.IOMeas[indexKEEP].IOCrv);
            }
            for (int indexKEEP = 0; indexKEEP < retval.HarmDistortion.Capacity; indexKEEP++) {
                for (int indexKEEP2 = 0; indexKEEP2 < retval.HarmDistortion[0].DistCrv.Capacity; indexKEEP2++) {
                    // A point with zero frequency is reset to a default point. Any other point
                    // keeps its frequency, but all three harmonic outputs are overwritten with
                    // -32767. The curve is then packed.
                    if (retval.HarmDistortion[indexKEEP].DistCrv[indexKEEP2].Freq == 0) {
                        retval.HarmDistortion[indexKEEP].DistCrv[indexKEEP2] = new TTHDDistMeasPoint();
                    } else {
                        retval.HarmDistortion[indexKEEP].DistCrv[indexKEEP2].Output1Harm = Int16.MinValue + 1;
                        retval.HarmDistortion[indexKEEP].DistCrv[indexKEEP2].Output2Harm = Int16.MinValue + 1;
                        retval.HarmDistortion[indexKEEP].DistCrv[indexKEEP2].Output3Harm = Int16.MinValue + 1;
                    }
                }
                RemoveFirstEmptyElements<TTHDDistMeasPoint>(retval.HarmDistortion[indexKEEP].DistCrv);
            }
            for (int indexKEEP = 0; indexKEEP < retval.EquivInputNoise.Capacity; indexKEEP++) {
                // Here the curve is packed before the zero check, so points reset by the loop
                // below stay where they are and are not packed again.
                RemoveFirstEmptyElements<TFreqMeasPoint>(retval.EquivInputNoise[indexKEEP].EinCrv);
                for (int indexKEEP2 = 0; indexKEEP2 < retval.EquivInputNoise[indexKEEP].EinCrv.Capacity; indexKEEP2++) {
                    if (retval.EquivInputNoise[indexKEEP].EinCrv[indexKEEP2].Input == 0 && retval.EquivInputNoise[indexKEEP].EinCrv[indexKEEP2].Output == 0) {
                        retval.EquivInputNoise[indexKEEP].EinCrv[indexKEEP2] = new TFreqMeasPoint();
                    }
                }
                // EinRms above 2000 is lowered by 2000, e.g. 2350 becomes 350; values of 2000 or
                // less are kept.
                if (retval.EquivInputNoise[indexKEEP].EinRms > 2000) {
                    retval.EquivInputNoise[indexKEEP].EinRms -= 2000;
                }
            }
            // ExtractSpa overwrites SpaFrequencies for each valid measurement, so the last valid
            // one in this order wins. It must run before CleanFreqMeas, which resets the first
            // eight points, and those points hold the three frequencies read here.
            ExtractSpa(retval.SpaFrequencies, retval.SPL90);
            ExtractSpa(retval.SpaFrequencies, retval.FullOnGain);
            ExtractSpa(retval.SpaFrequencies, retval.FreqResp);
            CleanFreqMeas(retval.SPL90);
            CleanFreqMeas(retval.FullOnGain);
            CleanFreqMeas(retval.FreqResp);
            CleanFreqMeas(retval.InductionCoil);
            // Extra RESULTS v0.5
            if (formatExt >= 5) {
                // When both ref test gains are valid, index 1 wins because it is assigned second.
                AuricalHit_0_5.HitSession a5hp = auricalPublic;
                if (a5hp.RefTestGain[0].IsValid()) {
                    retval.RefTestGain = a5hp.RefTestGain[0];
                }
                if (a5hp.RefTestGain[1].IsValid()) {
                    retval.RefTestGain = a5hp.RefTestGain[1];
                }
                FixMeasCond(retval.RefTestGain.MeasCond);
            }
            // Extra RESULTS v0.6
            if (formatExt >= 6) {
                // This cast throws InvalidCastException when formatExt is 6 or more but the object
                // is not an AuricalHit_0_6.HitSession or a subtype of it; the 0.8 and 0.9 casts
                // below follow the same rule.
                AuricalHit_0_6.HitSession revised6 = (AuricalHit_0_6.HitSession)auricalPublic;
                foreach (TRHMeasCond measCond in revised6.ManualMeasCond) {
                    FixMeasCond(measCond);
                }
                foreach (TFreqMeasPoint169 curve in revised6.ManualCurve) {
                    CleanFreqCurve(curve);
                }
                foreach (TRHMeasCond measCond in revised6.KneeMeasCond) {
                    FixMeasCond(measCond);
                }
                foreach (TIOMeasPoint61 curve in revised6.KneeCurve) {
                    FixIoCurves(curve);
                }
            }
            // Extra RESULTS v0.8
            if (formatExt >= 8) {
                retval.HitStandard = ((AuricalHit_0_8.HitSession)auricalPublic).HitStandard;
            } else {
                // Without a stored standard, one is inferred. Any valid index-0 condition gives
                // hsOrder, and any valid index-1 condition gives hsIso2003. The index-1 check runs
                // last, so it wins when both hold. If neither holds, HitStandard keeps whatever
                // FromFormat200_X produced.
                if (retval.SPL90[0].MeasCond.IsValid()
                || retval.FullOnGain[0].MeasCond.IsValid()
                || retval.FreqResp[0].MeasCond.IsValid()
                || retval.Battery[0].MeasCond.IsValid()
                || retval.HarmDistortion[0].MeasCond.IsValid()
                || retval.InterDistortion[0].MeasCond.IsValid()
                || retval.EquivInputNoise[0].MeasCond.IsValid()
                || retval.IOMeas[0].MeasCond.IsValid()
                || retval.InductionCoil[0].MeasCond.IsValid()) {
                    retval.HitStandard = THitStandard.hsOrder;
                }
                if (retval.SPL90[1].MeasCond.IsValid()
                || retval.FullOnGain[1].MeasCond.IsValid()
                || retval.FreqResp[1].MeasCond.IsValid()
                || retval.Battery[1].MeasCond.IsValid()
                || retval.HarmDistortion[1].MeasCond.IsValid()
                || retval.InterDistortion[1].MeasCond.IsValid()
                || retval.EquivInputNoise[1].MeasCond.IsValid()
                || retval.IOMeas[1].MeasCond.IsValid()
                || retval.InductionCoil[1].MeasCond.IsValid()) {
                    retval.HitStandard = THitStandard.hsIso2003;
                }
            }
            // Extra RESULTS v0.9
            if (formatExt >= 9) {
                // The extras are cleaned like the base measurements. ExtractSpa again comes before
                // CleanFreqCurve for the same reason as above.
                HitSession revised9 = (HitSession)auricalPublic;
                FixMeasCond(revised9.IOMeasExtra.MeasCond);
                FixMeasCond(revised9.AttackRecoverExtra.MeasCond);
                FixMeasCond(revised9.InductionCoilExtra.MeasCond);
                FixIoCurves(revised9.IOMeasExtra.IOCrv);
                ExtractSpa(retval.SpaFrequencies, revised9.InductionCoilExtra);
                CleanFreqCurve(revised9.InductionCoilExtra.FreqCrv);
                // Each valid extra goes into the first slot whose IsValid is false, and an
                // Exception is thrown when every slot is valid. This happens before packing, so an
                // extra can fill a gap: IOMeas[0] invalid and IOMeas[1] valid puts the extra at
                // index 0.
                if (revised9.IOMeasExtra.IsValid()) {
                    if (!retval.IOMeas[0].IsValid()) {
                        retval.IOMeas[0] = revised9.IOMeasExtra;
                    } else if (!retval.IOMeas[1].IsValid()) {
                        retval.IOMeas[1] = revised9.IOMeasExtra;
                    } else {
                        throw new Exception("Both index used in Aurical IOMeas");
                    }
                }
                if (revised9.AttackRecoverExtra.IsValid()) {
                    if (!retval.AttackRecover[0].IsValid()) {
                        retval.AttackRecover[0] = revised9.AttackRecoverExtra;
                    } else if (!retval.AttackRecover[1].IsValid()) {
                        retval.AttackRecover[1] = revised9.AttackRecoverExtra;
                    } else if (!retval.AttackRecover[2].IsValid()) {
                        retval.AttackRecover[2] = revised9.AttackRecoverExtra;
                    } else if (!retval.AttackRecover[3].IsValid()) {
                        retval.AttackRecover[3] = revised9.AttackRecoverExtra;
                    } else {
                        throw new Exception("All indexes used in Aurical AttackRecover");
                    }
                }
                if (revised9.InductionCoilExtra.IsValid()) {
                    if (!retval.InductionCoil[0].IsValid()) {
                        retval.InductionCoil[0] = revised9.InductionCoilExtra;
                    } else if (!retval.InductionCoil[1].IsValid()) {
                        retval.InductionCoil[1] = revised9.InductionCoilExtra;
                    } else {
                        throw new Exception("Both index used in Aurical InductionCoil");
                    }
                }
            }
            // Correct index order
            RemoveFirstEmptyElements<TFreqMeas>(retval.SPL90);
            RemoveFirstEmptyElements<TFreqMeas>(retval.FullOnGain);
            RemoveFirstEmptyElements<TFreqMeas>(retval.FreqResp);
            RemoveFirstEmptyElements<TBatMeas>(retval.Battery);
            RemoveFirstEmptyElements<TTHDDistMeas>(retval.HarmDistortion);
            RemoveFirstEmptyElements<TTIMDistMeas>(retval.InterDistortion);
            RemoveFirstEmptyElements<TEinMeas>(retval.EquivInputNoise);
            RemoveFirstEmptyElements<TIOMeas>(retval.IOMeas);
            RemoveFirstEmptyElements<Hit200.TARMeas>(retval.AttackRecover);
            RemoveFirstEmptyElements<TFreqMeas>(retval.InductionCoil);
            // After packing, each FreqResp and FullOnGain curve output is raised by its
            // condition's SignalLevel, e.g. SignalLevel 600 and Output 250 give 850. The loop runs
            // to Count, not Capacity.
            foreach (Hit200.TFreqMeas2 freqMeasArray in new Hit200.TFreqMeas2[2] { retval.FreqResp, retval.FullOnGain }) {
                for (int i = 0; i < freqMeasArray.Count; i++) {
                    TFreqMeas freqMeas = freqMeasArray[i];
                    short signalLevel = freqMeas.MeasCond.SignalLevel;
                    foreach (TFreqMeasPoint curvePoint in freqMeas.FreqCrv) {
                        curvePoint.Output += signalLevel;
                    }
                }
            }
            // Attack and release results are scaled by a tenth, with 0.5 added before the
            // truncating cast: 125 gives 13 and 124 gives 12. Negative values truncate toward zero
            // after the offset, so -125 gives -12.
            for (int i = 0; i < retval.AttackRecover.Count; i++) {
                retval.AttackRecover[i].AttackCrv.Result = (short)(retval.AttackRecover[i].AttackCrv.Result * .1 + 0.5);
                retval.AttackRecover[i].ReleaseCrv.Result = (short)(retval.AttackRecover[i].ReleaseCrv.Result * .1 + 0.5);
            }
            return retval;
        }

        /// <summary>
        /// Visits every slot up to Capacity and applies the single-measurement overload below to
        /// each one.
        /// </summary>
        private static void ExtractSpa<T>(Int16_3 spaFrequencies, ArrayOf<T> freqMeasArray) where T : TFreqMeas, new() {
            for (int indexKEEP = 0; indexKEEP < freqMeasArray.Capacity; indexKEEP++) {
                ExtractSpa(spaFrequencies, freqMeasArray[indexKEEP]);
            }
        }

        /// <summary>
        /// A valid measurement copies the frequencies of its first three curve points. An invalid
        /// one leaves SpaFrequencies unchanged, so earlier values survive.
        /// </summary>
        private static void ExtractSpa(Int16_3 spaFrequencies, TFreqMeas freqMeas) {
            if (freqMeas.IsValid()) {
                spaFrequencies[0] = freqMeas.FreqCrv[0].Freq;
                spaFrequencies[1] = freqMeas.FreqCrv[1].Freq;
                spaFrequencies[2] = freqMeas.FreqCrv[2].Freq;
            }
        }

        /// <summary>
        /// Cleans the FreqCrv of every slot up to Capacity, whether the slot is valid or not.
        /// </summary>
        private static void CleanFreqMeas<T>(ArrayOf<T> freqMeasArray) where T : TFreqMeas, new() {
            for (int i = 0; i < freqMeasArray.Capacity; i++) {
                CleanFreqCurve(freqMeasArray[i].FreqCrv);
            }
        }

        /// <summary>
        /// Resets points 0 through 7 to default points, then packs the curve so any later valid
        /// points move to the front.
        /// </summary>
        private static void CleanFreqCurve(TFreqMeasPoint169 curve) {
            for (int i = 0; i < 8; i++) {
                curve[i] = new TFreqMeasPoint();
            }
            RemoveFirstEmptyElements<TFreqMeasPoint>(curve);
        }

        /// <summary>
        /// Packs the array in place with one forward scan. hole always stays ahead of indexKEEP and
        /// is advanced past invalid elements. Each invalid position is filled with the next valid
        /// element found at hole, which is then replaced by a new T(), or with a new T() when none
        /// remains. If a default T is not valid, then [A, empty, B, empty, C] becomes [A, B, C,
        /// new, new], and the order of valid elements is kept.
        /// </summary>
        private static void RemoveFirstEmptyElements<T>(ArrayOf<T> array) where T : IBaseElement, new() {
            int hole = 0;
            for (int indexKEEP = 0; indexKEEP < array.Capacity; indexKEEP++) {
                if (!array[indexKEEP].IsValid()) {
                    if (hole < indexKEEP) {
                        hole = indexKEEP + 1;
                    }
                    while (hole < array.Capacity && !array[hole].IsValid()) {
                        hole++;
                    }
                    if (hole < array.Capacity) {
                        array[indexKEEP] = array[hole];
                        array[hole] = new T();
                    } else {
                        array[indexKEEP] = new T();
                    }
                }
            }
        }

        /// <summary>
        /// Only points whose Input and Output are both zero are changed, and both fields become
        /// -32767; other points are left as they are.
        /// </summary>
        private static void FixIoCurves(TIOMeasPoint61 ioCrv) {
            for (int i = 0; i < ioCrv.Capacity; i++) {
                if (ioCrv[i].Input == 0 && ioCrv[i].Output == 0) {
                    ioCrv[i].Input = ioCrv[i].Output = Int16.MinValue + 1;
                }
            }
        }

        /// <summary>
        /// If all thirteen fields are zero (UseRECoupler False), every field is set to -32767,
        /// using unchecked casts for the enum fields. After that, single fields are checked one at
        /// a time.
        /// </summary>
        private static void FixMeasCond(TRHMeasCond measCond) {
            if (measCond.BattImp == 0
            && measCond.BattPill == (TBattPill)0
            && measCond.BattType == (TBattType)0
            && measCond.BattVoltage == 0
            && measCond.DevTypeCode == 0
            && measCond.ManufCode == (Common.TManufCode)0
            && measCond.MeasMode == (TMeasMode)0
            && measCond.Measurement == (TMeasurement)0
            && measCond.SignalFreq == 0
            && measCond.SignalLevel == 0
            && measCond.SignalOutput == (TSignalOutput)0
            && measCond.SignalType == (TSignalType)0
            && measCond.UseRECoupler == TNoahBool.False) {
                measCond.BattImp = Int16.MinValue + 1;
                measCond.BattPill = unchecked((TBattPill)(Int16.MinValue + 1));
                measCond.BattType = unchecked((TBattType)(Int16.MinValue + 1));
                measCond.BattVoltage = Int16.MinValue + 1;
                measCond.DevTypeCode = Int16.MinValue + 1;
                measCond.ManufCode = unchecked((Common.TManufCode)(Int16.MinValue + 1));
                measCond.MeasMode = unchecked((TMeasMode)(Int16.MinValue + 1));
                measCond.Measurement = unchecked((TMeasurement)(Int16.MinValue + 1));
                measCond.SignalFreq = Int16.MinValue + 1;
                measCond.SignalLevel = Int16.MinValue + 1;
                measCond.SignalOutput = unchecked((TSignalOutput)(Int16.MinValue + 1));
                measCond.SignalType = unchecked((TSignalType)(Int16.MinValue + 1));
                measCond.UseRECoupler = unchecked((TNoahBool)(Int16.MinValue + 1));
            }
            // The raw code 2003 is mapped to a named TManufCode member. The -32767 set above never
            // matches this check.
            if (measCond.ManufCode == (Common.TManufCode)2003) {
                measCond.ManufCode = Common.TManufCode.mfc_MadsenElectronics;
            }
            // Even when other fields hold values, a zero SignalType, SignalFreq or SignalOutput on
            // its own is replaced by -32767.
            if (measCond.SignalType == (TSignalType)0) {
                measCond.SignalType = unchecked((TSignalType)(Int16.MinValue + 1));
            }
            if (measCond.SignalFreq == 0) {
                measCond.SignalFreq = (Int16.MinValue + 1);
            }
            if (measCond.SignalOutput == (TSignalOutput)0) {
                measCond.SignalOutput = unchecked((TSignalOutput)(Int16.MinValue + 1));
            }
            // MeasMode 0 and each value from 21 to 24 become -32767; all other modes are kept.
            if (measCond.MeasMode == (TMeasMode)0 || measCond.MeasMode == (TMeasMode)21 || measCond.MeasMode == (TMeasMode)22 || measCond.MeasMode == (TMeasMode)23 || measCond.MeasMode == (TMeasMode)24) {
                measCond.MeasMode = unchecked((TMeasMode)(Int16.MinValue + 1));
            }
        }
        #endregion
        #region Conversion to ",qsgn" format

        /// <summary>
        /// Return dfHit_200_2.sgn from Hit_Auricula_0_5 + e.g. ref test gains
        /// </summary>
        public static Hit200_2.HitSession ToFormat200_2(AuricalHit_0_5.HitSession auricalPublic, int formatExt, DataType dataType) {
            // ToFormat200_1 runs first with the same arguments. Its formatExt >= 6 steps over
            // ManualMeasCond, ManualCurve, KneeMeasCond and KneeCurve of the input have therefore
            // already run before the loops below read them. The result is then converted by
            // Hit200_2's FromFormat200_X.
            Hit200_2.HitSession retval = Hit200_2.HitSession.FromFormat200_X(ToFormat200_1(auricalPublic, formatExt, dataType));
            // RESULTS v0.6
            if (formatExt >= 6) {
                AuricalHit_0_6.HitSession revised6 = (AuricalHit_0_6.HitSession)auricalPublic;
                // ManualCurve, ManualMeasCond
                for (int i = 0; i < revised6.ManualCurve.Count; i++) {
                    // ManualMeasCond is read at each ManualCurve index. Any exception in an entry,
                    // such as a missing index or a Convert.ToInt16 overflow, is swallowed by the
                    // empty catch. Adding to FreeStyleMeasurements is the last step of each case,
                    // so a failed entry is not added.
                    try {
                        TFreqMeasPoint169 curve = revised6.ManualCurve[i];
                        TRHMeasCond measCond = revised6.ManualMeasCond[i];
                        if (curve.Count == 0 || !measCond.IsValid()) {
                            continue;
                        }
                        Hit200_2.TFreeStyleMeasurement freeStyleMeasurement = new Hit200_2.TFreeStyleMeasurement();
                        freeStyleMeasurement.Setup.Comment = "AURICAL Plus HIT";
                        FixMeasCond(measCond);
                        // Only tmFullOnGain and tmFreqResp produce output; any other Measurement
                        // matches no case, and the entry adds nothing.
                        switch (measCond.Measurement) {
                            case TMeasurement.tmFullOnGain:
                            case TMeasurement.tmFreqResp:
                                if (measCond.Measurement == TMeasurement.tmFullOnGain) {
                                    freeStyleMeasurement.Setup.ViewAsGain = true;
                                }
                                switch (measCond.MeasMode) {
                                    case TMeasMode.mmManFreqResp:
                                        // A SignalLevel above 310 selects ven65Db, e.g. 320 gives
                                        // ven65Db and 310 gives ven50Db.
                                        freeStyleMeasurement.Setup.HiTestType = measCond.SignalLevel > 310 ? Hit200_2.THiTestType.ven65Db : Hit200_2.THiTestType.ven50Db;
                                        // If no point is valid, the two limits keep their starting
                                        // extremes. PointsPerOctave then takes the log of a
                                        // negative ratio, gets NaN and returns 24.
                                        int minFreq = Int32.MaxValue;
                                        int maxFreq = Int32.MinValue;
                                        for (int i2 = 0; i2 < TFreqMeasPoint169.PointCount; i2++) {
                                            TFreqMeasPoint p = curve[i2];
                                            if (p.IsValid()) {
                                                freeStyleMeasurement.FrequencyCurve.Add(p);
                                                if (p.Freq > maxFreq) {
                                                    maxFreq = p.Freq;
                                                }
                                                if (p.Freq < minFreq) {
                                                    minFreq = p.Freq;
                                                }
                                            }
                                        }
                                        freeStyleMeasurement.Setup.Parameters.Add(measCond.SignalLevel);
                                        freeStyleMeasurement.Setup.Parameters.Add(minFreq);
                                        freeStyleMeasurement.Setup.Parameters.Add(maxFreq);
                                        // The point count passed is curve.Count, not the number of
                                        // valid points collected above.
                                        freeStyleMeasurement.Setup.Parameters.Add(PointsPerOctave(minFreq, maxFreq, curve.Count));
                                        // Aurical calculates FullOnGain apparently
                                        if (measCond.Measurement == TMeasurement.tmFullOnGain) {
                                            for (int f = 0; f < freeStyleMeasurement.FrequencyCurve.Count; f++) {
                                                freeStyleMeasurement.FrequencyCurve[f].Output += freeStyleMeasurement.FrequencyCurve[f].Input;
                                            }
                                        }
                                        retval.FreeStyleMeasurements.Add(freeStyleMeasurement);
                                        break;
                                    case TMeasMode.mmDcMic:
                                        freeStyleMeasurement.Setup.HiTestType = Hit200_2.THiTestType.wn65Db;
                                        freeStyleMeasurement.Setup.Parameters.Add(measCond.SignalLevel);
                                        freeStyleMeasurement.Setup.Parameters.Add(0);
                                        freeStyleMeasurement.Setup.Parameters.Add(5);
                                        freeStyleMeasurement.Setup.Attributes.Add("White Noise.wav");
                                        // xKEEP is the 48th root of 10^0.3, about 1.0145, so xKEEP
                                        // - 1/xKEEP is about 0.02878. expectedTargetAtZeroDb is
                                        // 100 - 10 = 90.
                                        double xKEEP = Math.Pow(Math.Pow(10.0, .3), 1.0 / 48.0);
                                        double expectedTargetAtZeroDb = Math.Sqrt(10000) - Math.Sqrt(100);
                                        for (int i3 = 0; i3 < TFreqMeasPoint169.PointCount; i3++) {
                                            TFreqMeasPoint p = curve[i3];
                                            if (p.IsValid()) {
                                                // At Freq 1000, calculatedTarget is sqrt(28.78),
                                                // about 5.365. actualTargetDb is about 14.59 and
                                                // actualTargetDbFromExpected is about -24.49. So
                                                // Input 500 becomes 255, and a FreqResp Output of
                                                // 100 becomes 246.
                                                double calculatedTarget = Math.Sqrt(p.Freq * (xKEEP - 1 / xKEEP));
                                                double actualTargetDb = 20 * Math.Log10(calculatedTarget);
                                                double actualTargetDbFromExpected = 20 * Math.Log10(calculatedTarget / expectedTargetAtZeroDb);
                                                // Convert.ToInt16 rounds to nearest with ties to
                                                // even and throws OverflowException outside the
                                                // short range. Input is updated first, so the
                                                // FullOnGain branch adds the already shifted Input.
                                                p.Input = Convert.ToInt16(p.Input + actualTargetDbFromExpected * 10);
                                                // Aurical calculates FullOnGain apparently
                                                if (measCond.Measurement == TMeasurement.tmFullOnGain) {
                                                    p.Output = Convert.ToInt16(p.Output + p.Input);
                                                } else {
                                                    p.Output = Convert.ToInt16(p.Output + actualTargetDb * 10);
                                                }
                                                freeStyleMeasurement.FrequencyCurve.Add(p);
                                            }
                                        }
                                        retval.FreeStyleMeasurements.Add(freeStyleMeasurement);
                                        break;
                                    default:
                                        // Unknown, skip this (better to miss than have garbage, HIT200_1 includes all non-referenced?)
                                        break;
                                }
                                break;
                        }
                    } catch {
                    }
                }
                // KneeCurve, KneeMeasCond
                for (int i = 0; i < revised6.KneeCurve.Count; i++) {
                    // Each knee entry needs a valid curve, a valid condition and a non-zero Count.
                    // The first parameter is SignalFreq converted to int, followed by the fixed
                    // values 500, 900 and 50. Valid points are copied in curve order, and any
                    // exception drops the entry as in the manual loop.
                    try {
                        TIOMeasPoint61 curve = revised6.KneeCurve[i];
                        TRHMeasCond measCond = revised6.KneeMeasCond[i];
                        if (!curve.IsValid() || !measCond.IsValid() || curve.Count == 0) {
                            continue;
                        }
                        Hit200_2.TFreeStyleMeasurement freeStyleMeasurement = new Hit200_2.TFreeStyleMeasurement();
                        freeStyleMeasurement.Setup.Comment = "AURICAL Plus HIT";
                        freeStyleMeasurement.Setup.HiTestType = Hit200_2.THiTestType.ioWithFreqWithDefaults;
                        freeStyleMeasurement.Setup.Parameters.Add(Convert.ToInt32(measCond.SignalFreq));
                        freeStyleMeasurement.Setup.Parameters.Add(500);
                        freeStyleMeasurement.Setup.Parameters.Add(900);
                        freeStyleMeasurement.Setup.Parameters.Add(50);
                        for (int i2 = 0; i2 < TIOMeasPoint61.PointCount; i2++) {
                            TIOMeasPoint p = curve[i2];
                            if (p.IsValid()) {
                                freeStyleMeasurement.IoCurve.Add(p);
                            }
                        }
                        retval.FreeStyleMeasurements.Add(freeStyleMeasurement);
                    } catch {
                    }
                }
            }
            // Extra RESULTS v0.7
            if (formatExt >= 7) {
                AuricalHit_0_7.HitSession revised7 = (AuricalHit_0_7.HitSession)auricalPublic;
            }
            // Extra RESULTS v0.8
            if (formatExt >= 8) {
                AuricalHit_0_8.HitSession revised8 = (AuricalHit_0_8.HitSession)auricalPublic;
            }
            return retval;
        }

        /// <summary>
        /// The span in octaves is ln(f2/f1)/ln 2, and (points - 1) divided by it is bucketed to 3,
        /// 6, 12 or 24. For example, 200 to 8000 is about 5.32 octaves, and 64 points gives about
        /// 11.8, so the result is 12. Equal frequencies give infinity or NaN, and either one
        /// returns 24.
        /// </summary>
        private static int PointsPerOctave(double f1, double f2, int points) {
            double octaves = (1 / Math.Log(2)) * Math.Log(f2 / f1);
            double pointsPerOctave = (points - 1) / octaves;
            if (pointsPerOctave < 5) {
                return 3;
            } else if (pointsPerOctave < 10) {
                return 6;
            } else if (pointsPerOctave < 20) {
                return 12;
            } else {
                return 24;
            }
        }
        #endregion
        /// <summary>
        /// Forces creation of valid element
        /// </summary>
        public HitSession() { }
    } // from class
} // from namespace
