/*
 * View model for one row of a speech measurement table, exposing each column as a property that
 * raises change notifications for WPF bindings. A row counts as predefined, as a measurement or as
 * blank according to the signs of its two foreign-key ids, and the id setters notify the flags
 * derived from them. Keyboard edits arrive through Update: numeric input is validated by
 * KeyboardInputHandler before it is written to a level or score column, and any other input is
 * written to Info. Begin, commit and rollback commands keep a shallow snapshot of the row, and
 * IsInfoChanged and IsPointChanged compare against that snapshot. Static key selectors return
 * single column values, and a per-instance unique id identifies a row independently of Equals.
 */
using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Aud.Logic;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
#region Namespaces

#endregion

namespace BriteMex.Plugin.Aud.UI.Speech.ViewModel
{
    // The WPF command: BriteMex.Plugin.ICommand (an outer namespace) would be found first.
    using ICommand = System.Windows.Input.ICommand;


	[DebuggerDisplay ("Index = {Index}. IdPredefined_fk = {IdPredefined_fk}. IsMeasurement = {IsMeasurement}. _uniqueId = {_uniqueId}."), SuppressMessage ("Microsoft.Design", "CA1020:AvoidNamespacesWithFewTypes", Justification = "Use different files for classes, that's better")]
	public sealed class SpeechRowEntry : ViewModelBase, IKeyboardTarget
	{
		public delegate void SetRef (SpeechRowEntry value);


		/// <summary>
		/// Key selectors that each return one column of a row boxed as object, so every column can
		/// be handled through the same Func type.
		/// </summary>
		internal static Func<SpeechRowEntry, object> FuncIndex
			= sr => sr.Index;


		/// <summary>
		/// Predefined rows map to 0 and all others to 1, so an ascending order on this key puts
		/// predefined rows first.
		/// </summary>
		internal static Func<SpeechRowEntry, object> FuncPredef
			= sr => sr.IsPredefined ? 0 : 1;


		internal static Func<SpeechRowEntry, object> FuncTestType
			= sr => sr._speechTestType;


		internal static Func<SpeechRowEntry, object> FuncEar
			= sr => sr.Ear;


		internal static Func<SpeechRowEntry, object> FuncScore
			= sr => sr.Score;


		internal static Func<SpeechRowEntry, object> FuncWordScore
			= sr => sr.WordScore;


		/// <summary>
		/// Only the left level serves as the level key; RightdBLevel has no selector.
		/// </summary>
		internal static Func<SpeechRowEntry, object> FuncLevel
			= sr => sr.LeftdBLevel;


		internal static Func<SpeechRowEntry, object> FuncSNR
			= sr => sr.SNR;


		internal static Func<SpeechRowEntry, object> FuncTransducer
			= sr => sr.Transducer;


		internal static Func<SpeechRowEntry, object> FuncAided
			= sr => sr.Aided;


		internal static Func<SpeechRowEntry, object> FuncInfo
			= sr => sr.Info;



		/// <summary>
		/// Blank rows yield 1 and the others 0, the opposite polarity of FuncPredef.
		/// </summary>
		internal static Func<SpeechRowEntry, object> FuncIsBlank
			= sr => sr.IsBlank ? 1 : 0;


		internal static Func<SpeechRowEntry, object> FuncStoreIndex
			= sr => sr.StoreIndex;


		/// <summary>
		/// Shared by all instances and incremented once per constructor call, so the first row gets
		/// id 100, the next 101, and so on in creation order.
		/// </summary>
		private static long _staticCounter = 100;

		/// <summary>
		/// Assigned once in the constructor. Copies made by MemberwiseClone in TransBegin carry the
		/// same value, and IsMemberOf matches on it rather than on Equals.
		/// </summary>
		private readonly long _uniqueId;


		public long UniqueId
		{
			get { return _uniqueId; }
		}

		#region Public Methods

		/// <summary>
		/// Properties declared as double go through validation and may change a numeric column;
		/// every other type is treated as text and written to Info. The returned string is the text
		/// to show in the edited cell.
		/// </summary>
		public string Update(KeyboardTargetProperty property, string oldValue, KeyboardTargetInfo info)
		{
			if (property.Type == typeof(double))
				return UpdateFromDouble(property.Id, oldValue, info);


			return UpdateFromString(property.Id, oldValue, info);
		}


