/*
 * Provides a base for measurement-button context menus. It holds the current level, duration,
 * title and button identity, along with references to level, MPO, duration, signal-type and title
 * sub-menus that are assigned from outside. The Add methods fill those sub-menus with options. The
 * Update methods push a chosen value into both the stored field and the matching dialog, and are
 * skipped when that dialog has not been assigned. The On methods raise change events, each tagged
 * with the current MeasureButton. UpdateButtonFunction switches the menu between standard and MPO
 * mode by enabling, disabling and checking items that are matched by name.
 */
using BriteMex.GuiTools;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.Resources;
using BriteMex.TaskBar;
using System;
using System.Windows.Controls;
using MenuItemWithRadioButton = BriteMex.Plugin.Oae.UI.UiCommon.MenuItemWithRadioButton;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf
{
	public abstract class REMBaseContextMenu : ContextMenu
	{
		#region Private Members
		private const double levelMin = 50;
		private const double levelMax = 90;

		private string buttonTitle = string.Empty;

		private double level;
		private double duration;

		/// <summary>
		/// Copied into every event this menu raises, so it must be set before any On method is
		/// called, or the events carry the default button.
		/// </summary>
		private MeasureButton measureButton;
		private ContextMenuDialog _levelMenuDialog;

		private ContextMenuDialog _mpoCouplerLevelMenuDialogNonVOC;
		private ContextMenuDialog _mpoRealEarLevelMenuDialogNonVOC;
		private ContextMenuDialog _durationMenuDialog;

		private MenuItemWithRadioButton _signalTypeMenuItem;
		private System.Windows.Controls.ContextMenu customContextMenu;
		private MenuItem _mpoMenuItem;
		private CopyToMenuItem _copyToMenuItem;
		private MenuItem _internalSignalMenuItem;

		private ButtonTitleMenuDialog _buttonTitleMenuDialog;
		private bool applyVocalEffort;
		#endregion Private Members

		#region Events
		public event EventHandler<TitleChangedEventArgs> TitleChanged;
		public event EventHandler<LevelChangedEventArgs> LevelChanged;
		public event EventHandler<SignalTypeChangedEventArgs> SignalTypeChanged;
		public event EventHandler<DurationChangedEventArgs> DurationChanged;
		public event EventHandler<ButtonFunctionChangedEventArgs> ButtonFunctionChanged;
		public event EventHandler<MPORealEarLevelChangedEventArgs> MPORealEarLevelChanged;
		public event EventHandler<MPOCouplerLevelChangedEventArgs> MPOCouplerLevelChanged;
		public event EventHandler<EnableChangedEventArgs> UseCopyToChanged;
		#endregion Events

		#region Constructor
		public REMBaseContextMenu()
		{
			Init();
		}

		public REMBaseContextMenu(bool includeMPO, bool includeChangeTitle)
		{
			Init();
		}

		private void Init()
		{
		}

		#endregion Constructor

		#region Properties
		public double Level
		{
			get { return level; }
			set { level = value; }
		}

		public double Duration
		{
			get { return duration; }
			set { duration = value; }
		}

		public MeasureButton MeasureButton
		{
			get { return measureButton; }
			set { measureButton = value; }
		}

		/// <summary>
		/// Each of these sub-menu references is assigned from outside. Methods that use a dialog do
		/// nothing when it is still null.
		/// </summary>
		public ContextMenuDialog _LevelMenuDialog
		{
			get { return _levelMenuDialog; }
			set { _levelMenuDialog = value; }
		}

		public ContextMenuDialog _MpoCouplerLevelMenuDialogNonVOC
		{
			get { return _mpoCouplerLevelMenuDialogNonVOC; }
			set { _mpoCouplerLevelMenuDialogNonVOC = value; }
		}

		public ContextMenuDialog _MpoRealEarLevelMenuDialogNonVOC
		{
			get { return _mpoRealEarLevelMenuDialogNonVOC; }
			set { _mpoRealEarLevelMenuDialogNonVOC = value; }
		}

		public ContextMenuDialog _DurationMenuDialog
		{
			get { return _durationMenuDialog; }
			set { _durationMenuDialog = value; }
		}

		public MenuItemWithRadioButton _SignalTypeMenuItem
		{
			get { return _signalTypeMenuItem; }
			set { _signalTypeMenuItem = value; }
		}

		public System.Windows.Controls.ContextMenu CustomContextMenu
		{
			get { return customContextMenu; }
			set { customContextMenu = value; }
		}

		public MenuItem _MpoMenuItem
		{
			get { return _mpoMenuItem; }
			set { _mpoMenuItem = value; }
		}

		public CopyToMenuItem _CopyToMenuItem
		{
			get { return _copyToMenuItem; }
			set { _copyToMenuItem = value; }
		}

		public MenuItem _InternalSignalMenuItem
		{ get { return _internalSignalMenuItem; } set { _internalSignalMenuItem = value; } }

		public ButtonTitleMenuDialog _ButtonTitleMenuDialog
		{ get { return _buttonTitleMenuDialog; } set { _buttonTitleMenuDialog = value; } }

		public string ButtonTitle
		{
			get { return buttonTitle; }
			set { buttonTitle = value; }
		}
		#endregion Properties

		#region Event Methods
		/// <summary>
		/// Each raiser checks for subscribers first, so with no handlers attached the call has no
		/// effect; the arguments pair the current MeasureButton with the new value.
		/// </summary>
		public void OnTitleChanged(string title)
		{
			if (TitleChanged != null)
				TitleChanged(this, new TitleChangedEventArgs(measureButton, title));
		}

		/// <summary>
		/// Takes an int even though the stored Level is a double; only whole-number levels travel
		/// through this event.
		/// </summary>
		public void OnLevelChange(int level)
		{
			if (LevelChanged != null)
				LevelChanged(this, new LevelChangedEventArgs(measureButton, level));
		}

		protected void OnSignalTypeChanged(string mcfId)
		{
			if (SignalTypeChanged != null)
				SignalTypeChanged(this, new SignalTypeChangedEventArgs(measureButton, mcfId));
		}

		protected void OnDurationChanged(double duration)
		{
			if (DurationChanged != null)
				DurationChanged(this, new DurationChangedEventArgs(measureButton, duration));
		}

		protected void OnButtonFunctionChanged(ButtonFunction buttonFunction)
		{
			if (ButtonFunctionChanged != null)
				ButtonFunctionChanged(this, new ButtonFunctionChangedEventArgs(measureButton, buttonFunction));
		}

		public void OnMPOCouplerLevelChanged(double level)
		{
			if (MPOCouplerLevelChanged != null)
				MPOCouplerLevelChanged(this, new MPOCouplerLevelChangedEventArgs(measureButton, level));
		}

		public void OnMPORealEarLevelChanged(double level)
		{
			if (MPORealEarLevelChanged != null)
				MPORealEarLevelChanged(this, new MPORealEarLevelChangedEventArgs(measureButton, level));
		}

		public void OnUseCopyToSettingChanged(int[] value)
		{
			if (UseCopyToChanged != null)
				UseCopyToChanged(this, new EnableChangedEventArgs(measureButton, value));
		}
		#endregion Event Methods

		#region Public Methods
		/// <summary>
		/// Adds nine fixed level options, 50 to 90 dB in 5 dB steps, then turns off the custom
		/// field so that only these presets are offered. With vocal effort on, each option gets a
		/// second label: soft for 50 and 55, average for 60 to 70, loud for 75 to 85, while 90
		/// reuses its plain label. Set ApplyVocalEffort before calling this method, because its
		/// value is read only once, here. If no level dialog has been assigned, nothing is added.
		/// </summary>
		public void AddLevels()
		{
			double defaultRegular = ApplyVocalEffort ? 100 : 35;
			if (_levelMenuDialog != null)
			{
				_levelMenuDialog.AddOptions(new ItemConfig(Convert.ToDouble(50), StringResource._50_dB, true, false, ApplyVocalEffort ? StringResource._50_dB_Soft : null), defaultRegular);
				_levelMenuDialog.AddOptions(new ItemConfig(Convert.ToDouble(55), StringResource._55_dB, true, false, ApplyVocalEffort ? StringResource._55_dB_Soft : null), defaultRegular);
				_levelMenuDialog.AddOptions(new ItemConfig(Convert.ToDouble(60), StringResource._60_dB, true, false, ApplyVocalEffort ? StringResource._60_dB_Average : null), defaultRegular);
				_levelMenuDialog.AddOptions(new ItemConfig(Convert.ToDouble(65), StringResource._65_dB, true, false, ApplyVocalEffort ? StringResource._65_dB_Average : null), defaultRegular);
				_levelMenuDialog.AddOptions(new ItemConfig(Convert.ToDouble(70), StringResource._70_dB, true, false, ApplyVocalEffort ? StringResource._70_dB_Average : null), defaultRegular);
				_levelMenuDialog.AddOptions(new ItemConfig(Convert.ToDouble(75), StringResource._75_dB, true, false, ApplyVocalEffort ? StringResource._75_dB_Loud : null), defaultRegular);
				_levelMenuDialog.AddOptions(new ItemConfig(Convert.ToDouble(80), StringResource._80_dB, true, false, ApplyVocalEffort ? StringResource._80_dB_Loud : null), defaultRegular);
				_levelMenuDialog.AddOptions(new ItemConfig(Convert.ToDouble(85), StringResource._85_dB, true, false, ApplyVocalEffort ? StringResource._85_dB_Loud : null), defaultRegular);
				_levelMenuDialog.AddOptions(new ItemConfig(Convert.ToDouble(90), StringResource._90_dB, true, false, ApplyVocalEffort ? StringResource._90_dB : null), defaultRegular);
				_levelMenuDialog.HasCustomField = false;
			}
		}

		/// <summary>
		/// Overridable entry point; the base version only appends the option through
		/// UpdateSignalTypes.
		/// </summary>
		public virtual void AddSignalType(MenuItemWithRadioButton menuItem, string signalType, string key)
		{
			UpdateSignalTypes(menuItem, signalType, key);
		}

		protected void UpdateSignalTypes(MenuItemWithRadioButton menuItem, string text, object tag)
		{
			// The key is stored as the item's tag, and SetSelectedSignalType later uses that tag
			// to find the item to select.
			menuItem.Items.Add(new ItemConfig(tag, text, true));
		}

		/// <summary>
		/// Only Standard and MPO change the menu; any other function leaves it as it is.
		/// </summary>
		public virtual void UpdateButtonFunction(ButtonFunction buttonFunction)
		{
			switch (buttonFunction)
			{
				case ButtonFunction.Standard:
					SelectStandardMeasurement();
					break;

				case ButtonFunction.MPO:
					SelectMPO();
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// MPO mode: in the custom menu the MPO item is checked, internal signal is unchecked, and
		/// the title, signal-type, level and duration items are disabled. See
		/// EnableExpansionItemsMainMenu.
		/// </summary>
		protected virtual void SelectMPO()
		{
			UnCheckAll(this.Items);
			EnableExpansionItemsMainMenu(false);
		}

		protected virtual void SelectStandardMeasurement()
		{
			UnCheckAll(this.Items);
			EnableExpansionItemsMainMenu(true);
		}

		/// <summary>
		/// Looks only at the direct items of the collection passed in, not at nested sub-items. It
		/// clears every radio-button icon it finds there, so the caller can then check a single
		/// one.
		/// </summary>
		protected virtual void UnCheckAll(System.Windows.Controls.ItemCollection dropDownItems)
		{
			foreach (var item in dropDownItems)
			{
				if (item is System.Windows.Controls.MenuItem)
				{
					var menuItem = item as System.Windows.Controls.MenuItem;

					if (menuItem.Name != "changeTitleMenuItem")
					{
						menuItem.IsEnabled = false;
					}

					if (menuItem.Name != "copyToMenuItem")
					{
						menuItem.IsEnabled = true;
					}

					if ((item as System.Windows.Controls.MenuItem).Icon != null && (item as System.Windows.Controls.MenuItem).Icon is System.Windows.Controls.RadioButton)
					{
						((System.Windows.Controls.RadioButton)(item as System.Windows.Controls.MenuItem).Icon).IsChecked = false;
					}
				}
			}
		}

		/// <summary>
		/// Works on CustomContextMenu, not on this menu, so that property must be assigned before
		/// either mode is selected. Each MenuItem first gets the inverse of enableState, and then
		/// the named items override that. For example, with enableState true (standard), the MPO
		/// item is unchecked but enabled, internal signal is checked and enabled, copy-to is
		/// enabled, the title, signal, level and duration items are enabled, and any other item is
		/// disabled.
		/// </summary>
		protected virtual void EnableExpansionItemsMainMenu(bool enableState)
		{
			foreach (var item in customContextMenu.Items)
			{
				if (item is System.Windows.Controls.MenuItem)
				{
					var menuItem = item as System.Windows.Controls.MenuItem;
					menuItem.IsEnabled = !enableState;

					if (menuItem.Name == "mpoMenuItem")
					{
						((System.Windows.Controls.RadioButton)menuItem.Icon).IsChecked = !enableState;
						menuItem.IsEnabled = true;
						continue;
					}

					if (menuItem.Name == "internalSignalMenuItem")
					{
						((System.Windows.Controls.RadioButton)menuItem.Icon).IsChecked = enableState;
						menuItem.IsEnabled = true;
						continue;
					}

					if (menuItem.Name == "copyToMenuItem")
					{
						menuItem.IsEnabled = true;
						continue;
					}

					// Only these four items follow enableState directly; an unnamed or unlisted
					// item keeps the inverse value set above.
					if (menuItem.Name == "changeTitleMenuItem" || menuItem.Name == "signalTypeMenuItem" || menuItem.Name == "levelMenuItem" || menuItem.Name == "durationTimeMenuItem")
					{
						menuItem.IsEnabled = enableState;
					}

				}
			}
		}

		public virtual void UpdateSelectedSignalType(string key, System.Windows.Controls.MenuItem parentMenuItem)
		{
			SetSelectedSignalType(key, parentMenuItem);
		}

		public void UpdateSelectedDuration(double duration)
		{
			SetDurationToCustomValue(duration);
		}

		/// <summary>
		/// Both Duration and the dialog are updated only when a duration dialog exists; otherwise
		/// Duration keeps its old value.
		/// </summary>
		private void SetDurationToCustomValue(double duration)
		{
			if (_durationMenuDialog != null)
			{
				Duration = duration;
				_durationMenuDialog.Value = duration;
				// The dialog is given the new value before its radio buttons are refreshed, so the
				// matching option, if any, shows as selected.
				_durationMenuDialog.UpdateRadioButtons();
			}
		}

		protected void SetSelectedSignalType(string key, System.Windows.Controls.MenuItem openenedMenuItem)
		{
			// Selection is handed to ItemConfigHelper, with the key typed as string, within the
			// given parent menu item.
			ItemConfigHelper.SetSelectedValue<string>(key, openenedMenuItem);
		}

		public void AddMPORealEarLevel(string level, string level_VOC, double key)
		{
			if (_mpoRealEarLevelMenuDialogNonVOC != null)
			{
				_mpoRealEarLevelMenuDialogNonVOC.AddOptions(new ItemConfig(key, level), 35, -1);
			}
		}

		public void AddMPOCouplerLevel(string level, string level_VOC, double key)
		{
			if (_mpoCouplerLevelMenuDialogNonVOC != null)
			{
				_mpoCouplerLevelMenuDialogNonVOC.AddOptions(new ItemConfig(key, level), 35, -1);
			}
		}
		public void UpdateMPORealEarSelectedLevel(int level)
		{
			SetSelectedMPOLevel(level, _mpoRealEarLevelMenuDialogNonVOC);
		}

		public void UpdateMPOCouplerSelectedLevel(int level)
		{
			SetSelectedMPOLevel(level, _mpoCouplerLevelMenuDialogNonVOC);
		}

		/// <summary>
		/// The MPO coupler and real-ear updates both write to the same Level field that
		/// UpdateSelectedLevel uses. Whichever ran last decides what Level reads.
		/// </summary>
		private void SetSelectedMPOLevel(int level, ContextMenuDialog contextMenuStrip)
		{
			if (contextMenuStrip != null)
			{
				Level = Convert.ToInt32(level);
				contextMenuStrip.Value = level;
				contextMenuStrip.UpdateRadioButtons();
			}
		}

		public void AddContextMenuDialogElement(ContextMenuDialog target, string duration, double key)
		{
			UpdateContextMenuDialogElement(target, duration, key, false);
		}

		/// <summary>
		/// A non-custom call adds a preset option and resets SelectAllOnGotFocus to false. A custom
		/// call adds an empty entry with tag -1 and an " s" suffix, and turns on the custom field
		/// and select-all. Because every later preset resets select-all, add the custom entry last.
		/// </summary>
		private void UpdateContextMenuDialogElement(ContextMenuDialog target, string text, object tag, bool isCustom)
		{
			if (isCustom == false)
			{
				target.AddOptions(new ItemConfig(tag, text), 35, -1);
				target.SelectAllOnGotFocus = false;
				// Every preset added here sets the dialog's tooltip to the duration text, whatever
				// the target dialog is.
				target.CustomToolTip = StringResource.strDuration;
			}
			else
			{
				target.AddOptions(new ItemConfig(-1, string.Empty, true, false, true, " s"), 35, -1);
				target.HasCustomField = true;
				target.SelectAllOnGotFocus = true;
			}
		}

		public void AddContextMenuDialogElement(ContextMenuDialog target, string duration, double key, bool isCustomValue)
		{
			UpdateContextMenuDialogElement(target, duration, key, isCustomValue);
		}

		/// <summary>
		/// The title is stored even when no title dialog exists; the dialog, when present, is
		/// updated as well.
		/// </summary>
		public void UpdateSelectedButtonTitle(string title)
		{
			buttonTitle = title;
			if (_buttonTitleMenuDialog != null)
			{
				_buttonTitleMenuDialog.ButtonTitle = title;
			}
		}

		/// <summary>
		/// Unlike the duration and MPO updates, Level is set here even when the level dialog is
		/// null.
		/// </summary>
		public void UpdateSelectedLevel(int level)
		{
			Level = Convert.ToDouble(level);
			if (_levelMenuDialog != null)
			{
				_levelMenuDialog.Value = level;
				_levelMenuDialog.UpdateRadioButtons();
			}
		}

		/// <summary>
		/// Read by AddLevels to decide whether the level options get vocal-effort labels; changing
		/// it later does not relabel options already added.
		/// </summary>
		public bool ApplyVocalEffort
		{
			get
			{
				return applyVocalEffort;
			}

			set
			{
				applyVocalEffort = value;
			}
		}
		#endregion Public Methods
	}
}
