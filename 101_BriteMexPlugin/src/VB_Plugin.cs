using System;

namespace BriteMex.Plugin
{
	/// <summary><p>LeftRightBoth identifies which ear(s) are currently relevant for calculating TEOAE noise margin:</p><ul>
	/// <li>Left</li>
	/// <li>Right</li>
	/// <li>Both (both ears have been tested, irrespective of which ear is displayed on the screen).</li>
	/// </ul>
	/// <p>Normally this is the same as the displayed ear. </p>
	/// <p>Normally this is the same as the displayed ear. However if we are in "BiTest" mode and both ears have been tested we should calculate for both ears.</p>
	/// </summary>
	public enum LeftRightBoth
	{
		/// <summary>
		/// The explicit values let a stored or exchanged integer map back to the same ear, so keep
		/// them unchanged when adding members.
		/// </summary>
		Left = 0, Right = 1, Both = 2,
	}
}

namespace BriteMex.Plugin
{
	public enum MeasuredAmbientNoiseStatus { BelowNoiseFloor, Valid,
        // Names 423 uses (other version)
        AboveExif = Valid, BelowExif = BelowNoiseFloor,
        // The REM service interface's (489) names: above (valid) and below the threshold of hearing (noise floor)
        AboveThresholdOfHearing = Valid,
        BelowThresholdOfHearing = BelowNoiseFloor,
    }
}

namespace BriteMex.Plugin
{
	public enum NoahLaunchMode { Normal, IMCServer, NoahLaunchModeAll, GUI = Normal, Background = IMCServer }
}

namespace BriteMex.Plugin
{
	public enum NoahMainVersion
	{
		Undefined, Noah3, Noah4, OTObase, Noah5, None, Wec, CIS4, Noah_2_0, NoahZoran, NoahIpod,
		// The names other kernel versions use for the same values.
		Undef = Undefined, NoAHUndefined = Undefined, NoAH3 = Noah3, NoAH4 = Noah4, NoAH5 = Noah5
	}
}

namespace BriteMex.Plugin
{
	/// <summary>
	/// Summary description for PluginId.
	/// </summary>
	public enum NotificationId
	{
		/// <summary>
		/// In the situation where there is no Noah3 TestPage or Noah4 TaskPane (only Oae)
		/// </summary>
		NoTaskPane,
		/// <summary>
		/// In the situation where at least one Noah3 TestPage or Noah4 TaskPane is available
		/// </summary>
		SomeTaskPane,
		/// <summary>
		/// Sent after the Test Selector has been opened
		/// </summary>
		TestSelectorIsOpen,
		/// <summary>
		/// Sent after the Test Selector has been closed
		/// </summary>
		TestSelectorIsClosed,
		/// <summary>
		/// Tests for OAE are locked
		/// </summary>
		UserTestsAreLocked,
		/// <summary>
		/// Tests for OAE are unlocked
		/// </summary>
		UserTestsAreUnlocked,
		UserTest_Disable_LockOpen,
		UserTest_Enable_LockOpen,
		/// <summary>The kernel's names for the user-test lock notifications.</summary>
		VerdictLocked = UserTestsAreLocked,
		VerdictUnlocked = UserTestsAreUnlocked,
		/// <summary>The kernel window's task pane content was hidden or shown.</summary>
		TaskPaneContentHidden = UserTest_Enable_LockOpen + 1,
		TaskPaneContentVisible,
		// Names 433 uses (other version): the lock and task-pane notifications and the test selector opened/closed;
		// the others have no counterpart
		Locked = UserTestsAreLocked, Unlocked = UserTestsAreUnlocked, TaskPaneHidden = TaskPaneContentHidden, TaskPaneShown = TaskPaneContentVisible,
		ShowTestSelector = TestSelectorIsOpen, OpenTestSelectorPanel = TestSelectorIsOpen, TestSelectorDialogOpened = TestSelectorIsOpen,
		CloseTestSelector = TestSelectorIsClosed, CloseTestSelectorPanel = TestSelectorIsClosed, TestSelectorDialogClosed = TestSelectorIsClosed,
		HideTestSelector = 22687, BecameE4Handset = 22688, ContextMenuClosed = 22689, SearcherAbortedPanel = 22690, AudiometerMeasurementStopped = 22691, DialogOpened = 22692, DialogClosed = 22693,
		// The REM service interface's (489) names: the known-devices notification (the id it sends the known devices under, 9652)
		PmmKnownDevices = 9652,
	}
}

namespace BriteMex.Plugin
{
	/// <summary>
	/// Types of options (RegistryPath) reserved for plugins that cannot derive classes from base classes (Noah3TestPage etc).
	/// </summary>
	public struct OptionsTypePrefix
	{
		/// <summary>
		/// An empty prefix means view options keys carry no prefix and so share the root path with
		/// anything else that has none.
		/// </summary>
		public const string ViewOptions = "";
		/// <summary>
		/// The prefixes tell option types apart inside one registry path, so each must stay
		/// distinct and a change leaves earlier settings unread.
		/// </summary>
		public const string MeasurementSettings = "MeasSettings";
		public const string Configuration = "Config.";
		public const string SharedKernelConfiguration = "SharedKernelConfiguration";
		public const string Kernel = "ZalriVio";
	}
}

