/*
 * Records of single edits to an audiogram. Each one implements a change interface, so a consumer
 * can branch on the kind of change and read only what that kind carries. Point changes pair a
 * measurement condition, the point and a DataModifyType. Special-test, method and property changes
 * wrap a single result or value. Constructor-built records fix their properties once through
 * private setters, while the property-style records are filled by object initializers. Nothing is
 * validated: nulls and default values pass through as given.
 */
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>A stored, deleted or swapped tone point; AudService.ModifyData hands it to the audiogram's visitors.</summary>
    public class ToneDataChange : IDataChange
    {
        /// <summary>
        /// toneExtraInfo is optional and stays null when omitted, so consumers must allow a null
        /// ToneExtraInfo.
        /// </summary>
        public ToneDataChange(IMeasCond measCond, TonePoint tonePoint, DataModifyType dataModifyType, ToneExtraInfo toneExtraInfo = null)
        {
            MeasCond = measCond;
            TonePoint = tonePoint;
            DataModifyType = dataModifyType;
            ToneExtraInfo = toneExtraInfo;
        }

        public IMeasCond MeasCond { get; private set; }
        public TonePoint TonePoint { get; private set; }
        public DataModifyType DataModifyType { get; private set; }
        public ToneExtraInfo ToneExtraInfo { get; private set; }
    }

    /// <summary>A SISI point change, or (with Comments) the SISI comments of both ears.</summary>
    public class SisiDataChange : IDataChange
    {
        /// <summary>
        /// sisiPoint and comments are both stored as given. Nothing checks that one of them is set
        /// or that they agree with dataModifyType.
        /// </summary>
        public SisiDataChange(IMeasCond measCond, SisiPoint sisiPoint, DataModifyType dataModifyType, ILeftAndRightString comments = null)
        {
            MeasCond = measCond;
            SisiPoint = sisiPoint;
            DataModifyType = dataModifyType;
            Comments = comments;
        }

        public IMeasCond MeasCond { get; private set; }
        public SisiPoint SisiPoint { get; private set; }
        public DataModifyType DataModifyType { get; private set; }
        public ILeftAndRightString Comments { get; private set; }
    }

    /// <summary>A DLI point change, or (with Comments) the DLI comments of both ears.</summary>
    public class DLIDataChange : IDataChange
    {
        /// <summary>
        /// Same shape as SisiDataChange: the point and the optional comments are taken without
        /// checks.
        /// </summary>
        public DLIDataChange(IMeasCond measCond, DLIPoint dliPoint, DataModifyType dataModifyType, ILeftAndRightString comments = null)
        {
            MeasCond = measCond;
            DLIPoint = dliPoint;
            DataModifyType = dataModifyType;
            Comments = comments;
        }

        public IMeasCond MeasCond { get; private set; }
        public DLIPoint DLIPoint { get; private set; }
        public DataModifyType DataModifyType { get; private set; }
        public ILeftAndRightString Comments { get; private set; }
    }

    /// <summary>An MLD point change.</summary>
    public class MLDDataChange : IDataChange
    {
        public MLDDataChange(IMeasCond measCond, MldPoint mldPoint, DataModifyType dataModifyType)
        {
            MeasCond = measCond;
            MldPoint = mldPoint;
            DataModifyType = dataModifyType;
        }

        public IMeasCond MeasCond { get; private set; }
        public MldPoint MldPoint { get; private set; }
        public DataModifyType DataModifyType { get; private set; }
    }

    /// <summary>An ABLB (loudness balance) point change; the point is a tone point.</summary>
    public class ABLBDataChange : IDataChange
    {
        /// <summary>
        /// Unlike ToneDataChange, this record has no extra-info slot; it carries just the
        /// condition, the tone point and the kind of change.
        /// </summary>
        public ABLBDataChange(IMeasCond measCond, TonePoint tonePoint, DataModifyType dataModifyType)
        {
            MeasCond = measCond;
            TonePoint = tonePoint;
            DataModifyType = dataModifyType;
        }

        public IMeasCond MeasCond { get; private set; }
        public TonePoint TonePoint { get; private set; }
        public DataModifyType DataModifyType { get; private set; }
    }

    /// <summary>A speech point change of one measurement (curve), with the point it replaces.</summary>
    public class SpeechDataChange : ISpeechDataChange
    {
        /// <summary>
        /// All seven arguments are stored unchanged, including a null oldSpeechPoint. Measurement
        /// and Index below are not stored at all.
        /// </summary>
        public SpeechDataChange(AidedCondition aiding, EarStates ear, IMeasCond measCond, ISpeechPoint speechPoint,
                                ISpeechPoint oldSpeechPoint, DataModifyType dataModifyType, MeasurementViewMode speechViewMode)
        {
            Aiding = aiding;
            Ear = ear;
            MeasCond = measCond;
            SpeechPoint = speechPoint;
            OldSpeechPoint = oldSpeechPoint;
            DataModifyType = dataModifyType;
            SpeechViewMode = speechViewMode;
        }

        public IMeasCond MeasCond { get; private set; }
        public ISpeechPoint SpeechPoint { get; private set; }
        public ISpeechPoint OldSpeechPoint { get; private set; }
        public AidedCondition Aiding { get; private set; }
        public EarStates Ear { get; private set; }
        /// <summary>
        /// Measurement and Index are read from MeasCond on every access. If measCond was null they
        /// throw NullReferenceException, while the stored properties still work.
        /// </summary>
        public SpeechMeasurementType Measurement { get { return MeasCond.SpeechMeasurementType; } }
        public int Index { get { return MeasCond.Index; } }
        public DataModifyType DataModifyType { get; private set; }
        public MeasurementViewMode SpeechViewMode { get; private set; }
    }
}

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>A new Stenger result of the tone test.</summary>
    public class StengerChangeTone : IStengerChange
    {
        /// <summary>
        /// StengerChangeTone and StengerChangeSpeech carry the same result type, so only the class
        /// tells a consumer which test the result belongs to.
        /// </summary>
        public StengerChangeTone(BriteMex.Data.Audiogram.Aud200_2.StengerResult result)
        {
            Result = result;
        }

        public BriteMex.Data.Audiogram.Aud200_2.StengerResult Result { get; private set; }
    }

    /// <summary>A new Stenger result of the speech test.</summary>
    public class StengerChangeSpeech : IStengerChange
    {
        public StengerChangeSpeech(BriteMex.Data.Audiogram.Aud200_2.StengerResult result)
        {
            Result = result;
        }

        public BriteMex.Data.Audiogram.Aud200_2.StengerResult Result { get; private set; }
    }

    /// <summary>The tester and the test date of the audiogram.</summary>
    public class AudiometricPropertiesChange : IAudiometricPropertiesChange
    {
        /// <summary>
        /// Tester stays null and Date stays DateTime.MinValue until an initializer or setter
        /// assigns them.
        /// </summary>
        public string Tester { get; set; }
        public System.DateTime Date { get; set; }
    }
}

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>A new description of the speech measurement with the given Id (the speech result table's info).</summary>
    public class SpeechDescriptionChange : ISpeechDescriptionChange
    {
        /// <summary>
        /// id is matched against a speech measurement's id by whoever handles the change; this
        /// record only carries it with the text.
        /// </summary>
        public SpeechDescriptionChange(int id, string description)
        {
            Id = id;
            Description = description;
        }

        public int Id { get; private set; }
        public string Description { get; private set; }
    }
}