		private string UpdateFromDouble(KeyboardTargetPropertyId propertyId, string oldValue, KeyboardTargetInfo info)
		{
			var keyboardInputHandler = new KeyboardInputHandler(propertyId, oldValue, info);
			keyboardInputHandler.ValidateDouble();
			// When validation fails, the row is left unchanged and only the handler's text is
			// returned. On success, the same text is returned after the matching numeric property
			// has been set.
			if (!keyboardInputHandler.ValidationSucceeded)
				return keyboardInputHandler.UnvalidatedString;


			var newDoubleValue = keyboardInputHandler.ValidatedNewValue.Value;
			SetDouble(propertyId, newDoubleValue);
			return keyboardInputHandler.UnvalidatedString;
		}


		private string UpdateFromString(KeyboardTargetPropertyId propertyId, string oldValue, KeyboardTargetInfo info)
		{
			var keyboardInputHandler = new KeyboardInputHandler(propertyId, oldValue, info);
			// Any non-double property ends up in Info, whatever its id, and Info is returned as
			// the cell text.
			Info = keyboardInputHandler.GetUnvalidatedString();
			return Info;
		}


		private void SetDouble(KeyboardTargetPropertyId propertyId, double newValue)
		{
			// Only the five numeric column ids are accepted; any other id throws
			// ArgumentOutOfRangeException. The default label placed before the WordScore case does
			// not change matching, because case order is irrelevant in C#.
			switch (propertyId)
			{
				case KeyboardTargetPropertyId.LeftdBLevel:
					LeftdBLevel = newValue;
					break;


				case KeyboardTargetPropertyId.RightdBLevel:
					RightdBLevel = newValue;
					break;


				case KeyboardTargetPropertyId.SNR:
					SNR = newValue;
					break;


				case KeyboardTargetPropertyId.Score:
					Score = newValue;
					break;


				default:
					throw new ArgumentOutOfRangeException ("propertyId", propertyId, null);


				case KeyboardTargetPropertyId.WordScore:
					WordScore = newValue;
					break;
			}
		}
		#endregion Public Methods

		/// <summary>
		/// Compares the measurement id, whether the row is predefined (not the predefined id
		/// itself), the view mode, and MyTag through its own Equals. Two null tags count as equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			var other = obj as SpeechRowEntry;
			if (other == null)
				return false;


			if (IdSpeechMeasurement_fk != other.IdSpeechMeasurement_fk)
				return false;


			if (IsPredefined != other.IsPredefined)
				return false;


			if (ViewMode != other.ViewMode)
				return false;


			if (MyTag == null)
				return other.MyTag == null;


			if (other.MyTag == null)
				return false;


			return MyTag.Equals (other.MyTag);
		}


		public override int GetHashCode()
		{
			// A constant hash keeps equal rows hashing alike even though Equals reads mutable
			// properties; as a result, every row falls into the same bucket of a hash-based
			// collection.
			return 42;
		}


		/// <summary>
		/// Resets every column to its empty state. NaN marks a numeric value as absent, UNDEF marks
		/// an unset side or test type, and both ids at -1 make the row blank. Setting
		/// MySpeechTestType to UNDEF also clears IsMySpeechTestTypeDefined through its setter.
		/// </summary>
		public void ApplyInitalValues()
		{
			ApplySettingsOn = false;


			this.MySpeechTestType = SpeechTestType.UNDEF;
			this.Ear = Side.UNDEF;
			Score = double.NaN;
			ScoreOn = false;
			WordScore = double.NaN;
			WordScoreOn = false;
			SNR = double.NaN;
			SNROn = false;
			Transducer = Transducer.AC;
			TransducersOn = false;
			Aided = AidedMode.UnAided;
			Info = "";
			IsLevelsVisible = false;
			LeftdBLevel = double.NaN;
			LeftColumnEar = Side.UNDEF;
			IsLeftdBLevelVisible = false;
			IsLeftLevelMaskingVisible = false;
			RightdBLevel = double.NaN;
			RightColumnEar = Side.UNDEF;
			IsRightdBLevelVisible = false;
			IsRightLevelMaskingVisible = false;
			IdPredefined_fk = -1;
			MyTag = null;
			IdSpeechMeasurement_fk = -1;
			StoreIndex = -1;
			IsStoreEnabled = false;
		} // ApplyInitalValues

