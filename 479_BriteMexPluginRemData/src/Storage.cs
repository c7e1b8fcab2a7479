using System;
using System.Collections.Generic;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;
using IxbeVel.MediaConfiguration;
using BriteMex.Data.RemHit.Rem200;
using BriteMex.Data.RemHit.Rem200_1;
using BriteMex.Data.RemHit.Rem200_3;
using BriteMex.Data.RemHit.Rem200_4;
using BriteMex.Data.RemHit.Rem200_5;
using BriteMex.Data.RemHit.RemHit200;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Modules.FftCurve.Interface.CurveType;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using TCouplerAdapter = BriteMex.Data.RemHit.Rem200_4.TCouplerAdapter;
using TCouplerType = BriteMex.Data.RemHit.RemHit200.TCouplerType;
using CurveTypes = BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes;
using CodedDataType = NorsaVel.NoahDataTypeCodes.DataType;

namespace BriteMex.Plugin.Rem.Data
{
  /// <summary>
  /// A container class to hold all measurements and their metadata
  /// from multiple tests for retrieval during a patient visit
  /// </summary>
  /// <remarks>Immediate access to measurement data is handled elsewhere</remarks>
  public class Storage : IDisposable
  {
    /// <summary>
    /// class to store test specific data
    /// </summary>
    public class EarSideRecord : IDisposable
    {
      /// <summary>
      /// Creates an instance of EarSideRecord
      /// </summary>
      /// <param name="parent">The owner</param>
      /// <param name="ear">The selected ear</param>
      public EarSideRecord (Storage parent, Ear ear)
      {
        _ear = ear;
        _parent = parent;

        Reset (_parent);
      }

      #region IDisposable Members

      public void Dispose ()
      {

      }

      #endregion

      private Ear _ear;

      // Just used for locking and creating the log action
      private Storage _parent;
      public List<FeedbackInfo> FeedbackInfo { get; set; }
      public bool ClosedTube { get; set; }
      private Record _record;

      private Curve _calibration;
      private Curve _stimulus;
      public Ear Ear {
        get { return _ear; }
      }

      public Record Record {
        get { return _record; }
      }

      public Curve Calibration {
        get { return _calibration; }
        set { _calibration = value; }
      }

      public Curve Stimulus {
        get { return _stimulus; }
        set { _stimulus = value; }
      }

      public StateStore.Action REMAction {
        get { return _remAction; }
      }

      /// Action to document all insights about REM usage in audiogram's log action
      private StateStore.Action _remAction;

      /// <summary>
      /// Reset replaces the Record object itself. Anyone holding the old Record or REMAction keeps
      /// a detached copy that no longer receives updates.
      /// </summary>
      internal void Reset (Storage parent)
      {
        _calibration = new Curve (CurveTypes.Resolution.DataResolution_PT2);
        _record = new Record (parent);

        // The data type for the action is picked by ear: the left ear gets the left REM code
        // and every other ear the right REM code.
        DataType dataType = ((Ear)Ear == Ear.Left ? CodedDataType.RealEarUnAidedResponseLeft : CodedDataType.RemRight);
        _remAction = new StateStore.Action (new ActionData (new ActionId (dataType, DateTime.MinValue), DateTime.MinValue, 0, 0, 0, 0, DateTime.MinValue, null, null), _record);
      }
    }

    public event EventHandler RecordedDataChanged;
    public event EventHandler<BriteMex.Plugin.EventArgs<EarStates>> LiveDataChanged;

    static Ear[] leftEar = new Ear[1] { Ear.Left };
    static Ear[] rightEar = new Ear[1] { Ear.Right };
    static Ear[] bothEars = new Ear[2] { Ear.Left, Ear.Right };
    static Ear[] noEars = new Ear[0] { };

    Dictionary<Ear, EarSideRecord> _side = new Dictionary<Ear, EarSideRecord> ();

    public class MeasurementTable : Dictionary<StorageCurveType, Curve>, ICloneable
    {
      readonly CurveTypes.Resolution initialCurveResolution, targetCurveResolution;

