/*
 * Runs a lip-reading sentence test inside a WPF view. The user picks a sentence list, and Play
 * starts a player on that list's first file. Each time a sentence's media ends, the view records
 * its SNR, asks LipReadStateControl for the next file and moves the score control's highlight.
 * Which buttons are enabled acts as the visible state machine, set by the Display* methods, and
 * each Possibly* method acts only when its matching button is enabled. The player and PlayState
 * are static, so every instance shares them; the player is created lazily and the field is cleared
 * when it closes, while storing hands score-control data to LipReadDataHandler before closing it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BriteMex.GuiTools;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI;
using BriteMex.Plugin.Aud.UI.GeneralScoreControlNs;
using BriteMex.Plugin.Aud.UI.LipRead;
using BriteMex.Diagnostics;
using WPFMediaKit.DirectShow.MediaPlayers;

namespace BriteMex.Plugin.Aud.UI
{
	/// <summary>
	/// Interaction logic for WpfLipReadView.xaml
	/// </summary>
	public sealed partial class WpfLipReadView : WPFCommonView
	{
		/// <summary>
		/// Starts in the ready-to-play button state and subscribes to layout, table-selection and
		/// material-change events.
		/// </summary>
		public WpfLipReadView()
		{
			InitializeComponent();
			LayoutUpdated += WpfLipReadView_LayoutUpdated;

			MyTable.SelectedRowHasChanged += UpdateScoreControl;
			DisplayReadyToPlay();

			LIPreadMaterialHandler.Instance.SelectedMaterialChanged += LIPreadSentenceSettingsHelper_SelectedMaterialChanged;
		}

		void LIPreadSentenceSettingsHelper_SelectedMaterialChanged()
		{
			// A stored list index beyond the new material's lists falls back to the first list;
			// for example, if list 5 was selected and the new material has 3 lists, the index
			// becomes 0.
			if(Configuration.LipReadMeasurementSettings.SelectedList >= LIPreadMaterialHandler.Instance.SelectedMaterial.SentenceLists.Count)
			{
				Configuration.LipReadMeasurementSettings.SelectedList = 0;
			}
			// The position moves to the first sentence of the selected list, and the lists and
			// view are rebuilt for the new material.
			this.currentListIndex = SelectedListIndex;
			this.currentSentenceId = 0;
			InitConfiguration();
			ClearAndReset();
		}
		/// <summary>
		/// Reports Closed when no player exists, so callers can compare states without checking for
		/// null.
		/// </summary>
		static LipReadPlayer.RunningState TheLipReadPlayerRunningState { get { return theLipReadPlayer != null ? theLipReadPlayer.MyRunningState : LipReadPlayer.RunningState.Closed; } }
		#region Play and Stop

		/// <summary>
		/// Closed means no test; Setting (between sentences) and Playing both count as a test
		/// underway.
		/// </summary>
		public static MeasurementState PlayState	{ get; private set; }
		public static bool IsATestUnderway { get { return PlayState != MeasurementState.Closed; } }

		public event EventHandler<EventArgs> PlayStateChanged;
		void onPlayStateChanged()
		{
			// The table's comment editability is refreshed before subscribers are notified.
			MyTable.PossiblyChangeCommentCanBeEdited();
			var handler = PlayStateChanged;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		public void PossiblyPlay()
		{
			if (btPlay.IsEnabled)
				PlayCommandHandler(this, null);
		}

		/// <summary>
		/// Within a running test, Play continues at the position the fields point to, whose file
		/// MediaEnded or PlayFromHere has already loaded into the player; otherwise a new test
		/// begins.
		/// </summary>
		void PlayCommandHandler(object sender, ExecutedRoutedEventArgs e)
		{
			if (IsATestUnderway)
			{
				MyScoreControl.PlayingSentence = Tuple.Create(currentListIndex, currentSentenceId, LineOfTextPlayState.Playing);
				DisplayPlay();
				// The category is read again because Stop and MediaEnded clear it to an empty
				// string.
				theLipReadPlayer.Category = LipReadStateControl.Instance.GetCategory(currentListIndex, currentSentenceId);
				PlayState = MeasurementState.Playing;
				onPlayStateChanged();
				theLipReadPlayer.Play();
			}
			else
			{
				BeginPlay();
			}
		}

		void CanPlayHandler(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		void BeginPlay()
		{
			// Without a connected audiometer, nothing changes, not even the buttons.
			if (!Audiometer.Connected)
			{
				return;
			}

			currentListIndex = SelectedListIndex;
			currentSentenceId = 0;
			// The score control gets fresh sentence lists for the selected list, so word-count
			// listeners are told that the counts may have changed.
			MyScoreControl.SentenceLists = LineOfTextHelper.GetLotListCollection(LipReadStateControl.Instance.LipReadSettings, SelectedListIndex);
			MyScoreControl.PlayingSentence = Tuple.Create(currentListIndex, currentSentenceId, LineOfTextPlayState.Playing);
			OnNumberOfScoredWordsHasChanged(System.EventArgs.Empty);

			// The streaming level is written to the audiometer before the player starts.
			SetStreamingLevel();
			MyTable.ClearSelection();			MyTable.PossiblySelectEmptyRow();
			DisplayPlay();

			// isCurrentPlayed marks that the sentence at the current position has been started but
			// has not yet ended or been stopped.
			isCurrentPlayed = Configuration.RuntimeState.IsALipReadTestUnderway = true;
			PlayState = MeasurementState.Playing;
			onPlayStateChanged();

			string file = LipReadStateControl.Instance.GetFirstFile(SelectedListIndex);

			// SetupLipReadPlayer reads currentListIndex and currentSentenceId for the category, so
			// they must already point at sentence 0 here.
			SetupLipReadPlayer(file);

			theLipReadPlayer.Play();
		}

		internal static bool AllowPlayFromHere
		{
			get
			{
				// Jumping is allowed only between sentences of a running test, while the player is
				// not playing and no trailer is shown; a null player counts as Closed.
				return IsATestUnderway
					&& TheLipReadPlayerRunningState != LipReadPlayer.RunningState.Playing
					&& (theLipReadPlayer == null || !theLipReadPlayer.ShowTrailer);
			}
		}

		void scoreControl_PlayFromHere(object sender, ListSentenceEventArgs e)
		{
			if (!AllowPlayFromHere)
			{
				return;
			}

			// A sentence that was started but is still flagged as current becomes the scoring
			// position before the jump; otherwise the previous scoring position, initially
			// int.MinValue for both, is kept.
			if (isCurrentPlayed)
			{
				scoringListId = currentListIndex;
				scoringSentenceId = currentSentenceId;
			}	
			
			currentListIndex = e.ListId;
			currentSentenceId = e.LineOfTextId;
			string file = LipReadStateControl.Instance.GetFile(currentListIndex, currentSentenceId);

			SetupLipReadPlayer(file);

			// The jumped-to sentence is marked Stopped, then the scoring sentence is moved to the
			// top, then the jumped-to sentence is marked Playing; MediaEnded uses the same
			// Stopped-then-SetTopSentence order.
			MyScoreControl.PlayingSentence = Tuple.Create(currentListIndex, currentSentenceId, LineOfTextPlayState.Stopped);
			MyScoreControl.SetTopSentence(scoringListId, scoringSentenceId);
			MyScoreControl.PlayingSentence = Tuple.Create(currentListIndex, currentSentenceId, LineOfTextPlayState.Playing);
			DisplayPlay();
			PlayState = MeasurementState.Playing;
			onPlayStateChanged();
			theLipReadPlayer.Play();
		}

		public void PossiblyStop()
		{
			if (btStop.IsEnabled)
				StopCommandHandler(this, null);
		}

		void StopCommandHandler(object sender, ExecutedRoutedEventArgs e)
		{
			if (theLipReadPlayer == null)
			{
				return;
			}

			// Stop returns true while a stop is still in progress; in that case DisplayStop is
			// left to the WaitingToStop-to-Stopped transition in
			// lipReadPlayer_RunningStateChanged.
			var stopInProcess = theLipReadPlayer.Stop();
			isCurrentPlayed = false;
			theLipReadPlayer.Category = "";
			if (!stopInProcess)
			{
				DisplayStop();
			}
		}

		void CanStopHandler(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		/// <summary>
		/// Decides whether Reset-and-Store can be enabled after a sentence or at the end of a list.
		/// </summary>
		bool IsCurrentListStorable { get { return LipReadStateControl.Instance.IsListStorable(currentListIndex); } }

		#endregion

		/// <summary>
		/// Copies the audiometer's current settings, sets both source A and source B to the
		/// material's streaming level, writes the settings back, and then refreshes the data
		/// handler's settings cache.
		/// </summary>
		public void SetStreamingLevel()
		{
			if (Audiometer == null || !Audiometer.Connected)
			{
				return;
			}

			IMeasurementSettings msOld;
			Audiometer.GetMeasurementSettings(out msOld);
			MeasurementSettings msNew = new MeasurementSettings(msOld);

			var currentLevel = (short)LipReadStateControl.Instance.LipReadSettings.StreamingLevel;

			MeasurementSettingsHelper.SetDeviceSourceAChanged(msNew, currentLevel);
			MeasurementSettingsHelper.SetDeviceSourceBChanged(msNew, currentLevel);

			OdsTrace.Instance.WriteVerbose("WpfLipReadView setting StreamingLevelA+B to: " + currentLevel);

			Audiometer.SetMeasurementSettings(msNew);
			LipReadDataHandler.Instance.SetMeasurementSettingsCache();
		}

		void SetupLipReadPlayer(string sourceFile)
		{
			// The player is created only when none exists, which covers the first use and any use
			// after the Closed handler has cleared the field.
			if (theLipReadPlayer == null)
			{
				theLipReadPlayer = CreatePlayer();
			}

			if (Configuration.LipReadViewOptions.DisplayVideo && !theLipReadPlayer.IsVisible)
			{
				// With video display on, the player window is shown without being activated, so
				// focus stays in this view.
				theLipReadPlayer.ShowActivated = false;
				theLipReadPlayer.Show();
			}

			if (!Configuration.LipReadViewOptions.DisplayVideo && theLipReadPlayer.IsVisible)
			{
				theLipReadPlayer.Hide();
			}

			// The source and category always come from the current position fields.
			theLipReadPlayer.SourceFile = new Uri(sourceFile);
			theLipReadPlayer.Category = LipReadStateControl.Instance.GetCategory(currentListIndex, currentSentenceId);
		}

		public void InitConfiguration()
		{
			// With no material selected, every button is disabled and the score control shows its
			// no-material state.
			if(!LIPreadMaterialHandler.Instance.IsMaterialSelected)
			{
				Display_No_Material();
				return;
			}
			try
			{
				int numberOfLists = LipReadStateControl.Instance.GetNumberOfLists();
				SetupListSelector(numberOfLists);
				SpeechMaterialLabel.Content = AudStringResources.SpeechMaterialColon + AudStringResources.Space + LipReadStateControl.Instance.LipReadSettings.Name;  
			}
			catch (Exception ex)
			{
				// Any failure while reading the lists disables play, and the exception message is
				// appended to the warning text.
				Display_No_Play_Possible();
				ShowLipReadWarning(ex);
			}
		}

		void ShowLipReadWarning(Exception e)
		{
			ExceptionHandler.ShowWarningDialog("Please don't use this string for anything", AudStringResources.LipReadLoadConfigurationFailure + e.Message, false);
		}

		void SetupListSelector(int numberOfLists)
		{
			// Items are added in list order, so a combo-box index equals the list index that is
			// stored in SelectedList.
			listSelector.Items.Clear();

			for (int i = 0; i < numberOfLists; i++)
			{
				var item = new ComboBoxItem();
				item.Content = LipReadStateControl.Instance.LipReadSettings.SentenceLists[i].Name;
				listSelector.Items.Add(item);
			}
			UpdateSelectedListFromConfig();
		}

		void DisplayReadyToPlay()
		{
			btPlay.IsEnabled = true;
			btReset.IsEnabled = false;
			btResetAndStore.IsEnabled = false;
			btStop.IsEnabled = false;
			listSelector.IsEnabled = true;
		}

		void DisplayPlay()
		{
			btPlay.IsEnabled = false;
			btReset.IsEnabled = true;
			btStop.IsEnabled = true;
			listSelector.IsEnabled = false;
		}

		void DisplayStop()
		{
			btPlay.IsEnabled = true;
			btStop.IsEnabled = false;
			// The list selector stays locked because the test is still underway after a stop;
			// Reset keeps its current state.
			listSelector.IsEnabled = false;
			MyScoreControl.DisplayStop();
		}

		void DisplayReadyToStore()
		{
			// Between sentences, Play stays enabled for the next one, while at the end of the list
			// (DisplayEndOfList) only Reset and Store remain.
			listSelector.IsEnabled = false;
			btResetAndStore.IsEnabled = IsCurrentListStorable;
			btReset.IsEnabled = true;
			btPlay.IsEnabled = true;
			btStop.IsEnabled = false;
		}
		void DisplayEndOfList()
		{
			listSelector.IsEnabled = false;
			btResetAndStore.IsEnabled = IsCurrentListStorable;
			btReset.IsEnabled = true;
			btPlay.IsEnabled = false;
			btStop.IsEnabled = false;
		}

		public void Display_No_Play_Possible()
		{
			btPlay.IsEnabled = false;
			btStop.IsEnabled = false;
			btReset.IsEnabled = false;
			btResetAndStore.IsEnabled = false;
			listSelector.IsEnabled = false;
		}

		public void Display_No_Material()
		{
			Display_No_Play_Possible();
			MyScoreControl.DisplayNoMaterial();
		}

		LipReadPlayer CreatePlayer()
		{
			// Wires Closed to clear the static field, MediaEnded to advance, and
			// RunningStateChanged to the deferred DisplayStop; the display mode is derived from
			// the video and trailer options.
			var player = new LipReadPlayer();
			player.Closed += lipReadPlayer_Closed;
			player.MediaEndedEvent += lipReadPlayer_MediaEnded;
			player.RunningStateChangedEvent += lipReadPlayer_RunningStateChanged;
			player.AudioRenderer = MyAudSoundControl.SoundDevice;
			player.LoadedBehaivour = WPFMediaKit.DirectShow.MediaPlayers.MediaState.Manual;
			player.UnLoadedBehaivour = WPFMediaKit.DirectShow.MediaPlayers.MediaState.Close;
			player.DisplayMode = BriteMex.Data.Audiogram_100.EnumUtil.GetDisplayModeFrom(Configuration.LipReadViewOptions.DisplayVideo, Configuration.LipReadViewOptions.Trailer);
			return player;
		}

		IAudSoundControl MyAudSoundControl
		{
			// The sound control is looked up by key on each access rather than being cached.
			get {return Audiometer.AudSoundControl.Instance("LIPread"); }
		}

		void lipReadPlayer_RunningStateChanged(object sender, EventArgs<Tuple<LipReadPlayer.RunningState, LipReadPlayer.RunningState>> e)
		{
			// Item1 holds the previous running state and Item2 holds the new one.
			var oldState = e.Value.Item1;
			var newState = e.Value.Item2;
			/// DisplayStop is necessary if we close the player BEFORE we have stopped it.
			if (oldState == LipReadPlayer.RunningState.WaitingToStop && newState == LipReadPlayer.RunningState.Stopped)
			{
				DisplayStop();
			}
		}

		void lipReadPlayer_MediaEnded(object sender, RoutedEventArgs e)
		{
			if (theLipReadPlayer == null)
			{
				return;
			}
			// The sentence that just ended becomes the scoring position, and its SNR is stored
			// before the position advances.
			scoringListId = currentListIndex;
			scoringSentenceId = currentSentenceId;
			SetSnr(currentListIndex, currentSentenceId);
			// GetNextFile advances currentListIndex and currentSentenceId by reference; a null or
			// empty result means the list is finished, and the player's source is then cleared.
			string nextFile = LipReadStateControl.Instance.GetNextFile(SelectedListIndex, ref currentListIndex, ref currentSentenceId);
			bool listFinished = string.IsNullOrEmpty(nextFile);
			theLipReadPlayer.SourceFile = listFinished ? null : new Uri(nextFile);
			MyScoreControl.PlayingSentence = Tuple.Create(currentListIndex, currentSentenceId, LineOfTextPlayState.Stopped);
			MyScoreControl.SetTopSentence(scoringListId, scoringSentenceId);
			MyScoreControl.SentenceLists.ShowScoreStates();
			if (listFinished)
			{
				DisplayEndOfList();
			}
			else
			{
				DisplayReadyToStore();
			}
			// Setting keeps IsATestUnderway true, so UpdateView still leaves the table and score
			// control alone between sentences.
			PlayState = MeasurementState.Setting;
			isCurrentPlayed = false;
			theLipReadPlayer.Category = "";
			onPlayStateChanged();
		}

		void SetSnr(int listIndex, int sentenceId)
		{
			IMeasurementSettings dcSettings; 
			Audiometer.GetMeasurementSettings(out dcSettings);
			// The SNR is read from the audiometer's settings at the moment the sentence ended.
			var snr = dcSettings.GetEffectiveSnr();
			MyScoreControl.SetSentenceSnr(listIndex, sentenceId, snr);
		}

		void lipReadPlayer_Closed(object sender, EventArgs e)
		{
			// Clearing the static field lets the next SetupLipReadPlayer create a fresh player.
			theLipReadPlayer = null;
		}

		#region Table and ScoreControl

		void table_CommentChanged(object sender, EventArgs<LipReadTableItem> e)
		{
			var data = LipReadDataHandler.Instance.GetDataFromTestDate(e.Value.TestDate);

			if (data == null)
			{
				return;
			}

			// The net effect is that a comment is written only when the stored and edited texts
			// differ, with null and empty counted as equal; unknown tests are ignored.
			if(string.IsNullOrEmpty(data.Comment) && string.IsNullOrEmpty(e.Value.Comments))
			{
				return;
			}

			if(string.IsNullOrEmpty(data.Comment) 
				|| string.IsNullOrEmpty(e.Value.Comments)
				|| data.Comment != e.Value.Comments)
			{
				LipReadDataHandler.Instance.UpdateComment(data.DateTime, e.Value.Comments, AudStringResources.CommentOnLipReadTest);
			}
		}

		void table_DeleteTestEvent(object sender, EventArgs<DateTime> e)
		{
			LipReadDataHandler.Instance.DeleteTest(e.Value);
		}

		void UpdateScoreControl(object sender, EventArgs e)
		{
			UpdateScoreControl();
		}

		void UpdateScoreControl()
		{
			// With no row selected, the score control is cleared; a row without stored data only
			// hides the score states.
			if (!MyTable.SelectedRowNumber.HasValue)
			{
				MyScoreControl.Clear();
				return;
			}

			var data = LipReadDataHandler.Instance.GetDataFromTestDate(MyTable.SelectedTableItem.TestDate);

			if (data == null)
			{
				MyScoreControl.SentenceLists.HideScoreStates();
				return;
			}
			MyScoreControl.SentenceLists = LineOfTextHelper.CreateSingleton(data);
			MyScoreControl.SentenceLists.ShowScoreStates();
		}

		#endregion

		/* Update controller
		 */
		public override void UpdateView(IAudioMeasurement audiogram)
		{
			// While a test is underway, the table and score control are left untouched so the
			// running sentence lists are not replaced.
			if (IsATestUnderway)
			{
				return;
			}

			MyTable.Update();
			UpdateScoreControl();

			// A null answer from the license check counts as the feature being disabled.
			bool logicLicense = AudService.Instance.FeatureLicenseCntrl.IsFeatureEnabled(BriteMex.License.ControledFeatures.ViewLIPreadPerformedTest) ?? false;

			// Play requires a selected material, a null or editable audiogram, and a connected,
			// controllable audiometer, in addition to the license.
			if (LIPreadMaterialHandler.Instance.IsMaterialSelected && (audiogram == null || audiogram.Editable)  && Audiometer != null &&  Audiometer.Connected && Audiometer.DeviceCapabilities.CanBeControlled && logicLicense)
			{
				DisplayReadyToPlay();
			}
			else
			{
				Display_No_Play_Possible();
			}
		}

		public override void Activate(bool activate)
		{
			// On deactivation, a live player persists its settings.
			if (!activate && theLipReadPlayer != null)
			{
				theLipReadPlayer.PersistSettings();
			}
		}

		#region NumberOf... events
		public event EventHandler NumberOfScoredWordsHasChanged;

		void OnNumberOfScoredWordsHasChanged(EventArgs e)
		{
			var handler = NumberOfScoredWordsHasChanged;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		void scoreControl_ScoreChangedEvent(object sender, EventArgs e)
		{
			OnNumberOfScoredWordsHasChanged(e);
		}

		public int NumberOfScorableWords
		{
			get { return MyScoreControl.SentenceLists.NumberOfScorableWords; }
		}

		public int NumberOfWordsCurrentlyScored
		{
			get { return MyScoreControl.SentenceLists.NumberOfCorrectWords; }
		}

		int NumberOfWordsPresentedToPatient
		{
			get { return MyScoreControl.SentenceLists.NumberOfIncorrectWords + MyScoreControl.SentenceLists.NumberOfCorrectWords; }
		}

		public string CurrentListName
		{
			get { return LipReadStateControl.Instance.LipReadSettings.SentenceLists[currentListIndex].Name; }
		}

		public int CurrentScorePercentage 
		{
			get
			{
				// Returning 0 when nothing has been scored avoids dividing by zero.
				if (NumberOfWordsPresentedToPatient == 0)
				{
					return 0;
				}
				// For example, 7 correct and 3 incorrect give 70; 1 correct of 8 gives 12.5, which
				// rounds away from zero to 13.
				return (int) Math.Round(((double)NumberOfWordsCurrentlyScored / NumberOfWordsPresentedToPatient * 100.0), MidpointRounding.AwayFromZero);
			}
		}

		#endregion

		void btReset_Click(object sender, RoutedEventArgs e)
		{
			PossiblyReset();
		}

		public void PossiblyReset()
		{
			if (!btReset.IsEnabled)
			{
				return;
			}

			// When there is nothing storable, the view resets without asking.
			if (!IsCurrentListStorable || !btResetAndStore.IsEnabled)
			{
				ClearAndReset();
				return;
			}

			// A playing sentence is stopped before the dialog opens.
			if (TheLipReadPlayerRunningState == LipReadPlayer.RunningState.Playing)
			{
				StopCommandHandler(this, null);
			}

			// The buttons are locked while the dialog is open and restored afterwards, whether the
			// user answers yes or no.
			Display_Waiting_For_User_Decision();
			var doReset = ShouldWeReset();

			RestoreButtonState();
			
			if(doReset)
			{
				ClearAndReset();
			}
		}

		bool ShouldWeReset()
		{
			var doReset = ButtonDialog.GetYesNoDialog_TwoLines_Warning(AudStringResources.LipReadReset, AudStringResources.ResetWarning1, AudStringResources.ResetWarning2 , this).JalvetroShowDialog();
			// A dialog result that is neither Yes nor No is logged and then thrown as an
			// ArgumentException.
			if(doReset == null)
			{
				OdsTrace.Instance.WriteErrorAndFail("WpfLipReadView.ShouldWeReset says: The dialog box returned neither Yes nor No!");
				throw new ArgumentException("WpfLipReadView.ShouldWeReset says: The dialog box returned neither Yes nor No!");
			}

			return (bool)doReset;
		}

		public void ClearAndReset()
		{
			MyScoreControl.Clear();
			Reset();
		}

		void Display_Waiting_For_User_Decision()
		{
			BackupButtonState();
			btStop.IsEnabled = false;
			btReset.IsEnabled = false;
			btResetAndStore.IsEnabled = false;
			listSelector.IsEnabled = false;
		}


		void BackupButtonState()
		{
			// The snapshot is consumed and cleared by RestoreButtonState, so each backup must be
			// followed by exactly one restore.
			buttonStateBackup = new LipReadViewButtonState(btPlay.IsEnabled, btStop.IsEnabled, btReset.IsEnabled, btResetAndStore.IsEnabled, listSelector.IsEnabled);
		}

		void RestoreButtonState()
		{
			btPlay.IsEnabled = buttonStateBackup.IsPlayEnabled ;
			listSelector.IsEnabled = buttonStateBackup.IsListSelectionEnabled;
			btStop.IsEnabled = buttonStateBackup.IsStopEnabled;
			btReset.IsEnabled = buttonStateBackup.IsResetEnabled;
			btResetAndStore.IsEnabled = buttonStateBackup.IsResetAndStoreEnabled;

			buttonStateBackup = null;
		}

		void btResetAndStore_Click(object sender, RoutedEventArgs e)
		{
			StoreAndReset();
		}

		public void PossiblyResetAndStore()
		{
			if (btResetAndStore.IsEnabled)
			{
				StoreAndReset();
			}
		}

		void StoreAndReset()
		{
			// The runtime flag and PlayState are cleared before storing; Reset clears them again
			// and raises PlayStateChanged.
			Configuration.RuntimeState.IsALipReadTestUnderway = false;
			PlayState = MeasurementState.Closed;

			// write
			var data = GetIncompleteTestData();
			// The connection flag is passed with the data to the store call.
			LipReadDataHandler.Instance.StoreTest(data, Audiometer.Connected);

			// reset	 
			Reset();
		}

		LipReadTestData GetIncompleteTestData()
		{
			var data = new LipReadTestData();
			// The score control's current sentence lists become the stored sentences, with the
			// current list's name and the display mode taken from the options.
			data.SentencesList = LineOfTextHelper.ConvertSingleton(MyScoreControl.SentenceLists);
			data.MaterialName = LipReadStateControl.Instance.LipReadSettings.Name;
			data.ListName = CurrentListName;
			data.DisplayMode = BriteMex.Data.Audiogram_100.EnumUtil.GetDisplayModeFrom(Configuration.LipReadViewOptions.DisplayVideo, Configuration.LipReadViewOptions.Trailer);
			data.Comment = string.Empty;

			// The test is stamped with the local time at storing, and its comment starts empty.
			data.DateTime = DateTime.Now;
			return data;
		}

		void Reset()
		{
			if (theLipReadPlayer != null)
			{
				// AllowClose is raised only for this Close call.
				theLipReadPlayer.AllowClose = true;
				theLipReadPlayer.Close();
			}
			// If the Closed handler has already cleared the field, this is skipped; otherwise
			// AllowClose is turned off again.
			if (theLipReadPlayer != null)
			{
				theLipReadPlayer.AllowClose = false;
			}

			DisplayReadyToPlay();
			Configuration.RuntimeState.IsALipReadTestUnderway = false;
			PlayState = MeasurementState.Closed;
			onPlayStateChanged();
		}

		/// <summary>
		/// The list selection lives in the configuration, not in the combo box.
		/// </summary>
		int SelectedListIndex { get { return Configuration.LipReadMeasurementSettings.SelectedList; } }

		public void UpdateSelectedListFromConfig()
		{
			// This flag keeps listSelector_SelectionChanged from writing the index back while the
			// configuration is being applied.
			updateFromConfig = true;
			if (Configuration != null && Configuration.LipReadMeasurementSettings != null)
			{
				// If the configured material cannot be selected, the configuration takes the name
				// of the handler's current material, if there is one.
				if (!LIPreadMaterialHandler.Instance.SetSelectedMaterial(Configuration.LipReadMeasurementSettings.SelectedMaterial))
				{
					if (LIPreadMaterialHandler.Instance.SelectedMaterial != null)
					{
						Configuration.LipReadMeasurementSettings.SelectedMaterial = LIPreadMaterialHandler.Instance.SelectedMaterial.Name;
					}
				}
				

				listSelector.SelectedIndex = Configuration.LipReadMeasurementSettings.SelectedList;
				
			}
			updateFromConfig = false;
		}

		void listSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// A negative index, as after Items.Clear, is ignored.
			if (listSelector.SelectedIndex < 0)
			{
				return;
			}

			if(!updateFromConfig && Configuration != null && Configuration.LipReadMeasurementSettings != null)
			{
				Configuration.LipReadMeasurementSettings.SelectedList = listSelector.SelectedIndex;
			}
		}

		void WpfLipReadView_LayoutUpdated(object sender, EventArgs e)
		{
			// The outer panel keeps a width of at least 700 and a maximum height of at least 200;
			// for example, a 900-wide view gives 890.
			OuterPanel.Width = Math.Max(700, ActualWidth - 10);
			OuterPanel.MaxHeight = Math.Max(200, ActualHeight);
			
			// The score control takes the width left after the table plus a 10 margin, never below
			// 0, and a maximum height 74 less than the view, never below 20.
			MyScoreControl.Width = Math.Max(0, OuterPanel.ActualWidth - (MyTable.ActualWidth + 10));
			MyScoreControl.MaxHeight = Math.Max(20, ActualHeight - 74);
		}

		void speechMaterialButton_MouseDown(object sender, MouseButtonEventArgs e)
		{
			var popup = PopupListBox.Create(speechMaterialButton, true, true);
			var lb = popup.ListBox;

			// Each material's key serves as both the shown text and the tag that is written to the
			// configuration.
			foreach (var mat in LIPreadMaterialHandler.Instance.Materials)
			{
				popup.AddListBoxItem(mat.Key, mat.Key, false);
			}
			popup.AddListBoxItem(AudStringResources.Cancel, null, true);

			if (popup.ShowDialog() == true)
			{
				var selectedItem = lb.SelectedItem as ListBoxItem;
				if (selectedItem == null)
				{
					return;
				}

				var matName = selectedItem.Tag as string;
				Configuration.LipReadMeasurementSettings.SelectedMaterial = matName;
			}
		}
		/// <summary>
		/// Static, so every instance of the view drives the same player.
		/// </summary>
		static LipReadPlayer theLipReadPlayer;
		bool isCurrentPlayed;
		int currentListIndex;
		/// <summary>
		/// Holds int.MinValue until a sentence ends, or until a jump is made away from a sentence
		/// that was still flagged as current.
		/// </summary>
		int scoringListId = int.MinValue;
		int scoringSentenceId = int.MinValue;
		int currentSentenceId;
		/// <summary>
		/// Holds a value only between Display_Waiting_For_User_Decision and RestoreButtonState.
		/// </summary>
		LipReadViewButtonState buttonStateBackup;
		/// <summary>
		/// Set only while UpdateSelectedListFromConfig applies the configuration to the combo box.
		/// </summary>
		bool updateFromConfig;
	}
}
