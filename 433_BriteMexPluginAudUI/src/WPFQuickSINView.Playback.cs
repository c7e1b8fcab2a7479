/*
 * Drives playback and scoring of a sentence-in-noise test in this view: the buttons start, pause,
 * rewind, reset and store a test, and handlers on the device's sound control move the score
 * control from sentence to sentence and switch wave files between lists. Play either starts a
 * test, loading the sentence settings, filling the score control's lists and choosing the first
 * wave file, or, once the static IsATestUnderway flag is set, resumes the current one. The flags
 * changingSetup, AreWeJumping, are_We_Paused and testHasBeenStored make the Presenting handler
 * ignore events while a setup change, a jump, a pause or a stored test is in effect. Before each
 * modal question every button is disabled and its prior state is backed up, and RestoreButtonState
 * must follow to undo this.
 */
using Suite = BriteMex; // the old root name of these namespaces
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BriteMex.Data.Audiogram.Aud200_7;
using BriteMex.Diagnostics;
using BriteMex.GuiTools;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Data.Configuration.QuickSin;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.SoundUtility;
using MessageBoxResult = System.Windows.MessageBoxResult;
using SoundPlayState = BriteMex.SoundUtility.PlayState;

namespace BriteMex.Plugin.Aud.UI
{
    // The WPF visibility: BriteMex.Plugin.Visibility (an outer namespace) would be found first.
    using Visibility = System.Windows.Visibility;

	/// <summary>
	///     Interaction logic for WPFQuickSINView.xaml
	/// </summary>
	public partial class WPFQuickSINView : WPFCommonView, IWPFView
	{
		/// <summary>
		/// Backing store for continuous playback; Play copies it into the score control, and the
		/// Presenting and RemainingTimeChanged handlers read it to choose between advancing on
		/// their own and pausing after each sentence.
		/// </summary>
		private static readonly DependencyProperty IsContinuousPlaybackEnabledProperty = DependencyProperty.Register("IsContinuousPlaybackEnabled", typeof(bool), typeof(WPFQuickSINView));
		/// <summary>
		/// Set by InitConfiguration to true when the loaded configuration does not report
		/// IsHfeSupported.
		/// </summary>
		public static readonly DependencyProperty OldQuickSinProperty = DependencyProperty.Register("OldQuickSin", typeof(bool), typeof(WPFQuickSINView));
		/// <summary>
		/// True while a test is playing, paused or waiting for a decision, and false in review or
		/// no-play mode; it is set only by the Display methods.
		/// </summary>
		private static readonly DependencyProperty DisableTypeSelectionProperty = DependencyProperty.Register("DisableTypeSelection", typeof(bool), typeof(WPFQuickSINView));

		/// <summary>
		/// The change callback writes each new value through to the measurement settings in
		/// Configuration.
		/// </summary>
		public static readonly DependencyProperty SelectedTestTypeProperty = DependencyProperty.Register("SelectedTestType",
			typeof(QuickSinTestType), typeof(WPFQuickSINView),
			new PropertyMetadata(SelectedTestTypePropertyChanged));

		#region data members
		/// <summary>
		/// Loads the test configuration once, and supplies its streaming level and sentence data to
		/// Play and to each file selector.
		/// </summary>
		private readonly UI.QuickSin.ConfigLoader _configLoader = new UI.QuickSin.ConfigLoader();
		/// <summary>
		/// Set after the first Activate, whether or not loading succeeded, so a failed load is not
		/// retried.
		/// </summary>
		private bool _quickSinConfigurationInitialized;
		/// <summary>
		/// Set once a test has been stored; while it is set the Presenting handler does nothing,
		/// and the next Play clears it.
		/// </summary>
		private bool testHasBeenStored;
		/// <summary>
		/// True after any pause; it blocks the Presenting handler until Play or Jump clears it.
		/// </summary>
		private bool are_We_Paused;
		/// <summary>
		/// Marks a pause made by AutomaticPause, so that Pause does not overwrite the resume
		/// position.
		/// </summary>
		private bool are_We_Automatically_Paused;
		/// <summary>
		/// Position to resume from, in milliseconds; null means resume at the score control's
		/// current start of play. PlaySound consumes it and sets it back to null.
		/// </summary>
		private int? manualPausePositionMsec;
		/// <summary>
		/// Filled by BackupButtonState and cleared by RestoreButtonState, so each backup must be
		/// paired with exactly one restore.
		/// </summary>
		private QuickSINViewButtonState buttonStateBackup;
		/// <summary>
		/// True only during the ChangeSetup call in ChangeWaveFile, so the Presenting events raised
		/// by the file change are ignored.
		/// </summary>
		private bool changingSetup;
		/// <summary>
		/// The first sound position, in milliseconds, at which the last sentence was found read
		/// during continuous playback; it is reset to null when the position moves backwards.
		/// </summary>
		private int? firstPositionWhereLastSentenceWasRead = null;
		#endregion

		/// <summary>
		/// The empty delegate lets the event be raised without a null check.
		/// </summary>
		public event EventHandler PlayStateHasChanged = delegate { };

		public WPFQuickSINView()
		{
			InitializeComponent();
			btReset.Content = AudStringResources.Reset;
			btResetAndStore.Content = AudStringResources.ResetAndStore;
			// Choosing another sentence in the score control restarts playback there through Jump.
			scoreControl.CurrentSentenceIndexHasChanged += Jump;
			scoreControl.NumberOfScoredWordsHasChanged += Fire_NumberOfScoredWordsHasChanged;
		}

		/// <summary>
		/// Relays the score control's event with this view as the sender, and logs a warning
		/// instead when nothing is subscribed.
		/// </summary>
		private void Fire_NumberOfScoredWordsHasChanged(object sender, EventArgs e)
		{
			if (NumberOfScoredWordsHasChanged != null)
				NumberOfScoredWordsHasChanged(this, e);
			else
				OdsTrace.Instance.WriteWarning("WPFQuickSINView says: No-one is listening for the NumberOfScoredWordsHasChanged event");
		}
		public event EventHandler NumberOfScoredWordsHasChanged;

		public int NumberOfRealWordsCurrentlyScored
		{
			// Reports zero until the score control has a top sentence, without asking the sentence
			// lists.
			get { return scoreControl.TopSentence == null ? 0 : scoreControl.SentenceLists.NumberOfScoredRealWords; }
		}