      public MeasurementTable (CurveTypes.Resolution initialCurveResolution, CurveTypes.Resolution targetCurveResolution)
      {
        this.initialCurveResolution = initialCurveResolution;
        this.targetCurveResolution = targetCurveResolution;
        // the record's own curves (members below 32768); the members added later for the logic's
        // names get their curve on first use, so they add no empty entry to each record
        foreach (StorageCurveType curveType in Enum.GetValues (typeof (StorageCurveType))) {
          if (curveType < StorageCurveType.CurrentGain && !ContainsKey (curveType)) {
            Add (curveType, new Curve (IsTargetCurve (curveType) ? targetCurveResolution : initialCurveResolution));
          }
        }
      }

      public new Curve this[StorageCurveType curveType] {
        get {
          Curve curve;
          if (!TryGetValue (curveType, out curve)) {
            base[curveType] = curve = new Curve (IsTargetCurve (curveType) ? targetCurveResolution : initialCurveResolution);
          }
          return curve;
        }
        set { base[curveType] = value; }
      }

      bool IsTargetCurve (StorageCurveType curveType)
      {
        // Only the enum members after AidedResponse, up to and including UnaidedStimTarget, count
        // as target curves. Reordering StorageCurveType changes which curves get the target
        // resolution.
        if ((curveType <= StorageCurveType.AidedResponse) ||
          (curveType > StorageCurveType.UnaidedStimTarget)) {
          return false;
        }
        return true;
      }

      #region ICloneable Members

      public object Clone ()
      {
        // Every curve is replaced by a clone of the source curve; the curves made on first use
        // take the source's resolutions.
        var target = new MeasurementTable (initialCurveResolution, targetCurveResolution);
        foreach (StorageCurveType curveType in Keys) {
          // Indexer assignment overwrites the entries made by the constructor, so the clone holds
          // the curves the source holds.
          target[curveType] = this[curveType].Clone ();
        }

        return target;
      }

      #endregion
    }

    public class RecordEntry
    {
      int id;
      MeasurementTable measurement;

      /// <summary>
      /// -32767 is the initial value for SII and both levels before anything is assigned.
      /// </summary>
      double sii = -32767;
      bool snapShot = false;

      SignalType signalType;
      /// <summary>
      /// The spectrum type of the recorded sample
      /// (assessment type).
      /// </summary>
      SpectrumType assType;
      int presentedLevel = -32767;
      int measuredLevel = -32767;

      string file = "";
    
      string mcfId = "";

      /// <summary>
      /// Optional comment which can be entered by the user when storing
      /// a measurement.
      /// </summary>
      string userComment = "";

      ICloneable fittingDetails;


      // Stores Target curve of Unaided, FF, HF, HF@65, Aided and RECD measurements. For the latter one we store intern its target/NonTarget state
      // in a public additional variable
      private TTargetCurve fittingDetailsPublic = new TTargetCurve ();

      /// <summary>
      /// Time and date of the recording 
      /// </summary>
      DateTime timestamp;

      Plugin.Rem.Types.FittingMode fittingMode;
      public RecordEntry (int id, CurveTypes.Resolution initialCurveResolution, CurveTypes.Resolution targetCurveResolution, DateTime timestamp, Plugin.Rem.Types.FittingMode fittingMode = Plugin.Rem.Types.FittingMode.Default)
      {
        this.id = id;
        this.timestamp = timestamp;
        measurement = new MeasurementTable (initialCurveResolution, targetCurveResolution);
        this.fittingMode = fittingMode;
      }

      public void InitializeFrom (RecordEntry source, int id)
      {
        this.id = id;
        this.userComment = source.userComment;
        this.file = source.file;
        this.mcfId = source.mcfId;
        this.presentedLevel = source.presentedLevel;
        this.measuredLevel = source.measuredLevel;
        this.assType = source.assType;
        // fittingDetailsPublic stays the same instance and is copied into in place, while the
        // measurement table is replaced by a deep clone.
        this.fittingDetailsPublic.InitializeFrom (source.fittingDetailsPublic);
        this.snapShot = source.snapShot;
        this.measurement = (MeasurementTable)source.measurement.Clone ();
        this.sii = source.sii;
        this.signalType = source.signalType;
        // Null is checked through the public property but the clone is taken from the field. Both
        // refer to the same value, so a null source leaves null here.
        this.fittingDetails = source.FittingDetails != null ? (ICloneable)source.fittingDetails.Clone () : null;
        this.timestamp = source.timestamp;
        this.fittingMode = source.fittingMode;

      }


