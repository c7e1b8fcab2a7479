/*
 * Answers print-template keys with text taken from the left-ear and right-ear impedance sessions
 * of the actions assigned to Data. A caller assigns Data, then calls GetValue with a ValueKeys
 * name, which may end in '!'. GetValue parses the name and hands it to a helper; for most keys the
 * helper reads a cached clone of one ear's session from GetImpedanceData and formats one
 * tympanogram, reflex, decay or EtfPerforatedTest value. When nothing is available the helper
 * returns an empty string or "-". The numbered reflex-decay keys read a static cache keyed by
 * action instead, and NormalizeReflexDecayCurves must fill it beforehand by pairing each ear's
 * ipsilateral decay records with the other ear's contralateral ones. The static helpers pick
 * tympanogram curves, find a curve's baseline and set the axis ranges of a tympanogram control,
 * reading sessions through the static copy of the last assigned Data.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using BriteMex.Data.Impedance100_2_XPort;
using BriteMex.Data.Impedance100;
using BriteMex.Data.Impedance100_1;
using BriteMex.Plugin;
using NorsaVel.NoahDataTypeCodes;
using System.Runtime.InteropServices;
using AxGFXTYMPLib;
// The print data of both ears is the XPort session (the plug-in's logic converts every stored session to it)
using TImpedanceSession = BriteMex.Data.Impedance100_2_XPort.TImpedanceSession;
using TReflexTest = BriteMex.Data.Impedance100_2_XPort.TReflexTest;
using TTympTest = BriteMex.Data.Impedance100_2_XPort.TTympTest;
// The native names the print objects were written with stand here as the Noah codes' own names: the reflex
// screening is FixedLevel, the threshold search AutoThresholdSearch (its short contralateral form Sequence), the
// decay (fatigue) Decay, the broad band noise BroadBandNoise, the decay's half-life mark the 50 % mark.

namespace BriteMex.Plugin.Immittance.UI.PrintObjects
{
    /// <summary>
    /// Instances keep their own per-ear caches, but dataSt and the normalized decay cache are
    /// static. Every instance therefore shares them, and assigning a new Data on any instance
    /// replaces dataSt and empties the decay cache for all of them.
    /// </summary>
    internal class KeyValueProvider : IKeyValueProvider
    {
        /// <summary>
        /// Cache to store data used in the normalization of the reflex decay curves.
        /// This cache is used to speed up the process of printing the reflex decay
        /// verbose reports.
        /// </summary>
        private static Hashtable myNormalizedDataCache;
        /// <summary>
        /// Clone of the left ear's session, filled on first use by GetImpedanceData and reset to
        /// null whenever Data changes. While Data holds no ImpedanceLeft action it stays null, and
        /// each lookup scans Data again.
        /// </summary>
        private TImpedanceSession myImpedance_LData;
        /// <summary>
        /// Clone of the right ear's session, with the same fill and reset rules as the left-ear
        /// field above.
        /// </summary>
        private TImpedanceSession myImpedance_RData;
        /// <summary>
        /// Date most recently found by FindDateTime. GetImpedanceData and GetActionDate both
        /// overwrite it, and GetActionDate reads it straight back after its own recursive calls, so
        /// its value always belongs to the latest call.
        /// </summary>
        DateTime actionDate;
        /// <summary>
        /// Actions assigned through Data. While it is null, GetValue returns an empty string for
        /// any key it can parse.
        /// </summary>
        private IEnumerable<IAction> data;
        /// <summary>
        /// Static copy of the last Data assigned on any instance. GetImpedance reads it, so static
        /// callers such as AdjustCurveRange can reach a session without an instance.
        /// </summary>
        private static IEnumerable<IAction> dataSt;

        /// <summary>
        /// Supported the property keys
        /// </summary>
        private enum ValueKeys
        {
            /// <summary>
            /// ET_ keys: the number 1 to 4, or Close or Open, picks the TETFPResultIndex slot;
            /// Negative or Positive picks the result array; Left or Right picks the ear. Each key
            /// reads one pressure from the first EtfPerforatedTest entry of that ear's session.
            /// </summary>
            ET_1NegativeLeft,
            ET_1NegativeRight,
            ET_1PositiveLeft,
            ET_1PositiveRight,
            ET_2NegativeLeft,
            ET_2NegativeRight,
            ET_2PositiveLeft,
            ET_2PositiveRight,
            ET_3NegativeLeft,
            ET_3NegativeRight,
            ET_3PositiveLeft,
            ET_3PositiveRight,
            ET_4NegativeLeft,
            ET_4NegativeRight,
            ET_4PositiveLeft,
            ET_4PositiveRight,
            ET_CloseNegativeLeft,
            ET_CloseNegativeRight,
            ET_ClosePositiveLeft,
            ET_ClosePositiveRight,
            ET_OpenNegativeLeft,
            ET_OpenNegativeRight,
            ET_OpenPositiveLeft,
            ET_OpenPositiveRight,

            /// <summary>
            /// RD_ keys: the Contra and Ipsi forms with a frequency read the 50 % deflection time
            /// straight from the ear's session. The keys numbered 1 or 2 read decay curve 1 or 2
            /// from the normalized cache kept for that ear's action.
            /// </summary>
            RD_Contra1000Left,
            RD_Contra1000Right,
            RD_Contra500Left,
            RD_Contra500Right,
            /// <summary>
            /// The HalfLife keys print the same 50 % falling mark, but from the normalized cache
            /// rather than from the session.
            /// </summary>
            RD_HalfLife1Left,
            RD_HalfLife1Right,
            RD_HalfLife2Left,
            RD_HalfLife2Right,
            RD_Ipsi1000Left,
            RD_Ipsi1000Right,
            RD_Ipsi500Left,
            RD_Ipsi500Right,
            RD_ProbePressure1Left,
            RD_ProbePressure1Right,
            RD_ProbePressure2Left,
            RD_ProbePressure2Right,
            RD_ProbeTone1Left,
            RD_ProbeTone1Right,
            RD_ProbeTone2Left,
            RD_ProbeTone2Right,
            RD_StimulusFrequency1Left,
            RD_StimulusFrequency1Right,
            RD_StimulusFrequency2Left,
            RD_StimulusFrequency2Right,
            RD_StimulusLevel1Left,
            RD_StimulusLevel1Right,
            RD_StimulusLevel2Left,
            RD_StimulusLevel2Right,
            RD_StimulusSide1Left,
            RD_StimulusSide1Right,
            RD_StimulusSide2Left,
            RD_StimulusSide2Right,


            /// <summary>
            /// RS_StimuliLevel asks for a FixedLevel broad band noise record on either output. The
            /// other RS_ keys name an output, a frequency or noise band, and an ear, and each has a
            /// NoResponse twin that prints the level only when the record's Result is zero.
            /// </summary>
            RS_StimuliLevelLeft,
            RS_StimuliLevelRight,
            RS_Contra1000Left,
            RS_Contra1000LeftNoResponse,
            RS_Contra1000Right,
            RS_Contra1000RightNoResponse,
            RS_Contra2000Left,
            RS_Contra2000LeftNoResponse,
            RS_Contra2000Right,
            RS_Contra2000RightNoResponse,
            RS_Contra3000Left,
            RS_Contra3000LeftNoResponse,
            RS_Contra3000Right,
            RS_Contra3000RightNoResponse,
            RS_Contra4000Left,
            RS_Contra4000LeftNoResponse,
            RS_Contra4000Right,
            RS_Contra4000RightNoResponse,
            RS_Contra500Left,
            RS_Contra500LeftNoResponse,
            RS_Contra500Right,
            RS_Contra500RightNoResponse,
            RS_ContraBbnLeft,
            RS_ContraBbnLeftNoResponse,
            RS_ContraBbnRight,
            RS_ContraBbnRightNoResponse,
            RS_ContraHbnLeft,
            RS_ContraHbnLeftNoResponse,
            RS_ContraHbnRight,
            RS_ContraHbnRightNoResponse,
            RS_ContraLbnLeft,
            RS_ContraLbnLeftNoResponse,
            RS_ContraLbnRight,
            RS_ContraLbnRightNoResponse,
            RS_Ipsi1000Left,
            RS_Ipsi1000LeftNoResponse,
            RS_Ipsi1000Right,
            RS_Ipsi1000RightNoResponse,
            RS_Ipsi2000Left,
            RS_Ipsi2000LeftNoResponse,
            RS_Ipsi2000Right,
            RS_Ipsi2000RightNoResponse,
            RS_Ipsi3000Left,
            RS_Ipsi3000LeftNoResponse,
            RS_Ipsi3000Right,
            RS_Ipsi3000RightNoResponse,
            RS_Ipsi4000Left,
            RS_Ipsi4000LeftNoResponse,
            RS_Ipsi4000Right,
            RS_Ipsi4000RightNoResponse,
            RS_Ipsi500Left,
            RS_Ipsi500LeftNoResponse,
            RS_Ipsi500Right,
            RS_Ipsi500RightNoResponse,
            RS_IpsiBbnLeft,
            RS_IpsiBbnLeftNoResponse,
            RS_IpsiBbnRight,
            RS_IpsiBbnRightNoResponse,
            RS_IpsiHbnLeft,
            RS_IpsiHbnLeftNoResponse,
            RS_IpsiHbnRight,
            RS_IpsiHbnRightNoResponse,
            RS_IpsiLbnLeft,
            RS_IpsiLbnLeftNoResponse,
            RS_IpsiLbnRight,
            RS_IpsiLbnRightNoResponse,
            /// <summary>
            /// RS_ProbeToneLeft and RS_ProbeToneRight give one ear's FixedLevel probe frequency.
            /// RS_ProbeTone merges both ears and is empty when they disagree.
            /// </summary>
            RS_ProbeToneLeft,
            RS_ProbeToneRight,
            RS_ProbeTone,

            /// <summary>
            /// RT_ keys mirror the RS_ set but search AutoThresholdSearch records. Through
            /// ReflexTestTypeMatch those searches also accept Sequence records.
            /// </summary>
            RT_Contra1000Left,
            RT_Contra1000LeftNoResponse,
            RT_Contra1000Right,
            RT_Contra1000RightNoResponse,
            RT_Contra2000Left,
            RT_Contra2000LeftNoResponse,
            RT_Contra2000Right,
            RT_Contra2000RightNoResponse,
            RT_Contra3000Left,
            RT_Contra3000LeftNoResponse,
            RT_Contra3000Right,
            RT_Contra3000RightNoResponse,
            RT_Contra4000Left,
            RT_Contra4000LeftNoResponse,
            RT_Contra4000Right,
            RT_Contra4000RightNoResponse,
            RT_Contra500Left,
            RT_Contra500LeftNoResponse,
            RT_Contra500Right,
            RT_Contra500RightNoResponse,
            RT_ContraBbnLeft,
            RT_ContraBbnLeftNoResponse,
            RT_ContraBbnRight,
            RT_ContraBbnRightNoResponse,
            RT_ContraHbnLeft,
            RT_ContraHbnLeftNoResponse,
            RT_ContraHbnRight,
            RT_ContraHbnRightNoResponse,
            RT_ContraLbnLeft,
            RT_ContraLbnLeftNoResponse,
            RT_ContraLbnRight,
            RT_ContraLbnRightNoResponse,
            RT_Ipsi1000Left,
            RT_Ipsi1000LeftNoResponse,
            RT_Ipsi1000Right,
            RT_Ipsi1000RightNoResponse,
            RT_Ipsi2000Left,
            RT_Ipsi2000LeftNoResponse,
            RT_Ipsi2000Right,
            RT_Ipsi2000RightNoResponse,
            RT_Ipsi3000Left,
            RT_Ipsi3000LeftNoResponse,
            RT_Ipsi3000Right,
            RT_Ipsi3000RightNoResponse,
            RT_Ipsi4000Left,
            RT_Ipsi4000LeftNoResponse,
            RT_Ipsi4000Right,
            RT_Ipsi4000RightNoResponse,
            RT_Ipsi500Left,
            RT_Ipsi500LeftNoResponse,
            RT_Ipsi500Right,
            RT_Ipsi500RightNoResponse,
            RT_IpsiBbnLeft,
            RT_IpsiBbnLeftNoResponse,
            RT_IpsiBbnRight,
            RT_IpsiBbnRightNoResponse,
            RT_IpsiHbnLeft,
            RT_IpsiHbnLeftNoResponse,
            RT_IpsiHbnRight,
            RT_IpsiHbnRightNoResponse,
            RT_IpsiLbnLeft,
            RT_IpsiLbnLeftNoResponse,
            RT_IpsiLbnRight,
            RT_IpsiLbnRightNoResponse,
            RT_ProbeToneLeft,
            RT_ProbeToneRight,
            RT_ProbeTone,

            /// <summary>
            /// TY_ActionDate combines both ears through GetActionDate(ES_BOTH). The Left and Right
            /// forms give one ear's first usable timestamp as a short date.
            /// </summary>
            TY_ActionDate,
            TY_ActionDateLeft,
            TY_ActionDateRight,

            /// <summary>
            /// TY_ keys with a digit 1 to 3 read that tympanogram curve. The forms without a digit
            /// pass 0, which GetCurveIndex turns into the newest valid curve.
            /// </summary>
            TY_Ecv1Left,
            TY_Ecv1Right,
            TY_Ecv2Left,
            TY_Ecv2Right,
            TY_Ecv3Left,
            TY_Ecv3Right,
            TY_EcvLeft,
            TY_EcvRight,
            TY_ProbeTone1Left,
            TY_ProbeTone1Right,
            TY_ProbeTone2Left,
            TY_ProbeTone2Right,
            TY_ProbeTone3Left,
            TY_ProbeTone3Right,
            TY_ProbeToneLeft,
            TY_ProbeToneRight,
            TY_PumpSpeed1Left,
            TY_PumpSpeed1Right,
            TY_PumpSpeed2Left,
            TY_PumpSpeed2Right,
            TY_PumpSpeed3Left,
            TY_PumpSpeed3Right,
            TY_PumpSpeedLeft,
            TY_PumpSpeedRight,
            TY_Sa1Left,
            TY_Sa1Right,
            TY_Sa2Left,
            TY_Sa2Right,
            TY_Sa3Left,
            TY_Sa3Right,
            TY_SaLeft,
            TY_SaRight,
            TY_Tpp1Left,
            TY_Tpp1Right,
            TY_Tpp2Left,
            TY_Tpp2Right,
            TY_Tpp3Left,
            TY_Tpp3Right,
            TY_TppLeft,
            TY_TppRight,
            TY_Tw1Left,
            TY_Tw1Right,
            TY_Tw2Left,
            TY_Tw2Right,
            TY_Tw3Left,
            TY_Tw3Right,
            TY_TwLeft,
            TY_TwRight,
            TY_Type1Left,
            TY_Type1Right,
            TY_Type2Left,
            TY_Type2Right,
            TY_Type3Left,
            TY_Type3Right,
            TY_TypeLeft,
            TY_TypeRight
        }

        /// <summary>
        /// Creates the shared cache on first access. Data's setter sets the backing field to null,
        /// so the first access after a data change starts from an empty table. Keys are IAction
        /// objects and values are ReflexTestCollection lists.
        /// </summary>
        private static Hashtable NormalizedDataCache
        {
            get 
            {
                if ( myNormalizedDataCache == null )
                {
                    myNormalizedDataCache = new Hashtable();
                }

                return myNormalizedDataCache;
            }
        }

        /// <summary>
        /// Returns the first action in Data whose DataType is ImpedanceLeft or ImpedanceRight for
        /// the given side, or null without data or without a match. The numbered RD_ keys use it
        /// because the normalized cache is keyed by action, not by session.
        /// </summary>
        private IAction GetImpedanceAction(EarStates side)
        {
            if (data == null)
            {
                return null;
            }

            // Any side other than ES_LEFT or ES_RT, such as ES_BOTH, keeps this default and so
            // searches for the left ear.
            DataType dataType = DataType.ImpedanceLeft;
            switch (side)
            {
                case EarStates.ES_LEFT:
                    dataType = DataType.ImpedanceLeft;
                    break;
                case EarStates.ES_RT:
                    dataType = DataType.ImpedanceRight;
                    break;
            }

            // Only the first matching action counts; a later action for the same ear is never
            // read.
            foreach (IAction action in data)
            {
                if (action.ActionData.ActionId.DataType == dataType)
                {
                    return action;
                }
            }

            return null;
        }

        /// <summary>
        /// Static counterpart of GetImpedanceData that reads dataSt instead of data. Its two locals
        /// start null on every call, so nothing is kept between calls and the matching session is
        /// cloned anew each time. Sides other than ES_LEFT and ES_RT give null, as does a null
        /// dataSt.
        /// </summary>
        private static TImpedanceSession GetImpedance(EarStates side)
        {
            TImpedanceSession impedance_LData = null;
            TImpedanceSession impedance_RData = null;

            if (side == EarStates.ES_LEFT)
            {
                if (impedance_LData == null && dataSt != null)
                {
                    foreach (IAction action in dataSt)
                    {
                        if (action.ActionData.ActionId.DataType == DataType.ImpedanceLeft)
                        {
                            impedance_LData = GetActionDataObject(action) as TImpedanceSession;
                            break;
                        }
                    }
                }

                return impedance_LData;
            }

            if (side == EarStates.ES_RT)
            {
                if (impedance_RData == null && dataSt != null)
                {
                    foreach (IAction action in dataSt)
                    {
                        if (action.ActionData.ActionId.DataType == DataType.ImpedanceRight)
                        {
                            impedance_RData = GetActionDataObject(action) as TImpedanceSession;
                            break;
                        }
                    }
                }

                return impedance_RData;
            }

            return null;

        }

        /// <summary>
        /// Returns the first usable timestamp, checking tympanogram records first, then reflex
        /// records, then EtfPerforatedTest records, each in index order. A record counts only if
        /// its MeasInfo is valid and its time is neither DateTime.MinValue nor noDate. If nothing
        /// qualifies the result is DateTime.MinValue, which GetActionDate prints as an empty
        /// string.
        /// </summary>
        private DateTime FindDateTime(TImpedanceSession impSession)
        {
            // A timestamp equal to this value is skipped exactly like a missing one.
            DateTime noDate = new DateTime(1899, 12, 29, 0, 0, 0);

            if (impSession.TympTest.Count > 0)
            {
                for (int i = 0; i < impSession.TympTest.Count; i++)
                {
                    if (impSession.TympTest[i].MeasInfo.IsValid() && impSession.TympTest[i].MeasInfo.TimeStamp.DateAndTime != DateTime.MinValue
                        && impSession.TympTest[i].MeasInfo.TimeStamp.DateAndTime != noDate)
                    {
                        return impSession.TympTest[i].MeasInfo.TimeStamp.DateAndTime;
                    }
                }
            }
            if (impSession.ReflexTest.Count > 0)
            {
                for (int i = 0; i < impSession.ReflexTest.Count; i++)
                {
                    if (impSession.ReflexTest[i].MeasInfo.IsValid() && impSession.ReflexTest[i].MeasInfo.TimeStamp.DateAndTime != DateTime.MinValue
                        && impSession.ReflexTest[i].MeasInfo.TimeStamp.DateAndTime != noDate)
                    {
                        return impSession.ReflexTest[i].MeasInfo.TimeStamp.DateAndTime;
                    }
                }
            }
            if (impSession.EtfPerforatedTest.Count > 0)
            {
                for (int i = 0; i < impSession.EtfPerforatedTest.Count; i++)
                {
                    if (impSession.EtfPerforatedTest[i].MeasInfo.IsValid() && impSession.EtfPerforatedTest[i].MeasInfo.TimeStamp.DateAndTime != DateTime.MinValue
                        && impSession.EtfPerforatedTest[i].MeasInfo.TimeStamp.DateAndTime != noDate)
                    {
                        return impSession.EtfPerforatedTest[i].MeasInfo.TimeStamp.DateAndTime;
                    }
                }
            }

            return DateTime.MinValue;

        }

        /// <summary>
        /// Finds the first action of the side's DataType, caches a clone of its session in the
        /// per-ear field and sets actionDate from that session. Later calls return the cached clone
        /// without rescanning until Data changes. ES_BOTH and any other side return null.
        /// </summary>
        private TImpedanceSession GetImpedanceData(EarStates side)
        {

            if (side == EarStates.ES_LEFT)
            {
                if ( myImpedance_LData == null && data != null)
                {
                    foreach (IAction action in data)
                    {
                        if (action.ActionData.ActionId.DataType == DataType.ImpedanceLeft)
                        {
                            object o = GetActionDataObject(action);
                            myImpedance_LData = o as TImpedanceSession;

                            actionDate = FindDateTime(myImpedance_LData);

                            break;
                        }
                    }
                }
                return myImpedance_LData;
            }

            if (side == EarStates.ES_RT)
            {
                if (myImpedance_RData == null && data != null)
                {
                    foreach (IAction action in data)
                    {
                        if (action.ActionData.ActionId.DataType == DataType.ImpedanceRight)
                        {
                            object o = GetActionDataObject(action);
                            myImpedance_RData = o as TImpedanceSession;

                            actionDate = FindDateTime(myImpedance_RData);

                            break;
                        }
                    }
                }
                return myImpedance_RData;
            }

            return null;
        }


        /// <summary>
        /// Clones the action's MeasurementData through ICloneable; a MeasurementData that doesn't
        /// implement ICloneable makes this cast throw InvalidCastException. Every session this
        /// class reads is obtained through this call.
        /// </summary>
        internal static Object GetActionDataObject(IAction action)
        {
            return ((ICloneable)action.MeasurementData).Clone();
        }

        /// <summary>
        /// Returns null when the cloned object isn't the aliased TImpedanceSession type, because
        /// 'as' yields null on a type mismatch.
        /// </summary>
        internal static TImpedanceSession GetImpedanceSession(IAction action)
        {
            Object obj = GetActionDataObject(action);
            return obj as TImpedanceSession;
        }

        /// <summary>
        /// Finds the chosen record with FindReflexTest and prints its signal level divided by 10,
        /// adding '*' when AutoDetected is False. For example, a level of 850 prints "85*" with
        /// AutoDetected False and "85" with any other value. No matching record, or an unavailable
        /// level, gives an empty string.
        /// </summary>
        private string GetReflexThreshold(TImpedanceSession tImpedanceSession, TRflxTestType reflexTestType, TSignalType signalType, TSignalOutput signalOutput, short frequency)
        {
            string result = string.Empty;

            TReflexTest reflexItem = FindReflexTest(tImpedanceSession, reflexTestType, signalType, signalOutput, frequency);

            if (reflexItem == null)   //then there is no previous measurement on test done with specified parameters
            {
                return string.Empty;
            }

            if (reflexItem.ImpMeasCond.SignalLevel != NoahCodes.NA_COD_NOT_AVAIL)
            {
                result = (reflexItem.ImpMeasCond.SignalLevel / 10).ToString();
                if (reflexItem.AutoDetected == TBool.False)   //if value not auto-detected, add '*'
                {
                    result += "*";
                }
                return result;
            }

            return string.Empty;
        }

        /// <summary>
        /// Uses the same lookup as GetReflexThreshold, but prints the divided level only when the
        /// record's Result, cast to long, is zero, and never adds '*'. Any other Result gives an
        /// empty string. The ...NoResponse keys in GetValue use this method.
        /// </summary>
        private string GetReflexThresholdNoResponse(TImpedanceSession tImpedanceSession, TRflxTestType reflexTestType, TSignalType signalType, TSignalOutput signalOutput, short frequency)
        {
            string result = string.Empty;

            TReflexTest reflexItem = FindReflexTest(tImpedanceSession, reflexTestType, signalType, signalOutput, frequency);

            if (reflexItem == null)
            {
                return string.Empty;
            }

            if (reflexItem.ImpMeasCond.SignalLevel != NoahCodes.NA_COD_NOT_AVAIL)
            {
                if ((long)reflexItem.Result == 0)
                {
                    result = (reflexItem.ImpMeasCond.SignalLevel / 10).ToString();
                }
                else
                {
                    result = string.Empty;
                }
                return result;
            }

            return string.Empty;
        }
        /// <summary>
        /// Matches the type exactly, with one widening: a request for AutoThresholdSearch also
        /// accepts records of type Sequence. A FixedLevel request therefore matches FixedLevel
        /// records only.
        /// </summary>
        private static bool ReflexTestTypeMatch(TRflxTestType type, TRflxTestType refType)
        {
            if (refType == TRflxTestType.AutoThresholdSearch && type == TRflxTestType.Sequence)
            {
                return true;
            }
            if (type == refType)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Collects the valid records that match type, output, signal type and, for pure tones,
        /// frequency, then picks one. The first match with Result PRESENT, in collection order,
        /// wins; otherwise the match with the highest signal level is returned. Null comes back for
        /// a null session, when nothing matches, or when every match has a level of zero or below,
        /// because the comparison starts from a dummy record at level 0.
        /// </summary>
        internal static TReflexTest FindReflexTest(TImpedanceSession tImpedanceSession, TRflxTestType reflexTestType, TSignalType signalType, TSignalOutput signalOutput, short frequency)
        {
            if (tImpedanceSession == null)
            {
                return null;
            }
            // Only the two reflex search types are accepted; Decay or any other type throws
            // ArgumentOutOfRangeException, so decay data goes through the decay helpers instead.
            if (reflexTestType != TRflxTestType.FixedLevel &&
                reflexTestType != TRflxTestType.AutoThresholdSearch)
            {
                throw new System.ArgumentOutOfRangeException();
            }

            TReflexTestNUM_OF_NOAH_REFLEXES matchingReflexTests = new TReflexTestNUM_OF_NOAH_REFLEXES();


            foreach (TReflexTest reflexItem in tImpedanceSession.ReflexTest)
            {
                if (reflexItem.IsValid() && ReflexTestTypeMatch(reflexItem.ImpMeasCond.TestType, reflexTestType))
                {
                    // An output equal to NA_COD_NOT_AVAIL acts as a wildcard; the RS_StimuliLevel
                    // keys rely on it to accept broad band noise records on either side.
                    if ( (reflexItem.ImpMeasCond.SignalOutput == signalOutput) || ( (int) signalOutput == NoahCodes.NA_COD_NOT_AVAIL))
                    {
                        if (reflexItem.ImpMeasCond.SignalType == signalType)
                        {
                            // Frequency is compared only for pure tones. Noise records match
                            // whatever frequency they store, which is why the noise keys pass 0.
                            if (reflexItem.ImpMeasCond.Frequency == frequency || signalType != TSignalType.PureTone)
                            {
                                // A matching record without a level ends the whole search with
                                // null, even when other matching records carry levels.
                                if (reflexItem.ImpMeasCond.SignalLevel == NoahCodes.NA_COD_NOT_AVAIL)
                                {
                                    return null;
                                }
                                matchingReflexTests.Add(reflexItem);
                            }
                        }
                    }
                }
            }

            if (matchingReflexTests.Count > 0)
            {
                //Search for a present reflex and the highest signal level
                TReflexTest maxSignalLevelReflex = new TReflexTest();
                maxSignalLevelReflex.ImpMeasCond.SignalLevel = 0;
                // Example: two matches at levels 800 and 900, neither PRESENT, return the 900
                // record. If the 800 record were PRESENT and came first, it would be returned at
                // once.
                foreach (TReflexTest item in matchingReflexTests)
                {
                    if (item.Result == TReflexResult.PRESENT)
                    {
                        return item;
                    }
                    else
                    {
                        if (item.ImpMeasCond.SignalLevel > maxSignalLevelReflex.ImpMeasCond.SignalLevel)
                        {
                            maxSignalLevelReflex = item;
                        }
                    }
                }
                if ( ( maxSignalLevelReflex.ImpMeasCond.SignalLevel ) != 0 )
                {
                    return maxSignalLevelReflex ;
                }
            }

            return null;
        }

        //
        // RD_HalfLife
        //
        private string GetDeflectionMarkAt(TImpedanceSession tImpedanceSession, TDeflectionMarkIndex deflectionMarkIndex, TSignalOutput signalOutput, short frequency)
        {
            // Scans the session's Decay records for a pure tone at the given frequency and output,
            // and prints the chosen falling mark's time from the last such record. The time is
            // divided by 1000 and rounded to one decimal. The result is "-" when that last match
            // has no time and an empty string when nothing matches. Unlike GetDeflectionMark, this
            // method reads the session directly, not the normalized cache.
            if (tImpedanceSession == null)
            {
                return string.Empty;
            }

            string result = string.Empty;
            foreach (TReflexTest reflexItem in tImpedanceSession.ReflexTest)
            {
                if (reflexItem.ImpMeasCond.TestType == TRflxTestType.Decay &&
                    reflexItem.IsValid() &&
                    reflexItem.ImpMeasCond.SignalOutput == signalOutput &&
                    reflexItem.ImpMeasCond.SignalType == TSignalType.PureTone &&
                    reflexItem.ImpMeasCond.Frequency == frequency)
                {
                    result = "-";
                    if (reflexItem.Marks.Falling[(int)deflectionMarkIndex].Time != NoahCodes.NA_COD_NOT_AVAIL)
                    {
                        // Example: a Time of 4260 gives 4.26, which rounds to 4.3. ToString
                        // follows the current culture, so the decimal separator may print as a
                        // comma.
                        result = Math.Round(reflexItem.Marks.Falling[(int)deflectionMarkIndex].Time / 1000.0, 1).ToString();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Reads curve 1 or 2 from the normalized decay cache for this action and prints the mark's
        /// time divided by 1000, rounded to one decimal. A null action, an action with no cache
        /// entry, or a missing time all give an empty string, not "-".
        /// </summary>
        private string GetDeflectionMark(IAction action, TDeflectionMarkIndex deflectionMarkIndex, short curveNumber)
        {
            string result = string.Empty;

            if (action == null)
            {
                return string.Empty;
            }

            TReflexTest reflexItem = GetReflexDecayNormalizedCurve(action, curveNumber);

            if (reflexItem != null)
            {
                if (reflexItem.Marks.Falling[(int)deflectionMarkIndex].Time != NoahCodes.NA_COD_NOT_AVAIL)
                {
                    result = Math.Round(reflexItem.Marks.Falling[(int)deflectionMarkIndex].Time / 1000.0, 1).ToString();
                }
            }

            return result;
        }
        /// <summary>
        /// Gives the probe pressure of cached decay curve 1 or 2, printed unscaled, or an empty
        /// string when the curve or its pressure is unavailable.
        /// </summary>
        private string GetReflexDecayPressure(IAction action, short curveNumber) 
        {
            string result = string.Empty;

            if (action == null)
            {
                return string.Empty;
            }

            TReflexTest reflexItem = GetReflexDecayNormalizedCurve(action, curveNumber);

            if (reflexItem != null)
            {
                if (reflexItem.ImpMeasCond.Pressure != NoahCodes.NA_COD_NOT_AVAIL)
                {
                    result = reflexItem.ImpMeasCond.Pressure.ToString();
                }
            }

            return result;
        }

        /// <summary>
        /// Gives the probe frequency of the cached decay curve, printed as stored. An action with
        /// no cache entry gives an empty string, because GetReflexDecayNormalizedCurve returns null
        /// for it.
        /// </summary>
        private string GetReflexDecayProbeFrequency(IAction action, short curveNumber) 
        {
            string result = string.Empty;

            if (action == null)
            {
                return string.Empty;
            }

            TReflexTest reflexItem = GetReflexDecayNormalizedCurve(action, curveNumber);

            if (reflexItem != null)
            {
                if (reflexItem.ImpMeasCond.ProbeFreq != NoahCodes.NA_COD_NOT_AVAIL)
                {
                    result = reflexItem.ImpMeasCond.ProbeFreq.ToString();
                }
            }

            return result;
        }

        /// <summary>
        /// Gives the stimulus frequency of the cached decay curve, printed as stored, or an empty
        /// string when it is unavailable.
        /// </summary>
        private string GetReflexDecayStimulusFrequency(IAction action, short curveNumber) 
        {
            string result = string.Empty;

            if (action == null)
            {
                return string.Empty;
            }

            TReflexTest reflexItem = GetReflexDecayNormalizedCurve(action, curveNumber);

            if (reflexItem != null)
            {
                if (reflexItem.ImpMeasCond.Frequency != NoahCodes.NA_COD_NOT_AVAIL)
                {
                    result = reflexItem.ImpMeasCond.Frequency.ToString();
                }
            }

            return result;
        }

        /// <summary>
        /// Gives the stimulus level of the cached decay curve divided by 10, as in
        /// GetReflexThreshold, so 950 prints "95". No '*' marker is added here.
        /// </summary>
        private string GetReflexDecayStimulusLevel(IAction action, short curveNumber) 
        {
            string result = string.Empty;

            if (action == null)
            {
                return string.Empty;
            }

            TReflexTest reflexItem = GetReflexDecayNormalizedCurve(action, curveNumber);

            if (reflexItem != null)
            {
                if (reflexItem.ImpMeasCond.SignalLevel != NoahCodes.NA_COD_NOT_AVAIL)
                {
                    result = (reflexItem.ImpMeasCond.SignalLevel / 10).ToString();
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the cached curve's SignalOutput. A null action, a missing curve or an
        /// unavailable output all give NA_COD_NOT_AVAIL cast to TSignalOutput, so callers compare
        /// against that cast value rather than null.
        /// </summary>
        internal static TSignalOutput GetReflexDecayStimulusSide(IAction action, short curveNumber)
        {
            if (action == null)
            {
                return (TSignalOutput)NoahCodes.NA_COD_NOT_AVAIL;
            }

            TReflexTest reflexItem = GetReflexDecayNormalizedCurve(action, curveNumber);

            if (reflexItem != null)
            {
                if (reflexItem.ImpMeasCond.SignalOutput != (TSignalOutput)NoahCodes.NA_COD_NOT_AVAIL)
                {
                    return reflexItem.ImpMeasCond.SignalOutput;
                }
            }

            return (TSignalOutput)NoahCodes.NA_COD_NOT_AVAIL;
        }

        /// <summary>
        /// Turns the stimulus side into the localized Contra or Ipsi resource string. The NA value
        /// and any other output fall to the default branch and print nothing.
        /// </summary>
        private string GetReflexDecayStimulusSideString(IAction action, short curveNumber)
        { 
            if (action == null)
            {
                return string.Empty;
            }

            TSignalOutput signalOutput = GetReflexDecayStimulusSide(action, curveNumber);

            switch (signalOutput)
            {              
                case TSignalOutput.Contralateral:
                    return ResourceStrings.Contra;

                case TSignalOutput.Ipsilateral:
                    return ResourceStrings.Ipsi;
               
                default:
                    // A value that is unexpected was passed in.
                    return string.Empty;
            }
        }

        /// <summary>
        /// Picks decay curve 1 (the earlier one) or curve 2 (the later one) from a session's valid
        /// Decay records that have a level, ordering a pair of them by parsed timestamp. With fewer
        /// than two such records the result stays null. A curveNumber outside 1..2 throws
        /// ArgumentOutOfRangeException, but only after the null-session test has passed.
        /// </summary>
        internal static TReflexTest _GetReflexDecayCurve(TImpedanceSession tImpedanceSession, int curveNumber)
        {
            TReflexTest result = null;

            if (tImpedanceSession == null)
            {
                return null;
            }
            if ((curveNumber < 1) || (curveNumber > 2))
            {
                throw new System.ArgumentOutOfRangeException();
            }

            int firstReflexIndex = -1;
            int secondReflexIndex = -1;

            // Every element of ReflexTest is examined, the last one included.
            for (int i = 0; i < tImpedanceSession.ReflexTest.Count; i++)
            {
                if (tImpedanceSession.ReflexTest[i].IsValid() &&
                    tImpedanceSession.ReflexTest[i].ImpMeasCond.TestType == TRflxTestType.Decay)
                {
                    if (tImpedanceSession.ReflexTest[i].ImpMeasCond.SignalLevel != NoahCodes.NA_COD_NOT_AVAIL)
                    {
                        if (firstReflexIndex == -1)
                        {
                            firstReflexIndex = i;
                        }
                        else
                        {
                            // Each later record with a level overwrites the second slot. With
                            // three or more records, the pair compared last is therefore the
                            // earlier of the first two against the record with the highest index.
                            secondReflexIndex = i;
                        }
                    }

                    // Once two indices exist, the ordering and result are recomputed on every
                    // further Decay record, including records without a level, which leave the
                    // indices unchanged.
                    if (secondReflexIndex != -1)
                    {
                        //Determine which index contains the
                        //timestamp for the earliest reflex

                        string firstCurveDateStamp = RemoveNullTermination(tImpedanceSession.ReflexTest[firstReflexIndex].MeasInfo.TimeStamp.NOAHDateAndTime);

                        string secondCurveDateStamp = RemoveNullTermination(tImpedanceSession.ReflexTest[secondReflexIndex].MeasInfo.TimeStamp.NOAHDateAndTime);

                        if (secondCurveDateStamp.Contains("\0"))
                        {
                            secondCurveDateStamp = secondCurveDateStamp.Remove(secondCurveDateStamp.IndexOf("\0"));
                        }
                       
                        // DateTime.Parse reads the nul-trimmed text with the current culture and
                        // throws FormatException when it can't, so an unreadable timestamp stops
                        // the whole call.
                        if (DateTime.Compare(DateTime.Parse(firstCurveDateStamp), DateTime.Parse(secondCurveDateStamp)) > 0)
                        {
                            //swap the indices
                            int temp = firstReflexIndex;
                            firstReflexIndex = secondReflexIndex;
                            secondReflexIndex = temp;
                        }

                        // curveNumber 1 takes the earlier record of the ordered pair; 2 takes the
                        // later one.
                        if (curveNumber == 1 && firstReflexIndex != -1)
                        {
                            result = tImpedanceSession.ReflexTest[firstReflexIndex];
                        }
                        else if (secondReflexIndex != -1)
                        {
                            result = tImpedanceSession.ReflexTest[secondReflexIndex];
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Reads the action's entry from the normalized cache, which NormalizeReflexDecayCurves
        /// must have filled; without an entry the result is null and the numbered RD_ keys print
        /// empty. The cached list is copied into a new list sorted by timestamp text, greatest
        /// first, and curve 1 or 2 is taken from that copy.
        /// </summary>
        internal static TReflexTest GetReflexDecayNormalizedCurve(IAction action, int curveNumber) 
        {
            if (action == null)
            {
                return null;
            }

            ReflexTestCollection reflexCollection = NormalizedDataCache[action] as ReflexTestCollection;

            if (reflexCollection == null)
            {
                return null;
            }

            // The range check comes after the cache lookup, so an out-of-range curveNumber throws
            // only for an action that has a cache entry.
            if ((curveNumber < 1) || (curveNumber > 2))
            {
                throw new System.ArgumentOutOfRangeException();
            }

            // Sort the collection of reflex tests on timestamp

            ReflexTestCollection sortedReflexes = new ReflexTestCollection();
            // Insertion sort: each item goes before the first sorted item it compares greater
            // than, otherwise to the end. Stamps a < b < c arriving in that order give [a], then
            // [b, a], then [c, b, a]. Equal stamps keep their arrival order.
            foreach (TReflexTest reflexItem in reflexCollection)
            {
                bool inserted = false;

                int index = 0;
                foreach (TReflexTest sortedReflexItem in sortedReflexes)
                {
                    if (CompareReflexTestOnDate(reflexItem, sortedReflexItem) > 0)
                    {
                        sortedReflexes.Insert(index, reflexItem);
                        inserted = true;
                        break;
                    }

                    index++;
                }
                if (!inserted)
                {
                    sortedReflexes.Add(reflexItem);
                }
            }

            // The bound is tested against the sorted count. FilterSignalLevelItems then runs on
            // the sorted copy before indexing, so the cached list itself is left as it was.
            if (curveNumber <= sortedReflexes.Count)
            {
                sortedReflexes.FilterSignalLevelItems();
                return sortedReflexes[curveNumber - 1];
            }

            return null;
        }
        /// <summary>
        /// Orders two records by their timestamp text after nul trimming. It uses string.CompareTo,
        /// a culture-aware text comparison rather than a date comparison.
        /// </summary>
        private static int CompareReflexTestOnDate(TReflexTest reflexTest1, TReflexTest reflexTest2)
        {
            string date1 =
                RemoveNullTermination(reflexTest1.MeasInfo.TimeStamp.NOAHDateAndTime);

            string date2 =
                RemoveNullTermination(reflexTest2.MeasInfo.TimeStamp.NOAHDateAndTime);

            return date1.CompareTo(date2);
        }
        /// <summary>
        /// Cuts the text at its first nul character, so "abc\0\0" becomes "abc"; text without a nul
        /// comes back unchanged. A null argument throws NullReferenceException at Contains.
        /// </summary>
        private static string RemoveNullTermination(string firstCurveDateStamp)
        {
            if (firstCurveDateStamp.Contains("\0"))
            {
                firstCurveDateStamp = firstCurveDateStamp.Remove(firstCurveDateStamp.IndexOf("\0"));
            }

            return firstCurveDateStamp;
        }

        //
        // RS_ProbeTone
        //
        private string GetReflexProbeTone(TImpedanceSession tImpedanceSessionLeft, TImpedanceSession tImpedanceSessionRight, TRflxTestType testType, bool showOnly1000Hz)
        {
            // Merges the two ears' probe frequencies. Left "226" and right "1000" give "", left ""
            // and right "1000" give "1000", and two equal values give that value. When both are
            // non-empty, the left value is the one returned.
            string dataLeft = GetReflexProbeTone(tImpedanceSessionLeft, testType, false);
            string dataRight = GetReflexProbeTone(tImpedanceSessionRight, testType, false);

            if (dataLeft != string.Empty && dataRight != string.Empty && dataLeft != dataRight)
            {
                return string.Empty;
            }
            else
            {
                string result = dataLeft;
                if (dataLeft == string.Empty)
                {
                    result = dataRight;
                }
                return result;
            }
        }

        /// <summary>
        /// Returns the probe frequency of the last valid record whose type is exactly testType,
        /// with no Sequence widening here. A null session or no such record gives an empty string.
        /// </summary>
        private string GetReflexProbeTone(TImpedanceSession tImpedanceSession, TRflxTestType testType, bool showOnly1000Hz)
        {
            if (tImpedanceSession == null)
            {
                return string.Empty;
            }

            string result = string.Empty;
            for (int i = 0; i < tImpedanceSession.ReflexTest.Count; i++)
            {
                if (tImpedanceSession.ReflexTest[i].IsValid() && tImpedanceSession.ReflexTest[i].ImpMeasCond.TestType == testType)
                {
                    result = tImpedanceSession.ReflexTest[i].ImpMeasCond.ProbeFreq.ToString();

                    // With showOnly1000Hz set, a 226 probe blanks the result, but a later matching
                    // record can still overwrite that blank.
                    if (showOnly1000Hz)
                    {
                        if (tImpedanceSession.ReflexTest[i].ImpMeasCond.ProbeFreq == 226)
                        {
                            result = string.Empty;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Fills the normalized decay cache for both ears. Both actions must be non-null, or
        /// nothing is cached and the numbered RD_ keys stay empty. Each side's entry is built once
        /// and kept until a data change clears the cache.
        /// </summary>
        internal static void NormalizeReflexDecayCurves(IAction leftAction, IAction rightAction)
        {
            if (leftAction == null)
            {
                return;
            }
            if (rightAction == null)
            {
                return;
            }

            // Each call builds one ear's list from that ear's ipsilateral decays plus the other
            // ear's contralateral decays, so both calls are needed to give both ears an entry.
            MakeCachedReflexDecayCurvesForSide(leftAction, rightAction);
            MakeCachedReflexDecayCurvesForSide(rightAction, leftAction);
        }

        /// <summary>
        /// Static builder for one action's cache entry. The action's own session supplies its
        /// Ipsilateral decay records and contraAction's session supplies its Contralateral ones,
        /// each added in collection order after IsValidReflexDecayTest has filtered them.
        /// </summary>
        private static void MakeCachedReflexDecayCurvesForSide(IAction action, IAction contraAction)
        {
            // An existing entry is left in place, which also keeps Hashtable.Add below from
            // throwing on a duplicate key.
            if (NormalizedDataCache[action] != null)  // Already normalized
            {
                return;
            }

            ReflexTestCollection normalizedReflexTests = new ReflexTestCollection();

            TImpedanceSession impedanceSession = GetImpedanceSession(action);
            TImpedanceSession impedanceSessionContra = GetImpedanceSession(contraAction);

            // Own-ear records are added before the other ear's records, and
            // GetReflexDecayNormalizedCurve later re-sorts the combined list by timestamp.
            foreach (TReflexTest reflexTest in impedanceSession.ReflexTest)
            {
                if (IsValidReflexDecayTest(reflexTest) && reflexTest.ImpMeasCond.SignalOutput == TSignalOutput.Ipsilateral)
                {
                    normalizedReflexTests.Add(reflexTest);
                }
            }
            foreach (TReflexTest reflexTest in impedanceSessionContra.ReflexTest)
            {
                if (IsValidReflexDecayTest(reflexTest) && reflexTest.ImpMeasCond.SignalOutput == TSignalOutput.Contralateral)
                {
                    normalizedReflexTests.Add(reflexTest);
                }
            }

            NormalizedDataCache.Add(action, normalizedReflexTests);
        }

        /// <summary>
        /// Accepts a record only if it is valid, is of type Decay, has a level, and was played
        /// Ipsilateral or Contralateral. Any other output, the NA value included, is rejected.
        /// </summary>
        private static bool IsValidReflexDecayTest(TReflexTest rt)
        {
            if (!rt.IsValid())
            {
                return false;
            }

            if (rt.ImpMeasCond.TestType != TRflxTestType.Decay)
            {
                return false;
            }
            if (rt.ImpMeasCond.SignalLevel == NoahCodes.NA_COD_NOT_AVAIL)
            {
                return false;
            }
            TSignalOutput SignalOutput = rt.ImpMeasCond.SignalOutput;
            if (SignalOutput != TSignalOutput.Ipsilateral &&
                SignalOutput != TSignalOutput.Contralateral)
            {
                return false;
            }
            return true;
        }

        //
        // ET_
        //
        private string GetEtfpPressure(TImpedanceSession tImpedanceSession, TETFPResultIndex etfpResultIndex, Direction direction)
        {
            // Reads one pressure from the first EtfPerforatedTest entry only, so the session is
            // expected to hold at least one entry. etfpResultIndex selects the slot within
            // NegativeResults or PositiveResults. A null session gives an empty string and an
            // unavailable pressure gives "-".
            if (tImpedanceSession == null)
            {
                return string.Empty;
            }

            short result = NoahCodes.NA_COD_NOT_AVAIL;
            switch (direction)
            {
                case Direction.Negative:
                    result = tImpedanceSession.EtfPerforatedTest[0].NegativeResults[(int)etfpResultIndex].Pressure;
                    break;
                case Direction.Positive:
                    result = tImpedanceSession.EtfPerforatedTest[0].PositiveResults[(int)etfpResultIndex].Pressure;
                    break;
            }

            if (result != NoahCodes.NA_COD_NOT_AVAIL)
            {
                return result.ToString();
            }

            return "-";
        }

        //
        // TY_
        //
        private string GetTympTpp(TImpedanceSession tImpedanceSession, int curveNumber)
        {
            // Prints the chosen tympanogram curve's Pressure as stored. curveNumber 1 to 3 names a
            // curve, and any other value asks GetCurveIndex for the newest one. A curve that fails
            // TympCurveIsValid, or an unavailable pressure, gives an empty string.
            if (tImpedanceSession == null)
            {
                return string.Empty;
            }

            int curveIndex = GetCurveIndex(tImpedanceSession, curveNumber);
            if (!TympCurveIsValid(tImpedanceSession, curveIndex))
            {
                return string.Empty;
            }

            if (curveIndex != int.MinValue && tImpedanceSession.TympTest[curveIndex].IsValid())
            {
                if ((int)tImpedanceSession.TympTest[curveIndex].Pressure != NoahCodes.NA_COD_NOT_AVAIL)
                {
                    return tImpedanceSession.TympTest[curveIndex].Pressure.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Prints the curve's TW as stored, after the same curve selection as GetTympTpp. An
        /// unavailable TW or probe frequency gives an empty string.
        /// </summary>
        private string GetTympTW(TImpedanceSession tImpedanceSession, int curveNumber)
        {
            if (tImpedanceSession == null)
            {
                return string.Empty;
            }
            int curveIndex = GetCurveIndex(tImpedanceSession, curveNumber);
            if (!TympCurveIsValid(tImpedanceSession, curveIndex))
            {
                return string.Empty;
            }

            if (curveIndex != int.MinValue && tImpedanceSession.TympTest[curveIndex].IsValid())
            {
                if (tImpedanceSession.TympTest[curveIndex].TW != NoahCodes.NA_COD_NOT_AVAIL)
                {
                    if (tImpedanceSession.TympTest[curveIndex].MeasCond.ProbeFreq != NoahCodes.NA_COD_NOT_AVAIL)   // hack (-32767 TW default e.g. when HF probe)
                    {
                        return tImpedanceSession.TympTest[curveIndex].TW.ToString();
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Converts the curve's CanalVolume with GraphCalc.ComplexVolumeInMicro, divides by 1000
        /// and formats the result with two decimals, so 1234 becomes "1.23" with the current
        /// culture's separator. An unavailable first component of the canal volume gives an empty
        /// string.
        /// </summary>
        private string GetTympEcv(TImpedanceSession tImpedanceSession, int curveNumber)
        {
            if (tImpedanceSession == null)
            {
                return string.Empty;
            }

            int curveIndex = GetCurveIndex(tImpedanceSession, curveNumber);
            if (!TympCurveIsValid(tImpedanceSession, curveIndex))
            {
                return string.Empty;
            }

            TTympTest curve = tImpedanceSession.TympTest[curveIndex];
            if (!curve.IsValid())
            {
                return string.Empty;
            }
            if (curve.CanalVolume.ComplVal.ArgCompl1 == NoahCodes.NA_COD_NOT_AVAIL)
            {
                return string.Empty;
            }
            
            return (GraphCalc.ComplexVolumeInMicro(curve.CanalVolume) / 1000.0).ToString("0.00");
        }

        /// <summary>
        /// Static so that AdjustCurveRange can call it. It returns the chosen curve's probe
        /// frequency as text, and with show226 false it hides a 226 value. Every TY_ProbeTone key
        /// passes true, so a 226 probe prints for those keys.
        /// </summary>
        internal static string GetTympProbeTone(TImpedanceSession tImpedanceSession, int curveNumber, bool show226)
        {
            if (tImpedanceSession == null)
            {
                return string.Empty;
            }
            int curveIndex = GetCurveIndex(tImpedanceSession, curveNumber);
            if (!TympCurveIsValid(tImpedanceSession, curveIndex))
            {
                return string.Empty;
            }
            if (curveIndex != int.MinValue && tImpedanceSession.TympTest[curveIndex].IsValid())
            {

                if (tImpedanceSession.TympTest[curveIndex].MeasCond.ProbeFreq != NoahCodes.NA_COD_NOT_AVAIL &&
                    (tImpedanceSession.TympTest[curveIndex].MeasCond.ProbeFreq != 226 || show226))
                {
                    return tImpedanceSession.TympTest[curveIndex].MeasCond.ProbeFreq.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Maps the curve's Result to a localized type name. A Result outside the listed cases
        /// leaves the empty string, as does an unavailable Result.
        /// </summary>
        private string GetTympType(TImpedanceSession tImpedanceSession, int curveNumber)
        {
            if (tImpedanceSession == null)
            {
                return string.Empty;
            }

            int curveIndex = GetCurveIndex(tImpedanceSession, curveNumber);
            if (!TympCurveIsValid(tImpedanceSession, curveIndex))
            {
                return string.Empty;
            }

            if (curveIndex != int.MinValue && tImpedanceSession.TympTest[curveIndex].IsValid())
            {
                if ((int)tImpedanceSession.TympTest[curveIndex].Result != NoahCodes.NA_COD_NOT_AVAIL)
                {
                    string result = string.Empty;
                    switch (tImpedanceSession.TympTest[curveIndex].Result)
                    {
                        case TTympResult.TYPE_A:
                            result = ResourceStrings.TypeA;
                            break;

                        case TTympResult.TYPE_AD:
                            result = ResourceStrings.TypeAD;
                            break;

                        case TTympResult.TYPE_AS:
                            result = ResourceStrings.TypeAS;
                            break;

                        case TTympResult.TYPE_B:
                            result = ResourceStrings.TypeB;
                            break;

                        case TTympResult.TYPE_C:
                            result = ResourceStrings.TypeC;
                            break;

                        case TTympResult.TYPE_D:
                            result = ResourceStrings.TypeD;
                            break;

                        case TTympResult.TYPE_E:
                            result = ResourceStrings.TypeE;
                            break;

                        case TTympResult.TYPE_UNKNOWN:
                            result = ResourceStrings.TypeUnknown;
                            break;
                    }
                    return result;
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Prints the curve's SweepSpeed as stored, using the same curve choice and empty-string
        /// cases as the other TY_ helpers.
        /// </summary>
        private string GetTympPumpSpeed(TImpedanceSession tImpedanceSession, int curveNumber)
        {
            if (tImpedanceSession == null)
            {
                return string.Empty;
            }

            int curveIndex = GetCurveIndex(tImpedanceSession, curveNumber);
            if (!TympCurveIsValid(tImpedanceSession, curveIndex))
            {
                return string.Empty;
            }

            if (curveIndex != int.MinValue && tImpedanceSession.TympTest[curveIndex].IsValid())
            {
                if (tImpedanceSession.TympTest[curveIndex].MeasCond.SweepSpeed != NoahCodes.NA_COD_NOT_AVAIL)
                {
                    return tImpedanceSession.TympTest[curveIndex].MeasCond.SweepSpeed.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Measures how far the curve's maximum rises above its baseline. The baseline is the curve
        /// point nearest pressure 200, found by GetBaselineAt and converted with the curve's
        /// compliance unit; both it and MaxCompl pass through GraphCalc.ComplexVolumeInMicro. The
        /// difference is floored to hundredths of 1000 units, and both CanalVolume and MaxCompl
        /// must be available.
        /// </summary>
        private string GetTympSa(TImpedanceSession tImpedanceSession, int curveNumber)
        {
            if (tImpedanceSession == null)
            {
                return string.Empty;
            }

            int curveIndex = GetCurveIndex(tImpedanceSession, curveNumber);
            if (!TympCurveIsValid(tImpedanceSession, curveIndex))
            {
                return string.Empty;
            }

            if (curveIndex != int.MinValue && tImpedanceSession.TympTest[curveIndex].IsValid())
            {
                TTympTest curve = tImpedanceSession.TympTest[curveIndex];
                if (curve.CanalVolume.ComplVal.ArgCompl1 != NoahCodes.NA_COD_NOT_AVAIL && curve.MaxCompl.ComplVal.ArgCompl1 != NoahCodes.NA_COD_NOT_AVAIL)
                {
                    double maxVol = GraphCalc.ComplexVolumeInMicro(curve.MaxCompl);
                    double canalVol = GraphCalc.ComplexVolumeInMicro(GetBaselineAt(200, curve.ComplCrv), curve.ComplCrv.ComplUnit);
                    // Example: a maximum of 1500 and a baseline of 644 give 856 / 10 = 85.6,
                    // floored to 85, then divided by 100 to print "0.85". A difference of -15
                    // floors to -2 and prints "-0.02".
                    double editableSAdata = System.Math.Floor((maxVol - canalVol) / 10) / 100;
                    return editableSAdata.ToString("0.00");
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Takes each ear's date from its own session, cached or not, so a date never comes from
        /// the other ear.
        /// </summary>
        private string GetActionDate(EarStates side)
        {
            // ES_LEFT or ES_RT takes that ear's session. ES_BOTH calls this method once per ear
            // and keeps the earlier date. Any other side throws ArgumentException.
            switch (side)
            {
                case EarStates.ES_LEFT:
                case EarStates.ES_RT:
                    TImpedanceSession session = GetImpedanceData(side);
                    actionDate = session != null ? FindDateTime(session) : DateTime.MinValue;
                    break;

                case EarStates.ES_BOTH:
                    GetActionDate(EarStates.ES_LEFT);
                    DateTime leftActionDate = actionDate;
                    GetActionDate(EarStates.ES_RT);
                    DateTime rightActionDate = actionDate;
                    // Example: a left date earlier than the right date is kept, and a left date of
                    // MinValue gives the right date.
                    if (leftActionDate < rightActionDate && leftActionDate != DateTime.MinValue)
                    {
                        actionDate = leftActionDate;
                    }
                    else
                    {
                        actionDate = rightActionDate;
                    }
                    break;

                default:
                    throw new System.ArgumentException(side + " is not a valid argument", "side");
            }


            if (actionDate == DateTime.MinValue) // prevents non localized date printing
            {
                return string.Empty;
            }

            // ToShortDateString uses the current culture's short date pattern.
            return actionDate.ToShortDateString();
        }

        /// <summary>
        /// Returns the complex compliance of the point, among the first 250, whose pressure is
        /// nearest wapr and whose first compliance component is available; ties keep the lower
        /// index. The loop reads indices 0 to 249, so ComplPoint must hold at least 250 entries. If
        /// no point qualifies, or the nearest lies more than 25 away, a value with both components
        /// NA_COD_NOT_AVAIL is returned. With wapr 200, points at 180 and 230 lie 20 and 30 away,
        /// so the 180 point wins.
        /// </summary>
        internal static TComplVal GetBaselineAt(int wapr, TComplCrv comp)
        {
            int i;
            int ix = -1;
            int minP = 1000;
            for (i = 0; i < 250; i++)
            {
                int p = comp.ComplPoint[i].Pressure;
                if (p != NoahCodes.NA_COD_NOT_AVAIL)
                {
                    p -= wapr;
                    if (p < 0)
                        p = -p;
                    // The strict comparison keeps the earliest point among equal distances, and a
                    // point whose compliance is unavailable never becomes the pick.
                    if (p < minP)
                    {
                        short c = comp.ComplPoint[i].Compliance.ArgCompl1;
                        if (c != NoahCodes.NA_COD_NOT_AVAIL)
                        {
                            minP = p;
                            ix = i;
                        }
                    }
                }
            }
            if (ix == -1 || minP > 25)
            {
                TComplVal cTemp = new TComplVal();
                cTemp.ArgCompl1 = NoahCodes.NA_COD_NOT_AVAIL;
                cTemp.ArgCompl2 = NoahCodes.NA_COD_NOT_AVAIL;
                return cTemp;  // baseline not found, return NA
            }
            return comp.ComplPoint[ix].Compliance;
        }

        /// <summary>
        /// Range table with one row per scale step. AdjustCurveRange reads column 1 as a lower
        /// bound and column 2 as an upper bound, each multiplied by the probe factor, and
        /// multiplies the chosen row's bounds by a further 10 for the Y axis. The rows must keep
        /// widening, because the search takes the first row that fits.
        /// </summary>
        static int[,] limits = {	{1, -20, 60, 10, 1},
									{2, -30, 90, 15, 2},
									{3, -50, 150, 25, 2},
									{4, -100, 300, 50, 1},
									{5, -150, 450, 75, 2},
									{6, -200, 600, 100, 1},
									{7, -300, 900, 150, 1},
									{8, -600, 1800, 300, 1}};

        /// <summary>
        /// Sets the tympanogram control's Y range from the curve's spread around its baseline and
        /// its X range from the pressures present. The probe factor is 2 for a 1000 probe tone and
        /// 1 otherwise. The curve's point magnitudes minus the baseline magnitude are matched
        /// against limits, and the wider of the two rows needed sets both Y bounds. The probe tone
        /// comes from dataSt through GetImpedance, so Data must have been assigned on some instance
        /// first, and curveIndex is passed on as a curve number.
        /// </summary>
        internal static void AdjustCurveRange(TComplCrv comp, AxJalvetroTympanogram axJalvetroTympanogram, EarStates earState, int curveIndex)
        {
            int VaMax = 0;
            int VaMin = 0;
            int minRange = 0;
            int maxRange = 0;
            int probeTone = 1;
            // An empty or unparsable probe tone makes TryParse leave 0, which falls into the
            // factor-1 branch.
            int.TryParse(GetTympProbeTone(GetImpedance(earState), curveIndex, true), out probeTone);
            if (probeTone == 1000)
            {
                probeTone = 2;
            }
            else
            {
                probeTone = 1;
            }

            // Baseline at pressure 200; unavailable components count as 0, so a curve without a
            // baseline is measured from zero magnitude. The baseline magnitude is the length of
            // the two components, so components 300 and 400 give 500.
            TComplVal compPoint = GetBaselineAt(200, comp);
            if (compPoint.ArgCompl1 == NoahCodes.NA_COD_NOT_AVAIL)
            {
                compPoint.ArgCompl1 = (short)0;
            }

            if (compPoint.ArgCompl2 == NoahCodes.NA_COD_NOT_AVAIL)
            {
                compPoint.ArgCompl2 = (short)0;
            }

            /* Vector AC, to be used in relation to all other
                vectors on each curve, mirroring a centered tympanogram. */
            int canalVol = (int)System.Math.Sqrt(System.Math.Pow(compPoint.ArgCompl1, 2) +
                                    System.Math.Pow(compPoint.ArgCompl2, 2));

            int vectorLength = 0;
            // VaMin starts at 32767 so that the first available point sets it. A missing second
            // component counts as 0 when each point's magnitude is taken.
            VaMin = (int)(Math.Pow(2f, 15) - 1);
            for (int i = 0; i < comp.ComplPoint.Capacity; i++)
            {
                short x = comp.ComplPoint[i].Compliance.ArgCompl1;
                short y = comp.ComplPoint[i].Compliance.ArgCompl2;

                if (x != NoahCodes.NA_COD_NOT_AVAIL)
                {
                    if (y == NoahCodes.NA_COD_NOT_AVAIL)
                    {
                        y = 0;
                    }

                    vectorLength = (int)System.Math.Sqrt(System.Math.Pow(x, 2) +
                                System.Math.Pow(y, 2));

                    if (VaMax < vectorLength)
                    {
                        VaMax = vectorLength;
                    }
                    if (vectorLength < VaMin)
                    {
                        VaMin = vectorLength;
                    }
                }
            }
            // Both extremes now become relative to the baseline magnitude, so a peak magnitude of
            // 600 over a baseline of 500 gives a VaMax of 100.
            VaMax = VaMax - canalVol;
            VaMin = VaMin - canalVol;


            int length = limits.GetLength(0);
            // Finds the first row whose upper bound times the factor exceeds VaMax. With factor 1
            // and VaMax 100, row 0 (60) and row 1 (90) are too small, and 100 lies between 90 and
            // 150, so minRange becomes 2.
            for (int i = 0; i < length - 1; i++)
            {
                if (VaMax < probeTone * limits[i, 2])
                {
                    minRange = i;
                    break;
                }
                else if ((VaMax > probeTone * limits[i, 2]) && (VaMax < probeTone * limits[i + 1, 2]))
                {
                    minRange = i + 1;
                    break;
                }
                else if (VaMax > probeTone * limits[length - 1, 2])
                {
                    minRange = length - 1;
                    break;
                }
            }

            // Runs the same search on the low side, finding the first row whose lower bound times
            // the factor lies below VaMin. With factor 1 and VaMin -40, the bounds -20 and -30 are
            // too high and -40 lies between -30 and -50, so maxRange becomes 2.
            for (int i = 0; i < length - 1; i++)
            {
                if (VaMin > probeTone * limits[i, 1])
                {
                    maxRange = i;
                    break;
                }
                else if ((VaMin < probeTone * limits[i, 1]) && (VaMin > probeTone * limits[i + 1, 1]))
                {
                    maxRange = i + 1;
                    break;
                }
                else if (VaMin < probeTone * limits[length - 1, 1])
                {
                    maxRange = length - 1;
                    break;
                }
            }

            // The larger row index wins so that both extremes fit. With row 2 and factor 1, the Y
            // axis runs from -500 to 1500.
            if (minRange > maxRange)
            {
                axJalvetroTympanogram.MaxYValue = limits[minRange, 2] * 10 * probeTone;
                axJalvetroTympanogram.MinYValue = limits[minRange, 1] * 10 * probeTone;
            }
            else
            {
                axJalvetroTympanogram.MaxYValue = limits[maxRange, 2] * 10 * probeTone;
                axJalvetroTympanogram.MinYValue = limits[maxRange, 1] * 10 * probeTone;
            }

            // The pressure scan starts from 200 and -400, so only available points outside that
            // span can move max or min.
            int max = 200;
            int min = -400;
            for (int i = 0; i < comp.ComplPoint.Capacity; i++)
            {
                if (comp.ComplPoint[i].Pressure != NoahCodes.NA_COD_NOT_AVAIL)
                {
                    if (max < comp.ComplPoint[i].Pressure)
                    {
                        max = comp.ComplPoint[i].Pressure;
                    }
                    if (min > comp.ComplPoint[i].Pressure)
                    {
                        min = comp.ComplPoint[i].Pressure;
                    }
                }
            }

            // MinValue & MaxValue is set to -400 -> 200 unless. 
            // the curve has data outside this range. In that case the X axes 
            // is set to -600 -> 400.
            if (min < -400 || max > 202)
            {
                axJalvetroTympanogram.MinXValue = -600;
                axJalvetroTympanogram.MaxXValue = 400;
            }
            else
            {
                axJalvetroTympanogram.MinXValue = -400;
                axJalvetroTympanogram.MaxXValue = 200;
            }
        }

        /// <summary>
        /// Returns the index (0 to 2) of the valid curve whose timestamp parses to the latest time.
        /// A null session, or no qualifying curve, gives int.MinValue. Indices 0 to 2 are read
        /// directly, so the session must hold at least three tympanogram entries.
        /// </summary>
        internal static int GetNewestTympCurveNumber(TImpedanceSession tImpedanceSession)
        {
            if (tImpedanceSession == null)
            {
                return int.MinValue;
            }

            int indexOfNewestCurve = int.MinValue;
            DateTime currDateTime = DateTime.MinValue;
            for (int i = 0; i < 3; i++)
            {
                if (tImpedanceSession.TympTest[i].IsValid() && TympCurveIsValid(tImpedanceSession, i))
                {
                    string curveDateStamp = tImpedanceSession.TympTest[i].MeasInfo.TimeStamp.NOAHDateAndTime;
                    if (curveDateStamp.Contains("\0"))
                    {
                        curveDateStamp = curveDateStamp.Remove(curveDateStamp.IndexOf("\0"));
                    }
                    
                    // Empty stamps are skipped. Only a strictly later time replaces the pick, so
                    // equal times keep the lower index. DateTime.Parse throws on text it can't
                    // read.
                    if (curveDateStamp != string.Empty && DateTime.Compare(DateTime.Parse(curveDateStamp), currDateTime) > 0)
                    {
                        currDateTime = DateTime.Parse(curveDateStamp);
                        indexOfNewestCurve = i;
                    }
                }
            }


            return indexOfNewestCurve;
        }

        /// <summary>
        /// Builds a bit mask of usable curves, with bit i standing for curve index i. Usable curves
        /// 0 and 2 give 1 | 4 = 5, and no usable curve gives 0. The session must not be null.
        /// </summary>
        internal static int GetValidCurveindexForAllCurves(TImpedanceSession session)
        {
            int result = 0;
            for (int i = 0; i < 3; i++)
            {
                if (session.TympTest[i].IsValid() && TympCurveIsValid(session, i))
                {
                    result = result | (1 << i);
                }
            }
            return result;
        }

        /// <summary>
        /// curveNumber 1 to 3 maps to index 0 to 2. Any other value, including the 0 passed by the
        /// TY_ keys without a digit, means the newest curve, which is int.MinValue when there is
        /// none.
        /// </summary>
        private static int GetCurveIndex(TImpedanceSession tImpedanceSession, int curveNumber)
        {
            int index;
            if ((curveNumber < 1) || (curveNumber > 3))
            {
                index = GetNewestTympCurveNumber(tImpedanceSession);
            }
            else
            {
                index = curveNumber - 1;
            }

            return index;
        }

        /// <summary>
        /// Out-of-range indices, int.MinValue from GetCurveIndex included, fail here before
        /// TympTest is touched. A curve also fails without a probe frequency or when IsValid is
        /// false.
        /// </summary>
        private static bool TympCurveIsValid(TImpedanceSession tImpedanceSession, int curveIndex)
        {
            if ((curveIndex < 0) || (curveIndex > 2))
            {
                return false;
            }

            if (tImpedanceSession.TympTest[curveIndex].MeasCond.ProbeFreq == NoahCodes.NA_COD_NOT_AVAIL)
            {
                return false;
            }

            return tImpedanceSession.TympTest[curveIndex].IsValid();
        }


        /// <summary>
        /// Assigning a different collection reference stores it in both data and the static dataSt
        /// and clears both ear caches and the shared decay cache. Assigning the same reference
        /// keeps every cache, even if the collection's contents have changed.
        /// </summary>
        public IEnumerable<IAction> Data
        {
            get { return data; }
            set
            {
                if (data != value)
                {
                    data = value;
                    dataSt = value;
                    myImpedance_LData = null;
                    myImpedance_RData = null;
                    // Clearing the static cache here also drops normalized curves built for other
                    // instances, so NormalizeReflexDecayCurves must run again after each data
                    // change before the numbered RD_ keys are read.
                    myNormalizedDataCache = null;
                }
            }
        }

        /// <summary>
        /// Enum.GetNames returns the ValueKeys names in their declared order.
        /// </summary>
        public IEnumerable<string> SupportedKeys
        {
            get { return Enum.GetNames(typeof(ValueKeys)); }
        }

        /// <summary>
        /// Resolves one key to printable text. A '!' anywhere in the key marks a condition query,
        /// and the last character is then dropped, so "TY_TppLeft!" looks up TY_TppLeft.
        /// </summary>
        public string GetValue(string keyString)
        {
            //Search for the condition string - indicated by ending '!'
            bool wantCondition = false;
            if (keyString.Contains("!"))
            {
                wantCondition = true;
                keyString = keyString.Substring(0, keyString.Length - 1);
            }

            // Enum.Parse ignores case and throws ArgumentException for a name not in ValueKeys,
            // and it does so before Data is checked.
            ValueKeys key = (ValueKeys)Enum.Parse(typeof(ValueKeys), keyString, true);
            string result = string.Empty;

            // Without data the method returns before the condition step below, so a '!' key also
            // yields an empty string here.
            if (data == null)
            {
                return string.Empty;
            }

            // Each case chooses a helper, the ear's session or action, and fixed parameters. A key
            // value without a case keeps the empty result.
            switch (key)
            {
                // ET_ cases: the ear picks the session, the number or Close/Open picks the
                // TETFPResultIndex slot, and Negative/Positive picks the Direction.
                case ValueKeys.ET_1NegativeLeft:
                    result = GetEtfpPressure(GetImpedanceData(EarStates.ES_LEFT), TETFPResultIndex.etfpri_1, Direction.Negative);
                    break;

                case ValueKeys.ET_1NegativeRight:
                    result = GetEtfpPressure(GetImpedanceData(EarStates.ES_RT), TETFPResultIndex.etfpri_1, Direction.Negative);
                    break;

                case ValueKeys.ET_1PositiveLeft:
                    result = GetEtfpPressure(GetImpedanceData(EarStates.ES_LEFT), TETFPResultIndex.etfpri_1, Direction.Positive);
                    break;

                case ValueKeys.ET_1PositiveRight:
                    result = GetEtfpPressure(GetImpedanceData(EarStates.ES_RT), TETFPResultIndex.etfpri_1, Direction.Positive);
                    break;

                case ValueKeys.ET_2NegativeLeft:
                    result = GetEtfpPressure(GetImpedanceData(EarStates.ES_LEFT), TETFPResultIndex.etfpri_2, Direction.Negative);
                    break;

                case ValueKeys.ET_2NegativeRight:
                    result = GetEtfpPressure(GetImpedanceData(EarStates.ES_RT), TETFPResultIndex.etfpri_2, Direction.Negative);
                    break;

                case ValueKeys.ET_2PositiveLeft:
                    result = GetEtfpPressure(GetImpedanceData(EarStates.ES_LEFT), TETFPResultIndex.etfpri_2, Direction.Positive);
                    break;

                case ValueKeys.ET_2PositiveRight:
                    result = GetEtfpPressure(GetImpedanceData(EarStates.ES_RT), TETFPResultIndex.etfpri_2, Direction.Positive);
                    break;

                case ValueKeys.ET_3NegativeLeft:
                    result = GetEtfpPressure(GetImpedanceData(EarStates.ES_LEFT), TETFPResultIndex.etfpri_3, Direction.Negative);
                    break;

                case ValueKeys.ET_3NegativeRight:
                    result = GetEtfpPressure(GetImpedanceData(EarStates.ES_RT), TETFPResultIndex.etfpri_3, Direction.Negative);
                    break;

                case ValueKeys.ET_3PositiveLeft:
                    result = GetEtfpPressure(GetImpedanceData(EarStates.ES_LEFT), TETFPResultIndex.etfpri_3, Direction.Positive);
                    break;


                case ValueKeys.ET_3PositiveRight:
                    result = GetEtfpPressure(GetImpedanceData(EarStates.ES_RT), TETFPResultIndex.etfpri_3, Direction.Positive);
                    break;

                case ValueKeys.ET_4NegativeLeft:
                    result = GetEtfpPressure(GetImpedanceData(EarStates.ES_LEFT), TETFPResultIndex.etfpri_4, Direction.Negative);
                    break;

                case ValueKeys.ET_4NegativeRight:
                    result = GetEtfpPressure(GetImpedanceData(EarStates.ES_RT), TETFPResultIndex.etfpri_4, Direction.Negative);
                    break;

                case ValueKeys.ET_4PositiveLeft:
                    result = GetEtfpPressure(GetImpedanceData(EarStates.ES_LEFT), TETFPResultIndex.etfpri_4, Direction.Positive);
                    break;

                case ValueKeys.ET_4PositiveRight:
                    result = GetEtfpPressure(GetImpedanceData(EarStates.ES_RT), TETFPResultIndex.etfpri_4, Direction.Positive);
                    break;

                case ValueKeys.ET_CloseNegativeLeft:
                    result = GetEtfpPressure(GetImpedanceData(EarStates.ES_LEFT), TETFPResultIndex.etfpri_Close, Direction.Negative);
                    break;

                case ValueKeys.ET_CloseNegativeRight:
                    result = GetEtfpPressure(GetImpedanceData(EarStates.ES_RT), TETFPResultIndex.etfpri_Close, Direction.Negative);
                    break;

                case ValueKeys.ET_ClosePositiveLeft:
                    result = GetEtfpPressure(GetImpedanceData(EarStates.ES_LEFT), TETFPResultIndex.etfpri_Close, Direction.Positive);
                    break;

                case ValueKeys.ET_ClosePositiveRight:
                    result = GetEtfpPressure(GetImpedanceData(EarStates.ES_RT), TETFPResultIndex.etfpri_Close, Direction.Positive);
                    break;

                case ValueKeys.ET_OpenNegativeLeft:
                    result = GetEtfpPressure(GetImpedanceData(EarStates.ES_LEFT), TETFPResultIndex.etfpri_Open, Direction.Negative);
                    break;

                case ValueKeys.ET_OpenNegativeRight:
                    result = GetEtfpPressure(GetImpedanceData(EarStates.ES_RT), TETFPResultIndex.etfpri_Open, Direction.Negative);
                    break;

                case ValueKeys.ET_OpenPositiveLeft:
                    result = GetEtfpPressure(GetImpedanceData(EarStates.ES_LEFT), TETFPResultIndex.etfpri_Open, Direction.Positive);
                    break;

                case ValueKeys.ET_OpenPositiveRight:
                    result = GetEtfpPressure(GetImpedanceData(EarStates.ES_RT), TETFPResultIndex.etfpri_Open, Direction.Positive);
                    break;

                // The Contra and Ipsi RD_ cases read the 50 % mark straight from the session
                // through GetDeflectionMarkAt, so they need no normalized cache.
                case ValueKeys.RD_Contra1000Left:
                    result = GetDeflectionMarkAt(GetImpedanceData(EarStates.ES_LEFT), TDeflectionMarkIndex.edmiDeflectionMarkPct50, TSignalOutput.Contralateral, 1000);
                    break;

                case ValueKeys.RD_Contra1000Right:
                    result = GetDeflectionMarkAt(GetImpedanceData(EarStates.ES_RT), TDeflectionMarkIndex.edmiDeflectionMarkPct50, TSignalOutput.Contralateral, 1000);
                    break;

                case ValueKeys.RD_Contra500Left:
                    result = GetDeflectionMarkAt(GetImpedanceData(EarStates.ES_LEFT), TDeflectionMarkIndex.edmiDeflectionMarkPct50, TSignalOutput.Contralateral, 500);
                    break;

                case ValueKeys.RD_Contra500Right:
                    result = GetDeflectionMarkAt(GetImpedanceData(EarStates.ES_RT), TDeflectionMarkIndex.edmiDeflectionMarkPct50, TSignalOutput.Contralateral, 500);
                    break;

                // The HalfLife cases and the RD_ cases after them read curve 1 or 2 of the
                // normalized cache through the ear's action, so they print empty until
                // NormalizeReflexDecayCurves has run for the current Data.
                case ValueKeys.RD_HalfLife1Left:
                    result = GetDeflectionMark(GetImpedanceAction(EarStates.ES_LEFT), TDeflectionMarkIndex.edmiDeflectionMarkPct50, 1);
                    break;

                case ValueKeys.RD_HalfLife1Right:
                    result = GetDeflectionMark(GetImpedanceAction(EarStates.ES_RT), TDeflectionMarkIndex.edmiDeflectionMarkPct50, 1);
                    break;

                case ValueKeys.RD_HalfLife2Left:
                    result = GetDeflectionMark(GetImpedanceAction(EarStates.ES_LEFT), TDeflectionMarkIndex.edmiDeflectionMarkPct50, 2);
                    break;

                case ValueKeys.RD_HalfLife2Right:
                    result = GetDeflectionMark(GetImpedanceAction(EarStates.ES_RT), TDeflectionMarkIndex.edmiDeflectionMarkPct50, 2);
                    break;

                case ValueKeys.RD_Ipsi1000Left:
                    result = GetDeflectionMarkAt(GetImpedanceData(EarStates.ES_LEFT), TDeflectionMarkIndex.edmiDeflectionMarkPct50, TSignalOutput.Ipsilateral, 1000);
                    break;

                case ValueKeys.RD_Ipsi1000Right:
                    result = GetDeflectionMarkAt(GetImpedanceData(EarStates.ES_RT), TDeflectionMarkIndex.edmiDeflectionMarkPct50, TSignalOutput.Ipsilateral, 1000);
                    break;

                case ValueKeys.RD_Ipsi500Left:
                    result = GetDeflectionMarkAt(GetImpedanceData(EarStates.ES_LEFT), TDeflectionMarkIndex.edmiDeflectionMarkPct50, TSignalOutput.Ipsilateral, 500);
                    break;

                case ValueKeys.RD_Ipsi500Right:
                    result = GetDeflectionMarkAt(GetImpedanceData(EarStates.ES_RT), TDeflectionMarkIndex.edmiDeflectionMarkPct50, TSignalOutput.Ipsilateral, 500);
                    break;

                case ValueKeys.RD_ProbePressure1Left:
                    result = GetReflexDecayPressure(GetImpedanceAction(EarStates.ES_LEFT), 1);
                    break;
                case ValueKeys.RD_ProbePressure1Right:
                    result = GetReflexDecayPressure(GetImpedanceAction(EarStates.ES_RT), 1);
                    break;
                case ValueKeys.RD_ProbePressure2Left:
                    result = GetReflexDecayPressure(GetImpedanceAction(EarStates.ES_LEFT), 2);
                    break;
                case ValueKeys.RD_ProbePressure2Right:
                    result = GetReflexDecayPressure(GetImpedanceAction(EarStates.ES_RT), 2);
                    break;
                case ValueKeys.RD_ProbeTone1Left:
                    result = GetReflexDecayProbeFrequency(GetImpedanceAction(EarStates.ES_LEFT), 1);
                    break;
                case ValueKeys.RD_ProbeTone1Right:
                    result = GetReflexDecayProbeFrequency(GetImpedanceAction(EarStates.ES_RT), 1);
                    break;
                case ValueKeys.RD_ProbeTone2Left:
                    result = GetReflexDecayProbeFrequency(GetImpedanceAction(EarStates.ES_LEFT), 2);
                    break;
                case ValueKeys.RD_ProbeTone2Right:
                    result = GetReflexDecayProbeFrequency(GetImpedanceAction(EarStates.ES_RT), 2);
                    break;
                case ValueKeys.RD_StimulusFrequency1Left:
                    result = GetReflexDecayStimulusFrequency(GetImpedanceAction(EarStates.ES_LEFT), 1);
                    break;
                case ValueKeys.RD_StimulusFrequency1Right:
                    result = GetReflexDecayStimulusFrequency(GetImpedanceAction(EarStates.ES_RT), 1);
                    break;
                case ValueKeys.RD_StimulusFrequency2Left:
                    result = GetReflexDecayStimulusFrequency(GetImpedanceAction(EarStates.ES_LEFT), 2);
                    break;
                case ValueKeys.RD_StimulusFrequency2Right:
                    result = GetReflexDecayStimulusFrequency(GetImpedanceAction(EarStates.ES_RT), 2);
                    break;
                case ValueKeys.RD_StimulusLevel1Left:
                    result = GetReflexDecayStimulusLevel(GetImpedanceAction(EarStates.ES_LEFT), 1);
                    break;
                case ValueKeys.RD_StimulusLevel1Right:
                    result = GetReflexDecayStimulusLevel(GetImpedanceAction(EarStates.ES_RT), 1);
                    break;
                case ValueKeys.RD_StimulusLevel2Left:
                    result = GetReflexDecayStimulusLevel(GetImpedanceAction(EarStates.ES_LEFT), 2);
                    break;
                case ValueKeys.RD_StimulusLevel2Right:
                    result = GetReflexDecayStimulusLevel(GetImpedanceAction(EarStates.ES_RT), 2);
                    break;
                // The side keys print the localized Contra or Ipsi text, or nothing when the
                // cached curve has no usable output.
                case ValueKeys.RD_StimulusSide1Left:
                    result = GetReflexDecayStimulusSideString(GetImpedanceAction(EarStates.ES_LEFT), 1);
                    break;
                case ValueKeys.RD_StimulusSide1Right:
                    result = GetReflexDecayStimulusSideString(GetImpedanceAction(EarStates.ES_RT), 1);
                    break;
                case ValueKeys.RD_StimulusSide2Left:
                    result = GetReflexDecayStimulusSideString(GetImpedanceAction(EarStates.ES_LEFT), 2);
                    break;
                case ValueKeys.RD_StimulusSide2Right:
                    result = GetReflexDecayStimulusSideString(GetImpedanceAction(EarStates.ES_RT), 2);
                    break;

                // The NA output cast makes FindReflexTest accept broad band noise records on
                // either output, and the frequency 0 is ignored for noise.
                case ValueKeys.RS_StimuliLevelLeft:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, TSignalType.BroadBandNoise, (TSignalOutput)NoahCodes.NA_COD_NOT_AVAIL, 0);
                    break;
                case ValueKeys.RS_StimuliLevelRight:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, TSignalType.BroadBandNoise, (TSignalOutput)NoahCodes.NA_COD_NOT_AVAIL, 0);
                    break;
                // RS_ cases search FixedLevel records; the pure-tone keys pass the frequency that
                // appears in their name.
                case ValueKeys.RS_Contra1000Left:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Contralateral, 1000);
                    break;

                // The NoResponse twin uses the same search parameters as the key above it and
                // differs only in the Result test and the missing '*'.
                case ValueKeys.RS_Contra1000LeftNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Contralateral, 1000);
                    break;
                case ValueKeys.RS_Contra1000Right:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Contralateral, 1000);
                    break;

                case ValueKeys.RS_Contra1000RightNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Contralateral, 1000);
                    break;

                case ValueKeys.RS_Contra2000Left:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Contralateral, 2000);
                    break;

                case ValueKeys.RS_Contra2000LeftNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Contralateral, 2000);
                    break;

                case ValueKeys.RS_Contra2000Right:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Contralateral, 2000);
                    break;

                case ValueKeys.RS_Contra2000RightNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Contralateral, 2000);
                    break;

                case ValueKeys.RS_Contra3000Left:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Contralateral, 3000);
                    break;

                case ValueKeys.RS_Contra3000LeftNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Contralateral, 3000);
                    break;

                case ValueKeys.RS_Contra3000Right:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Contralateral, 3000);
                    break;

                case ValueKeys.RS_Contra3000RightNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Contralateral, 3000);
                    break;

                case ValueKeys.RS_Contra4000Left:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Contralateral, 4000);
                    break;

                case ValueKeys.RS_Contra4000LeftNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Contralateral, 4000);
                    break;

                case ValueKeys.RS_Contra4000Right:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Contralateral, 4000);
                    break;

                case ValueKeys.RS_Contra4000RightNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Contralateral, 4000);
                    break;

                case ValueKeys.RS_Contra500Left:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Contralateral, 500);
                    break;

                case ValueKeys.RS_Contra500LeftNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Contralateral, 500);
                    break;

                case ValueKeys.RS_Contra500Right:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Contralateral, 500);
                    break;

                case ValueKeys.RS_Contra500RightNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Contralateral, 500);
                    break;

                // Bbn, Hbn and Lbn go to BroadBandNoise, HighPassNoise and LowPassNoise, each with
                // frequency 0, since FindReflexTest compares frequency only for pure tones.
                case ValueKeys.RS_ContraBbnLeft:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, TSignalType.BroadBandNoise, TSignalOutput.Contralateral, 0);
                    break;

                case ValueKeys.RS_ContraBbnLeftNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, TSignalType.BroadBandNoise, TSignalOutput.Contralateral, 0);
                    break;

                case ValueKeys.RS_ContraBbnRight:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, TSignalType.BroadBandNoise, TSignalOutput.Contralateral, 0);
                    break;

                case ValueKeys.RS_ContraBbnRightNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, TSignalType.BroadBandNoise, TSignalOutput.Contralateral, 0);
                    break;

                case ValueKeys.RS_ContraHbnLeft:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, TSignalType.HighPassNoise, TSignalOutput.Contralateral, 0);
                    break;

                case ValueKeys.RS_ContraHbnLeftNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, TSignalType.HighPassNoise, TSignalOutput.Contralateral, 0);
                    break;

                case ValueKeys.RS_ContraHbnRight:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, TSignalType.HighPassNoise, TSignalOutput.Contralateral, 0);
                    break;

                case ValueKeys.RS_ContraHbnRightNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, TSignalType.HighPassNoise, TSignalOutput.Contralateral, 0);
                    break;

                case ValueKeys.RS_ContraLbnLeft:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, TSignalType.LowPassNoise, TSignalOutput.Contralateral, 0);
                    break;

                case ValueKeys.RS_ContraLbnLeftNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, TSignalType.LowPassNoise, TSignalOutput.Contralateral, 0);
                    break;

                case ValueKeys.RS_ContraLbnRight:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, TSignalType.LowPassNoise, TSignalOutput.Contralateral, 0);
                    break;

                case ValueKeys.RS_ContraLbnRightNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, TSignalType.LowPassNoise, TSignalOutput.Contralateral, 0);
                    break;

                case ValueKeys.RS_Ipsi1000Left:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Ipsilateral, 1000);
                    break;

                case ValueKeys.RS_Ipsi1000LeftNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Ipsilateral, 1000);
                    break;

                case ValueKeys.RS_Ipsi1000Right:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Ipsilateral, 1000);
                    break;

                case ValueKeys.RS_Ipsi1000RightNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Ipsilateral, 1000);
                    break;

                case ValueKeys.RS_Ipsi2000Left:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Ipsilateral, 2000);
                    break;

                case ValueKeys.RS_Ipsi2000LeftNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Ipsilateral, 2000);
                    break;

                case ValueKeys.RS_Ipsi2000Right:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Ipsilateral, 2000);
                    break;

                case ValueKeys.RS_Ipsi2000RightNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Ipsilateral, 2000);
                    break;

                case ValueKeys.RS_Ipsi3000Left:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Ipsilateral, 3000);
                    break;

                case ValueKeys.RS_Ipsi3000LeftNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Ipsilateral, 3000);
                    break;

                case ValueKeys.RS_Ipsi3000Right:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Ipsilateral, 3000);
                    break;

                case ValueKeys.RS_Ipsi3000RightNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Ipsilateral, 3000);
                    break;

                case ValueKeys.RS_Ipsi4000Left:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Ipsilateral, 4000);
                    break;

                case ValueKeys.RS_Ipsi4000LeftNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Ipsilateral, 4000);
                    break;

                case ValueKeys.RS_Ipsi4000Right:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Ipsilateral, 4000);
                    break;

                case ValueKeys.RS_Ipsi4000RightNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Ipsilateral, 4000);
                    break;

                case ValueKeys.RS_Ipsi500Left:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Ipsilateral, 500);
                    break;

                case ValueKeys.RS_Ipsi500LeftNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Ipsilateral, 500);
                    break;

                case ValueKeys.RS_Ipsi500Right:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Ipsilateral, 500);
                    break;

                case ValueKeys.RS_Ipsi500RightNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, TSignalType.PureTone, TSignalOutput.Ipsilateral, 500);
                    break;

                case ValueKeys.RS_IpsiBbnLeft:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, TSignalType.BroadBandNoise, TSignalOutput.Ipsilateral, 0);
                    break;

                case ValueKeys.RS_IpsiBbnLeftNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, TSignalType.BroadBandNoise, TSignalOutput.Ipsilateral, 0);
                    break;

                case ValueKeys.RS_IpsiBbnRight:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, TSignalType.BroadBandNoise, TSignalOutput.Ipsilateral, 0);
                    break;

                case ValueKeys.RS_IpsiBbnRightNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, TSignalType.BroadBandNoise, TSignalOutput.Ipsilateral, 0);
                    break;

                case ValueKeys.RS_IpsiHbnLeft:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, TSignalType.HighPassNoise, TSignalOutput.Ipsilateral, 0);
                    break;

                case ValueKeys.RS_IpsiHbnLeftNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, TSignalType.HighPassNoise, TSignalOutput.Ipsilateral, 0);
                    break;

                case ValueKeys.RS_IpsiHbnRight:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, TSignalType.HighPassNoise, TSignalOutput.Ipsilateral, 0);
                    break;

                case ValueKeys.RS_IpsiHbnRightNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, TSignalType.HighPassNoise, TSignalOutput.Ipsilateral, 0);
                    break;

                case ValueKeys.RS_IpsiLbnLeft:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, TSignalType.LowPassNoise, TSignalOutput.Ipsilateral, 0);
                    break;

                case ValueKeys.RS_IpsiLbnLeftNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, TSignalType.LowPassNoise, TSignalOutput.Ipsilateral, 0);
                    break;

                case ValueKeys.RS_IpsiLbnRight:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, TSignalType.LowPassNoise, TSignalOutput.Ipsilateral, 0);
                    break;

                case ValueKeys.RS_IpsiLbnRightNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, TSignalType.LowPassNoise, TSignalOutput.Ipsilateral, 0);
                    break;

                // Single-ear probe tone keys read the last valid FixedLevel record of that ear.
                case ValueKeys.RS_ProbeToneLeft:
                    result = GetReflexProbeTone(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.FixedLevel, false);
                    break;

                case ValueKeys.RS_ProbeToneRight:
                    result = GetReflexProbeTone(GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, false);
                    break;

                // Both ears' sessions are read, and two differing non-empty values print nothing.
                case ValueKeys.RS_ProbeTone:
                    result = GetReflexProbeTone(GetImpedanceData(EarStates.ES_LEFT), GetImpedanceData(EarStates.ES_RT), TRflxTestType.FixedLevel, false);
                    break;

                // RT_ cases pass AutoThresholdSearch, so Sequence records also qualify through
                // ReflexTestTypeMatch.
                case ValueKeys.RT_Contra1000Left:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Contralateral, 1000);
                    break;

                case ValueKeys.RT_Contra1000LeftNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Contralateral, 1000);
                    break;

                case ValueKeys.RT_Contra1000Right:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Contralateral, 1000);
                    break;

                case ValueKeys.RT_Contra1000RightNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Contralateral, 1000);
                    break;

                case ValueKeys.RT_Contra2000Left:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Contralateral, 2000);
                    break;

                case ValueKeys.RT_Contra2000LeftNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Contralateral, 2000);
                    break;

                case ValueKeys.RT_Contra2000Right:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Contralateral, 2000);
                    break;

                case ValueKeys.RT_Contra2000RightNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Contralateral, 2000);
                    break;

                case ValueKeys.RT_Contra3000Left:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Contralateral, 3000);
                    break;

                case ValueKeys.RT_Contra3000LeftNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Contralateral, 3000);
                    break;

                case ValueKeys.RT_Contra3000Right:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Contralateral, 3000);
                    break;

                case ValueKeys.RT_Contra3000RightNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Contralateral, 3000);
                    break;

                case ValueKeys.RT_Contra4000Left:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Contralateral, 4000);
                    break;

                case ValueKeys.RT_Contra4000LeftNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Contralateral, 4000);
                    break;

                case ValueKeys.RT_Contra4000Right:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Contralateral, 4000);
                    break;

                case ValueKeys.RT_Contra4000RightNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Contralateral, 4000);
                    break;

                case ValueKeys.RT_Contra500Left:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Contralateral, 500);
                    break;

                case ValueKeys.RT_Contra500LeftNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Contralateral, 500);
                    break;

                case ValueKeys.RT_Contra500Right:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Contralateral, 500);
                    break;

                case ValueKeys.RT_Contra500RightNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Contralateral, 500);
                    break;

                case ValueKeys.RT_ContraBbnLeft:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.AutoThresholdSearch, TSignalType.BroadBandNoise, TSignalOutput.Contralateral, 0);
                    break;

                case ValueKeys.RT_ContraBbnLeftNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.AutoThresholdSearch, TSignalType.BroadBandNoise, TSignalOutput.Contralateral, 0);
                    break;

                case ValueKeys.RT_ContraBbnRight:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, TSignalType.BroadBandNoise, TSignalOutput.Contralateral, 0);
                    break;

                case ValueKeys.RT_ContraBbnRightNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, TSignalType.BroadBandNoise, TSignalOutput.Contralateral, 0);
                    break;

                case ValueKeys.RT_ContraHbnLeft:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.AutoThresholdSearch, TSignalType.HighPassNoise, TSignalOutput.Contralateral, 0);
                    break;

                case ValueKeys.RT_ContraHbnLeftNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.AutoThresholdSearch, TSignalType.HighPassNoise, TSignalOutput.Contralateral, 0);
                    break;

                case ValueKeys.RT_ContraHbnRight:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, TSignalType.HighPassNoise, TSignalOutput.Contralateral, 0);
                    break;

                case ValueKeys.RT_ContraHbnRightNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, TSignalType.HighPassNoise, TSignalOutput.Contralateral, 0);
                    break;

                case ValueKeys.RT_ContraLbnLeft:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.AutoThresholdSearch, TSignalType.LowPassNoise, TSignalOutput.Contralateral, 0);
                    break;

                case ValueKeys.RT_ContraLbnLeftNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.AutoThresholdSearch, TSignalType.LowPassNoise, TSignalOutput.Contralateral, 0);
                    break;

                case ValueKeys.RT_ContraLbnRight:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, TSignalType.LowPassNoise, TSignalOutput.Contralateral, 0);
                    break;

                case ValueKeys.RT_ContraLbnRightNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, TSignalType.LowPassNoise, TSignalOutput.Contralateral, 0);
                    break;

                case ValueKeys.RT_Ipsi1000Left:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Ipsilateral, 1000);
                    break;

                case ValueKeys.RT_Ipsi1000LeftNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Ipsilateral, 1000);
                    break;

                case ValueKeys.RT_Ipsi1000Right:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Ipsilateral, 1000);
                    break;

                case ValueKeys.RT_Ipsi1000RightNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Ipsilateral, 1000);
                    break;

                case ValueKeys.RT_Ipsi2000Left:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Ipsilateral, 2000);
                    break;

                case ValueKeys.RT_Ipsi2000LeftNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Ipsilateral, 2000);
                    break;

                case ValueKeys.RT_Ipsi2000Right:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Ipsilateral, 2000);
                    break;

                case ValueKeys.RT_Ipsi2000RightNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Ipsilateral, 2000);
                    break;

                case ValueKeys.RT_Ipsi3000Left:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Ipsilateral, 3000);
                    break;

                case ValueKeys.RT_Ipsi3000LeftNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Ipsilateral, 3000);
                    break;

                case ValueKeys.RT_Ipsi3000Right:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Ipsilateral, 3000);
                    break;

                case ValueKeys.RT_Ipsi3000RightNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Ipsilateral, 3000);
                    break;

                case ValueKeys.RT_Ipsi4000Left:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Ipsilateral, 4000);
                    break;

                case ValueKeys.RT_Ipsi4000LeftNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Ipsilateral, 4000);
                    break;

                case ValueKeys.RT_Ipsi4000Right:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Ipsilateral, 4000);
                    break;

                case ValueKeys.RT_Ipsi4000RightNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Ipsilateral, 4000);
                    break;

                case ValueKeys.RT_Ipsi500Left:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Ipsilateral, 500);
                    break;

                case ValueKeys.RT_Ipsi500LeftNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Ipsilateral, 500);
                    break;

                case ValueKeys.RT_Ipsi500Right:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Ipsilateral, 500);
                    break;

                case ValueKeys.RT_Ipsi500RightNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, TSignalType.PureTone, TSignalOutput.Ipsilateral, 500);
                    break;

                case ValueKeys.RT_IpsiBbnLeft:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.AutoThresholdSearch, TSignalType.BroadBandNoise, TSignalOutput.Ipsilateral, 0);
                    break;

                case ValueKeys.RT_IpsiBbnLeftNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.AutoThresholdSearch, TSignalType.BroadBandNoise, TSignalOutput.Ipsilateral, 0);
                    break;

                case ValueKeys.RT_IpsiBbnRight:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, TSignalType.BroadBandNoise, TSignalOutput.Ipsilateral, 0);
                    break;

                case ValueKeys.RT_IpsiBbnRightNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, TSignalType.BroadBandNoise, TSignalOutput.Ipsilateral, 0);
                    break;

                case ValueKeys.RT_IpsiHbnLeft:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.AutoThresholdSearch, TSignalType.HighPassNoise, TSignalOutput.Ipsilateral, 0);
                    break;

                case ValueKeys.RT_IpsiHbnLeftNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.AutoThresholdSearch, TSignalType.HighPassNoise, TSignalOutput.Ipsilateral, 0);
                    break;

                case ValueKeys.RT_IpsiHbnRight:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, TSignalType.HighPassNoise, TSignalOutput.Ipsilateral, 0);
                    break;

                case ValueKeys.RT_IpsiHbnRightNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, TSignalType.HighPassNoise, TSignalOutput.Ipsilateral, 0);
                    break;

                case ValueKeys.RT_IpsiLbnLeft:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.AutoThresholdSearch, TSignalType.LowPassNoise, TSignalOutput.Ipsilateral, 0);
                    break;

                case ValueKeys.RT_IpsiLbnLeftNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.AutoThresholdSearch, TSignalType.LowPassNoise, TSignalOutput.Ipsilateral, 0);
                    break;

                case ValueKeys.RT_IpsiLbnRight:
                    result = GetReflexThreshold(GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, TSignalType.LowPassNoise, TSignalOutput.Ipsilateral, 0);
                    break;

                case ValueKeys.RT_IpsiLbnRightNoResponse:
                    result = GetReflexThresholdNoResponse(GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, TSignalType.LowPassNoise, TSignalOutput.Ipsilateral, 0);
                    break;

                case ValueKeys.RT_ProbeToneLeft:
                    result = GetReflexProbeTone(GetImpedanceData(EarStates.ES_LEFT), TRflxTestType.AutoThresholdSearch, false);
                    break;

                case ValueKeys.RT_ProbeToneRight:
                    result = GetReflexProbeTone(GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, false);
                    break;

                case ValueKeys.RT_ProbeTone:
                    result = GetReflexProbeTone(GetImpedanceData(EarStates.ES_LEFT), GetImpedanceData(EarStates.ES_RT), TRflxTestType.AutoThresholdSearch, false);
                    break;

                // The date keys go through GetActionDate, which updates the actionDate field as it
                // works.
                case ValueKeys.TY_ActionDate:
                    result = GetActionDate(EarStates.ES_BOTH);
                    break;

                case ValueKeys.TY_ActionDateLeft:
                    result = GetActionDate(EarStates.ES_LEFT);
                    break;

                case ValueKeys.TY_ActionDateRight:
                    result = GetActionDate(EarStates.ES_RT);
                    break;

                // The TY_ keys without a digit pass 0, so GetCurveIndex picks the newest valid
                // curve; the digits 1 to 3 name a curve.
                case ValueKeys.TY_EcvLeft:
                    result = GetTympEcv(GetImpedanceData(EarStates.ES_LEFT), 0);
                    break;

                case ValueKeys.TY_EcvRight:
                    result = GetTympEcv(GetImpedanceData(EarStates.ES_RT), 0);
                    break;

                case ValueKeys.TY_Ecv1Left:
                    result = GetTympEcv(GetImpedanceData(EarStates.ES_LEFT), 1);
                    break;

                case ValueKeys.TY_Ecv1Right:
                    result = GetTympEcv(GetImpedanceData(EarStates.ES_RT), 1);
                    break;

                case ValueKeys.TY_Ecv2Left:
                    result = GetTympEcv(GetImpedanceData(EarStates.ES_LEFT), 2);
                    break;

                case ValueKeys.TY_Ecv2Right:
                    result = GetTympEcv(GetImpedanceData(EarStates.ES_RT), 2);
                    break;

                case ValueKeys.TY_Ecv3Left:
                    result = GetTympEcv(GetImpedanceData(EarStates.ES_LEFT), 3);
                    break;

                case ValueKeys.TY_Ecv3Right:
                    result = GetTympEcv(GetImpedanceData(EarStates.ES_RT), 3);
                    break;

                // show226 is true here, so a 226 probe prints.
                case ValueKeys.TY_ProbeToneLeft:
                    result = GetTympProbeTone(GetImpedanceData(EarStates.ES_LEFT), 0, true);
                    break;

                case ValueKeys.TY_ProbeToneRight:
                    result = GetTympProbeTone(GetImpedanceData(EarStates.ES_RT), 0, true);
                    break;

                case ValueKeys.TY_ProbeTone1Left:
                    result = GetTympProbeTone(GetImpedanceData(EarStates.ES_LEFT), 1, true);
                    break;

                case ValueKeys.TY_ProbeTone1Right:
                    result = GetTympProbeTone(GetImpedanceData(EarStates.ES_RT), 1, true);
                    break;

                case ValueKeys.TY_ProbeTone2Left:
                    result = GetTympProbeTone(GetImpedanceData(EarStates.ES_LEFT), 2, true);
                    break;

                case ValueKeys.TY_ProbeTone2Right:
                    result = GetTympProbeTone(GetImpedanceData(EarStates.ES_RT), 2, true);
                    break;

                case ValueKeys.TY_ProbeTone3Left:
                    result = GetTympProbeTone(GetImpedanceData(EarStates.ES_LEFT), 3, true);
                    break;

                case ValueKeys.TY_ProbeTone3Right:
                    result = GetTympProbeTone(GetImpedanceData(EarStates.ES_RT), 3, true);
                    break;

                case ValueKeys.TY_PumpSpeedLeft:
                    result = GetTympPumpSpeed(GetImpedanceData(EarStates.ES_LEFT), 0);
                    break;

                case ValueKeys.TY_PumpSpeedRight:
                    result = GetTympPumpSpeed(GetImpedanceData(EarStates.ES_RT), 0);
                    break;

                case ValueKeys.TY_PumpSpeed1Left:
                    result = GetTympPumpSpeed(GetImpedanceData(EarStates.ES_LEFT), 1);
                    break;

                case ValueKeys.TY_PumpSpeed1Right:
                    result = GetTympPumpSpeed(GetImpedanceData(EarStates.ES_RT), 1);
                    break;

                case ValueKeys.TY_PumpSpeed2Left:
                    result = GetTympPumpSpeed(GetImpedanceData(EarStates.ES_LEFT), 2);
                    break;

                case ValueKeys.TY_PumpSpeed2Right:
                    result = GetTympPumpSpeed(GetImpedanceData(EarStates.ES_RT), 2);
                    break;

                case ValueKeys.TY_PumpSpeed3Left:
                    result = GetTympPumpSpeed(GetImpedanceData(EarStates.ES_LEFT), 3);
                    break;

                case ValueKeys.TY_PumpSpeed3Right:
                    result = GetTympPumpSpeed(GetImpedanceData(EarStates.ES_RT), 3);
                    break;

                // The Sa keys print the floored rise above the baseline computed by GetTympSa.
                case ValueKeys.TY_SaLeft:
                    result = GetTympSa(GetImpedanceData(EarStates.ES_LEFT), 0);
                    break;

                case ValueKeys.TY_SaRight:
                    result = GetTympSa(GetImpedanceData(EarStates.ES_RT), 0);
                    break;

                case ValueKeys.TY_Sa1Left:
                    result = GetTympSa(GetImpedanceData(EarStates.ES_LEFT), 1);
                    break;

                case ValueKeys.TY_Sa1Right:
                    result = GetTympSa(GetImpedanceData(EarStates.ES_RT), 1);
                    break;

                case ValueKeys.TY_Sa2Left:
                    result = GetTympSa(GetImpedanceData(EarStates.ES_LEFT), 2);
                    break;

                case ValueKeys.TY_Sa2Right:
                    result = GetTympSa(GetImpedanceData(EarStates.ES_RT), 2);
                    break;

                case ValueKeys.TY_Sa3Left:
                    result = GetTympSa(GetImpedanceData(EarStates.ES_LEFT), 3);
                    break;

                case ValueKeys.TY_Sa3Right:
                    result = GetTympSa(GetImpedanceData(EarStates.ES_RT), 3);
                    break;

                case ValueKeys.TY_TppLeft:
                    result = GetTympTpp(GetImpedanceData(EarStates.ES_LEFT), 0);
                    break;

                case ValueKeys.TY_TppRight:
                    result = GetTympTpp(GetImpedanceData(EarStates.ES_RT), 0);
                    break;

                case ValueKeys.TY_Tpp1Left:
                    result = GetTympTpp(GetImpedanceData(EarStates.ES_LEFT), 1);
                    break;

                case ValueKeys.TY_Tpp1Right:
                    result = GetTympTpp(GetImpedanceData(EarStates.ES_RT), 1);
                    break;

                case ValueKeys.TY_Tpp2Left:
                    result = GetTympTpp(GetImpedanceData(EarStates.ES_LEFT), 2);
                    break;

                case ValueKeys.TY_Tpp2Right:
                    result = GetTympTpp(GetImpedanceData(EarStates.ES_RT), 2);
                    break;

                case ValueKeys.TY_Tpp3Left:
                    result = GetTympTpp(GetImpedanceData(EarStates.ES_LEFT), 3);
                    break;

                case ValueKeys.TY_Tpp3Right:
                    result = GetTympTpp(GetImpedanceData(EarStates.ES_RT), 3);
                    break;

                case ValueKeys.TY_TwLeft:
                    result = GetTympTW(GetImpedanceData(EarStates.ES_LEFT), 0);
                    break;

                case ValueKeys.TY_TwRight:
                    result = GetTympTW(GetImpedanceData(EarStates.ES_RT), 0);
                    break;

                case ValueKeys.TY_Tw1Left:
                    result = GetTympTW(GetImpedanceData(EarStates.ES_LEFT), 1);
                    break;

                case ValueKeys.TY_Tw1Right:
                    result = GetTympTW(GetImpedanceData(EarStates.ES_RT), 1);
                    break;

                case ValueKeys.TY_Tw2Left:
                    result = GetTympTW(GetImpedanceData(EarStates.ES_LEFT), 2);
                    break;

                case ValueKeys.TY_Tw2Right:
                    result = GetTympTW(GetImpedanceData(EarStates.ES_RT), 2);
                    break;

                case ValueKeys.TY_Tw3Left:
                    result = GetTympTW(GetImpedanceData(EarStates.ES_LEFT), 3);
                    break;

                case ValueKeys.TY_Tw3Right:
                    result = GetTympTW(GetImpedanceData(EarStates.ES_RT), 3);
                    break;

                case ValueKeys.TY_TypeLeft:
                    result = GetTympType(GetImpedanceData(EarStates.ES_LEFT), 0);
                    break;

                case ValueKeys.TY_TypeRight:
                    result = GetTympType(GetImpedanceData(EarStates.ES_RT), 0);
                    break;

                case ValueKeys.TY_Type1Left:
                    result = GetTympType(GetImpedanceData(EarStates.ES_LEFT), 1);
                    break;

                case ValueKeys.TY_Type1Right:
                    result = GetTympType(GetImpedanceData(EarStates.ES_RT), 1);
                    break;

                case ValueKeys.TY_Type2Left:
                    result = GetTympType(GetImpedanceData(EarStates.ES_LEFT), 2);
                    break;

                case ValueKeys.TY_Type2Right:
                    result = GetTympType(GetImpedanceData(EarStates.ES_RT), 2);
                    break;

                case ValueKeys.TY_Type3Left:
                    result = GetTympType(GetImpedanceData(EarStates.ES_LEFT), 3);
                    break;

                case ValueKeys.TY_Type3Right:
                    result = GetTympType(GetImpedanceData(EarStates.ES_RT), 3);
                    break;
            }

            // A condition query inverts presence: a non-empty value becomes "" and an empty one
            // becomes "condition=true". For example, "TY_TppLeft!" on a curve without a pressure
            // returns "condition=true".
            if (wantCondition)
            {
                if (result != string.Empty)
                {
                    result = string.Empty;
                }
                else
                {
                    result = "condition=true";
                }
            }

            return result;
        }

        /// <summary>
        /// Looks up the "Key" attribute. When it is absent, the empty string reaches Enum.Parse in
        /// GetValue, which throws ArgumentException.
        /// </summary>
        public string GetValue(string[,] valueKeys)
        {
            string dataValue = GetAttribute("Key", valueKeys);
            return GetValue(dataValue);
        }

        /// <summary>
        /// Reads the table as rows of name/value pairs and returns column 1 of the first row whose
        /// column 0 equals name by ordinal string comparison. A null table, or no matching row,
        /// gives an empty string.
        /// </summary>
        private string GetAttribute(string name, string[,] attributes)
        {
            if (attributes != null)
            {
                for (int i = 0; i < attributes.GetLength(0); i++)
                {
                    if (attributes[i, 0] == name)
                    {
                        return attributes[i, 1];
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Selects NegativeResults or PositiveResults in GetEtfpPressure. A value outside these two
        /// leaves the pressure unavailable, so it prints "-".
        /// </summary>
        enum Direction
        {
            Negative,
            Positive
        }
    }
}