		public int NumberOfScorableRealWords
		{
			get { return scoreControl.SentenceLists.NumberOfScorableRealWords; }
		}

		public int NumberOfStorableListsInCurrentTest
		{
			get { return scoreControl.SentenceLists.GetNumberOfStorableLists(); }
		}

		public int NumberOfRealListsInCurrentTest
		{
			get { return scoreControl.SentenceLists.NumberOfRealLists; }
		}

		/// <summary>
		/// Static, so every instance of the view shares it; it is set from the sound control's
		/// PlayStateChanged events.
		/// </summary>
		public static MeasurementState PlayState { get; private set; }

		/// <summary>
		/// Static and mirrored in Configuration.RuntimeState by Play and Reset; it decides whether
		/// Play starts a new test or resumes the current one.
		/// </summary>
		public static bool IsATestUnderway { get; private set; }

		/// <summary>
		/// On success it records whether this is the old test variant and builds a file selector
		/// from the loaded configuration. On failure it disables Play, list selection and the
		/// continuous-playback box, drops the file selector and throws, and Activate shows the
		/// error.
		/// </summary>
		private void InitConfiguration()
		{
			var result = _configLoader.LoadConfiguration();

			if (result.IsSuccessful)
			{
				var oldQuickSin = !_configLoader.QuickSinConfiguration.IsHfeSupported();
				OldQuickSin = oldQuickSin;
				Configuration.QuickSINMeasurementSettings.SetIsOldQuickSinConfiguration(oldQuickSin);
				_fileSelector = new UI.QuickSin.FileSelector(Configuration, _configLoader, quickSinSentenceSettings);
			}
			else
			{
				btPlay.IsEnabled = false;
				btSentences.IsEnabled = false;
				contPlaybackCheckbox.IsEnabled = false;
				_fileSelector = null;
				ThrowInformativeException(result);
			}
		}

		/// <summary>
		/// Carries the failure description as the message, and keeps the inner exception when
		/// reading produced one.
		/// </summary>
		private void ThrowInformativeException(QuickSINConfigReadingInfo failureDescription)
		{
			if (failureDescription.GotException)
				throw new Exception(failureDescription.ToString(), failureDescription.Exception);
			throw new Exception(failureDescription.ToString());
		}

		/// <summary>
		/// Does nothing unless a controllable device is connected, sound is not already playing and
		/// the Play button is shown and enabled.
		/// </summary>
		public void Play()
		{
			if (Audiometer == null || !Audiometer.Connected || !Audiometer.DeviceCapabilities.CanBeControlled)
				return;
			if (AudSoundControl.State == SoundPlayState.Playing)
				return;
			if (btPlay.Visibility != Visibility.Visible || !btPlay.IsEnabled)
				return;
			MeasurementSettings measSettings = new MeasurementSettings();
			string fileName;
			// Only a new test does the setup; a resumed test keeps its lists, file and position.
			if (!IsATestUnderway)
			{
				// Must run first, because it clones the sentence settings that InitializeFrom and
				// the new file selector use.
				SetQuickSinSentenceSettings();
				bool speechAndNoiseAreSeparate = Are_Speech_And_Noise_Separated();

				// Manual entry and a full result table each stop a new test with a dialog before
				// any device setting is changed.
				if (Configuration.GeneralMeasurementSettings.ManualEntry)
				{
					ButtonDialog.GetOkDialog(AudStringResources.QuickSIN + AudStringResources.UnsupportedManualEntryText, AudStringResources.NoQuickSINPlayInManualEntry, this).JalvetroShowDialog();
					return;
				}

				if (table.IsFull())
				{
					ButtonDialog.GetOkDialog(AudStringResources.QuickSINResultTableFull, AudStringResources.DeleteBeforePlaying, this).JalvetroShowDialog();
					return;
				}

				// Returns false when no lists can be played, for example when none are selected in
				// the sentence settings.
				bool successfulInitialization =
							scoreControl.SentenceLists.InitializeFrom(
								_configLoader.QuickSinConfiguration,
								quickSinSentenceSettings.AllQuickSINLists,
								speechAndNoiseAreSeparate,
								Configuration.QuickSINMeasurementSettings.SelectedTestType);
				if (!successfulInitialization)
				{
					ButtonDialog.GetOkDialog(String.Empty, AudStringResources.SelectSomeListsToPlayFirst, this).JalvetroShowDialog();
					return;
				}

				Audiometer.ChangeMeasurementSetting(MeasurementSettingsChange.QuickSin);
				fileName = _fileSelector.GetNextWaveFile();
				AudSoundControl.ChangeSetup(SoundSource.File, fileName);
			}
			// The chained assignment gives all four input levels the configured streaming level.
			measSettings.InterCom.StreamingLevelA =
			measSettings.InterCom.StreamingLevelB =
			measSettings.InterCom.LineInLevelA =
			measSettings.InterCom.LineInLevelB = _configLoader.QuickSinConfiguration.StreamingLevel;
			DisplayPlay();
			scoreControl.IsContinuousPlaybackEnabled = IsContinuousPlaybackEnabled;
			// A new test moves to the first sentence and blanks the top sentence before the score
			// control shows playback.
			if (!IsATestUnderway)
			{
				scoreControl.MoveForward();
				scoreControl.SetBlankTopSentence();
			}
			scoreControl.DisplayPlay();
			// Every later Play call reads CurrentStartOfPlay, so its absence is reported and
			// thrown here.
			if (!scoreControl.CurrentStartOfPlay.HasValue)
			{
				OdsTrace.Instance.WriteErrorAndFail("WPFQuickSINView.Play says: No CurrentStartOfPlay!");
				throw new InvalidOperationException("WPFQuickSINView.Play says: No CurrentStartOfPlay!");
			}
			// Sets the static flag and the runtime state together so they stay in step.
			IsATestUnderway = Configuration.RuntimeState.IsAQuickSINTestUnderway = true;
			scoreControl.UpdateIsATestUnderway();
			table.PossiblyChangeCommentCanBeEdited();
			table.PossiblySelectLowestFreeRow();
			// Clears every pause flag so the Presenting handler responds again.
			are_We_Paused = false;
			are_We_Automatically_Paused = false;
			testHasBeenStored = false;
			QuickSINDataHandler.Instance.SetMeasurementSettingsCache();

			Fire_NumberOfScoredWordsHasChanged(this, EventArgs.Empty);
			SetCounterVisibility(MeasurementState.Running);
			// Sends the streaming levels and, when speech and noise are separate, the corrected
			// channel 2 level in one settings change.
			SetChannel2Intensity(measSettings);
			PlaySound();
		}