      public int ID {
        get { return id; }
      }

      public DateTime Timestamp {
        get { return timestamp; }
      }

      public MeasurementTable Measurement {
        get { return measurement; }
      }

      public SignalType SignalType {
        get { return signalType; }
        set { signalType = value; }
      }

      public double SII {
        get { return sii; }
        set { sii = value; }
      }

      public int PresentedLevel {
        get { return presentedLevel; }
        set { presentedLevel = value; }
      }

      public int MeasuredLevel {
        get { return measuredLevel; }
        set { measuredLevel = value; }
      }

      public string File {
        get { return file; }
        set { file = value; }
      }

      public string McfId {
        get { return mcfId; }
        set { mcfId = value; }
      }

      public string UserComment {
        get { return userComment; }
        set { userComment = value; }
      }

      public bool SnapShot {
        get { return snapShot; }
        set { snapShot = value; }
      }

      public SpectrumType ASS_Type {
        get { return assType; }
        set { assType = value; }
      }

      public Plugin.Rem.Types.FittingMode FittingMode {
        get { return fittingMode; }
        set { fittingMode = value; }
      }

      /// <summary>
      /// Typed representation of target curve with additional information needed in fitting
      /// </summary>
      public TTargetCurve FittingDetailsPublic {
        get { return fittingDetailsPublic; }
      }

      /// <summary>
      /// Target curve with additional information needed in fitting
      /// </summary>
      public ICloneable FittingDetails {
        get { return fittingDetails; }
        set { fittingDetails = value; }
      }
    }

    public class RecordEntries : Dictionary<int, RecordEntry>
    {
      public RecordEntry GetValueOrNull (int key)
      {
        RecordEntry re;
        if (TryGetValue (key, out re)) {
          return re;
        }
        return null;
      }

      public void InitializeFrom (RecordEntries source)
      {
        Clear ();
        foreach (RecordEntry sourceEntry in source.Values) {
          // The placeholder entry's resolutions, timestamp and fitting mode do not survive. The
          // InitializeFrom call below overwrites every one of them, including the cloned
          // measurement table and the source timestamp.
          var entry = new RecordEntry (sourceEntry.ID, CurveTypes.Resolution.NoahCurveResolution_145, CurveTypes.Resolution.NoahCurveResolution_145, default (DateTime), FittingMode.Default);
          Add (entry.ID, entry);
          entry.InitializeFrom (sourceEntry, entry.ID);
        }
      }
    }

    // Record table, holds all measurements and metadata
    public class Record : Dictionary<TestType, RecordEntries>, IPluginMeasurementData, ICloneable, IHasCurves
    {
      Storage parent;
      AppliedReurType appliedReur;
      Curve enteredReug;
      AppliedRecdType appliedRecd;
      TCouplerAdapter couplerCurveCouplerAdapter;
      TEarpiece earpiece;
      TRecdSoundPresenter recdSoundPresenter;
      Curve fittingRulePredictedRecd;
      Curve appliedReugCurve;
      Curve appliedRecdCurve;
      Curve tubeCalibrationCurve;
      DateTime tubeCalibrationDate;
      int tubeCalibrationLevel;
      StimulusCorrection stimulusCorrection;
      DateTime refMicCalibrationDate;
      string machineName;

      public Curve FittingRulePredictedRecd
      {
        get { return fittingRulePredictedRecd; }
        set { fittingRulePredictedRecd = value; }
      }

      /// <summary>
      /// CWIS 1.4: Diese Eigenschaft ist vorhanden, wird allerdings nicht von CWIS 1.4 verwendet.
      ///           REM schreibt diese Eigenschaft mit jeder Messung, da Noah diese niemals leer erwartet.
      /// </summary>
      public Curve MeasuredCouplerCurve { get; set; }