namespace BriteMex.Plugin.Aud.Logic
{
    // The data changes 432's commands hand to AudService.ModifyData (the audiometric properties, the special tests' results).
    public class AudiometerSNChange : IAudiometerSNChange
    {
        /// <summary>
        /// Like the other settable records below, an unset SerialNumber stays null and nothing
        /// trims or checks it.
        /// </summary>
        public string SerialNumber { get; set; }
    }

    public class AudiometricPropertiesTesterChange : IAudiometricPropertiesTesterChange
    {
        public string Tester { get; set; }
    }

    public class AudiometricPropertiesTestDateChange : IAudiometricPropertiesTestDateChange
    {
        /// <summary>
        /// An unassigned TestDate is DateTime.MinValue, which a consumer cannot tell apart from a
        /// date set to that value.
        /// </summary>
        public System.DateTime TestDate { get; set; }
    }

    public class AudiometricPropertiesCalibrationDateChange : IAudiometricPropertiesCalibrationDateChange
    {
        public System.DateTime CalibrationDate { get; set; }
    }

    public class AudMethodChange : IAudMethodChange
    {
        /// <summary>
        /// Carries only the new method, not the previous one, so a consumer cannot see what it
        /// replaces from this record alone.
        /// </summary>
        public AudMethodChange(BriteMex.Data.Audiogram.AudCommon.ToneAudiogramType newAudMethod)
        {
            NewAudMethod = newAudMethod;
        }

        public BriteMex.Data.Audiogram.AudCommon.ToneAudiogramType NewAudMethod { get; private set; }
    }

    public class WeberChange : IWeberChange
    {
        /// <summary>
        /// The frequency and its Weber result are set together, so a consumer always gets a result
        /// paired with the frequency it was given for.
        /// </summary>
        public WeberChange(short freq, BriteMex.Data.Audiogram.Aud200_2.WeberResult result)
        {
            Freq = freq;
            Result = result;
        }

        public BriteMex.Data.Audiogram.Aud200_2.WeberResult Result { get; private set; }
        public short Freq { get; private set; }
    }

    public class ReliabilityChange : IReliabilityChange
    {
        /// <summary>
        /// Holds one reliability result and no frequency or ear of its own; whatever context it
        /// needs must be inside ReliabilityResult.
        /// </summary>
        public ReliabilityChange(BriteMex.Data.Audiogram.Aud200_2.ReliabilityResult result)
        {
            Result = result;
        }

        public BriteMex.Data.Audiogram.Aud200_2.ReliabilityResult Result { get; private set; }
    }

    public class RinneChange : IRinneChange
    {
        public RinneChange(BriteMex.Data.Audiogram.Aud200_2.Rinne rinne)
        {
            RinneObj = rinne;
        }

        public BriteMex.Data.Audiogram.Aud200_2.Rinne RinneObj { get; private set; }
    }

    public class ToneDecayChange : IToneDecayChange
    {
        public ToneDecayChange(BriteMex.Data.Audiogram.Aud200_2.ToneDecay toneDecay)
        {
            ToneDecayObj = toneDecay;
        }

        public BriteMex.Data.Audiogram.Aud200_2.ToneDecay ToneDecayObj { get; private set; }
    }
}