		/// <summary>
		/// Resumes at the saved pause position up to CurrentEndOfPlay; with no saved position it
		/// plays the current sentence from its start for its duration. For example, a pause at 5300
		/// ms with the end of play at 8000 ms plays 2700 ms from 5300.
		/// </summary>
		private void PlaySound()
		{
			var manuallyPaused = manualPausePositionMsec;
			manualPausePositionMsec = null;
			AudSoundControl.PlayToEndOfStream = true;
			if (manuallyPaused == null)
				AudSoundControl.Play(scoreControl.CurrentStartOfPlay.Value, scoreControl.CurrentPlayDuration);
			else
				AudSoundControl.Play(manuallyPaused.Value, scoreControl.CurrentEndOfPlay.Value - manuallyPaused.Value);
		}

		/// <summary>
		/// Reads this from the device's current settings, unlike SetChannel2Intensity, which asks
		/// Configuration.
		/// </summary>
		private bool Are_Speech_And_Noise_Separated()
		{
			IMeasurementSettings measurementSettings;
			Audiometer.GetMeasurementSettings(out measurementSettings);
			return measurementSettings.MeasCond.SeparateSpeechAndNoise;
		}

		/// <summary>
		/// Sets channel 2 to channel 1 minus the current sentence's SNR number, so channel 1 at 70
		/// with an SNR of 25 gives 45. The result is cast to short. With a null argument and speech
		/// and noise not separate, nothing is sent; otherwise the delta settings are always sent.
		/// </summary>
		private void SetChannel2Intensity(MeasurementSettings additionalDeltaSettings)
		{
			// If neither are true we just return
			if (additionalDeltaSettings == null && !Configuration.QuickSINMeasurementSettings.AreSpeechAndNoiseSeparated())
				return;
			MeasurementSettings deltaSettings = additionalDeltaSettings ?? new MeasurementSettings();
			if (Configuration.QuickSINMeasurementSettings.AreSpeechAndNoiseSeparated())
			{
				IMeasurementSettings currentSettings;
				Audiometer.GetMeasurementSettings(out currentSettings);
				deltaSettings.TonePoint.Intensity2 =
					(short)(currentSettings.TonePoint.Intensity1 - scoreControl.SentenceLists.CurrentSentence.SNRNumber);
				var oldValue = currentSettings.TonePoint.Intensity2;
				var newValue = deltaSettings.TonePoint.Intensity2;
				MeasurementSettings.LogIfDifferent(oldValue, newValue, "QuickSIN corrects intensity on channel 2.");
			}
			Audiometer.SetMeasurementSettings(deltaSettings);
		}

		/// <summary>
		/// Fetched by name on every access; it reads Audiometer, which is null when the device
		/// cannot be controlled, so callers check Audiometer first.
		/// </summary>
		private IAudSoundControl AudSoundControl
		{
			get { return Audiometer.AudSoundControl.Instance("QuickSin"); }
		}

		/// <summary>
		/// Sets the resume position to the sentence's start of play, so the next Play repeats the
		/// whole sentence.
		/// </summary>
		public void Pause_And_Rewind_To_Start_Of_Sentence()
		{
			if (Audiometer == null || !Audiometer.Connected || !Audiometer.DeviceCapabilities.CanBeControlled)
				return;

			DisplayPause(true);
			manualPausePositionMsec = scoreControl.CurrentStartOfPlay.Value;
			AudSoundControl.Pause();
			are_We_Paused = true;
		}

		/// <summary>
		/// A manual pause saves the current position to resume from. An automatic pause leaves it
		/// alone, so the next Play starts the sentence that MoveForward has already selected.
		/// </summary>
		private void Pause()
		{
			if (Audiometer == null || !Audiometer.Connected || !Audiometer.DeviceCapabilities.CanBeControlled)
				return;
			if (!are_We_Automatically_Paused)
				manualPausePositionMsec = AudSoundControl.PositionMsec;
			DisplayPause(false);
			AudSoundControl.Pause();
			are_We_Paused = true;
		}


		/// <summary>
		/// When the device is disconnected, or the score control can store everything, it stores
		/// and resets without asking. Otherwise it pauses and rewinds any playback, disables the
		/// buttons while the user decides, and restores them before acting on the answer.
		/// </summary>
		public void Possibly_StoreAndReset()
		{
			if (!btResetAndStore.IsEnabled)
				return;
			if (!Audiometer.Connected || scoreControl.Can_Everything_Be_Stored)
			{
				StoreSingleTest();
				Reset();
				return;
			}
			if (AudSoundControl.State == SoundPlayState.Playing)
				Pause_And_Rewind_To_Start_Of_Sentence();
			Display_Waiting_For_User_Decision();
			bool storeAndReset = ShouldWeStoreAndReset();
			RestoreButtonState();
			if (storeAndReset)
			{
				StoreSingleTest();
				Reset();
			}
		}

		/// <summary>
		/// It returns Success at once when no test is running or nothing can be stored. Yes stores
		/// and resets, No only resets, and any other result, such as a closed dialog, is Cancel and
		/// keeps the test.
		/// </summary>
		public EndEditingResult CanEndEditing()
		{
			if (Audiometer != null && Audiometer.Connected && AudSoundControl.State == SoundPlayState.Playing)
				Pause_And_Rewind_To_Start_Of_Sentence();
			if (!(scoreControl.Can_Anything_Be_Stored && IsATestUnderway))
				return EndEditingResult.Success;

			Display_Waiting_For_User_Decision();
			// Passing 'this' as the owner is required to make modal dialogs behave properly.
			var bd = ButtonDialog.GetYesNoCancelDialog_Warning(AudStringResources.UnsavedData, AudStringResources.DoYouWantToSaveQuickSIN, this);
			bd.JalvetroShowDialog();
			RestoreButtonState();
			if (bd.MessageBoxResult == MessageBoxResult.Yes)
			{
				StoreSingleTest();
				Reset();
				return EndEditingResult.Success_Edits_Saved;
			}
			if (bd.MessageBoxResult == MessageBoxResult.No)
			{
				Reset();
				return EndEditingResult.Success;
			}
			return EndEditingResult.Cancel;
		}