      public LiveData LiveMeasurementData
      {
        get { return liveMeasurementData; }
      }
      public static Record FromPluginMeasurementData (IPluginMeasurementData cwis)
      {
        return OdsTrace.Instance.CastWithErrorLog<Record> ((cwis as PluginMeasurementData) != null ? (cwis as PluginMeasurementData).Cloneable : (ICloneable)cwis);
      }

      public DateTime ReferencedAudiogramId { get; set; }

      public AppliedReurType AppliedReur
      {
        get { return appliedReur; }
        set { appliedReur = value; }
      }

      public bool ManualEnteredRecd { get; set; }

      public AppliedRecdType AppliedRecd
      {
        get { return appliedRecd; }
        set { appliedRecd = value; }
      }

      public BriteMex.Data.RemHit.RemHit200.TCouplerType CouplerCurveCouplerType
      {
        get { return couplerCurveCouplerType; }
        set { couplerCurveCouplerType = value; }
      }

      public TCouplerAdapter CouplerCurveCouplerAdapter
      {
        get { return couplerCurveCouplerAdapter; }
        set { couplerCurveCouplerAdapter = value; }
      }

      public BriteMex.Data.RemHit.Rem200_4.TEarpiece Earpiece
      {
        get { return earpiece; }
        set { earpiece = value; }
      }

      public DateTime CouplerCurveMeasurementDate
      {
        get { return couplerCurveMeasurementDate; }
        set { couplerCurveMeasurementDate = value; }
      }

      public TRecdSoundPresenter RecdSoundPresenter
      {
        get { return recdSoundPresenter; }
        set { recdSoundPresenter = value; }
      }

      public string RecdSoundPresenterId
      {
        get { return recdSoundPresenterId; }
        set { recdSoundPresenterId = value; }
      }
      public Curve EnteredReug
      {
        get
        {
          return enteredReug;
        }

        set
        {
          enteredReug = value;
        }
      }
      public Curve AppliedReugCurve
      {
        get { return appliedReugCurve; }
        set { appliedReugCurve = value; }
      }
      public Curve AppliedRecdCurve
      {
        get { return appliedRecdCurve; }
        set { appliedRecdCurve = value; }
      }

      public Curve TubeCalibrationCurve
      {
        get { return tubeCalibrationCurve; }
        set { tubeCalibrationCurve = value; }
      }

      public DateTime TubeCalibrationDate
      {
        get { return tubeCalibrationDate; }
        set { tubeCalibrationDate = value; }
      }

      public int TubeCalibrationLevel
      {
        get { return tubeCalibrationLevel; }
        set { tubeCalibrationLevel = value; }
      }

      public StimulusCorrection StimulusCorrection
      {
        get { return stimulusCorrection; }
        set { stimulusCorrection = value; }
      }

      public DateTime RefMicCalibrationDate
      {
        get { return refMicCalibrationDate; }
        set { refMicCalibrationDate = value; }
      }

      public string MachineName
      {
        get { return machineName; }
        set { machineName = value; }
      }

      public Record (Storage parent)
      {
        this.parent = parent;

        // the record's own test types (members below 32768); the later ones get their entries on first use
        foreach (TestType test in Enum.GetValues (typeof (TestType))) {
          if (test < TestType.EarAfit && !ContainsKey (test)) {
            Add (test, new RecordEntries ());
          }
        }

        //always add live dat to record
        this[TestType.Live].Add (0, new RecordEntry (0, CurveTypes.Resolution.NoahCurveResolution_145, CurveTypes.Resolution.NoahCurveResolution_145, DateTime.Now, FittingMode.Default));
      }

      public new RecordEntries this[TestType test] {
        get {
          RecordEntries entries;
          if (!TryGetValue (test, out entries)) {
            base[test] = entries = new RecordEntries ();
          }
          return entries;
        }
        set { base[test] = value; }
      }

      public void Clear (TestType test)
      {
        this[test].Clear ();

        //wenn der RECD Test gelöscht wird, dann wird auch der Koppler zurückgesetzt 
        if (test == TestType.RECD) {
          //REM übernimmt vom defeault Wert von Noah, welcher im ServiceDevice gelesen wird.
          CouplerCurveCouplerAdapter = TCouplerAdapter.Unspecified;
          Earpiece = TEarpiece.Unspecified;
        }
      }
      /// <summary>
      /// CWIS v1.5
      /// </summary>
      TCouplerType couplerCurveCouplerType = TCouplerType.Unspecified;