		private void InitCommands()
		{
			// Each command forwards its parameter to the matching public method on this row.
			_setMode = new RelayCommand<LevelViewMode>(SetlevelViewMode);
			_transactionBegin = new RelayCommand<object>(TransBegin);
			_transactionCommit = new RelayCommand<object>(TransCommit);
			_transactionRollback = new RelayCommand<object>(TransRollback);
		}


		/// <summary>
		/// Takes the next unique id, creates the commands, then resets all columns. Index starts at
		/// int.MaxValue until a real position is assigned.
		/// </summary>
		public SpeechRowEntry()
		{
			_uniqueId = _staticCounter++;

			InitCommands();
			ApplyInitalValues();
			Index = int.MaxValue;
		}

		#region commands
		/// <summary>
		/// Both ids start at -1, so a new row is neither predefined nor a measurement and counts as
		/// blank.
		/// </summary>
		private int _idPredefinedFk = -1;
		private int _idSpeechMeasurementFk = -1;

		ICommand	  _setMode;
		public ICommand SetMode
		{
			get { return _setMode; }
		}

		/// <summary>
		/// Switching the level view mode also turns the score column off.
		/// </summary>
		public void SetlevelViewMode(LevelViewMode l)
		{
			ViewMode = l;
			ScoreOn = false;
		}
		#endregion

		#region transaction handling
		ICommand _transactionBegin;
		public ICommand TransactionBegin
		{
			get { return _transactionBegin; }
		}

		public void TransBegin(object o)
		{
			// Only the first Begin takes a snapshot; further Begins before a Commit or Rollback
			// keep the original state. MemberwiseClone is shallow, so the snapshot shares MyTag,
			// the symbols and the command objects with this row.
			if (_rollBackCopy == null)
			{
				_rollBackCopy = (SpeechRowEntry) MemberwiseClone ();
			}
		}

		ICommand _transactionCommit;
		public ICommand TransactionCommit
		{
			get { return _transactionCommit; }
		}

		public void TransCommit(object o)
		{
			// Discarding the snapshot makes the current values final, and IsInfoChanged and
			// IsPointChanged then report false.
			_rollBackCopy = null;
		}

		ICommand _transactionRollback;
		public ICommand TransactionRollback
		{
			get { return _transactionRollback; }
		}

		public void TransRollback(object o)
		{
			// Without an open transaction, rollback does nothing.
			if (_rollBackCopy == null)
				return;

			GenericAssign (_rollBackCopy);
			_rollBackCopy = null;
		}

		private SpeechRowEntry _rollBackCopy = null;

		private void GenericAssign(SpeechRowEntry value)
		{
			if (value == null)
				return;

			// Copies every public property that has a setter from the snapshot, so each restored
			// value passes through its setter and raises its notification. Read-only derived
			// properties such as IsBlank follow from the restored ids. The internal VisualIndex
			// and the unique id are not restored.
			PropertyInfo[] pi = GetType().GetProperties();
			for (int i = 0; i < pi.Length; i++)
				if (pi[i].CanWrite)
					pi[i].SetValue(this, pi[i].GetValue(value, null), null);
		}
		#endregion transaction handling endregion

		#region Index
		private int _index;
		public int Index
		{
			get { return _index; }
			set
			{
				_index = value;
				RaisePropertyChanged("Index");
				// Index1 is derived from Index, so it is notified here too; Index 0 shows as 1.
				RaisePropertyChanged("Index1");
			}
		}
		#endregion

		public int Index1
		{
			get { return Index + 1; }
		}
		#region StoreIndex

		private int _storeIndex;
		public int StoreIndex
		{
			get { return _storeIndex; }
			set
			{
				_storeIndex = value;
				RaisePropertyChanged("StoreIndex");
			}
		}
		#endregion StoreIndex

		#region IdPredefined_fk

