/*
 * Moves speech measurements between the plug-in's SpeechMeasurementAll and the stored sessions.
 * Reading walks the four XML speech lists and rebuilds each audiogram as a SpeechMeasurement with
 * its curve, condition and description. Writing sorts measurements into the lists by the type
 * inside their converted condition. The binary session has no mapping of its own. It is either
 * turned into an XML session first, or a speech-only XML session is built, converted to binary,
 * and its speech fields are copied over.
 */
using NorsaVel.BinarySerializer;
using BriteMex.Data.Audiogram.AudCommon;
using Aud200_9 = BriteMex.Data.Audiogram.Aud200_9;
using Aud200_11XML = BriteMex.Data.Audiogram.Aud200_11XML;
using TAudioSession = BriteMex.Data.Audiogram.Aud200_12.TAudioSession;
using TAudioSessionXml = BriteMex.Data.Audiogram.Aud200_12XML.TAudioSession;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// Converts the speech measurements of a session between the plug-in (SpeechMeasurementAll)
    /// and the stored audio session. The XML session holds four speech lists (discrimination, SRT,
    /// MCL and UCL); the plug-in's measurement type picks the list and travels in the measurement
    /// condition, so a measurement reads back with its own type. The binary session is filled and
    /// read through the data format's own XML/Noah conversion, which splits the lists into the
    /// fixed Noah blocks and their extensions.
    /// </summary>
    internal static class SpeechNoahConverter
    {
        /// <summary>
        /// Adds the speech measurements of a binary session to sAudiograms.
        /// </summary>
        public static void ConvertFromNoah(TAudioSession audioSession, SpeechMeasurementAll sAudiograms)
        {
            // Converts the whole binary session to the XML type; only the four speech lists of the
            // result are read.
            TAudioSessionXml audioSessionXml = audioSession;
            ConvertFromXml(audioSessionXml, sAudiograms);
        }

        /// <summary>
        /// Adds the speech measurements of an XML session to sAudiograms, in the order
        /// discrimination, SRT, MCL, UCL.
        /// </summary>
        public static void ConvertFromXml(TAudioSessionXml audioSessionXml, SpeechMeasurementAll sAudiograms)
        {
            // Nothing is removed from sAudiograms, so measurements already there stay.
            // Discrimination and SRT lists hold points with an ambient noise status. The MCL and
            // UCL lists use the other point type, so their measurements come back with the default
            // noise status.
            foreach (Aud200_11XML.TSpeechAudiogram audiogram in audioSessionXml.SpeechDLAudiogram)
            {
                sAudiograms.AddSpeechMeasurement(FromXml(audiogram.MeasCond, audiogram.Curve));
            }
            foreach (Aud200_11XML.TSpeechAudiogram audiogram in audioSessionXml.SpeechSRTAudiogram)
            {
                sAudiograms.AddSpeechMeasurement(FromXml(audiogram.MeasCond, audiogram.Curve));
            }
            foreach (Aud200_9.TSpeechAudiogram audiogram in audioSessionXml.SpeechMCLAudiogram)
            {
                sAudiograms.AddSpeechMeasurement(FromXml(audiogram.MeasCond, audiogram.Curve));
            }
            foreach (Aud200_9.TSpeechAudiogram audiogram in audioSessionXml.SpeechUCLAudiogram)
            {
                sAudiograms.AddSpeechMeasurement(FromXml(audiogram.MeasCond, audiogram.Curve));
            }
        }

        /// <summary>
        /// Writes the speech measurements into the binary session: its speech blocks, status
        /// arrays, extensions and generic speech audiograms are replaced.
        /// </summary>
        public static void ConvertToNoah(SpeechMeasurementAll speech, TAudioSession audioSession)
        {
            // The new XML session gets only its speech lists filled. Only the fields copied below
            // reach audioSession, which keeps all its other content.
            var speechOnly = new TAudioSessionXml();
            FillXmlLists(speech, speechOnly);
            TAudioSession converted = speechOnly;

            // Every speech field, including status arrays and extensions, must be copied here. A
            // field left out would keep the stored session's old value beside the new lists. A
            // null speech argument still replaces them with the output of empty lists.
            audioSession.SpeechDLAudiogram = converted.SpeechDLAudiogram;
            audioSession.ExtraSpeechDLAudiogram = converted.ExtraSpeechDLAudiogram;
            audioSession.WRS_SRSDataExtension = converted.WRS_SRSDataExtension;
            audioSession.ExtraWRS_SRSDataExtension = converted.ExtraWRS_SRSDataExtension;
            audioSession.SpeechDLAudiogramStatus = converted.SpeechDLAudiogramStatus;
            audioSession.SpeechSRTAudiogram = converted.SpeechSRTAudiogram;
            audioSession.ExtraSpeechSrtAudiogram = converted.ExtraSpeechSrtAudiogram;
            audioSession.SpeechSRTAudiogramStatus = converted.SpeechSRTAudiogramStatus;
            audioSession.SpeechMCLAudiogram = converted.SpeechMCLAudiogram;
            audioSession.SpeechMCLAudiogramStatus = converted.SpeechMCLAudiogramStatus;
            audioSession.SpeechUCLAudiogram = converted.SpeechUCLAudiogram;
            audioSession.SpeechUCLAudiogramStatus = converted.SpeechUCLAudiogramStatus;
            audioSession.SpeechDataExtensions = converted.SpeechDataExtensions;
            audioSession.GenericSpeechAudiograms = converted.GenericSpeechAudiograms;
            audioSession.SpeechAmbientNoiseExtensions = converted.SpeechAmbientNoiseExtensions;
        }

        /// <summary>
        /// Replaces the four speech lists of the XML session with the measurement's speech data.
        /// </summary>
        public static void ConvertToXml(AudioMeasurement measurement, TAudioSessionXml xmlData)
        {
            // This is an explicit cast: a Speech object of another type throws
            // InvalidCastException, while a null Speech casts to null and empties all four lists.
            FillXmlLists((SpeechMeasurementAll)measurement.Speech, xmlData);
        }

        private static void FillXmlLists(SpeechMeasurementAll speech, TAudioSessionXml xmlData)
        {
            // All four lists are built fresh and always assigned, so existing XML speech data is
            // replaced even when speech is null or has no measurements.
            var dl = new VarList<Aud200_11XML.TSpeechAudiogram>();
            var srt = new VarList<Aud200_11XML.TSpeechAudiogram>();
            var mcl = new VarList<Aud200_9.TSpeechAudiogram>();
            var ucl = new VarList<Aud200_9.TSpeechAudiogram>();

            if (speech != null)
            {
                foreach (SpeechMeasurement measurement in speech.SpeechMeasurements)
                {
                    // The measurement type read from the converted condition picks the list, so a
                    // measurement comes back from the list that matches its type.
                    Aud200_9.TSpeechMeasCond measCond = MeasCond.ToTSpeechMeasCond(measurement.MeasCond, measurement.Description);
                    switch (measCond.SpeechMeasurementType)
                    {
                        case SpeechMeasurementType.SpeechDetectionThreshold:
                        case SpeechMeasurementType.SpeechRecognisionThreshold:
                        case SpeechMeasurementType.SrtPhonemic:
                            srt.Add(ToXml(measCond, measurement.Curve));
                            break;
                        // MCL and UCL go to the lists whose points carry no ambient noise status,
                        // so that status is dropped on writing.
                        case SpeechMeasurementType.MostComfortableLevel:
                        case SpeechMeasurementType.MCLRefProc:
                            mcl.Add(ToXml9(measCond, measurement.Curve));
                            break;
                        case SpeechMeasurementType.UncomfortableLevel:
                            ucl.Add(ToXml9(measCond, measurement.Curve));
                            break;
                        default:
                            // Word recognition and the other scored tests.
                            dl.Add(ToXml(measCond, measurement.Curve));
                            break;
                    }
                }
            }

            xmlData.SpeechDLAudiogram = dl;
            xmlData.SpeechSRTAudiogram = srt;
            xmlData.SpeechMCLAudiogram = mcl;
            xmlData.SpeechUCLAudiogram = ucl;
        }

        private static SpeechMeasurement FromXml<TPoint>(Aud200_9.TSpeechMeasCond tMeasCond, VarList<TPoint> tCurve)
            where TPoint : BriteMex.Data.Audiogram.Aud200_4XML.TSpeechStatusPoint, new()
        {
            var curve = new SpeechAudiogramCurve();
            foreach (TPoint tPoint in tCurve)
            {
                // Only points of the 200_11 XML type carry an ambient noise status; for the others
                // it stays at the enum default.
                var noiseStatus = tPoint is Aud200_11XML.TSpeechStatusPoint withNoise
                    ? ToneAudiogramData.FromNoahAmbientNoiseStatus(withNoise.AmbientNoiseStatus)
                    : default(AmbientNoiseStatus);
                curve.Add(new SpeechPoint(tPoint.Intensity1, tPoint.Intensity2, tPoint.ScorePct, (short)tPoint.Words,
                                          tPoint.Status, noiseStatus));
            }
            // The description travels in the XML condition, written there by ToTSpeechMeasCond,
            // and is set back on the measurement here.
            return new SpeechMeasurement(curve, MeasCond.FromTSpeechMeasCond(tMeasCond)) { Description = tMeasCond.Description };
        }

        private static Aud200_11XML.TSpeechAudiogram ToXml(Aud200_9.TSpeechMeasCond measCond, SpeechAudiogramCurve curve)
        {
            var audiogram = new Aud200_11XML.TSpeechAudiogram { MeasCond = measCond };
            foreach (ISpeechPoint point in curve)
            {
                // The noise status is set before SetPoint copies the shared fields, which leave it
                // untouched.
                var tPoint = new Aud200_11XML.TSpeechStatusPoint
                {
                    AmbientNoiseStatus = ToneAudiogramData.ToNoahAmbientNoiseStatus(point.AmbientNoiseStatus)
                };
                SetPoint(tPoint, point);
                audiogram.Curve.Add(tPoint);
            }
            return audiogram;
        }

        private static Aud200_9.TSpeechAudiogram ToXml9(Aud200_9.TSpeechMeasCond measCond, SpeechAudiogramCurve curve)
        {
            var audiogram = new Aud200_9.TSpeechAudiogram { MeasCond = measCond };
            foreach (ISpeechPoint point in curve)
            {
                var tPoint = new BriteMex.Data.Audiogram.Aud200_4XML.TSpeechStatusPoint();
                SetPoint(tPoint, point);
                audiogram.Curve.Add(tPoint);
            }
            return audiogram;
        }

        private static void SetPoint(BriteMex.Data.Audiogram.Aud200_4XML.TSpeechStatusPoint tPoint, ISpeechPoint point)
        {
            // Fills only the fields common to both point types; Score maps to ScorePct.
            tPoint.Intensity1 = point.Intensity1;
            tPoint.Intensity2 = point.Intensity2;
            tPoint.ScorePct = point.Score;
            tPoint.Words = point.Words;
            tPoint.Status = point.Status;
        }
    }
}
