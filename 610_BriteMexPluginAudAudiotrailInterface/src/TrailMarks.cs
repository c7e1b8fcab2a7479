using System;

namespace BriteMex.Plugin.Aud.Audiotrail.Interface
{
    public class AudiogramBasedOnExistingTrailMark : ITrailMark { }

    public class DateTimeMark : ITrailMark
    {
        public DateTime DateTime { get; set; }
    }

    public class DataUpdateMark : ITrailMark
    {
        public DataUpdateReason UpdateReason { get; set; }
    }

    public class TestModeChangedTrailMark : ITrailMark
    {
        public TestMode CurrentTestMode { get; set; }
    }

    public class FrequencyChangedTrailMark : ITrailMark
    {
        public int? Frequency { get; set; }
    }

    public class RoutingChangedTrailMark : ITrailMark
    {
        public Routing StimChannelRouting { get; set; }
        public Routing MaskingChannelRouting { get; set; }
    }

    public class TranducerChangedTrailMark : ITrailMark
    {
        public Transducer StimulusTransducer { get; set; }
        public Transducer MaskingTransducer { get; set; }
    }

    public class PatientResponderSelectionTrailMark : ITrailMark
    {
        public bool DualPatientResponders { get; set; }
    }

    public class SpeechTestTypeTrailMark : ITrailMark
    {
        public SpeechTestType TestType { get; set; }
    }

    public class PatientResponseTrailMark : ITrailMark
    {
        /// <summary>A side whose state the responder did not report (null) counts as not pressed.</summary>
        public PatientResponseTrailMark(bool? leftOn, bool? rightOn, bool? previousLeftOn, bool? previousRightOn)
        {
            LeftOn = leftOn ?? false;
            RightOn = rightOn ?? false;
            PreviousLeftOn = previousLeftOn ?? false;
            PreviousRightOn = previousRightOn ?? false;
        }

        public bool LeftOn { get; private set; }
        public bool RightOn { get; private set; }
        public bool PreviousLeftOn { get; private set; }
        public bool PreviousRightOn { get; private set; }
    }

    public class AudStimulusOnOffTrailMark : ITrailMark
    {
        public Routing Ear { get; set; }
        public TestMode TestMode { get; set; }
        public double StimulusLevel { get; set; }
        public bool StimulusOn { get; set; }
        public double MaskingLevel { get; set; }
        public bool MaskingOn { get; set; }
    }

    public class StoreTonePointTrailMark : ITrailMark
    {
        public Routing Ear { get; set; }
        public int Frequency { get; set; }
        public TestMode TestMode { get; set; }
        public double StimulusLevel { get; set; }
        public double MaskingLevel { get; set; }
        public Transducer StimulusTransducer { get; set; }
        public Transducer MaskingTransducer { get; set; }
        public Status PointStatus { get; set; }
    }

    public class DeleteTonePointTrailMark : ITrailMark
    {
        public Routing Ear { get; set; }
        public int Frequency { get; set; }
        public TestMode TestMode { get; set; }
        public double StimulusLevel { get; set; }
        public Transducer StimulusTransducer { get; set; }
    }

    public class DeleteToneCurveTrailMark : ITrailMark
    {
        public Routing Ear { get; set; }
        public TestMode TestMode { get; set; }
        public Transducer StimulusTransducer { get; set; }
    }

    public class ToneDataModyfiedTrailMark : ITrailMark
    {
        public TestMode TestMode { get; set; }
        public ModifyType Modification { get; set; }
    }

    public class StoreSpeechPointTrailMark : ITrailMark
    {
        public SpeechTestType MeasurementType { get; set; }
        public int CurveIndex { get; set; }
        public Routing Ear { get; set; }
        public double StimulusLevel { get; set; }
        public double MaskingLevel { get; set; }
        public Transducer StimulusTransducer { get; set; }
        public Transducer MaskingTransducer { get; set; }
        public double Score { get; set; }
        public Status Status { get; set; }
        public string SpeechMaterial { get; set; }
        public string WordList { get; set; }
    }

    public class DeleteSpeechPointTrailMark : ITrailMark
    {
        public SpeechTestType MeasurementType { get; set; }
        public int CurveIndex { get; set; }
        public Routing Ear { get; set; }
        public double StimulusLevel { get; set; }
        public Transducer StimulusTransducer { get; set; }
    }

    public class DeleteSpeechCurveTrailMark : ITrailMark
    {
        public SpeechTestType MeasurementType { get; set; }
        public int CurveIndex { get; set; }
        public Routing Ear { get; set; }
        public Transducer StimulusTransducer { get; set; }
    }

    public class SpeechDataModyfiedTrailMark : ITrailMark
    {
        public SpeechTestType MeasurementType { get; set; }
        public ModifyType Modification { get; set; }
    }
}