		public int	IdPredefined_fk
		{
			get
			{
				return _idPredefinedFk;
			}
			set
			{
				_idPredefinedFk = value;
				RaisePropertyChanged("IdPredefined_fk");
				// Every change of the predefined id re-notifies the two blank flags, though not
				// IsPredefined itself.
				RaisePropertyChanged("IsBlank");
				RaisePropertyChanged("IsBlankNotStore");
			}
		}

		public bool IsPredefined
		{
			get
			{
				return IdPredefined_fk >= 0;
			}
		}
		#endregion IdPredefined_fk

		#region IdSpeechMeasurement_fk

		public int IdSpeechMeasurement_fk
		{
			get
			{
				return _idSpeechMeasurementFk;
			}
			set
			{
				// Dependents are notified only when the id crosses between negative and
				// non-negative. Going from -1 to 3 raises IsMeasurement and the blank flags, while
				// going from 3 to 7 raises only IdSpeechMeasurement_fk.
				var prevIsMeasurement = IsMeasurement;
				_idSpeechMeasurementFk = value;

				RaisePropertyChanged("IdSpeechMeasurement_fk");
				if (prevIsMeasurement != IsMeasurement)
				{
					RaisePropertyChanged("IsMeasurement");
					RaisePropertyChanged("IsBlank");
					RaisePropertyChanged("IsBlankNotStore");
				}
			}
		}

		public bool IsMeasurement
		{
			get
			{
				return IdSpeechMeasurement_fk >= 0;
			}
		}
		#endregion IdSpeechMeasurement_fk

		public bool IsBlank
		{
			get
			{
				return (!IsPredefined && !IsMeasurement);
			}
		}
		#region IsStoreEnabled

		private bool _isStoreEnabled;
		public bool IsStoreEnabled
		{
			get { return _isStoreEnabled; }
			set
			{
				// Assigning the current value returns early, without notifications.
				if (_isStoreEnabled == value)
					return;


				_isStoreEnabled = value;
				RaisePropertyChanged("IsStoreEnabled");
				RaisePropertyChanged("IsBlankNotStore");
			}
		}
		#endregion IsStoreEnabled

		#region IsRowSelected

		private bool _isRowSelected;
		public bool IsRowSelected
		{
			// Unlike the other columns, a change of selection raises no property-change
			// notification.
			get => _isRowSelected; 
			set => _isRowSelected = value; 

		}
		#endregion IsRowSelected

		public bool IsBlankNotStore
		{
			get
			{
				// True for a blank row whose store option is off. It is notified from both id
				// setters and from IsStoreEnabled.
				return IsBlank && !_isStoreEnabled;
			}
		}
		#region MySpeechTestType

		private SpeechTestType _speechTestType;
		public SpeechTestType MySpeechTestType
		{
			get { return _speechTestType; }
			set
			{
				_speechTestType = value;
				RaisePropertyChanged("MySpeechTestType");
				// The defined flag follows the test type on every assignment and is notified
				// through its own setter.
				IsMySpeechTestTypeDefined = (_speechTestType != SpeechTestType.UNDEF);
			}
		}
		#endregion MySpeechTestType

		#region IsMySpeechTestTypeDefined

		private bool _isMySpeechTestTypeDefined;
		public bool IsMySpeechTestTypeDefined
		{
			get { return _isMySpeechTestTypeDefined; }
			set
			{
				_isMySpeechTestTypeDefined = value;
				RaisePropertyChanged("IsMySpeechTestTypeDefined");
			}
		}
		#endregion IsMySpeechTestTypeDefined

		#region ApplySettingsOn

		/// <summary>
		/// Starts true, but ApplyInitalValues in the constructor sets it false; _isLevelsVisible
		/// behaves the same way.
		/// </summary>
		private bool _applySettingsOn = true;
		public bool ApplySettingsOn
		{
			get { return _applySettingsOn; }
			set
			{
				_applySettingsOn = value;
				RaisePropertyChanged("ApplySettingsOn");
			}
		}
		#endregion ApplySettingsOn

		#region Ear

		private Side _ear;
		public Side Ear
		{
			get { return _ear; }
			set
			{
				_ear = value;
				RaisePropertyChanged("Ear");
			}
		}
		#endregion Ear

		#region Score

		private double _score;
		public double Score
		{
			get { return _score; }
			set
			{
				_score = value;
				RaisePropertyChanged("Score");
			}
		}
		#endregion Score

