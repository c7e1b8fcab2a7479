using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;
using BriteMex.Data.Audiogram.Aud200_11;
using BriteMex.Data.Audiogram.Aud200_12;
using BriteMex.Data.Audiogram.AudCommon;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;


namespace IxbeVel.Audiometry.ActionDeserializer.Interface
{
    /// <summary>
    /// Static helpers that map stored audiometry record values onto domain objects.
    /// </summary>
    public static class ParserHelpers
    {
        /// <summary>
        /// Dictionary relating a human readable transducer description to a TTrans enumerated type
        /// </summary>
        public static SortedDictionary<string, TTransType> TransTypeDescDict;

        /// <summary>
        /// Gets the transducer based on output signal and the transducer type
        /// </summary>
        /// <param name="signalOutput">The audiometer's signal output</param>
        /// <param name="transducerType">The transducer type</param>
        /// <param name="transducerDescription">The transducer decription in human readable form</param>
        /// <returns></returns>
        public static Transducer GetTransducer(TSignalOutput signalOutput, TTransType transducerType, string transducerDescription)
        {
            // A description that matches a known one overrides the passed transducer type; an
            // unmatched one leaves it unchanged.
            if (transducerDescription != null)
                GetTransTypeFromDesc(transducerDescription, ref transducerType);
            switch (signalOutput)
            {
                case TSignalOutput.ACCondA:
                case TSignalOutput.ACCondB:
                case TSignalOutput.AirConducted:
                case TSignalOutput.IPodAirConducted:
                case TSignalOutput.IPodAirCondA:
                case TSignalOutput.IPodAirCondB:
                #region GMA_TAGs_Mapping
                case TSignalOutput.auriFone1ChIpodAC:
                case TSignalOutput.auriFone2ChIpodAC:
                case TSignalOutput.auriFoneNOAHMobile:
                case TSignalOutput.InsertRight:
                case TSignalOutput.InsertLeft:
                case TSignalOutput.auriFoneNOAHFit:
                #endregion
                    // Air outputs map the transducer type to a transfer function, and bone
                    // transducer types throw here.
                    return GetAirTransducer(transducerType);

                case TSignalOutput.BcCondA:
                case TSignalOutput.BcCondB:
                case TSignalOutput.BoneConducted:
                case TSignalOutput.AuriFone:
                    // Bone and sound-field transducers keep only the type name, so no transfer
                    // function is chosen for them.
                    return Transducer.BoneTransducer(transducerType.ToString());

                case TSignalOutput.IntConvA:
                case TSignalOutput.IntConvB:
                case TSignalOutput.InternalConvertor:
                #region GMA_TAGs_Mapping
                case TSignalOutput.SpeakerPixel:
                #endregion
                    return Transducer.SoundFieldTransducer(transducerType.ToString());

                case TSignalOutput.Unknown:
                case TSignalOutput.VonBekesyCondA:
                default:
                    // Any output not listed, including new enum values, becomes an unknown
                    // transducer instead of failing.
                    return Transducer.UnknownTransducer(transducerType.ToString());
            }
        }

        /// <summary>
        /// Gets the transducer based on the output signal
        /// </summary>
        /// <param name="signalOutput">The audiometer output signal</param>
        /// <returns></returns>
        public static Transducer GetTransducer(TSignalOutput signalOutput)
        {
            // Uses the same output grouping as the overload above, but with no transducer type, so
            // air always gets transFunctionID_3 and every name is empty.
            switch (signalOutput)
            {
                case TSignalOutput.ACCondA:
                case TSignalOutput.ACCondB:
                case TSignalOutput.AirConducted:
                case TSignalOutput.IPodAirConducted:
                case TSignalOutput.IPodAirCondA:
                case TSignalOutput.IPodAirCondB:
                #region GMA_TAGs_Mapping
                case TSignalOutput.auriFone1ChIpodAC:
                case TSignalOutput.auriFone2ChIpodAC:
                case TSignalOutput.auriFoneNOAHMobile:
                case TSignalOutput.InsertRight:
                case TSignalOutput.InsertLeft:
                case TSignalOutput.auriFoneNOAHFit:
                #endregion
                    return new AirTransducer(string.Empty, AirTransducer.AirTransducerType.transFunctionID_3);

                case TSignalOutput.IntConvA:
                case TSignalOutput.IntConvB:
                case TSignalOutput.InternalConvertor:
                #region GMA_TAGs_Mapping
                case TSignalOutput.SpeakerPixel:
                #endregion
                    return new SoundFieldTransducer(string.Empty);

                case TSignalOutput.BcCondA:
                case TSignalOutput.BcCondB:
                case TSignalOutput.BoneConducted:
                case TSignalOutput.AuriFone:
                    return new BoneTransducer(string.Empty);

                case TSignalOutput.Unknown:
                case TSignalOutput.VonBekesyCondA:
                default:
                    return new UnknownTransducer(string.Empty);
            }
        }