		/// <summary>
		/// When the answer allows ending, Reset runs again here; because Reset returns early once
		/// no test is underway, a second call does nothing after CanEndEditing has already reset.
		/// </summary>
		public EndEditingResult HandleDeviceChange()
		{
			var result = CanEndEditing();
			switch (result)
			{
				case EndEditingResult.Cancel:
					break;
				case EndEditingResult.Success_Edits_Saved:
				case EndEditingResult.Success:
					Reset();
					break;
				default:
					throw new ArgumentOutOfRangeException("Unknown EndEditingResult: " + result);
			}
			return result;
		}

		/// <summary>
		/// The dialog must return true or false; a null result is logged and thrown.
		/// </summary>
		private bool ShouldWeStoreAndReset()
		{
			var dialogResult = ButtonDialog.GetYesNoDialog_TwoLines_Warning(
					   AudStringResources.QuickSINStoreAndReset, AudStringResources.StoreAndResetWarning1, AudStringResources.StoreAndResetWarning2, this).JalvetroShowDialog();
			if (!dialogResult.HasValue)
			{
				OdsTrace.Instance.WriteErrorAndFail("ShouldWeStoreAndReset says: The dialog box returned neither Yes nor No!");
				throw new ArgumentException("ShouldWeStoreAndReset says: The dialog box returned neither Yes nor No!");
			}
			return (bool)dialogResult;
		}

		/// <summary>
		/// It resets without asking when nothing can be stored; otherwise it pauses and rewinds,
		/// asks, and restores the buttons whatever the answer.
		/// </summary>
		public void Possibly_Reset()
		{
			if (!btReset.IsEnabled)
				return;
			if (!scoreControl.Can_Anything_Be_Stored)
			{
				Reset();
				return;
			}
			if (Audiometer.Connected && AudSoundControl.State == SoundPlayState.Playing)
				Pause_And_Rewind_To_Start_Of_Sentence();
			Display_Waiting_For_User_Decision();
			bool shouldWeReset = ShouldWeReset();
			RestoreButtonState();
			if (shouldWeReset)
				Reset();
		}

		private bool ShouldWeReset()
		{
			var dialogResult = ButtonDialog.GetYesNoDialog_TwoLines_Warning(
					   AudStringResources.QuickSINReset, AudStringResources.ResetWarning1, AudStringResources.ResetWarning2, this).JalvetroShowDialog();
			if (!dialogResult.HasValue)
			{
				OdsTrace.Instance.WriteErrorAndFail("ShouldWeReset says: The dialog box returned neither Yes nor No!");
				throw new ArgumentException("ShouldWeReset says: The dialog box returned neither Yes nor No!");
			}
			return (bool)dialogResult;
		}

		/// <summary>
		/// Clears the test flags and the resume position before checking Audiometer, so the test
		/// ends even without a device. With a device present it also switches to review mode, stops
		/// the sound when connected, rebuilds the sentence settings and reloads the score control
		/// from the stored test selected in the table.
		/// </summary>
		private void Reset()
		{
			if (!IsATestUnderway)
				return;
			IsATestUnderway = Configuration.RuntimeState.IsAQuickSINTestUnderway = false;
			scoreControl.UpdateIsATestUnderway();
			table.PossiblyChangeCommentCanBeEdited();
			manualPausePositionMsec = null;
			if (Audiometer == null)
				return;
			DisplayTheReviewMode();
			if (Audiometer.Connected)
				AudSoundControl.Stop(false);
			SetQuickSinSentenceSettings();
			quickSinSentenceSettings.ResetConfigIndex();
			scoreControl.NullifyActiveSentences();
			scoreControl.SentenceLists.InitializeFrom(QuickSINDataHandler.Instance.QuickSinData, table.SelectedTestNumber);
			UpdateMarkingsOnScoreControl();
			SetCounterVisibility(MeasurementState.Stopped);
			btPlay.IsEnabled = true;
		}

		/// <summary>
		/// Swaps Play for Pause and locks type and list selection and the continuous-playback box
		/// while sound plays.
		/// </summary>
		private void DisplayPlay()
		{
			DisableTypeSelection = true;
			btPlay.Visibility = Visibility.Collapsed;
			btPause.Visibility = Visibility.Visible;
			btPause.IsEnabled = true;
			btStop.IsEnabled = true;
			btReset.IsEnabled = true;
			btSentences.IsEnabled = false;
			contPlaybackCheckbox.IsEnabled = false;
		}

		/// <summary>
		/// After a rewind Stop is disabled, since playback already sits at the sentence's start;
		/// after a plain pause Stop stays enabled, so the sentence can still be rewound.
		/// </summary>
		private void DisplayPause(bool rewind)
		{
			DisableTypeSelection = true;
			btPlay.Visibility = Visibility.Visible;
			btPause.Visibility = Visibility.Collapsed;
			btSentences.IsEnabled = false;
			btStop.IsEnabled = !rewind;
			contPlaybackCheckbox.IsEnabled = true;
			scoreControl.DisplayPause(rewind);
			SetCounterVisibility(MeasurementState.Paused);
		}

		/// <summary>
		/// Review mode: no test is running, so Stop, Reset and Store are off and selection is
		/// unlocked.
		/// </summary>
		private void DisplayTheReviewMode()
		{
			DisableTypeSelection = false;
			btPlay.Visibility = Visibility.Visible;
			btPause.Visibility = Visibility.Collapsed;
			btStop.IsEnabled = false;
			btReset.IsEnabled = false;
			btResetAndStore.IsEnabled = false;
			btSentences.IsEnabled = true;
			contPlaybackCheckbox.IsEnabled = true;
		}

		public void Display_No_Play_Possible()
		{
			DisableTypeSelection = false;
			btPlay.Visibility = Visibility.Visible;
			btPause.Visibility = Visibility.Collapsed;
			btPlay.IsEnabled = false;
			btStop.IsEnabled = false;
			btReset.IsEnabled = false;
			btResetAndStore.IsEnabled = false;
			btSentences.IsEnabled = false;
			contPlaybackCheckbox.IsEnabled = false;
		}