		#region ScoreOn

		private bool _scoreOn;
		public bool ScoreOn
		{
			get { return _scoreOn; }
			set
			{
				_scoreOn = value;
				RaisePropertyChanged("ScoreOn");
			}
		}
		#endregion ScoreOn

		#region AmbientNoiseStatus

		private ToneShape.PointStatus _ambientNoiseStatus;
		public ToneShape.PointStatus AmbientNoiseStatus
		{
			get { return _ambientNoiseStatus; }
			set
			{
				_ambientNoiseStatus = value;
				RaisePropertyChanged("AmbientNoiseStatus");
			}
		}

		#endregion AmbientNoiseStatus

		#region WordScore

		private double _wordScore;
		public double WordScore
		{
			get { return _wordScore; }
			set
			{
				_wordScore = value;
				RaisePropertyChanged("WordScore");
			}
		}
		#endregion WordScore

		#region WordScoreOn

		private bool _wordScoreOn;
		public bool WordScoreOn
		{
			get { return _wordScoreOn; }
			set
			{
				_wordScoreOn = value;
				RaisePropertyChanged("WordScoreOn");
			}
		}
		#endregion WordScoreOn

		#region IsWordScoreVisible

		private bool _isWordScoreVisible = true;
		public bool IsWordScoreVisible
		{
			get { return _isWordScoreVisible; }
			set
			{
				_isWordScoreVisible = value;
				RaisePropertyChanged("IsWordScoreVisible");
			}
		}
		#endregion IsWordScoreVisible

		#region LeftdBLevel

		private double _leftdBLevel;
		public double LeftdBLevel
		{
			get { return _leftdBLevel; }
			set
			{
				_leftdBLevel = value;
				RaisePropertyChanged("LeftdBLevel");
			}
		}
		#endregion LeftdBLevel

		#region LeftColumnEar

		private Side _leftColumnEar;
		public Side LeftColumnEar
		{
			get { return _leftColumnEar; }
			set
			{
				_leftColumnEar = value;
				RaisePropertyChanged("LeftColumnEar");
			}
		}
		#endregion LeftColumnEar

		#region IsLeftdBLevelVisible

		private bool _isLeftdBLevelVisible;
		public bool IsLeftdBLevelVisible
		{
			get { return _isLeftdBLevelVisible; }
			set
			{
				_isLeftdBLevelVisible = value;
				RaisePropertyChanged("IsLeftdBLevelVisible");
			}
		}
		#endregion IsLeftdBLevelVisible

		#region IsLeftLevelMaskingVisible

		private bool _isLeftLevelMaskingVisible;
		public bool IsLeftLevelMaskingVisible
		{
			get { return _isLeftLevelMaskingVisible; }
			set
			{
				_isLeftLevelMaskingVisible = value;
				RaisePropertyChanged("IsLeftLevelMaskingVisible");
			}
		}
		#endregion IsLeftLevelMaskingVisible

		#region RightdBLevel

		private double _rightdBLevel;
		public double RightdBLevel
		{
			get { return _rightdBLevel; }
			set
			{
				_rightdBLevel = value;
				RaisePropertyChanged("RightdBLevel");
			}
		}
		#endregion RightdBLevel

		#region RightColumnEar

		private Side _rightColumnEar;
		public Side RightColumnEar
		{
			get { return _rightColumnEar; }
			set
			{
				_rightColumnEar = value;
				RaisePropertyChanged("RightColumnEar");
			}
		}
		#endregion RightColumnEar

		#region IsRightdBLevelVisible

		private bool _isRightdBLevelVisible;
		public bool IsRightdBLevelVisible
		{

			get { return _isRightdBLevelVisible; }
			set
			{

				_isRightdBLevelVisible = value;
				RaisePropertyChanged("IsRightdBLevelVisible");
			}
		}
		#endregion IsRightdBLevelVisible

		#region IsRightLevelMaskingVisible

		private bool _isRightLevelMaskingVisible;
		public bool IsRightLevelMaskingVisible
		{
			get { return _isRightLevelMaskingVisible; }
			set
			{
				_isRightLevelMaskingVisible = value;
				RaisePropertyChanged("IsRightLevelMaskingVisible");
			}
		}
		#endregion IsRightLevelMaskingVisible

