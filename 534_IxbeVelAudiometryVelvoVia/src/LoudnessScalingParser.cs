/*
 * Converts a deserialized loudness scaling session into a LoudnessScalingTest for one ear.
 * ParseLoudnessScalingTest walks each measurement in the session. For each one it builds
 * measurement conditions from that measurement's signal and output plus the session-wide settings
 * and extended conditions, and it turns each per-frequency block into a list of scaling points.
 * Switch methods map the vendor enum values onto the model's enums and transducer types, and each
 * falls back to a default for values it does not list.
 */
using System.Collections.Generic;
using IxbeVel.Audiometry.ActionDeserializer.Interface;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.LoudnessScalingModel.Interface;
using BriteMex.Data.LoudnessScaling.LoudnessScaling_110;
using BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1;
using BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1XML;
using LoudnessScalingSession = BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1XML.LoudnessScalingSession;
using LoudnessScaling_100 = BriteMex.Data.LoudnessScaling.LoudnessScaling_100;
using LoudnessScaling_110 = BriteMex.Data.LoudnessScaling.LoudnessScaling_110;
using Ear = IxbeVel.Audiometry.Interface.Ear;

namespace IxbeVel.Audiometry.VelvoVia
{
    public class LoudnessScalingParser
    {
        /// <summary>
        /// Ear written into the conditions of every measurement this parser produces.
        /// </summary>
        private readonly Ear _ear;
        private readonly LoudnessScalingSession _loudnessScalingSession;

        public LoudnessScalingParser(LoudnessScalingSession loudnessScalingSession,Ear ear)
        {
            _loudnessScalingSession = loudnessScalingSession;
            _ear = ear;
        }

        /// <summary>
        /// Produces one LoudnessScalingMeasurement per entry in the session, in the same order; an
        /// empty LoudnessScaling list gives a test with no measurements. MeasurementSettings and
        /// ExtendedMeasCond are shared by every entry, so all measurements get the same method,
        /// aided state and headphone choice.
        /// </summary>
        public LoudnessScalingTest ParseLoudnessScalingTest()
        {
            List<LoudnessScalingMeasurement> scalingMeasurements = new List<LoudnessScalingMeasurement>();
            for (int i = 0; i < _loudnessScalingSession.LoudnessScaling.Count; i++)
            {
                scalingMeasurements.Add(LoudnessScalingMeasurementHelper(_loudnessScalingSession.LoudnessScaling[i],_loudnessScalingSession.MeasurementSettings,_loudnessScalingSession.ExtendedMeasCond,_ear));
            }
            return new LoudnessScalingTest(scalingMeasurements);
        }

        
        internal LoudnessScalingMeasurement LoudnessScalingMeasurementHelper(TLSMeasurement tLSMeasurement, LoudnessScalingMeasurementSetting measurementSettings, TLSExtendedMeasCond extendedMeasCond, Ear ear)
        {
            // Conditions combine the ear stored in the field, this measurement's signal and
            // output, and the session-level method and aided state.
            MeasurementConditions conditions = MeasurementConditionHelper(tLSMeasurement, measurementSettings, extendedMeasCond, _ear);

            List<MeasurementPrFrequency> measurementPrFrequencies = new List<MeasurementPrFrequency>();
            // One MeasurementPrFrequency per frequency block in Data, kept in source order.
            foreach (TLSMeasurementOneFreq measurement in tLSMeasurement.Data)
            {
                measurementPrFrequencies.Add(MeasurementPrFrequencyHelper(measurement));
            }

            return new LoudnessScalingMeasurement(conditions, measurementPrFrequencies);
        }

        internal MeasurementPrFrequency MeasurementPrFrequencyHelper(TLSMeasurementOneFreq source)
        {
            List<ScalingPoint> scalingPoints = new List<ScalingPoint>();
            // Excluded points are kept with their flag set rather than dropped, so whoever reads
            // the model decides whether to ignore them.
            foreach (TLSPointExt ext in source.RawData)
            {
                scalingPoints.Add(new ScalingPoint(
                    ParserHelpers.ParseLevel(ext.Level),
                    ParserHelpers.ParsePct100(ext.Loudness),
                    ext.Excluded
                ));
            }
            return new MeasurementPrFrequency((int) source.Frequency, source.Comment, scalingPoints);
        }

        internal MeasurementConditions MeasurementConditionHelper(TLSMeasurement tLSMeasurement,
            LoudnessScalingMeasurementSetting measurementSettings, TLSExtendedMeasCond extendedMeasCond, Ear ear)
        {
            // Aided state comes from the extended conditions, while the method and headphone flag
            // come from the measurement settings; signal and output are the only inputs that vary
            // per measurement.
            return new MeasurementConditions(
                ParseEars(extendedMeasCond.Aided),
                ear,
                ParseMeasurementMethod(measurementSettings.Method),
                ParseSignalType(tLSMeasurement.Signal),
                ParseTransducer(tLSMeasurement.SignalOutput,measurementSettings.HfPhone));
        }

