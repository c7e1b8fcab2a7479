/*
 * Defines a flattened XML form of the 200_1 session and converts between the two forms in both
 * directions. The 200_1 format keeps each curve in two places, a base TSOAECurve and its
 * TSOAECurveExt, plus a measurement setup; each SOae merges all of these into one element of a
 * six-entry SOae6 array. The two implicit operators on SOaeSession walk the curves index by index.
 * Each direction has three static copy helpers: one for the curve fields, one for the extension
 * fields and one for the setup fields. IFriendlyConverter on both session types calls these
 * operators, so a session can be turned into the other form and back.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using BriteMex.Data.Common;
using BriteMex.Data.Oae.SOae200;
using BriteMex.Data.Oae.SOae200_1;
using BriteMex.Data.Oae.TeSeCommon;
using BriteMex.Data.Oae.TeSeCommon200_1;
using Samples1024 = BriteMex.Data.Oae.TeSeCommon200_1.Samples1024;
using NorsaVel.BinarySerializer;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.XmlActionSerializer.Interface;

namespace BriteMex.Data.Oae.SOae200_1XML
{
    // ============================================================
    // SOae6
    // --------------------------------
    public class SOae6
        : ArrayOf<SOae>
    {        
        /// <summary>
        /// Six entries, matching the six curves of the 200_1 session that the conversions index
        /// into.
        /// </summary>
        protected override int GetSize() { return 6; }
    };

    // ============================================================
    // SOaeMeasurementSetup
    // --------------------------------
    public class SOaeMeasurementSetup : TSOaeMeasurementSetup, IBaseElement
    {
    }

    // ============================================================
    // SOae
    // --------------------------------
    public class SOae : BriteMex.Data.Oae.TeSeCommon200_1XML.TeSOAECurve, IBaseElement
    {
        public const int markedFrequenciesCount = 10;

        /// <summary>
        /// These defaults are the literal -32767 rather than TValue.tvUndefined, and XmlSerializer
        /// omits each property while it holds that value.
        /// </summary>
        [DefaultValue((short)-32767)]
        public short AccMeas
        {
            get { return accMeas; }
            set { accMeas = value; }
        }

        [DefaultValue((short)-32767)]
        public short RejMeas
        {
            get { return rejMeas; }
            set { rejMeas = value; }
        }

        /// <summary>
        /// NrLevel has no DefaultValue, so it is always written, as in TSOAECurve.
        /// </summary>
        public short NrLevel
        {
            get { return nrLevel; }
            set { nrLevel = value; }
        }

        /// <summary>
        /// Marked frequencies
        /// </summary>
        public MarkIdx10 MarkIdx
        {
            get { return markIdx; }
            set { markIdx = value; }
        }

        [DefaultValue((short)-32767)]
        public short MinFreq
        {
            get { return minFreq; }
            set { minFreq = value; }
        }

        [DefaultValue((short)-32767)]
        public short MaxFreq
        {
            get { return maxFreq; }
            set { maxFreq = value; }
        }

        /// <summary>
        /// Samples produced by the measurement
        /// </summary>
        public Int1024 Sample
        {
            get { return sample; }
            set { sample = value; }
        }

        [DefaultValue((short)-32767)]
        public short ValidSamples
        {
            get { return validSamples; }
            set { validSamples = value; }
        }

        /// <summary>
        /// These fields mirror TSOAECurve's one for one, so the copy helpers can move each value
        /// across unchanged.
        /// </summary>
        private short accMeas = -32767;
        private short rejMeas = -32767;
        private short nrLevel = -32767;
        private MarkIdx10 markIdx = new MarkIdx10();
        private short minFreq = -32767;
        private short maxFreq = -32767;
        private Int1024 sample = new Int1024();
        private short validSamples = -32767;

        public SOaeMeasurementSetup SOaeMeasurementSetup
        {
            get { return sOaeMeasurementSetup; }
            set { sOaeMeasurementSetup = value; }
        }

        /// <summary>
        /// Returns the setup object's own IsValid result.
        /// </summary>
        public Boolean ShouldSerializeDpIoMeasurementSetup() { return sOaeMeasurementSetup.IsValid(); }

        public Samples1024 SampleA1024
        {
            get { return sampleA1024; }
            set { sampleA1024 = value; }
        }

        /// <summary>
        /// Returns true whenever sampleA1024 holds any element, whatever the values are.
        /// </summary>
        public Boolean ShouldSerializeSOAECurveSampleA()
        {
            return sampleA1024.Count > 0;
        }

        public Samples1024 SampleB1024
        {
            get { return sampleB1024; }
            set { sampleB1024 = value; }
        }

        public Boolean ShouldSerializeSOAECurveSampleB()
        {
            return sampleB1024.Count > 0;
        }

        /// <summary>
        /// sOaeMeasurementSetup must be non-null on a fresh SOae, because CopyMeasurementSetup
        /// writes into the existing object rather than replacing it.
        /// </summary>
        SOaeMeasurementSetup sOaeMeasurementSetup = new SOaeMeasurementSetup();
        Samples1024 sampleA1024 = new Samples1024();
        Samples1024 sampleB1024 = new Samples1024();
    };

    [XmlType(Namespace = nameSpace)]
    [XmlRoot(Namespace = nameSpace)]
    public class SOaeSession : IFriendlyConverter
    {
        public const string nameSpace = "urn:schemas-jaldera-com:SOAE200_1XML";

        public SOae6 SOae6
        {
            get { return sOae6; }
            set { sOae6 = value; }
        }

        /// <summary>
        /// Converts back to the 200_1 session through the implicit operator defined below.
        /// </summary>
        object IFriendlyConverter.Convert() { return (BriteMex.Data.Oae.SOae200_1.SOaeSession)this; }

        /// <summary>
        /// Builds a new XML session and fills SOae6[i] from SOAECurve[i] and SOaeExt[i]. The loop
        /// bound is SOAECurve.Count, so SOae6 and SOaeExt need at least that many entries;
        /// currently all three report size 6.
        /// </summary>
        public static implicit operator SOaeSession(BriteMex.Data.Oae.SOae200_1.SOaeSession sOaeSession200_1)
        {
            SOaeSession sOaeSessionXml = new SOaeSession();

            for (int i = 0; i < sOaeSession200_1.SOAECurve.Count; i++)
            {
                CopyPublicInfo(sOaeSessionXml.SOae6[i], sOaeSession200_1.SOAECurve[i]);
                CopyPrivateInfo(sOaeSessionXml.SOae6[i], sOaeSession200_1.SOaeExt[i]);
                CopyMeasurementSetup(sOaeSessionXml.SOae6[i].SOaeMeasurementSetup, sOaeSession200_1.SOaeExt[i].MeasurementSetup);
            }

            return sOaeSessionXml;
        }

        /// <summary>
        /// MaskFreq, MaskLevel and MaskSignal come from the base curve types. MarkIdx is assigned
        /// by reference and not cloned, so afterwards the XML session and its source share the same
        /// MarkIdx10 object, and a change through one shows in the other.
        /// </summary>
        private static void CopyPublicInfo(SOae target, TSOAECurve source)
        {
            target.AccMeas = source.AccMeas;
            target.MaskFreq = source.MaskFreq;
            target.MaskLevel = source.MaskLevel;
            target.MaskSignal = source.MaskSignal;
            target.NrLevel = source.NrLevel;
            target.RejMeas = source.RejMeas;
            target.Sample = source.Sample;
            target.ValidSamples = source.ValidSamples;
            target.MaxFreq = source.MaxFreq;
            target.MinFreq = source.MinFreq;
            target.MarkIdx = source.MarkIdx;
        }

        /// <summary>
        /// Moves the extension data. SampleA and SampleB end up in the SampleA1024 and SampleB1024
        /// properties, whose names differ from the 200_1 side.
        /// </summary>
        private static void CopyPrivateInfo(SOae target, TSOAECurveExt source)
        {
            target.TeSOaeResult = source.TeSOaeResult;
            target.Time = source.Time;
            target.Timestamp = source.Timestamp;
            target.CurveComment = source.CurveComment;
            target.FrequencyResolution = source.FrequencyResolution;
            target.LenCurveComment = source.LenCurveComment;
            target.Noise = source.Noise;
            target.Signal = source.Signal;
            target.SampleA1024 = source.SampleA;
            target.SampleB1024 = source.SampleB;
        }
        
        /// <summary>
        /// Writes into the setup object the target SOae already holds. The common setup fields are
        /// copied first, then the stimulus and mode fields declared by TSOaeMeasurementSetup.
        /// </summary>
        private static void CopyMeasurementSetup(SOaeMeasurementSetup target, TSOaeMeasurementSetup source)
        {
            target.DeviceSerialNo = source.DeviceSerialNo;            
            target.CalibrationDate = source.CalibrationDate;
            target.ArtifactRejectLevel = source.ArtifactRejectLevel;
            target.LenMeasurementTitle = source.LenMeasurementTitle;
            target.MeasurementTitle = source.MeasurementTitle;
            target.NoOfAcceptedSweeps = source.NoOfAcceptedSweeps;
            target.SweepRate = source.SweepRate;
            target.Timeout = source.Timeout;
            target.TimeoutEnabled = source.TimeoutEnabled;
            target.MaxLevelCorrection = source.MaxLevelCorrection;
            target.MeasurementMode = source.MeasurementMode;
            target.StimulusCorrection = source.StimulusCorrection;
            target.StimulusDuration = source.StimulusDuration;
            target.StimulusLevel = source.StimulusLevel;
            target.StimulusType = source.StimulusType;
        }

        /// <summary>
        /// Works in the reverse direction: it starts from a fresh 200_1 session and overwrites its
        /// curves, extensions and setups entry by entry. The bound is SOae6.Count, so SOAECurve and
        /// SOaeExt need at least that many entries.
        /// </summary>
        public static implicit operator BriteMex.Data.Oae.SOae200_1.SOaeSession(SOaeSession sOaeSessionXml)
        {
            BriteMex.Data.Oae.SOae200_1.SOaeSession sOaeSession200_1 = new BriteMex.Data.Oae.SOae200_1.SOaeSession();

            for (int i = 0; i < sOaeSessionXml.SOae6.Count; i++)
            {
                CopyPublicInfo(sOaeSession200_1.SOAECurve[i], sOaeSessionXml.SOae6[i]);
                CopyPrivateInfo(sOaeSession200_1.SOaeExt[i], sOaeSessionXml.SOae6[i]);
                
                CopyMeasurementSetup(sOaeSession200_1.SOaeExt[i].MeasurementSetup, sOaeSessionXml.SOae6[i].SOaeMeasurementSetup);
            }

            return sOaeSession200_1;
        }

        /// <summary>
        /// Mirrors the curve copy above with source and target swapped. A field added to only one
        /// of the two lists is lost on a round trip.
        /// </summary>
        private static void CopyPublicInfo(TSOAECurve target, SOae source)
        {
            target.AccMeas = source.AccMeas;
            target.MaskFreq = source.MaskFreq;
            target.MaskLevel = source.MaskLevel;
            target.MaskSignal = source.MaskSignal;
            target.NrLevel = source.NrLevel;
            target.RejMeas = source.RejMeas;
            target.Sample = source.Sample;
            target.ValidSamples = source.ValidSamples;
            target.MaxFreq = source.MaxFreq;
            target.MinFreq = source.MinFreq;
            target.MarkIdx = source.MarkIdx;
        }

        /// <summary>
        /// Mirrors the extension copy above, mapping SampleA1024 and SampleB1024 back to SampleA
        /// and SampleB.
        /// </summary>
        private static void CopyPrivateInfo(TSOAECurveExt target, SOae source)
        {
            target.TeSOaeResult = source.TeSOaeResult;
            target.Time = source.Time;
            target.Timestamp = source.Timestamp;
            target.CurveComment = source.CurveComment;
            target.FrequencyResolution = source.FrequencyResolution;
            target.LenCurveComment = source.LenCurveComment;
            target.Noise = source.Noise;
            target.Signal = source.Signal;
            target.SampleA = source.SampleA1024;
            target.SampleB = source.SampleB1024;
        }

        /// <summary>
        /// Writes into the TSOaeMeasurementSetup already held by the 200_1 extension entry, using
        /// the same field list as the forward copy.
        /// </summary>
        private static void CopyMeasurementSetup(TSOaeMeasurementSetup target, SOaeMeasurementSetup source)
        {
            target.DeviceSerialNo = source.DeviceSerialNo;
            target.CalibrationDate = source.CalibrationDate;
            target.ArtifactRejectLevel = source.ArtifactRejectLevel;
            target.LenMeasurementTitle = source.LenMeasurementTitle;
            target.MeasurementTitle = source.MeasurementTitle;
            target.NoOfAcceptedSweeps = source.NoOfAcceptedSweeps;
            target.SweepRate = source.SweepRate;
            target.Timeout = source.Timeout;
            target.TimeoutEnabled = source.TimeoutEnabled;
            target.MaxLevelCorrection = source.MaxLevelCorrection;
            target.MeasurementMode = source.MeasurementMode;
            target.StimulusCorrection = source.StimulusCorrection;
            target.StimulusDuration = source.StimulusDuration;
            target.StimulusLevel = source.StimulusLevel;
            target.StimulusType = source.StimulusType;
        }

        /// <summary>
        /// Created together with the session, so the forward conversion can index SOae6[i] straight
        /// away.
        /// </summary>
        SOae6 sOae6 = new SOae6();
    };

}