        /// <summary>
        /// Creates an ambient noise object from the stored ambient noise status attributes
        /// </summary>
        /// <param name="ambientNoiseStatus">The stored ambient noise status object</param>
        /// <returns></returns>
        public static AmbientNoiseStatus CreateAmbientNoise(TAmbientNoiseStatus ambientNoiseStatus)
        {
            // A missing stored status gives null rather than a default status object.
            return ambientNoiseStatus == null ?
                null :
                new AmbientNoiseStatus(CreateAmbientNoiseEvaluation(ambientNoiseStatus.Status),
                                                                    ambientNoiseStatus.MaximumRelativeAmbientNoiseLevel,
                                                                    ambientNoiseStatus.FrequencyOfMaximumRelativeAmbientNoiseLevel);
        }

        /// <summary>
        /// Creates a machine readable ambient noise measurement evaluation status
        /// </summary>
        /// <param name="ambientNoiseEvaluation">The stored ambient noise status evaluation</param>
        /// <returns></returns>
        private static AmbientNoiseEvaluation CreateAmbientNoiseEvaluation(TAmbientNoiseEvaluation ambientNoiseEvaluation)
        {
            // Unmapped stored values fall back to NotEvaluated instead of throwing.
            switch (ambientNoiseEvaluation)
            {
                case TAmbientNoiseEvaluation.NotEvaluated:
                    return AmbientNoiseEvaluation.NotEvaluated;
                case TAmbientNoiseEvaluation.Pass:
                    return AmbientNoiseEvaluation.Pass;
                case TAmbientNoiseEvaluation.Fail:
                    return AmbientNoiseEvaluation.Fail;
                case TAmbientNoiseEvaluation.Caution:
                    return AmbientNoiseEvaluation.Caution;
                default:
                    return AmbientNoiseEvaluation.NotEvaluated;
            }
        }

        /// <summary>
        /// Determine the ears which are being measured presumably when based on the signal output
        /// </summary>
        /// <param name="signalOutput">The audiometer signal output</param>
        /// <returns></returns>
        public static Ears GetEar(TSignalOutput signalOutput)
        {
            // Channel A outputs map to the right ear and channel B outputs to the left; combined
            // outputs give both ears as a flag set.
            switch (signalOutput)
            {
                #region GMA_TAGs_Mapping
                case TSignalOutput.auriFone1ChIpodAC:
                #endregion
                case TSignalOutput.ACCondA:
                case TSignalOutput.IntConvA:
                case TSignalOutput.BcCondA:
                case TSignalOutput.IPodAirCondA:
                    return Ears.right;
                #region GMA_TAGs_Mapping
                case TSignalOutput.auriFone2ChIpodAC:
                #endregion
                case TSignalOutput.ACCondB:
                case TSignalOutput.IntConvB:
                case TSignalOutput.BcCondB:
                case TSignalOutput.IPodAirCondB:
                    return Ears.left;
                #region GMA_TAGs_Mapping
                case TSignalOutput.auriFoneNOAHMobile:
                #endregion
                case TSignalOutput.AirConducted:
                case TSignalOutput.BoneConducted:
                case TSignalOutput.InternalConvertor:
                case TSignalOutput.IPodAirConducted:
                {
                    return Ears.left | Ears.right;
                }
                default:
                    // Outputs that are not listed, such as the insert and speaker outputs, give no
                    // ear.
                    return Ears.none;
            }
        }

