/*
 * A user control for choosing a sound source and a file or CD track, and for driving playback and
 * recording. User actions only raise requests (the *Change events). The private fields
 * soundSource, file, cdIndex, play, pause and record change when the owner writes the matching
 * properties back. Each write refills the lists or runs UpdateControls, which enables, hides and
 * labels the controls from those fields. The updating flag is set whenever the panel fills or
 * selects its own combo boxes and check boxes, so the change handlers raise nothing for those
 * changes. CompactMode hides the list rows and moves the transport row, time label and indicator
 * up by 80 pixels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.Plugin.Shared.Vsm.UI.ComponentTools;
using BriteMex.SoundUtility;
using StringResource = BriteMex.Plugin.Shared.Vsm.UI.Components.StringResource;

namespace BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents
{
	/// <summary>
	/// Signal panel of the VSM control panels: the sound source (file, CD, live input, recording),
	/// the file or CD track, the transport buttons (play/pause, stop, record), repeat, snapshot
	/// mode with its snapshot button, the remaining time and the signal indicator (VolumeView).
	/// User actions raise the *Change events; the player configuration answers by setting the
	/// properties back, which raises nothing.
	/// </summary>
	public class Signal : UserControl, ISignal
	{
		#region List items

		/// <summary>A sound file in the file list, shown by its name without extension.</summary>
		public class FileListBoxItem
		{
			private readonly string file;

			public FileListBoxItem(string file)
			{
				this.file = file;
			}

			/// <summary>The full path.</summary>
			public string File
			{
				get { return file; }
			}

			/// <summary>
			/// A list entry shows only the file name: the full path C:\s\a.wav is listed as "a".
			/// </summary>
			public override string ToString()
			{
				return Path.GetFileNameWithoutExtension(file);
			}
		}

		/// <summary>A level in a list, shown by its text.</summary>
		public class IntensityListBoxItem
		{
			private readonly string text;
			private readonly int intensity;

			public IntensityListBoxItem(string text, int intensity)
			{
				this.text = text;
				this.intensity = intensity;
			}

			public int Intensity
			{
				get { return intensity; }
			}

			public override string ToString()
			{
				return text;
			}
		}

		/// <summary>
		/// Source list entry; the source is kept with the item because the list index of each
		/// source changes with LiveEnabled.
		/// </summary>
		private class SourceItem
		{
			public readonly SoundSource Source;
			private readonly string text;

			public SourceItem(SoundSource source, string text)
			{
				Source = source;
				this.text = text;
			}

			public override string ToString()
			{
				return text;
			}
		}

		private class TrackItem
		{
			public readonly int Index;
			private readonly CdTrack track;

			public TrackItem(int index, CdTrack track)
			{
				Index = index;
				this.track = track;
			}

			public override string ToString()
			{
				// An unnamed track is shown as the track text plus its TrackIndex. The Length is
				// then added as minutes and seconds, so a named track of 3 min 5 s reads "Name
				// (03:05)".
				string name = string.IsNullOrEmpty(track.Name) ? StringResource.strTrack + " " + track.TrackIndex : track.Name;
				return string.Format("{0} ({1:mm\\:ss})", name, track.Length);
			}
		}

		#endregion

		#region Events

		public event EventHandler<EventArgs<bool>> PlayChange;
		public event EventHandler<EventArgs<bool>> PauseChange;
		public event EventHandler<EventArgs<bool>> RecordChange;
		public event EventHandler<EventArgs<bool>> RecordPauseChange;
		public event EventHandler<EventArgs<bool>> RepeatPlayingChange;
		public event EventHandler<EventArgs<bool>> SnapshotModeChange;
		public event EventHandler SnapshotClick;
		public event EventHandler<EventArgs<bool>> CheckBoxRepeatEnabledChanged;
		public event EventHandler<EventArgs<bool>> CheckBoxSnapshotModeEnabledChanged;
		public event EventHandler<EventArgs<bool>> ButtonSignalRecordingEnabledChanged;
		public event EventHandler<EventArgs<bool>> ButtonSignalPlayPauseEnabledChanged;
		/// <summary>Stop pressed; the value tells whether a recording was stopped.</summary>
		public event EventHandler<EventArgs<bool>> SignalStopButtonPressedPlayerStopped;
		/// <summary>Stop pressed while the player ran, before it is stopped; the value tells whether it was recording.</summary>
		public event EventHandler<EventArgs<bool>> SignalStopButtonPressedPlayerNotStopped;
		public event EventHandler<EventArgs<string>> SoundFileChange;
		/// <summary>Raised with SoundSourceSelectionEventArgs.</summary>
		public event EventHandler SoundSourceChange;
		/// <summary>Raised with CdDriveEventArgs.</summary>
		public event EventHandler CDDriveChange;
		/// <summary>Raised with CdTrackNoEventArgs.</summary>
		public event EventHandler CDTrackNoChange;
		public event EventHandler RefreshCdList;

		#endregion

		private ComboBox comboBoxSource;
		private ComboBox comboBoxTitle;
		private ComboBox comboBoxDrive;
		private Button buttonPlayPause;
		private Button buttonStop;
		private Button buttonRecord;
		private CheckBox checkBoxRepeat;
		private CheckBox checkBoxSnapshotMode;
		private Button buttonSnapshot;
		private Label labelTime;
		private Label labelTalkOver;
		private IndicatorTicks volumeView;
		private ToolTip toolTip;

		private SoundSource soundSource = SoundSource.File;
		private string file = string.Empty;
		private ICdContent cdContent;
		/// <summary>
		/// -1 means no track is chosen; FillTracks only selects it when it lies inside the track
		/// list.
		/// </summary>
		private int cdIndex = -1;
		private bool play;
		private bool pause;
		private bool record;
		private bool recordedFileExists;
		private bool playRecordEnabled;
		private bool playPauseBtnEnabled = true;
		private bool liveEnabled = true;
		private bool talkOver;
		private bool snapshotModeButtonVisible = true;
		private bool snapshotModeButtonEnabled = true;
		private bool signalIndicatorEnabled = true;
		private int signalIndicatorReferenceLevel;
		private TimeSpan timeCount = TimeSpan.Zero;
		private bool compactMode;
		private bool panelEnabled = true;
		// True while the panel sets its own controls, so their change handlers raise nothing.
		private bool updating;

		/// <summary>
		/// The height of the full layout, taken once in the constructor so CompactMode can restore
		/// it after shrinking.
		/// </summary>
		private int fullHeight;

		public Signal()
		{
			toolTip = new ToolTip();
			comboBoxSource = NewCombo(4);
			comboBoxTitle = NewCombo(30);
			comboBoxDrive = NewCombo(56);

			int y = 84;
			buttonPlayPause = NewButton(4, y);
			buttonStop = NewButton(40, y);
			buttonRecord = NewButton(76, y);
			labelTime = new Label { Location = new Point(116, y + 8), AutoSize = true, Text = FormatTime(TimeSpan.Zero) };
			Controls.Add(labelTime);

			y += 38;
			checkBoxRepeat = new CheckBox { Location = new Point(4, y), AutoSize = true, Text = StringResource.strRepeat };
			checkBoxSnapshotMode = new CheckBox { Location = new Point(90, y), AutoSize = true, Text = StringResource.strSnapshotMode };
			Controls.Add(checkBoxRepeat);
			Controls.Add(checkBoxSnapshotMode);

			y += 24;
			buttonSnapshot = new Button { Location = new Point(4, y), Size = new Size(80, 24), Text = StringResource.strSnapshot };
			labelTalkOver = new Label { Location = new Point(90, y + 4), AutoSize = true, Text = StringResource.strTalkOver, Visible = false };
			Controls.Add(buttonSnapshot);
			Controls.Add(labelTalkOver);

			y += 30;
			volumeView = new IndicatorTicks { Location = new Point(4, y), Size = new Size(166, 31), MarginTop = 14, LegendsVisible = true };
			volumeView.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
			Controls.Add(volumeView);

			Size = new Size(174, volumeView.Bottom + 4);
			fullHeight = Height;

			// The sources are filled before any handler is attached, so the first selection raises
			// no SoundSourceChange.
			FillSources();

			comboBoxSource.SelectedIndexChanged += new EventHandler(comboBoxSource_SelectedIndexChanged);
			comboBoxTitle.SelectedIndexChanged += new EventHandler(comboBoxTitle_SelectedIndexChanged);
			comboBoxTitle.DropDown += new EventHandler(comboBoxTitle_DropDown);
			comboBoxDrive.SelectedIndexChanged += new EventHandler(comboBoxDrive_SelectedIndexChanged);
			buttonPlayPause.Click += delegate { PlayPauseClick(); };
			buttonStop.Click += new EventHandler(buttonStop_Click);
			buttonRecord.Click += new EventHandler(buttonRecord_Click);
			checkBoxRepeat.CheckedChanged += new EventHandler(checkBoxRepeat_CheckedChanged);
			checkBoxRepeat.EnabledChanged += delegate { Raise(CheckBoxRepeatEnabledChanged, checkBoxRepeat.Enabled); };
			checkBoxSnapshotMode.CheckedChanged += new EventHandler(checkBoxSnapshotMode_CheckedChanged);
			checkBoxSnapshotMode.EnabledChanged += delegate { Raise(CheckBoxSnapshotModeEnabledChanged, checkBoxSnapshotMode.Enabled); };
			buttonSnapshot.Click += delegate { if (SnapshotClick != null) SnapshotClick(this, EventArgs.Empty); };
			buttonRecord.EnabledChanged += delegate { Raise(ButtonSignalRecordingEnabledChanged, buttonRecord.Enabled); };
			buttonPlayPause.EnabledChanged += delegate { Raise(ButtonSignalPlayPauseEnabledChanged, buttonPlayPause.Enabled); };

			// The enable state and tool tips start from the initial field values: file source,
			// stopped, with no recording.
			UpdateControls();
			UpdateToolTips();
		}

		private ComboBox NewCombo(int y)
		{
			ComboBox combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(4, y), Width = 166 };
			combo.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
			Controls.Add(combo);
			return combo;
		}

		private Button NewButton(int x, int y)
		{
			Button button = new Button { Location = new Point(x, y), Size = new Size(32, 32), FlatStyle = FlatStyle.Flat };
			Controls.Add(button);
			return button;
		}

		/// <summary>
		/// Uses TotalMinutes, so the minutes are not capped at 59: 75 s gives "01:15" and 65 min
		/// gives "65:00".
		/// </summary>
		private static string FormatTime(TimeSpan time)
		{
			return string.Format("{0:00}:{1:00}", (int)time.TotalMinutes, time.Seconds);
		}

		private void Raise(EventHandler<EventArgs<bool>> handler, bool value)
		{
			if (handler != null)
				handler(this, new EventArgs<bool>(value));
		}

		#region Sources

		/// <summary>The sources offered: file, CD, the live input while it is enabled, and the recording.</summary>
		private void FillSources()
		{
			// Items are added in the order File, CD, Live (only while liveEnabled), Record, so the
			// index of Record is 3 or 2.
			updating = true;
			comboBoxSource.Items.Clear();
			comboBoxSource.Items.Add(new SourceItem(SoundSource.File, StringResource.strSourceFile));
			comboBoxSource.Items.Add(new SourceItem(SoundSource.CD, StringResource.strSourceCd));
			if (liveEnabled)
				comboBoxSource.Items.Add(new SourceItem(SoundSource.Live, StringResource.strSourceLive));
			comboBoxSource.Items.Add(new SourceItem(SoundSource.Record, StringResource.strSourceRecording));
			// Selection is made by matching the Source value. If the current source is Live and
			// Live has been removed, nothing matches and the combo shows no selection.
			SelectSourceItem();
			updating = false;
		}

		private void SelectSourceItem()
		{
			// The previous flag value is restored rather than cleared, so this also works when
			// called from FillSources, which already holds updating.
			bool old = updating;
			updating = true;
			comboBoxSource.SelectedIndex = -1;
			for (int i = 0; i < comboBoxSource.Items.Count; i++)
				if (((SourceItem)comboBoxSource.Items[i]).Source == soundSource)
					comboBoxSource.SelectedIndex = i;
			updating = old;
		}

		private void RequestSource(SoundSource source)
		{
			if (SoundSourceChange != null)
				SoundSourceChange(this, new SoundSourceSelectionEventArgs(source));
			// The answer sets SoundSource; a refused change shows the old source again.
			SelectSourceItem();
		}

		private void comboBoxSource_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (updating || comboBoxSource.SelectedItem == null)
				return;
			SoundSource source = ((SourceItem)comboBoxSource.SelectedItem).Source;
			// Selecting the source already current does nothing. Otherwise the combo keeps the
			// user's pick only until RequestSource selects soundSource again.
			if (source != soundSource)
				RequestSource(source);
		}

		#endregion

		#region Titles (files and CD tracks)

		private void FillFiles()
		{
			updating = true;
			comboBoxTitle.Items.Clear();
			// An empty file leaves the list empty.
			if (!string.IsNullOrEmpty(file))
			{
				// The selected file and the files of the same kind beside it.
				List<string> files = new List<string>();
				// Lists every file in the folder of the current file that has its extension, so
				// a.wav brings in all *.wav beside it. If the folder is missing, only the file
				// itself is listed. It is added when absent, then the list is sorted
				// case-insensitively and the entry equal to the current path is selected.
				string dir = Path.GetDirectoryName(Path.GetFullPath(file));
				if (Directory.Exists(dir))
					foreach (string f in Directory.GetFiles(dir, "*" + Path.GetExtension(file)))
						files.Add(Path.GetFullPath(f));
				if (!files.Exists(f => string.Equals(f, Path.GetFullPath(file), StringComparison.OrdinalIgnoreCase)))
					files.Add(Path.GetFullPath(file));
				files.Sort(StringComparer.OrdinalIgnoreCase);
				foreach (string f in files)
				{
					int i = comboBoxTitle.Items.Add(new FileListBoxItem(f));
					if (string.Equals(f, Path.GetFullPath(file), StringComparison.OrdinalIgnoreCase))
						comboBoxTitle.SelectedIndex = i;
				}
			}
			updating = false;
		}

		private void FillTracks()
		{
			updating = true;
			comboBoxTitle.Items.Clear();
			if (cdContent != null)
				for (int i = 0; i < cdContent.TrackCount; i++)
					comboBoxTitle.Items.Add(new TrackItem(i, cdContent[i]));
			// An out-of-range cdIndex, such as 5 on a disc of 3 tracks, leaves no track selected.
			comboBoxTitle.SelectedIndex = cdIndex >= 0 && cdIndex < comboBoxTitle.Items.Count ? cdIndex : -1;
			updating = false;
		}

		private void FillTitles()
		{
			if (soundSource == SoundSource.CD)
				FillTracks();
			else
				FillFiles();
		}

		private void comboBoxTitle_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (updating || comboBoxTitle.SelectedItem == null)
				return;
			FileListBoxItem fileItem = comboBoxTitle.SelectedItem as FileListBoxItem;
			if (fileItem != null)
			{
				// The field is updated before the event is raised, so the File getter already
				// returns the chosen path inside handlers.
				file = fileItem.File;
				if (SoundFileChange != null)
					SoundFileChange(this, new EventArgs<string>(file));
				return;
			}
			TrackItem trackItem = comboBoxTitle.SelectedItem as TrackItem;
			if (trackItem != null)
			{
				cdIndex = trackItem.Index;
				if (CDTrackNoChange != null)
					CDTrackNoChange(this, new CdTrackNoEventArgs(cdIndex));
			}
		}

		private void comboBoxTitle_DropDown(object sender, EventArgs e)
		{
			// A disc may have been changed since the list was filled.
			if (soundSource == SoundSource.CD && RefreshCdList != null)
				RefreshCdList(this, EventArgs.Empty);
		}

		public void SetAvailableCDDrives(char[] drives)
		{
			updating = true;
			// The current drive letter is remembered so it stays selected after the refill; '\0'
			// stands for none. For example, with E chosen and new drives D and E, E stays
			// selected; with D and F, the first entry D is selected. The updating flag means no
			// CDDriveChange is raised either way.
			char current = comboBoxDrive.SelectedItem is char ? (char)comboBoxDrive.SelectedItem : '\0';
			comboBoxDrive.Items.Clear();
			if (drives != null)
				foreach (char drive in drives)
				{
					int i = comboBoxDrive.Items.Add(drive);
					if (drive == current)
						comboBoxDrive.SelectedIndex = i;
				}
			if (comboBoxDrive.SelectedIndex < 0 && comboBoxDrive.Items.Count > 0)
				comboBoxDrive.SelectedIndex = 0;
			updating = false;
		}

		private void comboBoxDrive_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (updating || !(comboBoxDrive.SelectedItem is char))
				return;
			if (CDDriveChange != null)
				CDDriveChange(this, new CdDriveEventArgs((char)comboBoxDrive.SelectedItem));
		}

		#endregion

		#region Transport

		/// <summary>
		/// The play/pause button (also F5 and the media play key): while recording it pauses or
		/// resumes the recording, while playing it pauses or resumes playing, else it starts playing.
		/// </summary>
		public void PlayPauseClick()
		{
			// Proceeds when the button is enabled, or while recording with the record button
			// enabled.
			if (!buttonPlayPause.Enabled && !(record && buttonRecord.Enabled))
				return;
			// Recording takes precedence over playing. The event carries the pause state
			// requested, the reverse of the current one, and the owner answers through the Pause
			// or Record setters.
			if (record)
				Raise(RecordPauseChange, !pause);
			else if (play)
				Raise(PauseChange, !pause);
			else
				Raise(PlayChange, true);
		}

		private void buttonStop_Click(object sender, EventArgs e)
		{
			// Captured first, because handlers of the events below may already change record
			// through the Record setter.
			bool wasRecording = record;
			if (play || record)
			{
				// Order matters here. The not-stopped notice comes first, then the stop request,
				// and the stopped notice is raised last, even when nothing was running.
				Raise(SignalStopButtonPressedPlayerNotStopped, wasRecording);
				if (wasRecording)
					Raise(RecordChange, false);
				else
					Raise(PlayChange, false);
			}
			Raise(SignalStopButtonPressedPlayerStopped, wasRecording);
		}

		private void buttonRecord_Click(object sender, EventArgs e)
		{
			Raise(RecordChange, !record);
		}

		/// <summary>The next file or CD track (media key).</summary>
		public void NextItemClick()
		{
			StepTitle(1);
		}

		/// <summary>The previous file or CD track (media key).</summary>
		public void PreviousItemClick()
		{
			StepTitle(-1);
		}

		private void StepTitle(int step)
		{
			if (!panelEnabled || !comboBoxTitle.Enabled || comboBoxTitle.Items.Count == 0)
				return;
			// The selection wraps around. With 4 titles, stepping back from index 0 goes to 3 and
			// stepping forward from 3 goes to 0. From no selection (-1), step +1 gives 0. Setting
			// SelectedIndex then raises SoundFileChange or CDTrackNoChange through
			// comboBoxTitle_SelectedIndexChanged.
			int index = comboBoxTitle.SelectedIndex + step;
			if (index < 0)
				index = comboBoxTitle.Items.Count - 1;
			else if (index >= comboBoxTitle.Items.Count)
				index = 0;
			comboBoxTitle.SelectedIndex = index;
		}

		/// <summary>The next sound source in the list (media select key).</summary>
		public void NextSourceClick()
		{
			if (!panelEnabled || !comboBoxSource.Enabled || comboBoxSource.Items.Count == 0)
				return;
			// Wraps with the modulo: with 4 sources and index 3 selected, the next is 0, and from
			// no selection (-1) it is 0.
			int index = (comboBoxSource.SelectedIndex + 1) % comboBoxSource.Items.Count;
			RequestSource(((SourceItem)comboBoxSource.Items[index]).Source);
		}

		private void checkBoxRepeat_CheckedChanged(object sender, EventArgs e)
		{
			if (!updating)
				Raise(RepeatPlayingChange, checkBoxRepeat.Checked);
		}

		private void checkBoxSnapshotMode_CheckedChanged(object sender, EventArgs e)
		{
			if (updating)
				return;
			// The controls are updated before the event, so the snapshot button already shows or
			// hides when subscribers run.
			UpdateControls();
			Raise(SnapshotModeChange, checkBoxSnapshotMode.Checked);
		}

		#endregion

		/// <summary>
		/// Enables the controls for the current source and state: the source and title can only
		/// change while stopped; recording needs a recordable source; the recording can be played
		/// back only when one exists; repeat does not apply to the live input or while recording.
		/// </summary>
		private void UpdateControls()
		{
			bool running = play || record;
			bool isRecordSource = soundSource == SoundSource.Live || soundSource == SoundSource.Record;
			comboBoxSource.Enabled = !running;
			comboBoxTitle.Enabled = !running && (soundSource == SoundSource.File || soundSource == SoundSource.CD);
			comboBoxDrive.Visible = soundSource == SoundSource.CD && !compactMode;

			// Play/pause is offered for the Record source only when a recording exists, and never
			// as a new start while recording. It is still enabled during recording, where it
			// pauses the recording. For example, the Record source with no recording and stopped
			// disables it.
			bool playPause = playPauseBtnEnabled && (soundSource != SoundSource.Record || recordedFileExists) && !record;
			buttonPlayPause.Enabled = playPause || record;
			// Record is offered only for the Live and Record sources, when PlayRecordEnabled is
			// set and nothing is playing.
			buttonRecord.Enabled = playRecordEnabled && isRecordSource && !play;
			buttonStop.Enabled = running;
			checkBoxRepeat.Enabled = !record && soundSource != SoundSource.Live && (soundSource != SoundSource.Record || recordedFileExists);
			checkBoxSnapshotMode.Visible = snapshotModeButtonVisible && !compactMode;
			checkBoxSnapshotMode.Enabled = snapshotModeButtonEnabled && !running;
			buttonSnapshot.Visible = snapshotModeButtonVisible && checkBoxSnapshotMode.Checked && !compactMode;
			// Snapshots can only be taken while playing and not paused.
			buttonSnapshot.Enabled = play && !pause;

			// The button shows the pause sign while playing or recording unpaused, and the play
			// sign otherwise.
			buttonPlayPause.Text = play && !pause || record && !pause ? "||" : ">";
			buttonStop.Text = "[]";
			buttonRecord.Text = "O";
			buttonRecord.BackColor = record ? Color.LightCoral : SystemColors.Control;
			labelTalkOver.Visible = talkOver;
			volumeView.Enabled = signalIndicatorEnabled;
		}

		/// <summary>Tool tips of the buttons for the current state (the keys are named in the on-top window).</summary>
		public void UpdateToolTips()
		{
			// Key names are added to tool tips only in compact mode; the record button never names
			// one.
			bool onTop = compactMode;
			string playText = play && !pause || record && !pause ? StringResource.strPause : StringResource.strPlay;
			toolTip.SetToolTip(buttonPlayPause, onTop ? playText + " (F5)" : playText);
			toolTip.SetToolTip(buttonStop, onTop ? StringResource.strStop + " (Esc)" : StringResource.strStop);
			toolTip.SetToolTip(buttonRecord, StringResource.strRecord);
			toolTip.SetToolTip(buttonSnapshot, onTop ? StringResource.strSnapshot + " (F6)" : StringResource.strSnapshot);
		}

		#region Properties

		public bool PanelEnabled
		{
			get { return panelEnabled; }
			set
			{
				panelEnabled = value;
				// The flag is stored separately from Enabled so StepTitle and NextSourceClick can
				// check it.
				Enabled = value;
			}
		}

		public SoundSource SoundSource
		{
			get { return soundSource; }
			set
			{
				// The field is set first, because SelectSourceItem, FillTitles and UpdateControls
				// all read it: the list selection, then the title list for the new source, then
				// the enable state.
				soundSource = value;
				SelectSourceItem();
				FillTitles();
				UpdateControls();
			}
		}

		public string File
		{
			get { return file; }
			set
			{
				// Null is stored as an empty string. The file list is refilled only for non-CD
				// sources, because the CD source uses the same combo for tracks.
				file = value ?? string.Empty;
				if (soundSource != SoundSource.CD)
					FillFiles();
			}
		}

		public ICdContent CdContent
		{
			get { return cdContent; }
			set
			{
				cdContent = value;
				if (soundSource == SoundSource.CD)
					FillTracks();
			}
		}

		public int CdIndex
		{
			get { return cdIndex; }
			set
			{
				cdIndex = value;
				if (soundSource == SoundSource.CD)
					FillTracks();
			}
		}

		public bool Play
		{
			get { return play; }
			set
			{
				play = value;
				// Playing stopped or started anew: no pause is left.
				pause = false;
				UpdateControls();
				UpdateToolTips();
			}
		}

		public bool Pause
		{
			get { return pause; }
			set
			{
				pause = value;
				UpdateControls();
				UpdateToolTips();
			}
		}

		public bool Record
		{
			get { return record; }
			set
			{
				record = value;
				pause = false;
				UpdateControls();
				UpdateToolTips();
			}
		}

		public bool RepeatPlaying
		{
			get { return checkBoxRepeat.Checked; }
			set
			{
				// The flag keeps this set from raising RepeatPlayingChange.
				updating = true;
				checkBoxRepeat.Checked = value;
				updating = false;
			}
		}

		public bool RepeatPlayingButtonEnabled
		{
			get { return checkBoxRepeat.Enabled; }
		}

		/// <summary>Whether a recording exists to be played back from the recording source.</summary>
		public bool RecordedFileExists
		{
			get { return recordedFileExists; }
			set { recordedFileExists = value; UpdateControls(); }
		}

		/// <summary>Whether the current source can be recorded.</summary>
		public bool PlayRecordEnabled
		{
			get { return playRecordEnabled; }
			set { playRecordEnabled = value; UpdateControls(); }
		}

		public bool PlayPauseBtnEnabled
		{
			// Returns the button's actual state, which UpdateControls derives from this value
			// together with the source, the recording and whether a recording exists. It can
			// therefore differ from the value last set.
			get { return buttonPlayPause.Enabled; }
			set { playPauseBtnEnabled = value; UpdateControls(); }
		}

		public bool RecordBtnEnabled
		{
			get { return buttonRecord.Enabled; }
		}

		/// <summary>Whether the live input is offered as a source.</summary>
		public bool LiveEnabled
		{
			get { return liveEnabled; }
			set
			{
				// A repeated value is ignored, so the source list is refilled only on a real
				// change.
				if (liveEnabled == value)
					return;
				liveEnabled = value;
				FillSources();
			}
		}

		public bool TalkOver
		{
			get { return talkOver; }
			set { talkOver = value; UpdateControls(); }
		}

		public bool SnapshotMode
		{
			get { return checkBoxSnapshotMode.Checked; }
			set
			{
				updating = true;
				checkBoxSnapshotMode.Checked = value;
				updating = false;
				// The snapshot button's visibility depends on the check, so the controls are
				// updated after the silent set.
				UpdateControls();
			}
		}

		public bool SnapshotModeButtonVisible
		{
			get { return snapshotModeButtonVisible; }
			set { snapshotModeButtonVisible = value; UpdateControls(); }
		}

		public bool SnapshotModeButtonEnabled
		{
			// Returns the check box state, which is also false while playing or recording,
			// whatever value was set.
			get { return checkBoxSnapshotMode.Enabled; }
			set { snapshotModeButtonEnabled = value; UpdateControls(); }
		}

		/// <summary>Whether the indicator shows the signal; while off it stays at its minimum.</summary>
		public bool SignalIndicatorEnabled
		{
			get { return signalIndicatorEnabled; }
			set
			{
				signalIndicatorEnabled = value;
				// The indicator is reset only when turned off; VUMeterValue is ignored while off,
				// so it stays at the minimum.
				if (!value)
					volumeView.Value = volumeView.Minimum;
				UpdateControls();
			}
		}

		public int SignalIndicatorReferenceLevel
		{
			get { return signalIndicatorReferenceLevel; }
			set
			{
				signalIndicatorReferenceLevel = value;
				volumeView.WarningThresholdValue = value;
			}
		}

		public float VUMeterValue
		{
			get { return volumeView.Value; }
			set
			{
				if (signalIndicatorEnabled)
					volumeView.Value = value;
			}
		}

		/// <summary>The time shown (remaining time of the file or track).</summary>
		public TimeSpan TimeCount
		{
			get { return timeCount; }
			set
			{
				timeCount = value;
				labelTime.Text = FormatTime(value);
			}
		}

		public IndicatorTicks VolumeView
		{
			get { return volumeView; }
		}

		/// <summary>
		/// The on-top window's form: only the transport row, the time and the indicator.
		/// </summary>
		public bool CompactMode
		{
			get { return compactMode; }
			set
			{
				if (compactMode == value)
					return;
				compactMode = value;
				SuspendLayout();
				// The drive combo and the snapshot-mode check box are hidden by UpdateControls,
				// which also reads compactMode.
				comboBoxSource.Visible = comboBoxTitle.Visible = checkBoxRepeat.Visible = !value;
				foreach (Control c in new Control[] { buttonPlayPause, buttonStop, buttonRecord, labelTime, buttonSnapshot, labelTalkOver, volumeView })
					c.Top += value ? -80 : 80;
				UpdateControls();
				// The height shrinks by the same 80 pixels, measured from the saved fullHeight so
				// repeated toggles do not drift.
				Height = value ? fullHeight - 80 : fullHeight;
				ResumeLayout(true);
			}
		}

		#endregion
	}
}