		private bool _isLevelsVisible = true;
		public bool IsLevelsVisible
		{
			get { return _isLevelsVisible; }
			set
			{
				_isLevelsVisible = value;
				RaisePropertyChanged("IsLevelsVisible");
			}
		}
		#region ViewMode

		private LevelViewMode _viewMode;
		public LevelViewMode ViewMode
		{
			get { return _viewMode; }
			set
			{
				_viewMode = value;
				RaisePropertyChanged("ViewMode");
			}
		}

		#endregion ViewMode

		#region SNR

		private double _snr;
		public double SNR
		{
			get { return _snr; }
			set
			{
				_snr = value;
				RaisePropertyChanged("SNR");
			}
		}
		#endregion SNR

		#region SNROn

		private bool _snrOn;
		public bool SNROn
		{
			get { return _snrOn; }
			set
			{
				_snrOn = value;
				RaisePropertyChanged("SNROn");
			}
		}
		#endregion SNROn

		#region Transducer

		private Transducer _transducer;
		public Transducer Transducer
		{
			get { return _transducer; }
			set
			{
				_transducer = value;
				RaisePropertyChanged("Transducer");
			}
		}

		Transducer _measurementTransducer;

		/// <summary>
		/// Stored without a change notification; EnableAcTransducerChange reads it.
		/// </summary>
		public Transducer MeasurementTransducer
		{
			get { return _measurementTransducer; }
			set
			{
				_measurementTransducer = value;
			}
		}
		public bool EnableAcTransducerChange
		{
			get
			{
				// True only for a predefined row whose own transducer and measurement transducer
				// are both AC. This computed value raises no notification when its inputs change.
				return  IsPredefined && (Transducer == Transducer.AC) && (MeasurementTransducer == Transducer.AC);
				 
			}
		}

		#endregion Transducer

		#region TransducersOn

		private bool _transducersOn;
		public bool TransducersOn
		{
			get { return _transducersOn; }
			set
			{
				_transducersOn = value;
				RaisePropertyChanged("TransducersOn");
			}
		}
		#endregion TransducersOn

		#region AidedMode

		private AidedMode _aided;
		public AidedMode Aided
		{
			get { return _aided; }
			set
			{
				_aided = value;
				RaisePropertyChanged("Aided");
			}
		}
		#endregion AidedMode

		#region Info

		private string _info;
		public string Info
		{
			get { return _info; }
			set
			{
				_info = value;
				RaisePropertyChanged("Info");
			}
		}

		internal void SetInfo(IMeasCond imc, bool useWordListNameIfPresent, string description = null)
		{
			// A non-empty description wins. Otherwise, Info is built by
			// SpeechMeasurementAll.CreateLegendTextEx from the measurement condition and the
			// word-list flag.
			if (!string.IsNullOrEmpty(description))
			{
				Info = description;
				return;
			}
			Info = SpeechMeasurementAll.CreateLegendTextEx(imc, true, useWordListNameIfPresent);
		}
		#endregion Info

		#region Symbol

		private UIElement _symbol;
		public UIElement Symbol
		{
			get { return _symbol; }
			set
			{
				_symbol = value;
				RaisePropertyChanged("Symbol");
			}
		}
		#endregion Symbol

		#region MaskedSymbol

		private UIElement _maskedSymbol;
		public UIElement MaskedSymbol
		{
			get { return _maskedSymbol; }
			set
			{
				_maskedSymbol = value;
				RaisePropertyChanged("MaskedSymbol");
			}
		}
		#endregion MaskedSymbol

		#region MyTag

		private object _myTag;
		public object MyTag
		{
			get { return _myTag; }
			set
			{
				_myTag = value;
				RaisePropertyChanged("MyTag");
			}
		}
		#endregion MyTag

		#region EnablePinning

		private bool _enablePinning;
		public bool EnablePinning
		{
			get { return _enablePinning; }
			set
			{
				_enablePinning = value;
				RaisePropertyChanged("EnablePinning");
			}
		}
		#endregion EnablePinning

		int? _visualIndex;


