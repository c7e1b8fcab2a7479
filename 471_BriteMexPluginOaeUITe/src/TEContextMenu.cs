using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.OaeConfiguration.ConfigItems;
using BriteMex.Plugin.Oae.UI.TeSeCommon;
using BriteMex.Plugin.Oae.UI.UiCommon;
using System;
using System.Windows;
using System.Windows.Controls;


namespace BriteMex.Plugin.Oae.UI.Te {
  /// <summary>
  /// Class that contains a context menu for the different settings for the TE measure buttons.
  /// </summary>
  public partial class TeContextMenu : ContextMenu {
    #region delegates and events
    /// <summary>
    /// Event that occurs when the title for a selected button has changed.
    /// </summary>
    public event EventHandler<TitleChangedEventArgs> TitleChanged;

    /// <summary>
    /// Event that occurs when the level for a selected button has changed.
    /// </summary>
    public event EventHandler<CustomIntValueChangedEventArgs> LevelChanged;

    /// <summary>
    /// Event that occurs when the stop criteria for a selected button have changed.
    /// </summary>
    public event EventHandler<TeStopCriteriaChangedEventArgs> StopCriteriaChanged;

    /// <summary>
    /// Event that occurs when the acceptance setting for a selected button has changed.
    /// </summary>
    public event EventHandler<TeAcceptanceCriteriaChangedEventArgs> AcceptanceCriteriaChanged;

    /// <summary>
    /// Event that occurs when the copy to setting for a selected button has changed.
    /// </summary>
    public event EventHandler<EnableChangedEventArgs> UseCopyToChanged;

    #endregion

    #region private fields
    // The index of the currently selected measure button.
    private int measureButtonIndex;
    // Title for the selected button.
    private string buttonTitle = string.Empty;
    // The level for the selected button.
    private int level;
    // The number of accepted sweeps for the selected button.
    private int acceptedSweeps;
    // The measure timeout for the selected button.
    private int timeout;
    // Yes if timeout is enabled, no otherwise.
    private bool timeoutEnabled;
    private TeAcceptanceCriteria acceptanceCriteria;

    #region Constants

    /// <summary>
    /// Step between preset level entries, so the menu offers 50, 55, ... 90, nine presets in all.
    /// </summary>
    const int levelStep = 5;

    /// <summary>
    /// Bounds for the level presets and for the custom level field; both ends are included.
    /// </summary>
    private const double levelMin = 50;
    private const double levelMax = 90;

    /// <summary>
    /// These bounds and the sample rate bounds are declared but not read by the code in this class.
    /// </summary>
    private const double acceptedSweepsMin = 125;
    private const double acceptedSweepsMax = 4000;

    private const double sampleRateMin = 10;
    private const double sampleRateMax = 50;
    #endregion // Constants

    // Options for TE measurements.
    private TeMeasurementOptions teMeasurementOptions;

    #endregion private fields

    #region constructor

    /// <summary>
    /// Constructor.
    /// </summary>
    public TeContextMenu(TeMeasurementOptions teMeasurementOptions)
      : base() {
      this.InitializeComponent();
      // The options must be stored before InitContextMenu runs, because AddLevel reads the
      // selected button's level from them.
      this.teMeasurementOptions = teMeasurementOptions;
      // The following is necessary for the style of the context menus to work as expected.
      this.Style = new Style(GetType(), FindResource(typeof(ContextMenu)) as Style);
      // Runs while MeasureButtonIndex still holds its default of 0, so the custom field starts
      // from button 0's level.
      InitContextMenu();
    }

    #endregion constructor

    #region  public properties
    /// <summary>
    /// Measure button index property.
    /// </summary>
    /// <remarks>
    /// The index of the currently selected measure button.
    /// </remarks>
    public int MeasureButtonIndex {
      get { return measureButtonIndex; }
      set { measureButtonIndex = value; }
    }
    #endregion public properties

    #region private methods


    #region private event handlers
    /// <summary>
    /// Every event carries MeasureButtonIndex, so the host must set the index before the menu is
    /// used.
    /// </summary>
    private void OnTitleChanged(string title) {
      if (TitleChanged != null) {
        TitleChanged(this, new TitleChangedEventArgs(MeasureButtonIndex, title));
      }
    }

