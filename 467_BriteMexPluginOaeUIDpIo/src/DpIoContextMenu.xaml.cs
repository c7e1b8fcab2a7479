/*
 * Provides a WPF context menu that edits one measurement button's settings and reports each edit
 * as an event tagged with that button's index. The owner pushes current values in through the
 * UpdateSelected methods, which cache them in fields and copy them into the named child dialogs
 * and menu items. When the user clicks an option or closes a submenu, a handler reads the dialog's
 * current state and calls an On helper, which raises the matching event with MeasureButtonIndex as
 * the button index. The constructor fills the option lists and subscribes to the copy-to item, so
 * the menu is ready before the first Update call. LevelChangedEventArgs carries the
 * level-selection results.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BriteMex.Plugin.Oae.Common.Types;
using SweepDirection = BriteMex.Plugin.Oae.Common.Types.SweepDirection;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Plugin.Oae.Common.OaeConfiguration.ConfigItems;
using BriteMex.Utility;
using System.Globalization;

namespace BriteMex.Plugin.Oae.UI.DpIo
{
    public partial class DpIoContextMenu : ContextMenu
    {
        #region Event handler

        /// <summary>
        /// Each event is raised only from its On helper below, and every event args object carries
        /// measureButtonIndex, so subscribers can tell which button the menu was edited for.
        /// </summary>
        public event EventHandler<TitleChangedEventArgs> TitleChanged;
        public event EventHandler<CustomDoubleValueChangedEventArgs> FrequencyChanged;
        public event EventHandler<SweepDirectionChangedEventArgs> SweepDirectionChanged;
        public event EventHandler<CustomDoubleValueChangedEventArgs> AbsoluteDpAmplitudeChanged;
        public event EventHandler<CustomDoubleValueChangedEventArgs> SNRatioChanged;
        public event EventHandler<CustomDoubleValueChangedEventArgs> SNRatioStdDevChanged;
        public event EventHandler<EnableChangedEventArgs> PassAtFrequencyStopCriteriaEnableChanged;
        public event EventHandler<LevelChangedEventArgs> LevelSelectionChanged;
        public event EventHandler<EnableChangedEventArgs> UseCopyToChanged;

        /// <summary>
        /// Skips raising when nothing is subscribed; invoking a null delegate would throw
        /// NullReferenceException.
        /// </summary>
        private void OnTitleChanged(string title)
        {
            if (TitleChanged != null)
            {
                TitleChanged(this, new TitleChangedEventArgs(MeasureButtonIndex, title));
            }
        }

        private void OnSweepDirectionChanged(SweepDirection sweepDirection)
        {
            if (SweepDirectionChanged != null)
            {
                SweepDirectionChanged(this, new SweepDirectionChangedEventArgs(measureButtonIndex,
                    sweepDirection));
            }
        }

        /// <summary>
        /// enable is false when the criterion is switched off, and the handlers then pass
        /// Double.MinValue as the amplitude, so subscribers should check enable before using the
        /// value.
        /// </summary>
        private void OnAbsoluteDpAmplitudeChanged(double dpAmplitude, bool enable)
        {
            if (AbsoluteDpAmplitudeChanged != null)
            {
                AbsoluteDpAmplitudeChanged(this, new CustomDoubleValueChangedEventArgs(measureButtonIndex,
                    dpAmplitude, enable));
            }
        }

        private void OnSNRatioChanged(double snRatio, bool enable)
        {
            if (SNRatioChanged != null)
            {
                SNRatioChanged(this, new CustomDoubleValueChangedEventArgs(measureButtonIndex, snRatio, enable));
            }
        }

        private void OnSNRatioStdDevChanged(double snRatioStdDev, bool enable)
        {
            if (SNRatioStdDevChanged != null)
            {
                SNRatioStdDevChanged(this, new CustomDoubleValueChangedEventArgs(measureButtonIndex,
                    snRatioStdDev, enable));
            }
        }

        private void OnPassAtFrequencyStopCriteriaEnable(bool enable)
        {
            if (PassAtFrequencyStopCriteriaEnableChanged != null)
            {
                PassAtFrequencyStopCriteriaEnableChanged(this, new EnableChangedEventArgs(measureButtonIndex,
                    enable));
            }
        }

        /// <summary>
        /// Only the L1 range and step plus the L2 offset reach subscribers; the L2 minimum, maximum
        /// and step cached below are not part of this event.
        /// </summary>
        private void OnLevelSelectionChanged(int minimumLevel, int maximumLevel, int step, int l2RelativeToL1, bool validated)
        {
            if (LevelSelectionChanged != null)
            {
                LevelSelectionChanged(this, new LevelChangedEventArgs(
                    measureButtonIndex, minimumLevel, maximumLevel, step, l2RelativeToL1, validated));
            }
        }

        /// <summary>
        /// The frequency arrives as an int and is widened to double for the shared args type;
        /// enable is always true because this setting has no off state.
        /// </summary>
        private void OnFrequencyChanged(int frequency)
        {
            if (FrequencyChanged != null)
            {
                FrequencyChanged(this, new CustomDoubleValueChangedEventArgs(measureButtonIndex,
                    (double)frequency, true));
            }
        }

        private void OnUseCopyToSettingChanged(bool useCopyToSetting)
        {
            if (UseCopyToChanged != null) { UseCopyToChanged(this, new EnableChangedEventArgs(measureButtonIndex, useCopyToSetting)); }
        }

        #endregion

        /// <summary>
        /// Set through MeasureButtonIndex; if the owner never sets it, every event reports button
        /// 0.
        /// </summary>
        private int measureButtonIndex;

        /// <summary>
        /// These fields cache what the owner last pushed in; of them, the L1 level values are read
        /// back when the level submenu opens.
        /// </summary>
        private string buttonTitle = String.Empty;
        private SweepDirection sweepDirection;
        private Double absoluteDpAmplitude;
        private double snRatio;
        private double snRatioStdDev;
        private bool passAtFrequencyStopCriteriaEnabled;
        private int l1MinimumLevel;
        private int l1MaximumLevel;
        private int l2MinimumLevel;
        private int l2MaximumLevel;
        private int l1Step;
        private int l2Step;
        private double f2Frequency;

        #region Public methods

        public DpIoContextMenu()
        {
            this.InitializeComponent();
            // An implicit style keyed to ContextMenu is not applied to this derived type
            // automatically, so a new style based on the resource keyed by typeof(ContextMenu) is
            // assigned. FindResource throws if that resource is missing.
            this.Style = new Style(this.GetType(), this.FindResource(typeof(ContextMenu)) as Style);
            // Must run after InitializeComponent, because it uses the named dialogs and menu items
            // that InitializeComponent creates.
            InitContextMenu();
        }

        public void UpdateSelectedButtonTitle(string title)
        {
            this.buttonTitle = title;
            buttonTitleMenuDialog.ButtonTitle = title;
        }

        /// <summary>
        /// Caches the value, shows it in the dialog, then refreshes the dialog's option buttons so
        /// the matching choice is marked; every Update method here passes false.
        /// </summary>
        public void UpdateSelectedAbsoluteDpAmplitude(Double amplitude)
        {
            this.absoluteDpAmplitude = amplitude;
            DPAmplitudeMenuItemDialog.Value = amplitude;
            DPAmplitudeMenuItemDialog.UpdateRadioButtons(false);
        }

        /// <summary>
        /// The dialog stores the opposite flag, so enable true becomes Off false.
        /// </summary>
        public void UpdateSelectedAbsoluteDpAmplitudeEnable(bool enable)
        {
            DPAmplitudeMenuItemDialog.Off = !enable;
            DPAmplitudeMenuItemDialog.UpdateRadioButtons(false);
        }

        public void UpdateSelectedSNRatio(double snRatio)
        {
            this.snRatio = snRatio;
            SNRatioMenuItemDialog.Value = snRatio;
            SNRatioMenuItemDialog.UpdateRadioButtons(false);
        }

        public void UpdateSelectedSNRatioEnable(bool enable)
        {
            SNRatioMenuItemDialog.Off = !enable;
            SNRatioMenuItemDialog.UpdateRadioButtons(false);
        }

        public void UpdateSelectedSNRatioStdDev(double snRatioStdDev)
        {
            this.snRatioStdDev = snRatioStdDev;
            SNRatioUnitsOfStdMenuItemDialog.Value = snRatioStdDev;
            SNRatioUnitsOfStdMenuItemDialog.UpdateRadioButtons(false);
        }

        public void UpdateSelectedSNRatioStdDevEnable(bool enable)
        {
            SNRatioUnitsOfStdMenuItemDialog.Off = !enable;
            SNRatioUnitsOfStdMenuItemDialog.UpdateRadioButtons(false);
        }

        /// <summary>
        /// The on/off helper marks whichever of the stop-criteria items matches the flag.
        /// </summary>
        public void UpdateSelectedPassAtFrequencyStopCriteriaEnable(bool enable)
        {
            passAtFrequencyStopCriteriaEnabled = enable;
            ItemConfigHelper.UpdateOnOffContextMenu(this.PointStopMenuItem, passAtFrequencyStopCriteriaEnabled);
        }

        public void UpdateSelectedSweepDirection(SweepDirection sweepDirection)
        {
            this.sweepDirection = sweepDirection;
            ItemConfigHelper.SetSelectedValue(sweepDirection, sweepDirectionMenuItem);
        }

        /// <summary>
        /// The stored value becomes an int when it is reported back: F2MenuItem_SubmenuClosed casts
        /// the dialog value with (int).
        /// </summary>
        public void UpdateSelectedF2Frequency(double frequency)
        {
            this.f2Frequency = frequency;
            this.f2MenuItemDialog.Value = frequency;
            this.f2MenuItemDialog.UpdateRadioButtons(false);
        }

        /// <summary>
        /// The level setters write straight to the dialog without a refresh call; the cached L1
        /// values are pushed again by RefreshValues when the submenu opens.
        /// </summary>
        public void UpdateSelectedL1MinimumLevel(int l1MinimumLevel)
        {
            this.l1MinimumLevel = l1MinimumLevel;
            this.levelMenuItemDialog.L1MinimumLevel = l1MinimumLevel;
        }

        public void UpdateSelectedL1MaximumLevel(int l1MaximumLevel)
        {
            this.l1MaximumLevel = l1MaximumLevel;
            this.levelMenuItemDialog.L1MaximumLevel = l1MaximumLevel;
        }

        public void UpdateSelectedL1Step(int l1Step)
        {
            this.l1Step = l1Step;
            this.levelMenuItemDialog.L1Step = l1Step;
        }

        public void UpdateSelectedL2MinimumLevel(int l2MinimumLevel)
        {
            this.l2MinimumLevel = l2MinimumLevel;
            this.levelMenuItemDialog.L2MinimumLevel = l2MinimumLevel;
        }

        public void UpdateSelectedL2MaximumLevel(int l2MaximumLevel)
        {
            this.l2MaximumLevel = l2MaximumLevel;
            this.levelMenuItemDialog.L2MaximumLevel = l2MaximumLevel;
        }

        public void UpdateSelectedL2Step(int l2Step)
        {
            this.l2Step = l2Step;
            this.levelMenuItemDialog.L2Step = l2Step;
        }

        #endregion

        #region Public properties

        public int MeasureButtonIndex
        {
            get { return measureButtonIndex; }
            set { measureButtonIndex = value; }
        }

        #endregion

        #region Methods for handling MenuUi events

        /// <summary>
        /// SubmenuClosed bubbles up from nested items, so the OriginalSource name check makes only
        /// this item's own close raise the event. Marking it handled stops outer handlers from
        /// seeing it.
        /// </summary>
        private void changeTitleMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            if (((MenuItem)e.OriginalSource).Name == "changeTitleMenuItem")
            {
                OnTitleChanged(buttonTitleMenuDialog.ButtonTitle);
                e.Handled = true;
            }
        }

        private void changeTitleMenuItem_changeTitle(object sender, EventArgs e)
        {
            OnTitleChanged(buttonTitleMenuDialog.ButtonTitle);
        }

        /// <summary>
        /// The clicked item's Tag holds an ItemConfig whose own Tag holds the SweepDirection set up
        /// by AddSweepDirection. A click from an item without that shape makes a cast throw.
        /// </summary>
        private void sweepDirectionMenuItem_Click(object sender, RoutedEventArgs e)
        {
            OnSweepDirectionChanged((SweepDirection)((ItemConfig)
                (((MenuItem)e.OriginalSource).Tag)).Tag);
        }

        /// <summary>
        /// When the criterion is off, Double.MinValue with enable false is sent. Otherwise the
        /// nullable Value is read directly, which throws InvalidOperationException if the dialog
        /// holds no value.
        /// </summary>
        private void DPAmplitudeMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            if (((MenuItem)e.OriginalSource).Name == "DPAmplitudeMenuItem")
            {
                if (DPAmplitudeMenuItemDialog.Off)
                {
                    OnAbsoluteDpAmplitudeChanged(Double.MinValue, false);
                }
                else
                {
                    OnAbsoluteDpAmplitudeChanged((double)DPAmplitudeMenuItemDialog.Value.Value, true);
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same pattern as the amplitude handler: an Off dialog sends Double.MinValue and false,
        /// otherwise the value with true.
        /// </summary>
        private void SNRatioMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            if (((MenuItem)e.OriginalSource).Name == "SNRatioMenuItem")
            {
                if (SNRatioMenuItemDialog.Off)
                {
                    OnSNRatioChanged(Double.MinValue, false);
                }
                else
                {
                    OnSNRatioChanged((double)SNRatioMenuItemDialog.Value.Value, true);
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Values reaching this point passed the one-decimal pattern set in InitContextMenu, for
        /// example 2.5.
        /// </summary>
        private void SNRatioUnitsOfStdMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            if (((MenuItem)e.OriginalSource).Name == "SNRatioUnitsOfStdMenuItem")
            {
                if (SNRatioUnitsOfStdMenuItemDialog.Off)
                {
                    OnSNRatioStdDevChanged(Double.MinValue, false);
                }
                else
                {
                    OnSNRatioStdDevChanged((double)SNRatioUnitsOfStdMenuItemDialog.Value.Value, true);
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// The ItemConfig Tag holds a bool set up by AddStopCriteria, so the clicked item directly
        /// selects enable or disable.
        /// </summary>
        private void PointStopMenuItem_Click(object sender, RoutedEventArgs e)
        {
            OnPassAtFrequencyStopCriteriaEnable((bool)(((ItemConfig)
                (((MenuItem)e.OriginalSource).Tag)).Tag));
        }

        /// <summary>
        /// Unlike the other close handlers, this one leaves e.Handled unset, so the event keeps
        /// bubbling. The (int) cast truncates, so a custom 1500.7 is reported as 1500.
        /// </summary>
        private void F2MenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            if (((MenuItem)e.OriginalSource).Name == "f2MenuItemDialog")
            {
                OnFrequencyChanged((int)this.f2MenuItemDialog.Value.Value);
            }
        }

        /// <summary>
        /// Validated is passed along as the dialog reports it, so subscribers decide what to do
        /// with unvalidated input. The event is not marked handled here either.
        /// </summary>
        private void changeLevelSelectionMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            if (((MenuItem)e.OriginalSource).Name == "changeLevelSelectionMenuItem")
            {
                OnLevelSelectionChanged(levelMenuItemDialog.L1MinimumLevel, levelMenuItemDialog.L1MaximumLevel,
                    levelMenuItemDialog.L1Step, levelMenuItemDialog.L2RelativeToL1, levelMenuItemDialog.Validated);
            }
        }

        /// <summary>
        /// Reloads the dialog from the cached L1 values each time the submenu opens, so it starts
        /// from what the owner last pushed in.
        /// </summary>
        private void changeLevelSelectionMenuItem_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            levelMenuItemDialog.RefreshValues(l1MinimumLevel, l1MaximumLevel, l1Step);
        }

        #endregion

        #region Private helper methods

        private void InitContextMenu()
        {
            AddFrequency(this.f2MenuItemDialog);
            ItemConfigHelper.AddPassCriteria(DPAmplitudeMenuItemDialog, StringResources.strDb);
            ItemConfigHelper.AddPassCriteria(SNRatioMenuItemDialog, StringResources.strDb);
            ItemConfigHelper.AddPassCriteria(SNRatioUnitsOfStdMenuItemDialog, null);
            // The decimal separator comes from the current culture. Either pattern accepts digits
            // with at most one decimal digit: "12", "3.5" and "3." match, while "3.55" and ".5" do
            // not.
            if (NumberFormatInfo.CurrentInfo.NumberDecimalSeparator == ".")
            {
                SNRatioUnitsOfStdMenuItemDialog.RegularExpression = "^[0-9]+(\\.[0-9]{0,1})?$";
            }
            else
            {
                SNRatioUnitsOfStdMenuItemDialog.RegularExpression = "^[0-9]+(,[0-9]{0,1})?$";
            }
            ItemConfigHelper.AddStopCriteria(PointStopMenuItem);
            ItemConfigHelper.AddSweepDirection(sweepDirectionMenuItem);

            // Copy-to changes arrive through this subscription instead of a click or close
            // handler.
            CopyToMenuItem.UseCopyToSettingChanged += contextCopyToMenuItem_UseCopySettingChanged;
        }

        /// <summary>
        /// Adds ten fixed choices from 500 Hz to 10000 Hz, then an eleventh entry with value -1, an
        /// empty label and the Hz unit, and enables the custom field. The eleventh entry uses 50.0
        /// instead of 54.0 as its first numeric argument.
        /// </summary>
        private void AddFrequency(ContextMenuDialog menuDialog)
        {
            ItemConfig item1 = new ItemConfig(500.0, "500 " + StringResources.strHz, true, false);
            ItemConfig item2 = new ItemConfig(750.0, "750 " + StringResources.strHz, true, false);
            ItemConfig item3 = new ItemConfig(1000.0, "1000 " + StringResources.strHz, true, false);
            ItemConfig item4 = new ItemConfig(1500.0, "1500 " + StringResources.strHz, true, false);
            ItemConfig item5 = new ItemConfig(2000.0, "2000 " + StringResources.strHz, true, false);
            ItemConfig item6 = new ItemConfig(3000.0, "3000 " + StringResources.strHz, true, false);
            ItemConfig item7 = new ItemConfig(4000.0, "4000 " + StringResources.strHz, true, false);
            ItemConfig item8 = new ItemConfig(6000.0, "6000 " + StringResources.strHz, true, false);
            ItemConfig item9 = new ItemConfig(8000.0, "8000 " + StringResources.strHz, true, false);
            ItemConfig item10 = new ItemConfig(10000.0, "10000 " + StringResources.strHz, true, false);
            ItemConfig item11 = new ItemConfig(-1, "", true, false, true, StringResources.strHz);
            menuDialog.AddOptions(item1, 54.0, -1.0, 0.0, 1.0);
            menuDialog.AddOptions(item2, 54.0, -1.0, 0.0, 1.0);
            menuDialog.AddOptions(item3, 54.0, -1.0, 0.0, 1.0);
            menuDialog.AddOptions(item4, 54.0, -1.0, 0.0, 1.0);
            menuDialog.AddOptions(item5, 54.0, -1.0, 0.0, 1.0);
            menuDialog.AddOptions(item6, 54.0, -1.0, 0.0, 1.0);
            menuDialog.AddOptions(item7, 54.0, -1.0, 0.0, 1.0);
            menuDialog.AddOptions(item8, 54.0, -1.0, 0.0, 1.0);
            menuDialog.AddOptions(item9, 54.0, -1.0, 0.0, 1.0);
            menuDialog.AddOptions(item10, 54.0, -1.0, 0.0, 1.0);
            menuDialog.AddOptions(item11, 50.0, -1.0, 0.0, 1.0);
            // Set after all options are added, so the custom entry is part of the list when the
            // field is turned on.
            menuDialog.HasCustomField = true;
        }

        #endregion

        /// <summary>
        /// Marks the copy-to submenu's close as handled so it does not bubble to outer handlers.
        /// </summary>
        private void CopyToMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Opening is marked handled for the same reason as closing.
        /// </summary>
        private void CopyToMenuItem_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Passes the new bool on unchanged, tagged with this menu's button index.
        /// </summary>
        private void contextCopyToMenuItem_UseCopySettingChanged(object sender, EventArgs<bool> e)
        {
            OnUseCopyToSettingChanged(e.Value);
        }
    }

    /// <summary>
    /// Adds the level-selection values to the button index that the base type takes in its
    /// constructor.
    /// </summary>
    public class LevelChangedEventArgs : ButtonConfigChangedEventArgs
    {
        private int minimumLevel;

        public int MinimumLevel
        {
            get { return minimumLevel; }
            set { minimumLevel = value; }
        }
        private int maximumLevel;

        public int MaximumLevel
        {
            get { return maximumLevel; }
            set { maximumLevel = value; }
        }

        private int step;

        public int Step
        {
            get { return step; }
            set { step = value; }
        }

        private int l2RelativeToL1;

        public int L2RelativeToL1
        {
            get { return l2RelativeToL1; }
            set { l2RelativeToL1 = value; }
        }

        private bool validated;

        public bool Validated
        {
            get { return validated; }
            set { validated = value; }
        }

        /// <summary>
        /// Copies each argument into its backing field; no range or order checks are made, so a
        /// minimum above the maximum is passed along as given.
        /// </summary>
        public LevelChangedEventArgs(int measureButtonIndex, int minimumLevel, int maximumLevel, int step, int l2RelativeToL1, bool validated)
            : base(measureButtonIndex)
        {
            this.minimumLevel = minimumLevel;
            this.maximumLevel = maximumLevel;
            this.step = step;
            this.l2RelativeToL1 = l2RelativeToL1;
            this.validated = validated;
        }
    }
}