      /// <summary>
      /// CWIS v1.4: Da die Audiogram mh MSO V2 machinenübergreifend ist, ist die Eigenschaft entfallen. Die Eigenschaft gabe mal einen Hinweis, 
      /// mit welchem Client der RECD zuletzt gemessen wurde.
      /// </summary>
      DateTime couplerCurveMeasurementDate = DateTime.MinValue;

      /// <summary>
      /// CWIS 1.4
      /// </summary>
      string recdSoundPresenterId = string.Empty;

      /// <summary>
      /// Temporär benötigter Zustand im Storage
      /// </summary>
      LiveData liveMeasurementData = new LiveData ();

      /// <summary>
      /// Initializes all internal data from 'source'
      /// </summary>
      /// <param name="source">The source</param>
      /// <param name="signalUpdate">True if a recorded data update should be signaled after initialization</param>
      public void InitializeFrom (Record source, bool signalUpdate)
      {
        // Every scalar falls back to a default when source is null, so InitializeFrom(null, ...)
        // works as a full reset. The defaults are not all "unspecified": the adapter becomes Off
        // and the earpiece becomes SlimL5, which differ from the Unspecified values set by
        // Clear(RECD).
        ReferencedAudiogramId = source != null ? source.ReferencedAudiogramId : DateTime.MinValue;

        appliedReur = source != null ? source.appliedReur : new AppliedReurType (TAppliedReur.Unaided);
        appliedRecd = source != null ? source.appliedRecd : new AppliedRecdType (TAppliedRecd.Unspecified);
        AppliedRecdCurve = source != null && source.AppliedRecdCurve != null ? source.AppliedRecdCurve.Clone () : null;
        TubeCalibrationCurve = source != null && source.TubeCalibrationCurve != null ? source.TubeCalibrationCurve.Clone () : null;
        TubeCalibrationDate = source != null ? source.TubeCalibrationDate : DateTime.MinValue;
        TubeCalibrationLevel = source != null ? source.TubeCalibrationLevel : 0;
        EnteredReug = source != null && source.EnteredReug != null ? source.enteredReug.Clone () : null;
        AppliedReugCurve = source != null && source.AppliedReugCurve != null ? source.AppliedReugCurve.Clone () : null;

        couplerCurveCouplerType = source != null ? source.couplerCurveCouplerType : TCouplerType.Unspecified;
        couplerCurveCouplerAdapter = source != null ? source.couplerCurveCouplerAdapter : TCouplerAdapter.Off;
        earpiece = source != null ? source.earpiece : TEarpiece.SlimL5;

        couplerCurveMeasurementDate = source != null ? source.couplerCurveMeasurementDate : DateTime.MinValue;

        // The cast through int lets a null source yield the enum member with value 0, whatever
        // that member is named.
        recdSoundPresenter = (TRecdSoundPresenter)(source != null ? (int)source.recdSoundPresenter : 0);
        recdSoundPresenterId = source != null ? source.recdSoundPresenterId : string.Empty;
        ManualEnteredRecd = source != null ? source.ManualEnteredRecd : false;

        StimulusCorrection = source != null ? source.StimulusCorrection : StimulusCorrection.Unspecified;
        MachineName = source != null ? source.MachineName : string.Empty;

        RefMicCalibrationDate = source != null ? source.RefMicCalibrationDate : DateTime.MinValue;

        // Each test type found in the source is cleared and rebuilt from deep copies. Test types
        // missing from the source keep their current entries. A source with a test type this
        // record lacks throws part-way, leaving earlier test types already replaced.
        if (source != null) {
          foreach (TestType testType in source.Keys) {
            if (!ContainsKey (testType) && testType < TestType.EarAfit) {
              throw new InvalidOperationException ("Unable to initialize record: Invalid source structure");
            }
            this[testType].Clear ();
            foreach (KeyValuePair<int, RecordEntry> re in source[testType]) {
              var sourceEntry = re.Value;
              // Id 0 and the default fitting mode are placeholders. InitializeFrom replaces them
              // with the source entry's id and mode, so the id used as the dictionary key is the
              // source's own id.
              var targetEntry = new RecordEntry (0, CurveTypes.Resolution.NoahCurveResolution_145, CurveTypes.Resolution.NoahCurveResolution_145, sourceEntry.Timestamp, FittingMode.Default);
              targetEntry.InitializeFrom (sourceEntry, sourceEntry.ID);

              this[testType].Add (targetEntry.ID, targetEntry);
            }
          }
        } else {
          // A null source wipes every test type, including Live. Afterwards the Live slot 0 no
          // longer exists until InitLiveStorage or a new Record recreates it.
          foreach (TestType testType in Keys) {
            this[testType].Clear ();
          }
        }

        if (signalUpdate && parent != null) {
          parent.SignalRecordedDataUpdate ();
        }
      }