		/// <summary>
		/// Backs up the button state first, so RestoreButtonState can put it back once the dialog
		/// closes.
		/// </summary>
		private void Display_Waiting_For_User_Decision()
		{
			BackupButtonState();
			DisableTypeSelection = true;
			btPlay.Visibility = Visibility.Visible;
			btPause.Visibility = Visibility.Collapsed;
			btPlay.IsEnabled = false;
			btStop.IsEnabled = false;
			btReset.IsEnabled = false;
			btResetAndStore.IsEnabled = false;
			btSentences.IsEnabled = false;
			contPlaybackCheckbox.IsEnabled = false;
		}

		private void BackupButtonState()
		{
			buttonStateBackup = new QuickSINViewButtonState(
				btPlay.Visibility == Visibility.Visible, btPlay.IsEnabled,
				btPause.Visibility == Visibility.Visible, btPause.IsEnabled,
				btStop.IsEnabled, btReset.IsEnabled, btResetAndStore.IsEnabled, btSentences.IsEnabled);
		}

		/// <summary>
		/// The continuous-playback box has no backup of its own and is re-enabled only when Play
		/// was shown. The backup is cleared afterwards, so a second restore without a new backup
		/// would fail.
		/// </summary>
		private void RestoreButtonState()
		{
			btPlay.Visibility = buttonStateBackup.IsPlayVisible ? Visibility.Visible : Visibility.Collapsed;
			btPause.Visibility = buttonStateBackup.IsPauseVisible ? Visibility.Visible : Visibility.Collapsed;
			btPlay.IsEnabled = buttonStateBackup.IsPlayEnabled;
			btPause.IsEnabled = buttonStateBackup.IsPauseEnabled;
			btSentences.IsEnabled = buttonStateBackup.IsListSelectionEnabled;
			btStop.IsEnabled = buttonStateBackup.IsStopEnabled;
			btReset.IsEnabled = buttonStateBackup.IsResetEnabled;
			btResetAndStore.IsEnabled = buttonStateBackup.IsResetAndStoreEnabled;
			contPlaybackCheckbox.IsEnabled = buttonStateBackup.IsPlayVisible;
			buttonStateBackup = null;
		}

		/// <summary>
		/// Store follows whether anything in the score control can be stored, and listeners hear of
		/// the scored-word count after every change.
		/// </summary>
		private void PossiblyEnableStore()
		{
			btResetAndStore.IsEnabled = scoreControl.Can_Anything_Be_Stored;
			Fire_NumberOfScoredWordsHasChanged(this, EventArgs.Empty);
		}

		public void EnableListSelection()
		{
			btSentences.IsEnabled = true;
		}

		/// <summary>
		/// Sends only the play state to the connected device, in a fresh settings object.
		/// </summary>
		private void SetCounterVisibility(MeasurementState measState)
		{
			if (!Audiometer.Connected)
				return;
			var measSettings = new MeasurementSettings();
			measSettings.PlayState = measState;
			Audiometer.SetMeasurementSettings(measSettings);
		}

		/// <summary>
		/// Only events whose value is false are handled, and none while jumping, changing setup,
		/// paused, after storing, or with no test running. It plays the next sentence while the
		/// list continues, loads the next list's file when another list follows, and otherwise
		/// makes the stored result available and pauses at the sentence's start.
		/// </summary>
		private void AudSoundControl_Presenting(object sender, Suite.Plugin.EventArgs<bool> e)
		{
			if (e.Value || QuickSINScoreControl.AreWeJumping || changingSetup || !IsATestUnderway || are_We_Paused || testHasBeenStored)
				return;
			string positionMsec = AudSoundControl == null ? "NULL" : AudSoundControl.PositionMsec.ToString();
			OdsTrace.Instance.WriteVerbose("WPFQuickSINView.AudSoundControl_Presenting says hello. AudSoundControl.PositionMsec == " + positionMsec);
			var wasPreviousSentenceLastInList = scoreControl.WasPreviousSentenceLastInList();
			// In continuous mode the test goes on unless the previous sentence ended its list; in
			// single-sentence mode it goes on unless the list's last sentence is playing.
			if ((IsContinuousPlaybackEnabled && !wasPreviousSentenceLastInList) || (!IsContinuousPlaybackEnabled && !scoreControl.Is_Playing_The_Last_Sentence_Of_The_Current_List))
			{
				PlayCurrentSentence_Or_Pause();
				OdsTrace.Instance.WriteVerbose("WPFQuickSINView.AudSoundControl_Presenting says goodbye (1).");
				return;
			}

			// If both are false do the following:
			if (scoreControl.DoesNextSentenceExist())
			{
				PlayCurrentList_Or_Pause();
				OdsTrace.Instance.WriteVerbose("WPFQuickSINView.AudSoundControl_Presenting says goodbye (2).");
				return;
			}
			// In continuous mode RemainingTimeChanged has already moved forward, so only
			// single-sentence mode advances here.
			if (!IsContinuousPlaybackEnabled)
				scoreControl.MoveForward();
			PossiblyEnableStore();
			Pause_And_Rewind_To_Start_Of_Sentence();
			OdsTrace.Instance.WriteVerbose("WPFQuickSINView.AudSoundControl_Presenting says goodbye (3).");
		}