    private void OnLevelChanged(int level) {
      if (LevelChanged != null) {
        LevelChanged(this, new CustomIntValueChangedEventArgs(MeasureButtonIndex, level, true));
      }
    }

    private void OnStopCriteriaChanged(int acceptedSweeps, int timeout, bool timeoutEnabled, bool validated) {
      if (StopCriteriaChanged != null) {
        StopCriteriaChanged(this, new TeStopCriteriaChangedEventArgs(MeasureButtonIndex, acceptedSweeps, timeout, timeoutEnabled, validated));
      }
    }

    private void OnAcceptanceCriteriaChanged(TeAcceptanceCriteria acceptanceCriteria, bool validated) {
      if (AcceptanceCriteriaChanged != null) {
        AcceptanceCriteriaChanged(this, new TeAcceptanceCriteriaChangedEventArgs(MeasureButtonIndex, acceptanceCriteria, validated));
      }
    }

    /// <summary>
    /// The title is also reported when its submenu closes, so one edit can raise TitleChanged
    /// twice.
    /// </summary>
    private void changeTitleMenuItem_changeTitle(object sender, EventArgs e) {
      OnTitleChanged(this.buttonTitleMenuDialog.ButtonTitle);
    }
    private void InitContextMenu() {
      AddLevel(levelMenuItemDialog);
      CopyToMenuItem.UseCopyToSettingChanged += new EventHandler<EventArgs<bool>>(CopyToMenuItem_UseCopyToSettingChanged);
    }

    private void OnUseCopyToSettingChanged(bool useCopyToSetting) {
      if (UseCopyToChanged != null) {
        UseCopyToChanged(this, new EnableChangedEventArgs(measureButtonIndex, useCopyToSetting));
      }
    }

    private void CopyToMenuItem_UseCopyToSettingChanged(object sender, EventArgs<bool> e) {
      OnUseCopyToSettingChanged(e.Value);
    }
    #endregion // private event handlers

    /// <summary>
    /// Populates the level menu with the set of predefined levels.
    /// </summary>
    /// <remarks>
    /// Adds a custom field for level.
    /// </remarks>
    private void AddLevel(ContextMenuDialog menuDialog) {
      // The upper bound adds 1 so that levelMax itself is included: 50 to 90 in steps of 5.
      for (int i = Convert.ToInt32(levelMin); i < Convert.ToInt32(levelMax) + 1; i += levelStep) {
        menuDialog.AddOptions(new ItemConfig(Convert.ToDouble(i), i.ToString() + " " + StringResources.strDb, true, false),
                              35, -1, 0, 1);
      }
      // Insert custom field in level menu
      ItemConfig customLevelConfig = new ItemConfig(-1, "", true, false, true, StringResources.strDb);
      // The custom field is appended after the presets and uses the same 50 to 90 range as the
      // presets.
      menuDialog.AddOptions(customLevelConfig, 30, teMeasurementOptions.TeButtonCollection.GetButtonConfig(measureButtonIndex).Level,
                             levelMin, levelMax);
      menuDialog.HasCustomField = true;
    }

    #endregion // private methods

    #region public methods
    /// <summary>
    /// Updates the title for the selected button.
    /// </summary>
    public void UpdateSelectedButtonTitle(string title) {
      // The stored copy is not read again here; the dialog holds the value the user edits.
      this.buttonTitle = title;
      this.buttonTitleMenuDialog.ButtonTitle = title;
    }

    /// <summary>
    /// Updates the level for the selected button.
    /// </summary>
    /// <remarks>
    /// Marks the selected level with a check mark.
    /// </remarks>
    public void UpdateSelectedLevel(int level) {
      this.level = level;
      this.levelMenuItemDialog.Value = level;
      // Refreshes the check mark to match the new value without raising LevelChanged.
      this.levelMenuItemDialog.UpdateRadioButtons(false);
    }

    /// <summary>
    /// Updates the number of accepted sweeps to collect for the selected button.
    /// </summary>
    public void UpdateSelectedAcceptedSweeps(int sweeps) {
      // The cached stop values are pushed into the dialog again each time its submenu opens.
      this.acceptedSweeps = sweeps;
      this.stopCriteriaMenuItemDialog.AcceptedSweeps = sweeps;
    }