      #region ICloneable Members

      public object Clone ()
      {
        // The clone has a null parent, so it can never raise RecordedDataChanged, even if
        // InitializeFrom is later called on it with signalUpdate true.
        Record target = new Record (null);
        target.InitializeFrom (this, false);
        return target;
      }

      #endregion

      /// <summary>
      /// These are the slot counts per test type. For example, Aided allows ids 0 to 4. Any test
      /// type not listed, Live included, yields 0.
      /// </summary>
      public static int MaxEntries (TestType test)
      {
        switch (test) {
          case TestType.Unaided:
          case TestType.Occluded:
            return 1;

          case TestType.Aided:
            return 5;

          case TestType.HIFeatNR:
          case TestType.FreeStyle:
            return 6;

          case TestType.RECD:
            return 2;

          default:
            return 0;
        }
      }
      #region IHasCurves Members

      public Curve GetCurve (TestType testType, int index, StorageCurveType curveType)
      {
        RecordEntry re;
        if (!this[testType].TryGetValue (index, out re)) {
          return null;
        }

        return re.Measurement[curveType];
      }

      public int GetCurveCount (TestType testType)
      {
        return this[testType].Count;
      }

      #endregion

    }




    VuData vuData = new VuData ();
    int idToOverwrite = -1;

    #region Constructors

    public Storage ()
    {
      OdsTrace.Instance.WriteVerbose ("Plugin.Rem.Data.Storage.ctor BEGIN");
      OdsTrace.Instance.WriteVerbose ("Plugin.Rem.Data.Storage.ctor END");
    }

    #endregion

    #region Methods

    #region IDisposable implementation

    public void Dispose ()
    {
      OdsTrace.Instance.WriteVerbose ("Plugin.Rem.Data.Storage.Dispose BEGIN");
      OdsTrace.Instance.WriteVerbose ("Plugin.Rem.Data.Storage.Dispose END");
    }

    #endregion

    /// <summary>
    /// Resets the records of both ears and signals the change
    /// </summary>
    public void Reset ()
    {
      foreach (Ear ear in EarFlagsToList (EarStates.BothEars)) {
        this[ear].Reset (this);
      }

      SignalRecordedDataUpdate ();
    }

    /// <summary>
    /// saves the live measurement to the entry given by IDToOverwrite
    /// </summary>
    /// <param name="test">Test to save the measurement for</param>
    /// <param name="measurementEar">Ears to save the measurement for</param>
    public void SaveMeasurement (TestType test, EarStates measurementEar)
    {
      OdsTrace.Instance.WriteVerbose ("Storage.SaveMeasurement BEGIN");

      // idToOverwrite has to be a slot index below MaxEntries for this test. Test types for which
      // MaxEntries returns 0, including Live, can therefore never be saved. The check runs before
      // any ear is touched, so a failure leaves the storage unchanged.
      if ((idToOverwrite < 0) || (idToOverwrite >= Record.MaxEntries (test))) {
        throw new Exception ("'IDToOverwrite' property must be set before saving to Storage");
      }

      foreach (Ear ear in EarFlagsToList (measurementEar)) {
        // Despite its name, this is the entries table of the target test type, not a new entry.
        var newRecordEntry = this[ear].Record[test];
        var measurementRecordEntry = this[ear].Record[TestType.Live][0];

        RecordEntry storageEntry = this.GetRecordEntry (test, ear, idToOverwrite);
        if (storageEntry == null) {
          // The timestamp given here is replaced by the live entry's timestamp during
          // InitializeFrom. Both new and reused slots therefore carry the time the live data was
          // captured.
          storageEntry = new RecordEntry (idToOverwrite, CurveTypes.Resolution.NoahCurveResolution_145, CurveTypes.Resolution.NoahCurveResolution_145, DateTime.Now);
          newRecordEntry[idToOverwrite] = storageEntry;
        }

        storageEntry.InitializeFrom (measurementRecordEntry, idToOverwrite);
      }

      // The slot index is consumed by one save. Every later save must set IDToOverwrite again, or
      // it throws.
      idToOverwrite = -1;
      SignalRecordedDataUpdate ();

      OdsTrace.Instance.WriteVerbose ("Storage.SaveMeasurement END");
    }

