/*
 * Builds a fixed menu tree in code, in three stages: it creates every item with its caption,
 * attaches each submenu's items to their parent in display order, and then marks the six top-level
 * items for merging and wraps them in one context menu. All items are public fields, and the owner
 * attaches Click handlers and changes item states on them directly, so renaming or removing a
 * field breaks the code that uses it. The context menu is the only object this component disposes
 * explicitly.
 */
namespace BriteMex.Plugin.Shared.Vsm.UI.Components
{
using System;
using System.ComponentModel;
using System.Windows.Forms;

    /// <summary>
    /// The menu of the speech map test modality. Its context menu is handed to the host as the
    /// modality's Menu, which merges the top items (File, Edit, View, Measurement, Tools, Help)
    /// into its main menu by name (MergeType MergeItems); the speech map subscribes to the items'
    /// Click events and sets their Checked/Enabled/Visible states.
    /// </summary>
    public class MergeMenu : Component
	{
		/// <summary>
		/// Root of the tree. Its only direct children are the six top-level items listed at the end
		/// of the constructor.
		/// </summary>
		public ContextMenu speechMappingContextMenu;
		/// <summary>
		/// Children of the File item, in display order.
		/// </summary>
		public MenuItem speechMappingMnuFileNewSpeechMap;
		public MenuItem speechMappingMnuFileNewSpeechMapLeft;
		public MenuItem speechMappingMnuFileNewSpeechMapRight;
		/// <summary>
		/// Children of the Edit item.
		/// </summary>
		public MenuItem speechMappingMnuEditDeleteSelectedCurve;
		public MenuItem speechMappingMnuEditDeleteAllCurves;
		/// <summary>
		/// Children of the View item, in display order. The three separator fields are items whose
		/// caption is a dash, and they carry no command.
		/// </summary>
		public MenuItem speechMappingMnuViewHL;
		public MenuItem speechMappingMnuViewSPL;
		public MenuItem speechMappingMnuViewSeparator1;
		public MenuItem speechMappingMnuViewLeft;
		public MenuItem speechMappingMnuViewRight;
		public MenuItem speechMappingMnuViewLeftRight;
		public MenuItem speechMappingMnuViewSeparator2;
		/// <summary>
		/// A submenu nested inside View. Its children are the fields from ViewOverlaysPictures
		/// through ViewOverlaysDefault.
		/// </summary>
		public MenuItem speechMappingMnuViewOverlays;
		public MenuItem speechMappingMnuViewShowText;
		public MenuItem speechMappingMnuViewLegends;
		public MenuItem speechMappingMnuViewSeparator3;
		public MenuItem speechMappingMnuViewOnTopWindow;
		public MenuItem speechMappingMnuViewOverlaysPictures;
		public MenuItem speechMappingMnuViewOverlaysSpeechBanana;
		public MenuItem speechMappingMnuViewOverlaysSpeechLetters;
		public MenuItem speechMappingMnuViewOverlaysSeverity;
		public MenuItem speechMappingMnuViewOverlaysNormalAudiogram;
		public MenuItem speechMappingMnuViewOverlaysUnusableArea;
		public MenuItem speechMappingMnuViewOverlaysPersonalSpeechBanana;
		public MenuItem speechMappingMnuViewOverlaysVisibleSpeech;
		/// <summary>
		/// Separates Default from the overlay items above it.
		/// </summary>
		public MenuItem speechMappingMnuViewOverlaysSeparator1;
		public MenuItem speechMappingMnuViewOverlaysDefault;
		/// <summary>
		/// Children of the Measurement item, in display order. The four separator fields split the
		/// list into five groups.
		/// </summary>
		public MenuItem speechMappingMnuMeasurementStart;
		public MenuItem speechMappingMnuMeasurementStop;
		public MenuItem speechMappingMnuMeasurementRecord;
		public MenuItem speechMappingMnuMeasurementRepeat;
		public MenuItem speechMappingMnuMeasurementSeparator1;
		public MenuItem speechMappingMnuMeasurementSnapshot;
		public MenuItem speechMappingMnuMeasurementSnapshotMode;
		public MenuItem speechMappingMnuMeasurementSimulate;
		public MenuItem speechMappingMnuMeasurementResetPeakHold;
		public MenuItem speechMappingMnuMeasurementClearAllCurves;
		public MenuItem speechMappingMnuMeasurementSeparator2;
		public MenuItem speechMappingMnuMeasurementFile;
		public MenuItem speechMappingMnuMeasurementCdPlayer;
		public MenuItem speechMappingMnuMeasurementLive;
		public MenuItem speechMappingMnuMeasurementRecording;
		public MenuItem speechMappingMnuMeasurementTalkOver;
		public MenuItem speechMappingMnuMeasurementSeparator3;
		public MenuItem speechMappingMnuMeasurementMicRefLevelAdjust;
		public MenuItem speechMappingMnuMeasurementSeparator4;
		public MenuItem speechMappingMnuMeasurementReferenceAudiogram;
		/// <summary>
		/// Children of the Tools item. Calibration is a nested submenu that holds the four
		/// CalibrationXxx items declared after SelectDevice.
		/// </summary>
		public MenuItem speechMappingMnuToolsStop;
		public MenuItem speechMappingMnuToolsManageDevices;
		public MenuItem speechMappingMnuToolsCalibration;
		public MenuItem speechMappingMnuToolsSelectDevice;
		public MenuItem speechMappingMnuToolsCalibrationTube;
		public MenuItem speechMappingMnuToolsCalibrationSpeakerSystem;
		public MenuItem speechMappingMnuToolsCalibrationHeadphones;
		public MenuItem speechMappingMnuToolsCalibrationReferenceMicrophone;
		/// <summary>
		/// The only child of Help.
		/// </summary>
		public MenuItem speechMappingMnuHelpAboutDevice;
		/// <summary>
		/// The top-level items. They are the only items whose MergeType is changed, and the only
		/// items placed directly in the context menu.
		/// </summary>
		public MenuItem speechMappingMnuFile;
		public MenuItem speechMappingMnuEdit;
		public MenuItem speechMappingMnuView;
		public MenuItem speechMappingMnuMeasurement;
		public MenuItem speechMappingMnuTools;
		public MenuItem speechMappingMnuHelp;