    /// <summary>
    /// Updates the timeout for the selected button.
    /// </summary>
    public void UpdateSelectedTimeout(int timeout) {
      this.timeout = timeout;
      this.stopCriteriaMenuItemDialog.Timeout = timeout;
    }

    /// <summary>
    /// Updates the timeout enabled boolean for the selected button.
    /// </summary>
    public void UpdateSelectedTimeoutEnabled(bool timeoutEnabled) {
      this.timeoutEnabled = timeoutEnabled;
      this.stopCriteriaMenuItemDialog.TimeoutEnabled = timeoutEnabled;
    }

    /// <summary>
    /// Updates the acceptance criteria for the selected button.
    /// </summary>
    public void UpdateSelectedAcceptanceCriteria(TeAcceptanceCriteria acceptanceCriteria) {
      this.acceptanceCriteria = acceptanceCriteria;
      this.acceptanceCriteriaMenuControl.Initialize(acceptanceCriteria);
    }

    #endregion public methods

    #region event handler methods
    private void LevelMenuItem_SubmenuClosed(object sender, RoutedEventArgs e) {
      // SubmenuClosed bubbles up from nested menu items, so only a close of the level dialog
      // itself raises the event. The cast assumes the source is a MenuItem.
      if (((MenuItem)e.OriginalSource).Name == this.levelMenuItemDialog.Name) {
        // Value is nullable; reading Value.Value throws if no level is set, and the fractional
        // part is dropped.
        this.OnLevelChanged((int)this.levelMenuItemDialog.Value.Value);
        e.Handled = true;
      }
    }

    private void changeTitleMenuItem_SubmenuClosed(object sender, RoutedEventArgs e) {
      // Only the close of this item's own submenu counts; closes of nested items that bubble up
      // are ignored.
      if (((MenuItem)e.OriginalSource).Name == this.changeTitleMenuItem.Name) {
        // For some reason the title will not previously have been updated, hence the need to perform the update here.
        this.OnTitleChanged(this.buttonTitleMenuDialog.ButtonTitle);
        e.Handled = true;
      }
    }

    private void acceptanceCriteriaMenuItem_SubmenuClosed(object sender, RoutedEventArgs e) {
      if (((MenuItem)e.OriginalSource).Name == this.acceptanceCriteriaMenuItem.Name) {
        // The criteria are reported together with the control's Validated flag, so the host can
        // tell whether the input passed validation.
        this.OnAcceptanceCriteriaChanged(acceptanceCriteriaMenuControl.AcceptanceCriteria, acceptanceCriteriaMenuControl.Validated);
        e.Handled = true;
      }
    }

    private void StopCriteriaMenuItem_SubmenuOpened(object sender, RoutedEventArgs e) {
      // Resets the dialog to the last values the host supplied, so any unconfirmed edits from an
      // earlier opening are dropped.
      if (((MenuItem)e.OriginalSource).Name == this.stopCriteriaMenuItem.Name) {
        this.stopCriteriaMenuItemDialog.RefreshValues(acceptedSweeps, timeout, timeoutEnabled);
      }
    }

    private void StopCriteriaMenuItem_SubmenuClosed(object sender, RoutedEventArgs e) {
      if (((MenuItem)e.OriginalSource).Name == this.stopCriteriaMenuItem.Name) {
        // Raised every time the submenu closes, even when nothing changed; Validated tells the
        // host whether the values passed validation.
        this.OnStopCriteriaChanged(
          this.stopCriteriaMenuItemDialog.AcceptedSweeps,
          this.stopCriteriaMenuItemDialog.Timeout,
          this.stopCriteriaMenuItemDialog.TimeoutEnabled,
          this.stopCriteriaMenuItemDialog.Validated);
        e.Handled = true;
      }
    }

    private void CopyToMenuItem_SubmenuClosed(object sender, RoutedEventArgs e) {
      // Copy-to changes are reported through UseCopyToSettingChanged, so these routed events are
      // only stopped from bubbling further.
      e.Handled = true;
    }

    private void CopyToMenuItem_SubmenuOpened(object sender, RoutedEventArgs e) {
      e.Handled = true;
    }
    #endregion // Event handlers
  }
}