		/// <summary>
		/// Advances the score control during continuous playback, using the sound position at each
		/// time tick.
		/// </summary>
		private void AudSoundControl_RemainingTimeChanged(object sender, Suite.Plugin.EventArgs<TimeSpan> e)
		{
			if (!IsContinuousPlaybackEnabled || (AudSoundControl == null || AudSoundControl.PositionMsec == 0))
				return;
			// A position earlier than the recorded one means playback restarted, for example in a
			// new file, so the record is dropped.
			if (firstPositionWhereLastSentenceWasRead != null && AudSoundControl.PositionMsec < firstPositionWhereLastSentenceWasRead)
			{
				OdsTrace.Instance.WriteVerbose(string.Format(
					"AudSoundControl.RemainingTimeChanged says: firstPositionWhereLastSentenceWasRead = {0}. AudSoundControl.PositionMsec = {1}. Nullifying firstPositionWhereLastSentenceWasRead.",
					firstPositionWhereLastSentenceWasRead, AudSoundControl.PositionMsec));
				firstPositionWhereLastSentenceWasRead = null;
			}
			if (!scoreControl.HasCurrentSentenceBeenRead(AudSoundControl.PositionMsec))
				return;
			if (firstPositionWhereLastSentenceWasRead == null && scoreControl.HasLastSentenceBeenRead(AudSoundControl.PositionMsec))
			{
				OdsTrace.Instance.WriteVerbose("AudSoundControl.RemainingTimeChanged says: Setting firstPositionWhereLastSentenceWasRead = " + AudSoundControl.PositionMsec);
				firstPositionWhereLastSentenceWasRead = AudSoundControl.PositionMsec;
			}
			// A null record makes the lifted comparison false, so MoveForward also runs. With a
			// record of 12000 ms, a tick at 12000 advances and a tick at 12100 returns.
			if (AudSoundControl.PositionMsec > firstPositionWhereLastSentenceWasRead)
				return;
			OdsTrace.Instance.WriteVerbose("AudSoundControl.RemainingTimeChanged says: Calling MoveForward.");
			scoreControl.MoveForward();
			OdsTrace.Instance.WriteVerbose("WPFQuickSINView.AudSoundControl_RemainingTimeChanged says goodbye.");
		}

		/// <summary>
		/// With nothing to store the test is simply reset. Otherwise playback controls are disabled
		/// while Reset and Store keep their state, so the scored data can still be stored.
		/// </summary>
		public void HandleErrorFromAudiometer()
		{
			if (!IsATestUnderway)
				return;
			if (!scoreControl.Can_Anything_Be_Stored)
			{
				Reset();
				return;
			}
			btPause.Visibility = Visibility.Collapsed;
			btPlay.Visibility = Visibility.Visible;
			btPlay.IsEnabled = false;
			btStop.IsEnabled = false;
			btSentences.IsEnabled = false;
		}

		/// <summary>
		/// In continuous mode it loads the next list's file and plays on; otherwise it pauses and
		/// loads that file after the pause.
		/// </summary>
		private void PlayCurrentList_Or_Pause()
		{
			if (!IsContinuousPlaybackEnabled)
			{
				AutomaticPause(true);
				return;
			}
			PlayCurrentList();
		}

		private void PlayCurrentList()
		{
			ChangeWaveFile();
			Fire_NumberOfScoredWordsHasChanged(this, EventArgs.Empty);
			PlayCurrentSentence();
		}

		/// <summary>
		/// changingSetup is true only during ChangeSetup, so Presenting events raised by the file
		/// switch are ignored.
		/// </summary>
		private void ChangeWaveFile()
		{
			string fileName = _fileSelector.GetNextWaveFile();
			changingSetup = true;
			AudSoundControl.ChangeSetup(SoundSource.File, fileName);
			changingSetup = false;
			AudSoundControl.PlayToEndOfStream = true;
		}

		private void PlayCurrentSentence_Or_Pause()
		{
			if (!IsContinuousPlaybackEnabled)
			{
				AutomaticPause(false);
				return;
			}
			PlayCurrentSentence();
		}

		/// <summary>
		/// Moves to the next sentence before pausing, and sets both pause flags before Pause so the
		/// resume position is not overwritten and the next Play starts the new sentence.
		/// </summary>
		private void AutomaticPause(bool changeWaveFile)
		{
			if (scoreControl.Is_Playing_The_Last_Sentence_Of_The_Current_List)
				PossiblyEnableStore();
			scoreControl.MoveForward();
			are_We_Paused = true;
			are_We_Automatically_Paused = true;
			Pause();
			if (changeWaveFile)
				ChangeWaveFile();
		}

		/// <summary>
		/// Also reapplies the channel 2 level, since each sentence can have its own SNR number.
		/// </summary>
		private void PlayCurrentSentence()
		{
			scoreControl.DisplayPlay();
			PossiblyEnableStore();
			SetChannel2Intensity(null);
			AudSoundControl.Play(scoreControl.CurrentStartOfPlay.Value, scoreControl.CurrentPlayDuration);
		}

		/// <summary>
		/// A full table is only logged. PartlyToInternalFormat returns null when there is nothing
		/// to store, and then testHasBeenStored stays unchanged.
		/// </summary>
		private void StoreSingleTest()
		{
			if (table.IsFull())
				OdsTrace.Instance.WriteErrorAndFail("The QuickSIN result table seems to be full!");
			QuickSINTestData testToStore = scoreControl.SentenceLists.PartlyToInternalFormat(QuickSINDataHandler.Instance.LowestFreeTestNumber, Configuration.QuickSINMeasurementSettings.SelectedTestType);
			if (testToStore != null)
			{
				QuickSINDataHandler.Instance.StoreTest(testToStore);
				testHasBeenStored = true;
			}
			else
				OdsTrace.Instance.WriteInfo("WPFQuickSINView.StoreSingleTest says: Attempting to store a test which is either pure practice or not well-defined (or both).");
		}

		/// <summary>
		/// AreWeJumping is true from the stop until the display updates, so Presenting ignores the
		/// stop and PlayStateChanged refreshes the active sentences when it sees Stopped. Then it
		/// loads the selected list's file, clears all pause state and plays the chosen sentence
		/// from its start.
		/// </summary>
		private void Jump(object sender, EventArgs e)
		{
			if (!scoreControl.CurrentStartOfPlay.HasValue)
				OdsTrace.Instance.WriteErrorAndFail("Jump says (1): No current start of play!");
			QuickSINScoreControl.AreWeJumping = true;
			AudSoundControl.Stop(false);
			string fileName = _fileSelector.GetWaveFileFromIndex(scoreControl.CurrentListId);
			AudSoundControl.ChangeSetup(SoundSource.File, fileName);
			AudSoundControl.PlayToEndOfStream = true;
			scoreControl.DisplayPlay();
			DisplayPlay();
			PossiblyEnableStore();
			Fire_NumberOfScoredWordsHasChanged(this, EventArgs.Empty);
			QuickSINScoreControl.AreWeJumping = false;
			if (!scoreControl.CurrentStartOfPlay.HasValue)
				OdsTrace.Instance.WriteErrorAndFail("Jump says (2): No current start of play!");
			SetChannel2Intensity(null);
			are_We_Paused = false;
			are_We_Automatically_Paused = false;
			manualPausePositionMsec = null;
			AudSoundControl.Play(scoreControl.CurrentStartOfPlay.Value, scoreControl.CurrentPlayDuration);
		}