    /// <summary>
    /// Prepares for initialization of Live
    /// </summary>
    /// <param name="resolution">The resolution of curves to use in the recorded data response curve</param>
    public void InitLiveStorage (CurveTypes.Resolution resolution, CurveTypes.Resolution targetCurveResolution)
    {
      var now = DateTime.Now;

      foreach (Ear ear in Types.EarValues) {
        // The Live slot is replaced for every ear value, not only those already accessed, so ear
        // records are created here if missing. No change event is raised.
        this[ear].Record[TestType.Live][0] = new RecordEntry (0, resolution, targetCurveResolution, now);
      }
    }

    /// <summary>
    /// Clears all measurement results for one ear
    /// </summary>
    /// <param name="ear">The ear to clear data for</param>
    /// <param name="keepReurAndRecd">If true, unaided and RECD measurements are kept.</param>
    public void ClearAllMeasurementRecords (EarStates ear, bool keepReurAndRecd)
    {
      switch (ear) {
        case EarStates.LeftEar:
        case EarStates.RightEar:
          // The returned list is ignored. ClearMeasurementRecord expands the ear flags itself.
          EarFlagsToList (ear);

          foreach (TestType test in Enum.GetValues (typeof (TestType))) {
            // The non-short-circuit & is harmless here because both operands are plain bools. Live
            // is always skipped, so the live buffer survives the clear.
            if (test != TestType.Live &&
              !(test == TestType.Unaided & keepReurAndRecd) &&
              !(test == TestType.RECD & keepReurAndRecd)) {
              // Per-test signalling is turned off so that listeners get a single
              // RecordedDataChanged after the whole loop.
              ClearMeasurementRecord (ear, test, false);
            }
          }
          SignalRecordedDataUpdate ();
          break;

        default:
          // BothEars and empty flags are rejected here, unlike ClearMeasurementRecord, which
          // accepts BothEars.
          throw new ArgumentOutOfRangeException ("Only Left and Right supported");
      }
    }

    public void ClearMeasurementRecord (EarStates earFlags, TestType test, bool signalUpdate = true)
    {
      OdsTrace.Instance.WriteVerbose ("Storage.ClearMeasurementRecord BEGIN");

      foreach (Ear ear in EarFlagsToList (earFlags)) {
        this[ear].Record.Clear (test);
      }

      if (signalUpdate) {
        SignalRecordedDataUpdate ();
      }

      OdsTrace.Instance.WriteVerbose ("Storage.ClearMeasurementRecord END");
    }

    /// <summary>
    /// Raises the RecordedDataChanged event (called once the record has been changed to tell everyone about it)
    /// </summary>
    public void SignalRecordedDataUpdate ()
    {
      // Handlers run synchronously on the caller's thread, after the data has already changed.
      if (RecordedDataChanged != null) {
        RecordedDataChanged (this, EventArgs.Empty);
      }
    }

    public void SignalLiveDataUpdate (EarStates earStates)
    {
      if (LiveDataChanged != null) {
        LiveDataChanged (this, new BriteMex.Plugin.EventArgs<EarStates> (earStates));
      }
    }
    #endregion

    #region Accesors