		/// <param name="owner">the speech map the menu belongs to</param>
		public MergeMenu(Control owner)
		{
			// All items are created before any is attached, so each AddRange below can take its
			// complete child list in one call. Each item appears in exactly one of those lists.
			speechMappingMnuFile = NewItem("&File");
			speechMappingMnuEdit = NewItem("&Edit");
			speechMappingMnuView = NewItem("&View");
			speechMappingMnuMeasurement = NewItem("&Measurement");
			speechMappingMnuTools = NewItem("&Tools");
			speechMappingMnuHelp = NewItem("&Help");
			speechMappingMnuFileNewSpeechMap = NewItem("&New speech map");
			speechMappingMnuFileNewSpeechMapLeft = NewItem("New speech map &left");
			speechMappingMnuFileNewSpeechMapRight = NewItem("New speech map &right");
			speechMappingMnuEditDeleteSelectedCurve = NewItem("&Delete selected curve");
			speechMappingMnuEditDeleteAllCurves = NewItem("Delete &all curves");
			// An ampersand marks the letter after it as the item's access key. Here H selects dB
			// HL within the View submenu.
			speechMappingMnuViewHL = NewItem("dB &HL");
			speechMappingMnuViewSPL = NewItem("dB &SPL");
			// A caption of a single dash makes WinForms draw the item as a separator line.
			speechMappingMnuViewSeparator1 = NewItem("-");
			speechMappingMnuViewLeft = NewItem("&Left");
			speechMappingMnuViewRight = NewItem("&Right");
			speechMappingMnuViewLeftRight = NewItem("Left &and right");
			speechMappingMnuViewSeparator2 = NewItem("-");
			speechMappingMnuViewOverlays = NewItem("&Overlays");
			speechMappingMnuViewShowText = NewItem("Show &text");
			speechMappingMnuViewLegends = NewItem("Le&gends");
			speechMappingMnuViewSeparator3 = NewItem("-");
			speechMappingMnuViewOnTopWindow = NewItem("On &top window");
			speechMappingMnuViewOverlaysPictures = NewItem("&Pictures");
			speechMappingMnuViewOverlaysSpeechBanana = NewItem("Speech &banana");
			speechMappingMnuViewOverlaysSpeechLetters = NewItem("Speech &letters");
			speechMappingMnuViewOverlaysSeverity = NewItem("&Severity");
			speechMappingMnuViewOverlaysNormalAudiogram = NewItem("&Normal audiogram");
			speechMappingMnuViewOverlaysUnusableArea = NewItem("&Unusable area");
			speechMappingMnuViewOverlaysPersonalSpeechBanana = NewItem("P&ersonal speech banana");
			speechMappingMnuViewOverlaysVisibleSpeech = NewItem("&Visible speech");
			speechMappingMnuViewOverlaysSeparator1 = NewItem("-");
			speechMappingMnuViewOverlaysDefault = NewItem("&Default");
			speechMappingMnuMeasurementStart = NewItem("&Start");
			speechMappingMnuMeasurementStop = NewItem("S&top");
			speechMappingMnuMeasurementRecord = NewItem("&Record");
			speechMappingMnuMeasurementRepeat = NewItem("Re&peat");
			speechMappingMnuMeasurementSeparator1 = NewItem("-");
			speechMappingMnuMeasurementSnapshot = NewItem("S&napshot");
			speechMappingMnuMeasurementSnapshotMode = NewItem("Snapshot &mode");
			speechMappingMnuMeasurementSimulate = NewItem("S&imulate");
			speechMappingMnuMeasurementResetPeakHold = NewItem("Reset peak &hold");
			speechMappingMnuMeasurementClearAllCurves = NewItem("&Clear all curves");
			speechMappingMnuMeasurementSeparator2 = NewItem("-");
			// Has the same caption as the top-level File item, but it is a separate object and is
			// attached only inside Measurement.
			speechMappingMnuMeasurementFile = NewItem("&File");
			speechMappingMnuMeasurementCdPlayer = NewItem("&CD player");
			speechMappingMnuMeasurementLive = NewItem("&Live");
			speechMappingMnuMeasurementRecording = NewItem("Recor&ding");
			speechMappingMnuMeasurementTalkOver = NewItem("Talk &over");
			speechMappingMnuMeasurementSeparator3 = NewItem("-");
			// The access key is l because the ampersand comes before "level", not before the first
			// word.
			speechMappingMnuMeasurementMicRefLevelAdjust = NewItem("Reference microphone &level adjust");
			speechMappingMnuMeasurementSeparator4 = NewItem("-");
			speechMappingMnuMeasurementReferenceAudiogram = NewItem("Reference &audiogram");
			speechMappingMnuToolsStop = NewItem("&Stop");
			speechMappingMnuToolsManageDevices = NewItem("&Manage devices");
			speechMappingMnuToolsCalibration = NewItem("&Calibration");
			speechMappingMnuToolsSelectDevice = NewItem("Select &device");
			speechMappingMnuToolsCalibrationTube = NewItem("&Tube");
			speechMappingMnuToolsCalibrationSpeakerSystem = NewItem("&Speaker system");
			speechMappingMnuToolsCalibrationHeadphones = NewItem("&Headphones");
			speechMappingMnuToolsCalibrationReferenceMicrophone = NewItem("&Reference microphone");
			speechMappingMnuHelpAboutDevice = NewItem("&About device");
			// Each AddRange links the listed items under their parent and fixes their display
			// order. Reordering an array changes the order on screen.
			speechMappingMnuFile.MenuItems.AddRange(new MenuItem[] { speechMappingMnuFileNewSpeechMap, speechMappingMnuFileNewSpeechMapLeft, speechMappingMnuFileNewSpeechMapRight });
			speechMappingMnuEdit.MenuItems.AddRange(new MenuItem[] { speechMappingMnuEditDeleteSelectedCurve, speechMappingMnuEditDeleteAllCurves });
			speechMappingMnuView.MenuItems.AddRange(new MenuItem[] { speechMappingMnuViewHL, speechMappingMnuViewSPL, speechMappingMnuViewSeparator1, speechMappingMnuViewLeft, speechMappingMnuViewRight, speechMappingMnuViewLeftRight, speechMappingMnuViewSeparator2, speechMappingMnuViewOverlays, speechMappingMnuViewShowText, speechMappingMnuViewLegends, speechMappingMnuViewSeparator3, speechMappingMnuViewOnTopWindow });
			// Overlays is filled after it was already listed as a child of View. The order of the
			// calls does not matter, because each one only links existing objects.
			speechMappingMnuViewOverlays.MenuItems.AddRange(new MenuItem[] { speechMappingMnuViewOverlaysPictures, speechMappingMnuViewOverlaysSpeechBanana, speechMappingMnuViewOverlaysSpeechLetters, speechMappingMnuViewOverlaysSeverity, speechMappingMnuViewOverlaysNormalAudiogram, speechMappingMnuViewOverlaysUnusableArea, speechMappingMnuViewOverlaysPersonalSpeechBanana, speechMappingMnuViewOverlaysVisibleSpeech, speechMappingMnuViewOverlaysSeparator1, speechMappingMnuViewOverlaysDefault });
			speechMappingMnuMeasurement.MenuItems.AddRange(new MenuItem[] { speechMappingMnuMeasurementStart, speechMappingMnuMeasurementStop, speechMappingMnuMeasurementRecord, speechMappingMnuMeasurementRepeat, speechMappingMnuMeasurementSeparator1, speechMappingMnuMeasurementSnapshot, speechMappingMnuMeasurementSnapshotMode, speechMappingMnuMeasurementSimulate, speechMappingMnuMeasurementResetPeakHold, speechMappingMnuMeasurementClearAllCurves, speechMappingMnuMeasurementSeparator2, speechMappingMnuMeasurementFile, speechMappingMnuMeasurementCdPlayer, speechMappingMnuMeasurementLive, speechMappingMnuMeasurementRecording, speechMappingMnuMeasurementTalkOver, speechMappingMnuMeasurementSeparator3, speechMappingMnuMeasurementMicRefLevelAdjust, speechMappingMnuMeasurementSeparator4, speechMappingMnuMeasurementReferenceAudiogram });
			speechMappingMnuTools.MenuItems.AddRange(new MenuItem[] { speechMappingMnuToolsStop, speechMappingMnuToolsManageDevices, speechMappingMnuToolsCalibration, speechMappingMnuToolsSelectDevice });
			// Calibration is filled the same way, after it was already placed under Tools.
			speechMappingMnuToolsCalibration.MenuItems.AddRange(new MenuItem[] { speechMappingMnuToolsCalibrationTube, speechMappingMnuToolsCalibrationSpeakerSystem, speechMappingMnuToolsCalibrationHeadphones, speechMappingMnuToolsCalibrationReferenceMicrophone });
			speechMappingMnuHelp.MenuItems.AddRange(new MenuItem[] { speechMappingMnuHelpAboutDevice });
			// Only the top-level items get MergeItems, so when the host merges menus their
			// children join the host's items of the same name instead of appearing as new
			// top-level entries. Child items keep the default merge type.
			foreach (MenuItem top in new MenuItem[] { speechMappingMnuFile, speechMappingMnuEdit, speechMappingMnuView, speechMappingMnuMeasurement, speechMappingMnuTools, speechMappingMnuHelp })
				top.MergeType = MenuMerge.MergeItems;
			// Created last so it receives the finished tree. The top items are passed in the same
			// order as in the loop above, and that order is the order of the root menu.
			speechMappingContextMenu = new ContextMenu(new MenuItem[] { speechMappingMnuFile, speechMappingMnuEdit, speechMappingMnuView, speechMappingMnuMeasurement, speechMappingMnuTools, speechMappingMnuHelp });
		}

		/// <summary>
		/// The single place where items are created. It takes only a caption, so shortcuts,
		/// handlers and Checked, Enabled or Visible states are left to the owner.
		/// </summary>
		private static MenuItem NewItem(string text)
		{
			return new MenuItem(text);
		}

		protected override void Dispose(bool disposing)
		{
			// The null check and the reset to null make a second Dispose call do nothing. The menu
			// is released only on the disposing path, not from a finalizer.
			if (disposing && speechMappingContextMenu != null)
			{
				speechMappingContextMenu.Dispose();
				speechMappingContextMenu = null;
			}
			// The base call comes last, so the component's own disposal work runs after the menu
			// is released.
			base.Dispose(disposing);
		}
	}
}