		/// <summary>
		/// Records the device's play state in the shared static property and raises
		/// PlayStateHasChanged; any value other than Stopped, Paused or Running throws.
		/// </summary>
		private void AudSoundControl_PlayStateChanged(object sender, Suite.Plugin.EventArgs<MeasurementState> e)
		{
			switch (e.Value)
			{
				case MeasurementState.Stopped:
				case MeasurementState.Paused:
				case MeasurementState.Running:
					if (e.Value == MeasurementState.Stopped && QuickSINScoreControl.AreWeJumping)
						scoreControl.UpdateActiveSentences();
					PlayState = e.Value;
					PlayStateHasChanged(this, System.EventArgs.Empty);
					return;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Table edits are applied only while sound is stopped and only for rows that hold stored
		/// data; the comment is saved under the row's test number.
		/// </summary>
		private void table_CommentChangedEvent(object sender, EventArgs<int> e)
		{
			if (AudSoundControl.State != SoundPlayState.Stopped)
				return;
			if (e.Value >= QuickSINDataHandler.Instance.QuickSinData.Count)
				return;
			QuickSINTestData data = QuickSINDataHandler.Instance.QuickSinData.ElementAt(e.Value);
			if (data == null)
				return;
			QuickSINDataHandler.Instance.UpdateComment(data.TestNumber, table[e.Value].Comments, AudStringResources.CommentOnQuickSINTest);
		}

		/// <summary>
		/// Same guards as the comment edit; the row index, not the test number, is passed on to
		/// DeleteTest.
		/// </summary>
		private void table_DeleteTestEvent(object sender, EventArgs<int> e)
		{
			if (AudSoundControl.State != SoundPlayState.Stopped)
				return;
			if (e.Value >= QuickSINDataHandler.Instance.QuickSinData.Count)
				return;
			QuickSINDataHandler.Instance.DeleteTest(e.Value);
		}

		private void table_InsertDefaultCommentEvent(object sender, EventArgs<int> e)
		{
			if (AudSoundControl.State != SoundPlayState.Stopped)
				return;
			if (e.Value >= QuickSINDataHandler.Instance.QuickSinData.Count)
				return;
			QuickSINTestData data = QuickSINDataHandler.Instance.QuickSinData.ElementAt(e.Value);
			if (data == null)
				return;
			QuickSINDataHandler.Instance.UpdateComment(data.TestNumber, data.GetDefaultText(), AudStringResources.InsertDefaultText);
		}

		private void UpdateMarkingsOnScoreControl(object sender, System.EventArgs e)
		{
			UpdateMarkingsOnScoreControl();
		}

		/// <summary>
		/// With no selected test, or no stored data for its number, the score control becomes
		/// undefined; otherwise it is reloaded from that test's sentence lists.
		/// </summary>
		private void UpdateMarkingsOnScoreControl()
		{
			if (!table.SelectedTestNumber.HasValue)
			{
				scoreControl.MakeUndefined();
				return;
			}
			QuickSINTestData data = QuickSINDataHandler.Instance.GetDataFromTestNumber(table.SelectedTestNumber.Value);
			if (data == null)
			{
				scoreControl.MakeUndefined();
				return;
			}
			scoreControl.SentenceLists.InitializeFrom(QuickSINDataHandler.Instance.QuickSinData, table.SelectedTestNumber.Value);
			scoreControl.UpdateMarkingsFrom(data.SentencesListList);
		}

		/// <summary>
		/// The new checkbox state goes out as a command through OnCommandRequest, and any failure
		/// is shown in a dialog.
		/// </summary>
		private void contPlaybackCheckbox_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				EventArgs<CPCommandDescriptor> args = new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.SetupContinuousPlaybackState, contPlaybackCheckbox.IsChecked));
				OnCommandRequest(args);
			}
			catch (Exception exc)
			{
				ExceptionHandler.ShowExceptionDialog(exc);
			}
		}

		/// <summary>
		/// Each button handler shows exceptions in a dialog so they do not escape the WPF event.
		/// </summary>
		private void btPlay_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				Play();
			}
			catch (Exception exc)
			{
				ExceptionHandler.ShowExceptionDialog(exc);
			}
		}

		private void btPause_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				Pause();
			}
			catch (Exception exc)
			{
				ExceptionHandler.ShowExceptionDialog(exc);
			}
		}

		private void btStop_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				Pause_And_Rewind_To_Start_Of_Sentence();
			}
			catch (Exception exc)
			{
				ExceptionHandler.ShowExceptionDialog(exc);
			}
		}

		private void btReset_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				Possibly_Reset();
			}
			catch (Exception exc)
			{
				ExceptionHandler.ShowExceptionDialog(exc);
			}
		}

		private void btResetAndStore_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				Possibly_StoreAndReset();
			}
			catch (Exception exc)
			{
				ExceptionHandler.ShowExceptionDialog(exc);
			}
		}

		private IAudioDevice audiometer;

		/// <summary>
		/// The getter hides a device that cannot be controlled by returning null. The setter calls
		/// the connect handler at once for a connected device, and removes before adding its
		/// handler so repeated sets subscribe only once.
		/// </summary>
		public override IAudioDevice Audiometer
		{
			get { return (audiometer != null && audiometer.DeviceCapabilities.CanBeControlled) ? audiometer : null; }
			set
			{
				audiometer = value;
				if (audiometer.Connected)
					audiometer_ConnectCompleted(null, null);
				audiometer.ConnectCompleted -= audiometer_ConnectCompleted;
				audiometer.ConnectCompleted += audiometer_ConnectCompleted;
			}
		}

		/// <summary>
		/// A null argument means a direct call from the setter. It binds the three sound control
		/// handlers only for a connected, controllable device, removing each before adding it so
		/// reconnects never bind them twice.
		/// </summary>
		private void audiometer_ConnectCompleted(object sender, AsyncCompletedEventArgs e)
		{
			if (e != null && e.Error != null)
				return;
			if (Audiometer == null || !Audiometer.Connected)
				return;
			AudSoundControl.Presenting -= AudSoundControl_Presenting;
			AudSoundControl.PlayStateChanged -= AudSoundControl_PlayStateChanged;
			AudSoundControl.RemainingTimeChanged -= AudSoundControl_RemainingTimeChanged;
			AudSoundControl.Presenting += AudSoundControl_Presenting;
			AudSoundControl.PlayStateChanged += AudSoundControl_PlayStateChanged;
			AudSoundControl.RemainingTimeChanged += AudSoundControl_RemainingTimeChanged;
		}

		/// <summary>
		/// Play, list selection and continuous playback are enabled only for an editable or absent
		/// audiogram on a connected, controllable device.
		/// </summary>
		public override void UpdateView(IAudioMeasurement audiogram)
		{
			UpdateReadonlyPartOfView(audiogram);
			btPlay.IsEnabled = btSentences.IsEnabled = contPlaybackCheckbox.IsEnabled = (audiogram == null || audiogram.Editable) && (audiometer != null && audiometer.Connected && audiometer.DeviceCapabilities.CanBeControlled);
		}

		public override void UpdateReadonlyPartOfView(IAudioMeasurement audiogram)
		{
			UpdateResultTable(audiogram);
			UpdateScoreControl(audiogram);
		}

		/// <summary>
		/// The score control is reloaded only while sound is stopped or the device is disconnected,
		/// so a running test's lists stay in place.
		/// </summary>
		private void UpdateScoreControl(IAudioMeasurement audiogram)
		{
			if (audiogram == null || audiometer == null || !audiometer.DeviceCapabilities.CanBeControlled)
				return;
			if (!audiometer.Connected || AudSoundControl.State == SoundPlayState.Stopped)
			{
				scoreControl.SentenceLists.InitializeFrom(QuickSINDataHandler.Instance.QuickSinData, table.SelectedTestNumber);
				UpdateMarkingsOnScoreControl();
			}
		}

		/// <summary>
		/// Rows past the audiogram's stored tests are cleared. A test number below 1 throws, and
		/// while a test runs the call to PossiblySelectFirstOrLastTakenRow receives false.
		/// </summary>
		private void UpdateResultTable(IAudioMeasurement audiogram)
		{
			if ((audiogram == null) || (audiogram.QuickSinList == null))
			{
				for (var i = 0; i < table.Length; i++)
					table[i].Clear();
			}
			else
			{
				for (var i = 0; i < table.Length; i++)
				{
					TableItem item = table[i];
					if (i < audiogram.QuickSinList.Count)
					{
						QuickSINTestData data = audiogram.QuickSinList[i];
						if (data.TestNumber < 1)
							throw new ArgumentException("QuickSINTable.Update says: Bad test number - " + data.TestNumber);
						item.Comments = data.Comment;
						item.Category = data.GetSNRDescription();
						item.TestType = data.TestType.GetTextForGui();
						item.Lists = data.GetNumberOfLists();
						item.Ear = data.GetSide();
						item.SnrLoss = data.GetRoundedSNRLoss();
						item.HasData = true;
					}
					else
						item.Clear();
				}
			}
			table.PossiblySelectFirstOrLastTakenRow(!IsATestUnderway);
		}

		/// <summary>
		/// Configuration is loaded on the first call whatever its argument, and a failure is shown
		/// rather than thrown. Deactivating while sound plays pauses and rewinds it first.
		/// </summary>
		public override void Activate(bool activate)
		{
			if (!_quickSinConfigurationInitialized)
			{
				try
				{
					InitConfiguration();
				}
				catch (Exception exc)
				{
					ExceptionHandler.ShowExceptionDialog(exc);
				}
				_quickSinConfigurationInitialized = true;
			}
			if (Active == activate)
				return;
			if (!activate && (Audiometer != null && Audiometer.Connected && AudSoundControl.State == SoundPlayState.Playing))
				Pause_And_Rewind_To_Start_Of_Sentence();
			Active = activate;
		}

		protected bool Active;

		private QuickSin.FileSelector _fileSelector;
		private QuickSinSentenceSettings quickSinSentenceSettings;

		/// <summary>
		/// Works on a clone, so list changes made in Configuration during a test do not alter the
		/// running one; the file selector is rebuilt to use that clone.
		/// </summary>
		private void SetQuickSinSentenceSettings()
		{
			quickSinSentenceSettings = Configuration.QuickSINMeasurementSettings.QuickSinSentenceSettings.Clone();
			_fileSelector = new UI.QuickSin.FileSelector(Configuration, _configLoader, quickSinSentenceSettings);
		}

		#region Properties

		public bool IsContinuousPlaybackEnabled
		{
			get { return (bool)GetValue(IsContinuousPlaybackEnabledProperty); }
			set { SetValue(IsContinuousPlaybackEnabledProperty, value); }
		}

		public bool OldQuickSin
		{
			get { return (bool)GetValue(OldQuickSinProperty); }
			set { SetValue(OldQuickSinProperty, value); }
		}

		public bool DisableTypeSelection
		{
			get { return (bool)GetValue(DisableTypeSelectionProperty); }
			set { SetValue(DisableTypeSelectionProperty, value); }
		}

		public QuickSinTestType SelectedTestType
		{
			get { return (QuickSinTestType)GetValue(SelectedTestTypeProperty); }
			set { SetValue(SelectedTestTypeProperty, value); }
		}

		private static void SelectedTestTypePropertyChanged(DependencyObject e, DependencyPropertyChangedEventArgs args)
		{
			if (args.OldValue != args.NewValue)
			{
				WPFQuickSINView quickSinView = e as WPFQuickSINView;
				if (quickSinView != null)
				{
					quickSinView.Configuration.QuickSINMeasurementSettings.SelectedTestType = (QuickSinTestType)args.NewValue;
				}
			}
		}

		#endregion Properties

		/// <summary>
		/// Replaces the sentence settings in Configuration with the dialog's result; Play picks
		/// them up when it next starts a test.
		/// </summary>
		private void btSentences_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				var editDialog = new SentenceControlWindowManager();
				Configuration.QuickSINMeasurementSettings.QuickSinSentenceSettings =
					editDialog.GetNewSettings(Configuration.QuickSINMeasurementSettings.QuickSinSentenceSettings);
			}
			catch (Exception exc)
			{
				ExceptionHandler.ShowExceptionDialog(exc);
			}
		}


		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string name)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(name));
		}
	}
}