        private Ears ParseEars(LoudnessScaling_110.TLSAided aided)
        {
            // Both fdbNone and fdbBest map to Unaided, as does any value not listed; only the
            // all-aids and single-channel cases yield Bi, Left or Right.
            switch (aided)
            {
                case LoudnessScaling_110.TLSAided.fdbNone:
                    return Ears.Unaided;
                case LoudnessScaling_110.TLSAided.fdbBest:
                    return Ears.Unaided;
                case LoudnessScaling_110.TLSAided.fdbAllAids:
                    return Ears.Bi;
                case LoudnessScaling_110.TLSAided.fdbLeftCh:
                    return Ears.Left;
                case LoudnessScaling_110.TLSAided.fdbRightCh:
                    return Ears.Right;
            }
            return Ears.Unaided;
        }

        private MeasurementMethod ParseMeasurementMethod(LoudnessScalingMethod method)
        {
            // Unlisted methods fall back to MaxLLD2, the same result as fdbMaxLLDOwn, so after
            // parsing an unknown method cannot be told apart from that one.
            switch (method)
            {
                case LoudnessScalingMethod.fdbMaxLLDOwn:
                    return MeasurementMethod.MaxLLD2;
                case LoudnessScalingMethod.fdbLLDIGOwn:
                    return MeasurementMethod.Dyn;
                case LoudnessScalingMethod.fdbCategorical:
                    return MeasurementMethod.Dyn2;
                case LoudnessScalingMethod.fdbMCL:
                    return MeasurementMethod.Retro;
                case LoudnessScalingMethod.fdbHughson:
                    return MeasurementMethod.Hughson;
                case LoudnessScalingMethod.Max:
                    return MeasurementMethod.MaxLLD;
            }
            return MeasurementMethod.MaxLLD2;
        }

        private SignalType ParseSignalType(BriteMex.Data.LoudnessScaling.LoudnessScaling_100.TLSSignalType signal)
        {
            // Values not listed here become Own, while pink noise, though a known value, becomes
            // Unknown.
            switch (signal)
            {
                case BriteMex.Data.LoudnessScaling.LoudnessScaling_100.TLSSignalType.fdbOwn:
                    return SignalType.Own;
                case BriteMex.Data.LoudnessScaling.LoudnessScaling_100.TLSSignalType.fdbNarrowbandNoise:
                    return SignalType.Narrowband;
                case BriteMex.Data.LoudnessScaling.LoudnessScaling_100.TLSSignalType.fdbStimulisNoise:
                    return SignalType.Stimuli;
                case BriteMex.Data.LoudnessScaling.LoudnessScaling_100.TLSSignalType.fdbWarbleTone:
                    return SignalType.Warble;
                case BriteMex.Data.LoudnessScaling.LoudnessScaling_100.TLSSignalType.fdbSineTone:
                    return SignalType.Sine;
                case BriteMex.Data.LoudnessScaling.LoudnessScaling_100.TLSSignalType.fdbPinkNoise:
                    // The model names no pink noise; Unknown rather than another signal.
                    return SignalType.Unknown;
                case BriteMex.Data.LoudnessScaling.LoudnessScaling_100.TLSSignalType.fdbPulsatingTone:
                    return SignalType.Pulsatin;
                case BriteMex.Data.LoudnessScaling.LoudnessScaling_100.TLSSignalType.fdbHarmonicContent:
                    return SignalType.Harmonic;
                case BriteMex.Data.LoudnessScaling.LoudnessScaling_100.TLSSignalType.fdbVoiceNoise:
                    return SignalType.Voice;
            }
            return SignalType.Own;
        }

        private Transducer ParseTransducer(LoudnessScaling_100.TLSSignalOutput signalOutput, bool hfPhone)
        {
            // Every transducer is created with an empty name string. The hfPhone setting only
            // matters for headphones, choosing HfPhone over Phone, and inserts become the Ear air
            // type. The two audio outputs, the receiver, fdbUnknown and any unlisted value all
            // give UnknownTransducer.
            switch (signalOutput)
            {
                case LoudnessScaling_100.TLSSignalOutput.fdbUnknown:
                    return new UnknownTransducer("");
                case LoudnessScaling_100.TLSSignalOutput.fdbHeadphone:
                    return hfPhone ? new AirTransducer("",AirTransducer.AirTransducerType.HfPhone) : new AirTransducer("",AirTransducer.AirTransducerType.Phone);
                case LoudnessScaling_100.TLSSignalOutput.fdbInsert:
                    return new AirTransducer("",AirTransducer.AirTransducerType.Ear);
                case LoudnessScaling_100.TLSSignalOutput.fdbFreeField:
                    return new SoundFieldTransducer("");
                case LoudnessScaling_100.TLSSignalOutput.fdbBone:
                    return new BoneTransducer("");
                case LoudnessScaling_100.TLSSignalOutput.fdbAudioOutputU1:
                case LoudnessScaling_100.TLSSignalOutput.fdbReceiver:
                case LoudnessScaling_100.TLSSignalOutput.fdbAudioOutU2:
                    return new UnknownTransducer("");
            }
            return new UnknownTransducer("");
        }
    }
}