    /// <summary>
    /// Ear records are created lazily on first access, and the indexer below goes through here.
    /// Reading an ear therefore never fails for a missing key; it allocates a fresh record with its
    /// Live slot instead.
    /// </summary>
    public EarSideRecord GetSide (Ear ear)
    {
      if (!_side.ContainsKey (ear)) {
        _side.Add (ear, new EarSideRecord (this, ear));
      }

      return _side[ear];
    }

    public EarSideRecord this[Ear ear] {
      get {
        return GetSide (ear);
      }
    }

    public RecordEntry GetRecordEntry (TestType test, Ear ear, int ID)
    {
      return this[ear].Record[test].GetValueOrNull (ID);
    }

    public VuData VUData {
      get { return vuData; }
      set { vuData = value; }
    }
    /// <summary>
    /// Gets or sets the id of the entry to overwrite on the next save
    /// </summary>
    public int IDToOverwrite {
      get { return idToOverwrite; }
      set { idToOverwrite = value; }
    }
    #endregion

    public void DeleteAllItems (EarStates earStates, TestType test)
    {
      // EarStates2Ears returns shared static arrays. Callers must not modify the array; values
      // other than Left, Right and Both match no ear and do nothing apart from the signal.
      foreach (Ear ear in EarStates2Ears (earStates)) {
        this[ear].Record.Clear (test);
      }

      SignalRecordedDataUpdate ();
    }
    /// <summary>
    /// Removing an id that is absent is a no-op, but RecordedDataChanged is still raised.
    /// </summary>
    public void DeleteItem (EarStates earStates, TestType testType, int ID)
    {
      foreach (Ear ear in EarStates2Ears (earStates)) {
        this[ear].Record[testType].Remove (ID);
      }

      SignalRecordedDataUpdate ();
    }

    /// <summary>
    /// Swaps the RECD entries of the left and the right ear.
    /// </summary>
    public void SwapRecd ()
    {
      var recdRecordOne = new RecordEntries ();
      var recdRecordTwo = new RecordEntries ();

      // Both ears are deep-copied into temporary tables before either is overwritten. Writing the
      // right ear straight from the left would leave nothing of the right ear to move to the left.
      recdRecordOne.InitializeFrom (this[Ear.Left].Record[TestType.RECD]);
      recdRecordTwo.InitializeFrom (this[Ear.Right].Record[TestType.RECD]);

      this[Ear.Right].Record[TestType.RECD].InitializeFrom (recdRecordOne);
      this[Ear.Left].Record[TestType.RECD].InitializeFrom (recdRecordTwo);

    }

    /// <summary>
    /// Copies the RECD test entries from the one ear to the other entry.
    /// Note: overwrites the current entry of the target.
    /// </summary>
    /// <param name="sourceEar">The source ear.</param>
    /// <param name="targetEar">The target ear.</param>
    public void CopyRecd (Ear sourceEar, Ear targetEar)
    {

      // The target's RECD entries are fully replaced by deep copies. The scalar RECD settings,
      // such as the adapter and earpiece, are not copied. Copying an ear onto itself ends up
      // empty, because the target is cleared before the source is read.
      this[targetEar].Record[TestType.RECD].InitializeFrom (this[sourceEar].Record[TestType.RECD]);
    }

    /// <summary>
    /// Converts EarStates flags to a array of Ears
    /// </summary>
    /// <param name="ear">Ear flags</param>
    /// <returns>The equivalent Ear array</returns>
    Ear[] EarStates2Ears (EarStates ear)
    {
      switch (ear) {
        case EarStates.LeftEar:
          return leftEar;

        case EarStates.RightEar:
          return rightEar;

        case EarStates.BothEars:
          return bothEars;

        default:
          return noEars;
      }
    }

    static List<Ear> EarFlagsToList (EarStates flags)
    {
      List<Ear> ears = new List<Ear> ();
      // Only exact values count, so BothEars yields the left ear first and then the right. Any
      // other combination returns an empty list.
      if (flags == EarStates.BothEars || flags == EarStates.LeftEar) {
        ears.Add (Ear.Left);
      }
      if (flags == EarStates.BothEars || flags == EarStates.RightEar) {
        ears.Add (Ear.Right);
      }

      return ears;
    }
  }
}
