/*
 * Holds one audiometric session's results: tone and speech audiograms and a set of special tests
 * (SISI, DLI, QuickSIN, lip reading, tinnitus, Bekesy, Weber, Stenger, Rinne, tone decay and
 * more), plus tester details and the session date. Both constructors build the tone part from a
 * device and a threshold list, store the speech part, stamp the date with the current time and
 * start an empty ANL repository. Subclasses supply IsEmpty, and every instance reports audiogram
 * format 200 with extension 13. Clone copies the object shallowly and then swaps most nested
 * results for their own clones, so edits to the copy do not reach the original.
 * OtoAudiometricProperty carries the tester name and test date.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Audiogram.Aud200;
using BriteMex.Data.Audiogram.Aud200_2;
using BriteMex.Data.Audiogram.Aud200_5;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Audiotrail.Interface;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// Represents a base class for audio measurements.
    /// </summary>
    /// <remarks>
    /// This class is a generic combination of a Oto and Audio part.
    /// In case of Audio, we will need an abstract query to see whether obtained data is empty.
    /// Since the Audio part of the measurements can be SPL or DB.
    /// The SPL based doesn't clear and validate. Only the GAIN SPL is validated.
    /// Converting to a new format would mean having to do bigger changes for either the SPL part or the DB part.
    /// This is why we choose to abstract the IsEmpty part, so inheriting clases can solve their specific part for data validation.
    /// </remarks>
    public abstract class AudioMeasurementBase : MeasurementBase, IAudioMeasurement
    {
        /// <summary>
        /// The Format override and the static SupportedFormat both return this value, so callers
        /// can check format support without an instance.
        /// </summary>
        private const int AudiogramFormat = 200;
        /// <summary>
        /// Read only through GetFormatExt, so the FormatExt override and SupportedFormatExt always
        /// return the same extension number.
        /// </summary>
        private const int AudiogramFormatExt = 13;

        /// <summary>
        /// This is an abstract property.
        /// For more information on why this is abstract see the class summary.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is empty; otherwise, <c>false</c>.
        /// </value>
        public abstract bool IsEmpty { get; }
        #region protected members
        /// <summary>
        /// Backing fields for Tone and Speech; both constructors set them, and Clone replaces them
        /// with copies.
        /// </summary>
        private ToneMeasurements toneAudiograms;
        private SpeechMeasurementAll speechAudiograms;
        #endregion

        #region Constructor

        /// <summary>
        /// Builds a new measurement from a device type. The tone audiograms are wrapped in a fresh
        /// ToneMeasurements tied to toneDevice, and ActionDate starts at the moment of
        /// construction.
        /// </summary>
        protected AudioMeasurementBase(short deviceType, IDeviceInfo toneDevice, ToneAudiogramSortedList thrAudiograms, SpeechMeasurementAll speechAudiograms, INotificationEngine notificationEngine = null) : base(deviceType, notificationEngine)
        {
            toneAudiograms = new ToneMeasurements(toneDevice, thrAudiograms);
            Speech = speechAudiograms;
            actionDate = DateTime.Now;
            ANLMeasurements = new ANLMeasurementRepository();
        }
        
        /// <summary>
        /// Same setup as the device-type constructor, but the base class receives existing
        /// ActionData instead of a device type.
        /// </summary>
        protected AudioMeasurementBase(ActionData actionData, IDeviceInfo toneDevice, ToneAudiogramSortedList thrAudiograms, SpeechMeasurementAll speechAudiograms, INotificationEngine notificationEngine = null) : base(actionData, notificationEngine)
        {
            toneAudiograms = new ToneMeasurements(toneDevice, thrAudiograms);
            Speech = speechAudiograms;
            actionDate = DateTime.Now;
            ANLMeasurements = new ANLMeasurementRepository();
        }
        #endregion

        /// <summary>
        /// Static, so it can serve the instance override FormatExt and the static
        /// SupportedFormatExt alike.
        /// </summary>
        protected static int GetFormatExt()
        {
            return AudiogramFormatExt;
        }

        protected internal override short Format => AudiogramFormat;

        /// <summary>
        /// Narrows the int from GetFormatExt to short; 13 fits without loss.
        /// </summary>
        protected internal override short FormatExt => (short)GetFormatExt();

        internal static int SupportedFormat => AudiogramFormat;

        internal static int SupportedFormatExt => GetFormatExt();

        #region Public Properties
        /// <summary>
        /// Explicit interface members such as this one expose the concrete properties under their
        /// interface types, so interface callers and class callers read the same objects.
        /// </summary>
        IToneMeasurements IAudioMeasurement.Tone => Tone;

        public ToneMeasurements Tone
        {
            get { return toneAudiograms; }
            set { toneAudiograms = value; }
        }

        public SpeechMeasurementAll Speech
        {
            get { return speechAudiograms; }
            set { speechAudiograms = (SpeechMeasurementAll)value; }
        }

        ISpeechMeasurementAll IAudioMeasurement.Speech => Speech;

        private SisiAudiograms sisiAudiograms = new SisiAudiograms();
        public SisiAudiograms SisiAudiograms
        {
            get { return sisiAudiograms; }
            set { sisiAudiograms = value; }
        }

        private DLIAudiograms dliAudiograms = new DLIAudiograms();
        public DLIAudiograms DLIAudiograms
        {
            get { return dliAudiograms; }
            set { dliAudiograms = value; }
        }

        private List<QuickSINTestData> quickSinList = new List<QuickSINTestData>();
        public List<QuickSINTestData> QuickSinList
        {
            get { return quickSinList; }
            set { quickSinList = value; }
        }
        /// <summary>
        /// Adds through the QuickSinList property, so the item goes into whichever list is assigned
        /// at the time of the call.
        /// </summary>
        public void AddToQuickSinList(QuickSINTestData value)
        {
            QuickSinList.Add(value);
        }

        private List<LipReadTestData> _lipReadList = new List<LipReadTestData>();
        public List<LipReadTestData> LipReadList
        {
            get { return _lipReadList; }
            set { _lipReadList = value; }
        }

        private TinnitusData tinnitusData = new TinnitusData();
        public TinnitusData TinnitusData
        {
            get { return tinnitusData; }
            set { tinnitusData = value; }
        }

        private PediatricResponseData pediatricResponseData = new PediatricResponseData();
        public PediatricResponseData PediatricResponseData
        {
            get { return pediatricResponseData; }
            set { pediatricResponseData = value; }
        }

        private AmtasTestData amtasTestData = new AmtasTestData();
        public AmtasTestData AmtasTestData
        {
            get { return amtasTestData; }
            set { amtasTestData = value; }
        }

        /// <summary>
        /// The null check lets this run even after AmtasTestData has been set to null; otherwise
        /// the existing data object is cleared in place and not replaced.
        /// </summary>
        internal void ClearAmtas()
        {
            if (AmtasTestData != null)
            {
                AmtasTestData.Clear();
            }
        }

        public IList<IToneAudiogram> AmtasAudiograms => new List<IToneAudiogram>();

        public bool HasAmtasAudiograms => AmtasAudiograms.Count > 0;

        private BekesyTestData bekesyTestData = new BekesyTestData();
        public BekesyTestData BekesyTestData
        {
            get { return bekesyTestData; }
            set { bekesyTestData = value; }
        }

        /// <summary>
        /// Hands back the live Tone.Audiograms list only when AudMethod is Bekesy. For any other
        /// method it returns a new empty list, so HasBekesyAudiograms is false. For example, with
        /// AudMethod Bekesy and three tone audiograms, the count is 3.
        /// </summary>
        public IList<IToneAudiogram> BekesyAudiograms
        {
            get
            {
                if (AudMethod == ToneAudiogramType.Bekesy) return Tone.Audiograms;
                return new List<IToneAudiogram>();
            }
        }

        public bool HasBekesyAudiograms => BekesyAudiograms.Count > 0;

        private ABLBAudiogram ablbAudiogram = new ABLBAudiogram();
        public ABLBAudiogram ABLBAudiogram
        {
            get { return ablbAudiogram; }
            set { ablbAudiogram = value; }
        }

        private MLDAudiogram mldAudiogram = new MLDAudiogram();
        public MLDAudiogram MLDAudiogram
        {
            get { return mldAudiogram; }
            set { mldAudiogram = value; }
        }

        private WeberAudiogram weberAudiogram = new WeberAudiogram();
        public WeberAudiogram WeberAudiogram
        {
            get { return weberAudiogram; }
            set { weberAudiogram = value; }
        }

        private TMeasurementNotes measurementNotes = new TMeasurementNotes();

        public TMeasurementNotes MeasurementNotes
        {
            get { return measurementNotes; }
            set { measurementNotes = value; }
        }

        /// <summary>
        /// Audiogram method.
        /// Here it is IMPORTANT that this property shouldn't have another name than AudMethod even we usually don't use camel cases, because it's used in the XML serialization! 
        /// </summary>
        /// <value>The type of the aud.</value>
        public ToneAudiogramType AudMethod { get; set; }


        private WeberResult simpleWeber;
        public WeberResult SimpleWeber
        {
            get { return simpleWeber; }
            set { simpleWeber = value; }
        }

        private StengerResult stengerTone;
        public StengerResult StengerTone
        {
            get { return stengerTone; }
            set { stengerTone = value; }
        }

        private StengerResult stengerSpeech;
        public StengerResult StengerSpeech
        {
            get { return stengerSpeech; }
            set { stengerSpeech = value; }
        }

        private Rinne rinne = new Rinne();
        public Rinne Rinne
        {
            get { return rinne; }
            set { rinne = value; }
        }

        private ReliabilityResult reliability;
        public ReliabilityResult Reliability
        {
            get { return reliability; }
            set { reliability = value; }
        }

        private ToneDecay toneDecay = new ToneDecay();
        public ToneDecay ToneDecay
        {
            get { return toneDecay; }
            set { toneDecay = value; }
        }

        #region Oto Measurement properties
        private OtoAudiometricProperty audiometricProperty = new OtoAudiometricProperty();
        public OtoAudiometricProperty AudiometricProperty
        {
            get { return audiometricProperty; }
            set { audiometricProperty = value; }
        }

        IOtoAudiometricProperty IAudioMeasurement.AudiometricProperty => AudiometricProperty;
        #endregion

        public ANLMeasurementRepository ANLMeasurements { get; private set; }

        /// <summary>
        /// Is not obsolete. It is used to save the date value in Audiograms application.
        /// </summary>
        /// <value>The action date.</value>
        private DateTime actionDate;
        public DateTime ActionDate
        {
            get { return actionDate; }
            set { actionDate = value; }
        }
        DateTime IAudioMeasurement.ActionDate => actionDate;

        private string machineName = string.Empty;
        /// <summary>
        /// Details about tester in Audiogram form.Obsolete
        /// </summary>
        /// <value>The name of the machine.</value>
        public string MachineName
        {
            get { return machineName; }
            set { machineName = value; }
        }
        #endregion

        /// <summary>
        /// False when Tone is null, its audiogram list is null or that list is empty. Otherwise it
        /// is true whenever the tone data has a manual entry type other than None.
        /// </summary>
        public bool DefineAudMethodAutomatically
        {
            get
            {
                if (Tone == null || Tone.Audiograms == null || Tone.Audiograms.Count == 0)
                {
                    return false;
                }
                return Tone.ManualEntryType != ManualEntryType.None;
            }
        }

        /// <summary>
        /// When the method can't be derived from the tone data, the stored AudMethod is returned
        /// unchanged. Otherwise the tone data's ERA type decides the result: Automatic gives
        /// ERA_ABR, Prothetic gives Prothetic, and any other ERA type gives the enum's default
        /// value, not AudMethod.
        /// </summary>
        public ToneAudiogramType CalculateAudMethod()
        {
            if (DefineAudMethodAutomatically == false)
            {
                return AudMethod;
            }

            // Tone is known to be non-null here, because DefineAudMethodAutomatically returned
            // true only after checking it.
            var eraType = Tone.EraType;
            switch (eraType)
            {
                case ERAType.Automatic:
                    return ToneAudiogramType.ERA_ABR;
                case ERAType.Prothetic:
                    return ToneAudiogramType.Prothetic;
                default:
                    return default(ToneAudiogramType);
            }
        }

        public ITrail Trail { get; set; }

        /// <summary>
        /// MemberwiseClone copies every field by reference. Each nested object below that is not
        /// null is then replaced with its own clone, so the copy can be changed without touching
        /// the original.
        /// </summary>
        public override object Clone()
        {
            OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name);
            // The shallow copy is cast to AudioMeasurement so the private fields of the clone can
            // be assigned directly.
            var myClone = (AudioMeasurement)MemberwiseClone();

            if (ActionData != null)
            {
                myClone.ActionData = (ActionData)ActionData.Clone();
            }

            // References the copy keeps in common with the original: MeasurementNotes,
            // AudiometricProperty, ANLMeasurements, SimpleWeber, StengerTone, StengerSpeech and
            // Reliability.
            if (toneAudiograms != null)
            {
                myClone.toneAudiograms = (ToneMeasurements)toneAudiograms.Clone();
            }
            if (Speech != null)
            {
                myClone.Speech = (SpeechMeasurementAll)Speech.Clone();
            }
            if (rinne != null)
            {
                myClone.rinne = (Rinne)rinne.Clone();
            }
            if (toneDecay != null)
            {
                myClone.toneDecay = (ToneDecay)toneDecay.Clone();
            }

            if (ablbAudiogram != null)
            {
                myClone.ablbAudiogram = (ABLBAudiogram)ablbAudiogram.Clone();
            }

            if (sisiAudiograms != null)
            {
                myClone.sisiAudiograms = (SisiAudiograms)sisiAudiograms.Clone();
            }

            if (dliAudiograms != null)
            {
                myClone.dliAudiograms = (DLIAudiograms)dliAudiograms.Clone();
            }

            if (mldAudiogram != null)
            {
                myClone.mldAudiogram = (MLDAudiogram)mldAudiogram.Clone();
            }

            if (weberAudiogram != null)
            {
                myClone.weberAudiogram = (WeberAudiogram)weberAudiogram.Clone();
            }

            // AmtasTestData and BekesyTestData are assigned through their properties, not their
            // fields. The result is the same, since those setters only store the value.
            if (amtasTestData != null)
            {
                myClone.AmtasTestData = (AmtasTestData)amtasTestData.Clone();
            }

            if (bekesyTestData != null)
            {
                myClone.BekesyTestData = (BekesyTestData)bekesyTestData.Clone();
            }

            // Both lists are rebuilt by GenericUtil.DeepCloneList, so adding to or removing from
            // the copy's lists leaves the original's lists unchanged.
            myClone.quickSinList = GenericUtil.DeepCloneList(quickSinList);
            myClone.LipReadList = GenericUtil.DeepCloneList(_lipReadList);
            // Unlike the objects above, tinnitus and pediatric data are cloned without a null
            // check, through CloneTyped.
            myClone.TinnitusData = (TinnitusData)tinnitusData.CloneTyped();
            myClone.PediatricResponseData = (PediatricResponseData)pediatricResponseData.CloneTyped();
            // The trail is shared by reference, so the clone and the original record into the same
            // ITrail.
            myClone.Trail = Trail;

            return myClone;
        }

        IANLMeasurementRepository IAudioMeasurement.ANLMeasurements => ANLMeasurements;
    }

    /// <summary>
    /// Holds who ran the test and when. Both values are plain fields with no checks, and the
    /// interface exposes them.
    /// </summary>
    public class OtoAudiometricProperty : IOtoAudiometricProperty
    {
        public string Tester
        {
            get
            {
                return tester;
            }
            set
            {
                tester = value;
            }
        }

        private DateTime dateTestPerformed;
        public DateTime DateTestPerformed
        {
            get
            {
                return dateTestPerformed;
            }
            set
            {
                dateTestPerformed = value;
            }
        }
        private string tester = string.Empty;
        /// <summary>
        /// A new instance has an empty tester name and DateTime.MinValue as its test date.
        /// </summary>
        public OtoAudiometricProperty()
        {
            tester = string.Empty;
            dateTestPerformed = DateTime.MinValue;
        }

        /// <summary>
        /// Stores the given tester id and date as they are, with no check for null or MinValue.
        /// </summary>
        public OtoAudiometricProperty(string testerid, DateTime date)
        {
            tester = testerid;
            dateTestPerformed = date;
        }

    }
}