		/// <summary>
		/// Falls back to Index until SetVisualIndexes has numbered this row; after that, the stored
		/// number is kept even if Index changes.
		/// </summary>
		internal int VisualIndex
		{
			get
			{
				if (_visualIndex.HasValue == false)
					return Index;
				return _visualIndex.Value;
			}
			private set { _visualIndex = value; }
		}

		internal static void SetVisualIndexes(IEnumerable<SpeechRowEntry> rowEntries)
		{
			// Numbers rows in the enumeration order given, so three rows get 0, 1 and 2.
			int visualIndex = 0;
			foreach (var rowEntry in rowEntries)
				rowEntry.VisualIndex =  visualIndex++;
		}


		internal bool IsInfoChanged()
		{
			// Both change checks compare against the transaction snapshot and report false when no
			// transaction is open.
			if (_rollBackCopy == null)
				return false;

			return Info != _rollBackCopy.Info;
		}

		internal bool IsPointChanged()
		{
			if (_rollBackCopy == null)
				return false;

			return !ComparePoint (_rollBackCopy);
		}


		bool ComparePoint(SpeechRowEntry a)
		{
			return ComparePoint(this, a);
		}

		static bool ComparePoint(SpeechRowEntry a, SpeechRowEntry b)
		{

			// Rows in different view modes always differ. In modes other than frLevel and NR, the
			// remaining fields are ignored and the rows count as equal.
			if (a.ViewMode != b.ViewMode)
				return false;
			if (a.ViewMode != LevelViewMode.frLevel && a.ViewMode != LevelViewMode.NR)
				return true;

			if (a.SNROn != b.SNROn)
				return false;
			// SNR values are compared only when at least one is a number, so two NaN values count
			// as equal even though NaN != NaN is true. SNROn does not gate this comparison.
			if (!double.IsNaN (a.SNR) || !double.IsNaN (b.SNR))
				if (a.SNR != b.SNR)
					return false;


			if (a.ScoreOn != b.ScoreOn)
				return false;
			// Both scores must agree on being NaN, and their values are compared only when the
			// score is shown. With ScoreOn false on both rows, scores 50 and 60 compare equal,
			// while NaN against 50 differs.
			if (double.IsNaN (a.Score) != double.IsNaN (b.Score) || !double.IsNaN (a.Score) && a.ScoreOn && a.Score != b.Score)
				return false;

			if (a.WordScoreOn != b.WordScoreOn)
				return false;
			if (double.IsNaN (a.WordScore) != double.IsNaN (b.WordScore) || !double.IsNaN (a.WordScore) && a.WordScoreOn && a.WordScore != b.WordScore)
				return false;


			// Levels are compared by value whenever they are numbers, whatever their visibility
			// flags; those flags are checked separately.
			if (double.IsNaN (a.LeftdBLevel) != double.IsNaN (b.LeftdBLevel) || !double.IsNaN (a.LeftdBLevel) && a.LeftdBLevel != b.LeftdBLevel)
				return false;
			if (a.IsLeftdBLevelVisible != b.IsLeftdBLevelVisible)
				return false;
			if (a.IsLeftLevelMaskingVisible != b.IsLeftLevelMaskingVisible)
				return false;


			if (double.IsNaN (a.RightdBLevel) != double.IsNaN (b.RightdBLevel) || !double.IsNaN (a.RightdBLevel) && a.RightdBLevel != b.RightdBLevel)
				return false;
			if (a.IsRightdBLevelVisible != b.IsRightdBLevelVisible)
				return false;
			if (a.IsRightLevelMaskingVisible != b.IsRightLevelMaskingVisible)
				return false;

			if (a.IsLevelsVisible != b.IsLevelsVisible)
				return false;
			if (a.LeftColumnEar != b.LeftColumnEar)
				return false;
			if (a.RightColumnEar != b.RightColumnEar)
				return false;

			return true;
		}


		internal bool IsMemberOf(IEnumerable<SpeechRowEntry> rows)
		{
			if (rows == null)
				return false;

			// Membership is decided by unique id rather than Equals, so a row whose tag or ids
			// have changed is still found, and its MemberwiseClone snapshot would match as well.
			return rows.Any(row => row._uniqueId == _uniqueId);
		}
	}
}