namespace BriteMex.Plugin
{
	/// <summary>
	/// Summary description for PlayDirection.
	/// </summary>
	public enum PlayDirection
	{
		/// <summary>
		/// Forward
		/// </summary>
		Execute,
		/// <summary>
		/// Rollback
		/// </summary>
		Rollback
	}
}

namespace BriteMex.Plugin
{
	/// <summary>Plugins can communicate with each other via casting a job to: IMessageJob, IQuestion or a specific EXE (i.e. Immittance etc). These are some known job owner PluginIds.</summary>
	public enum PluginId : short
	{
		/// <summary>
		/// PluginId is backed by short, so any new id must fit in 16 bits; Undefined stays 0 so a
		/// default value never names a real module.
		/// </summary>
		Undefined = 0,
		Immitance = 1,
		VisibleSpeech = 2,
		Audiometry = 3,
		REM = 4,
		HIT = 5,
		VideoOtoscopy = 6,
		OAE = 7,
		Questionnaire = 8,
		/// <summary>
		/// Immittance2 takes the next value after Questionnaire, so it is 9; inserting a member
		/// above it would silently renumber it.
		/// </summary>
		Immittance2,
		GenericQuestionnairePlugin = Questionnaire,
	}
}

namespace BriteMex.Plugin
{
	/// <summary>
	/// Derived from 'PluginId' but casted to (int).
	/// <para>Needed for task pane client description usage.</para>
	/// </summary>
	public static class PluginNumber
	{
		/// <summary>
		/// These numbers are separate constants and do not equal the PluginId values, so a change
		/// here is not picked up by PluginId.
		/// </summary>
		public const int Aud = 9653;
		public const int Questionnaire = 9659;
		public const int VideoOtoscopy = 9657;
		public const int REM = 9654;
		public const int Immittance2 = 9660;
	}
}

namespace BriteMex.Plugin
{
	public enum Question
	{
		MayIChangeRouting,
		IsEarChangeAllowed,
		IsEarIndepdenceKeptWhenSwitching,
	}
}

namespace BriteMex.Plugin
{
	/// <summary>
	/// Summary description for SharedKernelConfigurationId.
	/// </summary>
	public enum SharedKernelConfigurationId
	{
		Undefined, SeverityOverlay,
		/// <summary>The severity overlay's data changed (the same configuration item).</summary>
		SeverityOverlayData = SeverityOverlay
	}
}

namespace BriteMex.Plugin
{
	public interface ISharedKernelConfiguration
	{
		#region Properties
		ISeverityOverlay SeverityOverlay { get; }
		#endregion

		#region Events
		event EventHandler<EventArgs<SharedKernelConfigurationId>> ConfigurationChanged;
		#endregion
	}
}

namespace BriteMex.Plugin
{
	/// <summary>
	/// Undefined is -1 so that protocol numbers can match their zero-based integer values.
	/// </summary>
	public enum TOCProtocol { Undefined = -1, protocol_0 = 0, protocol_1 = 1, protocol_2 = 2, Unknown = Undefined,
		// The REM service interface's (489) name of the IMC2 protocol (no counterpart)
		IMC2 = 53248 }
}

namespace BriteMex.Plugin
{
	public enum TOCResult
	{
		/// <summary>
		/// Result codes start at 1 and skip 2, so the values must keep matching the numbers used by
		/// the remote side.
		/// </summary>
		ocer_OK = 1,
		ocer_Running = 3,
		ocer_NotSupported = 4,
		ocer_Communication = 5,
		ocer_Other = 6,
		// Names the IMC command handler (486) uses
		Ok = ocer_OK,
		Success = ocer_OK,
		PendingCommand = ocer_Running,
		UnsupportedSignalType = ocer_NotSupported,
		InvalidParameter = ocer_NotSupported,
		Error = ocer_Other,
		DontShowAgain = 40960,
		// Names the IMC2 command handler (487) uses
		MeasurementInProgress = ocer_Running
	}
}

namespace BriteMex.Plugin
{
	public enum TOCmdNo
	{
		/// <summary>
		/// Command numbers are part of the remote protocol and must not be renumbered.
		/// </summary>
		oc_SetProtocolNo = 1,
		oc_ShowModule = 2,
		SetTOCProtocol = oc_SetProtocolNo,
	}
}

namespace BriteMex.Plugin
{
	public enum TrayModeType
	{
		Undefined, AuditBasePanel, None, Gentle, UI, ExternalSave, NoahPlugin, DockledTool,
		// The command line switch /AuditBase starts the ChargeIt tray mode: the AuditBase panel's, which the remote
		// audiometer (545) asks for.
		ChargeIt = AuditBasePanel, AuditBase = ChargeIt,
        // Name 423 uses (other version): the tray mode in which the remote client gets the control panel's keys
        SilentMode = AuditBasePanel,
        // Name 432 uses (other version): the talk-forward window is hidden while in the tray, as in DockledTool (402)
        ShowTrayIcon = DockledTool
    }
}

namespace BriteMex.Plugin
{
	public enum Visibility { NotSpecified, Visible, Hidden, Hide = Hidden, Show = Visible, AsInitial = NotSpecified,
		// names the REM test tabs (477) use
		Shown = Visible, NotDefined = NotSpecified }
}

namespace BriteMex.Plugin
{
	public enum YesNo { Yes, No,
		// The old immittance test modalities' (443) answer to no question
		None = 37892 }
}