        /// <summary>
        /// Determine the airtransducer type
        /// </summary>
        /// <param name="transducerType">Original transducer type from the stored data</param>
        /// <returns></returns>
        private static Transducer GetAirTransducer(TTransType transducerType)
        {
            // transFunctionID_3 is the default for every type not matched below, including
            // user-selected and unknown types.
            AirTransducer.AirTransducerType transducer = AirTransducer.AirTransducerType.transFunctionID_3;
            switch (transducerType)
            {
                case TTransType.Hda200:
                case TTransType.DT48:
                case TTransType.UserSelectedTransType12:
                    transducer = AirTransducer.AirTransducerType.transFunctionID_1;
                    break;

                case TTransType.TDH39:
                case TTransType.TDH49:
                case TTransType.Holmco:
                    transducer = AirTransducer.AirTransducerType.transFunctionID_0;
                    break;

                case TTransType.ER3A:
                case TTransType.Soft20: transducer = AirTransducer.AirTransducerType.transFunctionID_2;
                    break;

                case TTransType.B71:
                case TTransType.B72:
                case TTransType.BEOTON:
                    // Bone transducer types on an air output are rejected rather than mapped.
                    throw new ArgumentException("Transducer type can not be bone conducted when signaltype is air conducted");

                case TTransType.Unknown:
                case TTransType.None:
                case TTransType.UserSelectedTransType1:
                case TTransType.UserSelectedTransType2:
                case TTransType.UserSelectedTransType3:
                case TTransType.UserSelectedTransType10:
                case TTransType.K69:
                case TTransType.OTODynPlus:
                case TTransType.ER13:
                case TTransType.UserSelectedTransType13:
                case TTransType.Otoins:
                    break;
                default:
                    break;
            }
            return new AirTransducer(transducerType.ToString(), transducer);
        }

        /// <summary>
        /// Determine the hearing aided condition, based on the measurement type (aided/unaided) and the description stored therein
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="hearingAidDescription"></param>
        /// <returns></returns>
        public static Aid GetAidedCondition(THICondition condition, string hearingAidDescription)
        {
            // Unaided conditions and any unlisted condition give null, so callers must treat null
            // as unaided.
            switch (condition)
            {
                case THICondition.UnAided_A:
                case THICondition.UnAided_B:
                case THICondition.UnAidedPacket:
                #region GMA_TAGs_Mapping
                //RIN-233
                case THICondition.utCondUnaided1:
                //RIN-234
                case THICondition.utCondUnaided2:
                #endregion
                    return null;
                case THICondition.AidedPacket:
                {
                    // Aided gives an Aid built with 1 and binaural an Aid built with 2.
                    return new Aid(1);
                }
                case THICondition.BinauralPacket:
                {
                    return new Aid(2);
                }
                default:
                    return null;
            }
        }

