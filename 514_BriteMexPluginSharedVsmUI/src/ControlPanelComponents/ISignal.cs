using System;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.Plugin.Shared.Vsm.UI.ComponentTools;
using BriteMex.SoundUtility;

namespace BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents
{
	/// <summary>
	/// The signal part of a VSM control panel (sound source, file or CD track, play, pause,
	/// record, repeat, snapshot mode and the signal indicator), as the player configuration (526)
	/// drives it. Setting a property from code raises none of the panel's change events.
	/// </summary>
	public interface ISignal
	{
		bool PanelEnabled { get; set; }

		SoundSource SoundSource { get; set; }

		/// <summary>The selected sound file (full path).</summary>
		string File { get; set; }

		ICdContent CdContent { get; set; }

		/// <summary>The selected track (0 for the first audio track).</summary>
		int CdIndex { get; set; }

		void SetAvailableCDDrives(char[] drives);

		bool Play { get; set; }

		bool Pause { get; set; }

		bool Record { get; set; }

		bool RepeatPlaying { get; set; }

		bool RepeatPlayingButtonEnabled { get; }

		bool RecordedFileExists { get; set; }

		bool PlayRecordEnabled { get; set; }

		bool PlayPauseBtnEnabled { get; set; }

		bool RecordBtnEnabled { get; }

		bool LiveEnabled { get; set; }

		bool TalkOver { get; set; }

		bool SnapshotMode { get; set; }

		bool SnapshotModeButtonVisible { get; set; }

		bool SnapshotModeButtonEnabled { get; set; }

		bool SignalIndicatorEnabled { get; set; }

		/// <summary>The level (in the indicator's units) where the indicator's warning begins.</summary>
		int SignalIndicatorReferenceLevel { get; set; }

		float VUMeterValue { get; set; }

		TimeSpan TimeCount { get; set; }

		IndicatorTicks VolumeView { get; }

		bool CompactMode { get; set; }

		void UpdateToolTips();

		void PlayPauseClick();

		void NextItemClick();

		void PreviousItemClick();

		void NextSourceClick();
	}
}