        /// <summary>
        /// Determine whether or not Channel1 is the stimulus channel
        /// Used for backwards compatibility with DashHP
        /// </summary>
        /// <param name="measCond">The audiologist entered test conditions</param>
        /// <returns></returns>
        public static bool Channel1IsStimulus(IMeasCond measCond)
        {
            // Channel 1 is the stimulus unless channel 2 qualifies and channel 1 does not; when
            // both or neither qualify, channel 1 wins.
            if ((IsChannel2StimulusSignal(measCond) && (!IsChannel1StimulusSignal(measCond))))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Determine if Channel1 is indeed the signal containing the stimulus
        /// </summary>
        /// <param name="measCond">The audiologist entered test conditions</param>
        /// <returns></returns>
        private static bool IsChannel1StimulusSignal(IMeasCond measCond)
        {
            // A channel qualifies only if it has an output, a transducer type and a stimulus
            // signal type.
            bool is_stimulus = IsStimulusSignal(measCond.SignalType1);
            if (((measCond.SignalOutput1 != TSignalOutput.None) &&
                 (measCond.TransType1 != TTransType.None)) && is_stimulus)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determine if Channel2 is indeed the signal containing the stimulus
        /// </summary>
        /// <param name="measCond">The audiologist entered test conditions</param>
        /// <returns></returns>
        private static bool IsChannel2StimulusSignal(IMeasCond measCond)
        {
            bool is_stimulus = IsStimulusSignal(measCond.SignalType2);
            if (((measCond.SignalOutput2 != TSignalOutput.None) &&
                 (measCond.TransType2 != TTransType.None)) && is_stimulus)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines if the type of signal is a stimulus signal
        /// </summary>
        /// <param name="signalType">The audiometer's type of signal</param>
        /// <returns></returns>
        public static bool IsStimulusSignal(TSignalType signalType)
        {
            //RIN-596 : Add cases 'UtSignalLTASpeechMasker', 'UtSignalLTASS30Masker '
            return (signalType == TSignalType.Tone) ||
                   (signalType == TSignalType.Narrowband) ||
                   (signalType == TSignalType.SpeechIntelligibility) ||
                   (signalType == TSignalType.SpeechMessage) ||
                   (signalType == TSignalType.SpeechNoise) ||
                   (signalType == TSignalType.Warble) ||
                   (signalType == TSignalType.SpeechLTASpectrum) ||
                   #region GMA_TAGs_Mapping
                   (signalType == TSignalType.UtSignalLTASpeechMasker) ||
                   (signalType == TSignalType.UtSignalLTASS30Masker) ||
                   (signalType == TSignalType.SpeechNoiseNoMasking) ||
                   (signalType == TSignalType.UtCrtListIntelSpeechNoise) ||
                   (signalType == TSignalType.ClarusText) ||
                   #endregion
                   (signalType == TSignalType.ToneNoDelay);
        }

        /// <summary>
        /// Returns a measured output intensity for bone conduction masking measurements
        /// </summary>
        /// <param name="point">The measured data</param>
        /// <param name="weighting">The unit dB weighting</param>
        /// <param name="channel1IsStimulus">Determines if channel1 produced the stimulus signal (used in backwards compatibility with DashHP)</param>
        /// <returns></returns>
        public static Intensity GetMaskingIntensity(BasePoint point, TdBWeighting weighting, bool channel1IsStimulus)
        {
            // Same values as GetMaskingIntensity below, taken from the point's two channels.
            return GetMaskingIntensity(point.Intensity1, point.Intensity2, weighting, channel1IsStimulus);
        }

        /// <summary>
        /// Returns a measured output intensity for bone conduction masking measurements
        /// </summary>
        /// <param name="intensity1"></param>
        /// <param name="intensity2"></param>
        /// <param name="weighting">The unit dB weighting</param>
        /// <param name="channel1IsStimulus">Determines if channel1 produced the stimulus signal (used in backwards compatibility with DashHP)</param>
        /// <returns></returns>
        public static Intensity GetMaskingIntensity(short intensity1, short intensity2, TdBWeighting weighting,
            bool channel1IsStimulus)
        {
            Intensity.IntensityUnit audiometryUnit;
            if (weighting == TdBWeighting.Hl)
            {
                audiometryUnit = Intensity.IntensityUnit.HL;
            }
            else
            {
                audiometryUnit = Intensity.IntensityUnit.SPL;
            }

            // Masking is read from the channel that is not the stimulus, the opposite of
            // GetIntensity.
            double value = channel1IsStimulus
                ? ParseLevel(intensity2)
                : ParseLevel(intensity1);
            // A stored dummy level gives null here, while GetIntensity returns an Intensity
            // holding NaN.
            if (double.IsNaN(value))
            {
                return null;
            }
            return new Intensity(value, audiometryUnit);
        }

        /// <summary>
        /// If dummy level is detected, it will be mapped to double.NaN
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public static double ParseLevel(this short level)
        {
            //[-32767 := -3276,7]
            if (level == -32767)
            {
                // -32767 marks a level that was not recorded; every other value is tenths of a dB,
                // so 255 gives 25.5.
                return double.NaN;
            }
            return level / 10d;
        }

        public static double ParsePct100(short pct100)
        {
            // Stored as hundredths, so 4250 gives 42.5.
            return pct100 / 100d;
        }

        /// <summary>
        /// Returns a measured output intensity for non bone conduction masking measurements
        /// </summary>
        /// <param name="point">The measured data</param>
        /// <param name="weighting">The unit dB weighting</param>
        /// <param name="channel1IsStimulus">Determines if channel1 produced the stimulus signal (used in backwards compatibility with DashHP)</param>
        /// <returns></returns>
        public static Intensity GetSignalIntensity(BasePoint point, TdBWeighting weighting, bool channel1IsStimulus)
        {
            return GetIntensity(point.Intensity1, point.Intensity2, weighting, channel1IsStimulus);
        }

        /// <summary>
        /// Returns a measured output intensity for non bone conduction masking measurements
        /// </summary>
        /// <param name="intensity1"></param>
        /// <param name="intensity2"></param>
        /// <param name="weighting">The unit dB weighting</param>
        /// <param name="channel1IsStimulus">Determines if channel1 produced the stimulus signal (used in backwards compatibility with DashHP)</param>
        /// <returns></returns>
        public static Intensity GetIntensity(short intensity1, short intensity2, TdBWeighting weighting,
            bool channel1IsStimulus)
        {
            Intensity.IntensityUnit audiometryUnit;
            if (weighting == TdBWeighting.Hl)
            {
                audiometryUnit = Intensity.IntensityUnit.HL;
            }
            else
            {
                audiometryUnit = Intensity.IntensityUnit.SPL;
            }
            // Reads the stimulus channel, using the same dummy and tenths rule as ParseLevel.
            return new Intensity(channel1IsStimulus
                ? (intensity1 == -32767 ? double.NaN : intensity1 / 10d)
                : (intensity2 == -32767 ? double.NaN : intensity2 / 10d)
                , audiometryUnit);
        }

        /// <summary>
        /// Converts the stored QuickSIN test type to a machine readable format object
        /// </summary>
        /// <param name="inputType"></param>
        /// <returns></returns>
        public static QuickSinTestType Convert(TQuickSinTestTypeEnum inputType)
        {
            // The audiometry plug-in (423 AudioMeasurement) stores QuickSinTestType by its number
            // (Standard to Practice): those numbers are read back the same way.
            if (inputType <= (TQuickSinTestTypeEnum)QuickSinTestType.Practice)
                return (QuickSinTestType)inputType;
            // Unknown stored values throw instead of falling back to a default.
            switch (inputType)
            {
                case TQuickSinTestTypeEnum.qstUserMonitoredND:
                    return QuickSinTestType.qstUserMonitoredND;
                case TQuickSinTestTypeEnum.qstListPasswordUnknown:
                    return QuickSinTestType.qstListPasswordUnknown;
                case TQuickSinTestTypeEnum.qstListSequential:
                    return QuickSinTestType.qstListSequential;
                case TQuickSinTestTypeEnum.qstListRandom:
                    return QuickSinTestType.qstListRandom;
                case TQuickSinTestTypeEnum.qstUnknownND:
                    return QuickSinTestType.qstUnknownND;
                case TQuickSinTestTypeEnum.qstForceNoRandomSeed:
                    return QuickSinTestType.qstForceNoRandomSeed;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Used to determine transdicer type from description
        /// </summary>
        /// <param name="desc"></param>
        /// <param name="transtypeIn"></param>
        /// <returns></returns>
        public static bool GetTransTypeFromDesc(string desc, ref TTransType transtypeIn)
        {
            // The lookup is filled lazily on first use; the null check and fill are not
            // synchronized.
            if (TransTypeDescDict == null)
            {
                TransTypeDescDict = new SortedDictionary<string, TTransType>();
                // If two types share a description, only the first enum value with it is kept, so
                // later ones can never be found by description.
                foreach (var t in Enum.GetValues(typeof(TTransType)).Cast<TTransType>())
                    if (TransTypeDescDict.ContainsKey(GetTransDesc(t)) == false)
                    {
                        TransTypeDescDict.Add(GetTransDesc(t), t);
                    }
            }

            // Matching is exact and case-sensitive under the default string ordering.
            if (TransTypeDescDict.ContainsKey(desc))
            {
                transtypeIn = TransTypeDescDict[desc];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns single string that describes TransType
        /// </summary>
        /// <param name="transType"></param>
        /// <returns></returns>
        public static string GetTransDesc(TTransType transType)
        {
            switch (transType)
            {
                case TTransType.TDH39:
                    return "TDH-39";
                case TTransType.Hda200:
                    return "HDA-200";
                case TTransType.ER3A:
                    return "ER-3A";
                case TTransType.DT48:
                    return "DT-48";
                case TTransType.TDH49:
                    return "TDH-49";
                case TTransType.B71:
                    return "B71";
                case TTransType.B72:
                    return "B72";
                case TTransType.BEOTON:
                    return "Beoton";
                case TTransType.Holmco:
                    return "Holmco";
                case TTransType.UserSelectedTransType10:
                    // Several descriptions differ from the enum names, so lookups depend on these
                    // strings rather than on the names.
                    return "TDH-50";
                case TTransType.K69:
                    return "K-HV-1A";
                case TTransType.OTODynPlus:
                    return "InsER2";
                case TTransType.ER13:
                    return "ME-70";
                case TTransType.UserSelectedTransType13:
                    return "InsFoam";
                case TTransType.Otoins:
                    return "InsMold";
                case TTransType.UserSelectedTransType12:
                    return "HDA-300";
                case TTransType.Soft20:
                    return "OTOins";
                case TTransType.NB71:
                    return "NB71";
                case TTransType.None:
                    return "None";
                case TTransType.Unknown:
                    return "Unknown";
                case TTransType.UserSelectedTransType1:
                    return "User1";
                case TTransType.UserSelectedTransType2:
                    return "User2";
                case TTransType.UserSelectedTransType3:
                    return "User3";
                
                default:
                    // Types that are not listed share the empty description, and only the first of
                    // them is stored in the lookup.
                    return "";
            }
        }
    }
}
