/*
 * Hosts one measure button's settings menu: levels L1 and L2, pass criteria, stop criteria,
 * frequency range, sweep direction, advanced frequency and copy-to. The owner pushes current
 * values in through the UpdateSelected* methods. These cache each value in a field and set the
 * matching child dialog, and raise no events. Events go the other way: when a submenu closes or an
 * item is clicked, a handler reads the child dialog's current value and raises a public event
 * stamped with MeasureButtonIndex. MeasureButtonIndex should therefore be set before the user can
 * interact, or every event reports index 0.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Plugin.Oae.Common.Types;
using SweepDirection = BriteMex.Plugin.Oae.Common.Types.SweepDirection;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Diagnostics;
using System.Windows.Markup;
using System.Windows.Media;
using BriteMex.Plugin.Oae.Common.OaeConfiguration.ConfigItems;

namespace BriteMex.Plugin.Oae.UI.DpOae
{
	/// <summary>
	/// Interaction logic for DpOaeContextMenu.xaml
	/// </summary>
    public partial class DpOaeContextMenu : ContextMenu
	{
        #region Event Declarations
        /// <summary>
        /// Raised only from the On* methods, which are called only from the submenu-closed and
        /// click handlers below. Every event carries MeasureButtonIndex, so one subscriber can
        /// serve the menus of several buttons.
        /// </summary>
        public event EventHandler<LevelChangedEventArgs> L1LevelChanged;
        public event EventHandler<LevelChangedEventArgs> L2LevelChanged;
        public event EventHandler<TitleChangedEventArgs> TitleChanged;

        /// <summary>
        /// These five carry a value plus an enable flag. When the criterion's dialog is switched
        /// Off, the value sent is double.MinValue and the flag is false.
        /// </summary>
        public event EventHandler<CustomDoubleValueChangedEventArgs> AbsoluteDpAmplitudeChanged;
        public event EventHandler<CustomDoubleValueChangedEventArgs> SNRatioChanged;
        public event EventHandler<CustomDoubleValueChangedEventArgs> SNRatioStdDevChanged;
        public event EventHandler<CustomDoubleValueChangedEventArgs> PercentPassedAllFrequenciesChanged;
        public event EventHandler<CustomDoubleValueChangedEventArgs> PercentPassedEveryOctaveChanged;

        /// <summary>
        /// Stop-criteria events carry only the index and the bool read from the clicked item's
        /// ItemConfig tag.
        /// </summary>
        public event EventHandler<EnableChangedEventArgs> PassAtFrequencyStopCriteriaEnableChanged;
        public event EventHandler<EnableChangedEventArgs> OverAllPassStopCriteriaEnableChanged;
        public event EventHandler<EnableChangedEventArgs> NoChanceToPassStopCriteriaEnableChanged;

        /// <summary>
        /// FrequencyChanged also carries the frequency control's Validated flag, read at the moment
        /// the event is raised.
        /// </summary>
        public event EventHandler<FrequencyChangedEventArgs> FrequencyChanged;
        public event EventHandler<SweepDirectionChangedEventArgs> SweepDirectionChanged;

        /// <summary>
        /// Carries just the button index, as EventArgs&lt;int&gt;. It is forwarded from
        /// advancedFrequencyMenuItem's own launch event.
        /// </summary>
        public event EventHandler<EventArgs<int>> LaunchAdvancedFrequencyDialog;
        public event EventHandler<EnableChangedEventArgs> UseAdvancedFrequencySettingChanged;
        public event EventHandler<EnableChangedEventArgs> UseCopyToChanged;

        #endregion Event Declarations

        #region Field Declarations
        /// <summary>
        /// Stamped onto every outgoing event; it defaults to 0 until the owner assigns
        /// MeasureButtonIndex.
        /// </summary>
        private int measureButtonIndex;
        /// <summary>
        /// The default is true until UpdateUseAdvancedFrequencySetting or a binding changes it.
        /// Because it is a dependency property, it can be bound and styled, unlike the other
        /// settings, which live in plain fields.
        /// </summary>
        public static readonly DependencyProperty UseAdvanceFrequencySettingProperty = DependencyProperty.Register(
                                                            "UseAdvanceFrequencySetting",
                                                            typeof(bool),
                                                            typeof(DpOaeContextMenu),
                                                            new UIPropertyMetadata(true));

        /// <summary>
        /// Captured from PlacementTarget on the first open only; later opens keep that first
        /// target.
        /// </summary>
        private UIElement parentControl = null;

        /// <summary>
        /// Cached copy of the last title pushed in. Outgoing title events read
        /// buttonTitleMenuDialog instead of this field.
        /// </summary>
        private string buttonTitle = string.Empty;
                
        /// <summary>
        /// Last levels pushed by the owner. The closed handlers report the dialog's current value,
        /// not these fields.
        /// </summary>
        private int l1Level;
        private int l2Level;

        /// <summary>
        /// Cached pass-criteria values; as with the levels, the outgoing events take their values
        /// from the dialogs.
        /// </summary>
        private double absoluteDpAmplitude;
        private double snRatio;
        private double snRatioStdDev;
        private int percentPassedEveryOctave;
        private int percentPassedAllFreq;

        /// <summary>
        /// Mirrors of the stop-criteria states pushed in, which UpdateOnOffContextMenu renders on
        /// the matching items.
        /// </summary>
        private bool overAllPassStopCriteriaEnabled;
        private bool noChanceToPassStopCriteriaEnabled;
        private bool passAtFrequencyStopCriteriaEnabled;

        /// <summary>
        /// Start and end are passed to RefreshValues whenever the menu or the frequency submenu
        /// opens. The frequency control is thus re-seeded from the owner's last pushed range each
        /// time.
        /// </summary>
        private double startFrequency;
        private double endFrequency;
        /// <summary>
        /// Cached alongside the range, but not passed to RefreshValues.
        /// </summary>
        private PointsPerOctave pointPerOctave;
        private double f2F1Ratio;

        private SweepDirection sweepDirection;
		#endregion Field Declarations

		#region Constructors
		public DpOaeContextMenu()
		{
			// Must run first, so the named child items from the markup exist before
			// InitContextMenu fills and wires them.
			this.InitializeComponent();
            // Builds a style targeting this derived type and based on the ContextMenu style found
            // in resources, so the menu takes on the base ContextMenu look. If that resource is
            // not a Style, BasedOn is null and the new style contributes nothing.
            Style = new Style(this.GetType(), (this.FindResource(typeof(ContextMenu)) as Style));
            // Populates the option lists and subscribes to child events once per instance.
            this.InitContextMenu();
		}
		#endregion Constructors

		#region Properties
		/// <summary>
		/// Gets or sets the measure button index.
		/// </summary>
		/// <value>The measure button index.</value>
		public int MeasureButtonIndex
		{
			get { return measureButtonIndex; }
			set { measureButtonIndex = value; }
		}

        public bool UseAdvanceFrequencySetting
        {
            // Reads through the dependency property system, so a value supplied by a binding or
            // style is returned, not only one set here.
            get { return (bool)GetValue(UseAdvanceFrequencySettingProperty); }
            set
            {
                SetValue(UseAdvanceFrequencySettingProperty, value);
            }
        }

		#endregion Properties

		#region Methods
		/// <summary>
		/// Updates the selected button title.
		/// </summary>
		/// <param name="title">The title.</param>
		public void UpdateSelectedButtonTitle(string title)
		{
			// Updates the cache and the dialog. The dialog's ButtonTitle is what the title events
			// later report.
			buttonTitle = title;
            this.buttonTitleMenuDialog.ButtonTitle = title;      
		}

        /// <summary>
        /// Updates the selected L1 level.
        /// </summary>
        /// <param name="level">The level.</param>
        public void UpdateSelectedL1Level(int level)
        {
            l1Level = level;
            // The value is set before UpdateRadioButtons so the radio selection reflects it. Every
            // numeric UpdateSelected* method below repeats this set-then-refresh pattern with
            // false.
            this.l1MenuItemDialog.Value = level;

            this.l1MenuItemDialog.UpdateRadioButtons(false);
        }

        /// <summary>
        /// Updates the selected L2 level.
        /// </summary>
        /// <param name="level">The level.</param>
        public void UpdateSelectedL2Level(int level)
        {
            l2Level = level;
            this.l2MenuItemDialog.Value = level;

            this.l2MenuItemDialog.UpdateRadioButtons(false);
        }

        public void UpdateSelectedAbsoluteDpAmplitude(double amplitude)
        {
            this.absoluteDpAmplitude = amplitude;
            this.DPAmplitudeMenuItemDialog.Value = amplitude;

            this.DPAmplitudeMenuItemDialog.UpdateRadioButtons(false);
        }

        public void UpdateSelectedAbsoluteDpAmplitudeEnable(bool enable)
        {
            // Off is the inverse of enable. The stored Value is left as it was, so switching back
            // on shows the previous value again.
            DPAmplitudeMenuItemDialog.Off = !enable;

            this.DPAmplitudeMenuItemDialog.UpdateRadioButtons(false);
        }

        public void UpdateSelectedSNRatio(double snRatio)
        {
            this.snRatio = snRatio;
            SNRatioMenuItemDialog.Value = snRatio;

            this.SNRatioMenuItemDialog.UpdateRadioButtons(false);
        }

        public void UpdateSelectedSNRatioEnable(bool enable)
        {
            SNRatioMenuItemDialog.Off = !enable;

            this.SNRatioMenuItemDialog.UpdateRadioButtons(false);
        }

        public void UpdateSelectedSNRatioStdDev(double snRatioStdDev)
        {
            this.snRatioStdDev = snRatioStdDev;
            this.SNRatioUnitsOfStdMenuItemDialog.Value = snRatioStdDev;

            this.SNRatioUnitsOfStdMenuItemDialog.UpdateRadioButtons(false);
        }

        public void UpdateSelectedSNRatioStdDevEnable(bool enable)
        {
            SNRatioUnitsOfStdMenuItemDialog.Off = !enable;

            this.SNRatioUnitsOfStdMenuItemDialog.UpdateRadioButtons(false);
        }

        public void UpdateSelectedPercentPassedEveryOctave(int percentPassedEveryOctave)
        {
            this.percentPassedEveryOctave = percentPassedEveryOctave;
            this.PercentPassedEveryOctaveMenuItemDialog.Value = percentPassedEveryOctave;

            this.PercentPassedEveryOctaveMenuItemDialog.UpdateRadioButtons(false);
        }

        public void UpdateSelectedPercentPassedEveryOctaveEnable(bool enable)
        {
            PercentPassedEveryOctaveMenuItemDialog.Off = !enable;

            this.PercentPassedEveryOctaveMenuItemDialog.UpdateRadioButtons(false);
        }

        public void UpdateSelectedPercentPassedAllFreq(int percentPassedAllFreq)
        {
            this.percentPassedAllFreq = percentPassedAllFreq;
            this.PercentPassedAllFreqMenuItemDialog.Value = percentPassedAllFreq;

            this.PercentPassedAllFreqMenuItemDialog.UpdateRadioButtons(false);
        }

        public void UpdateSelectedPercentPassedAllFreqEnable(bool enable)
        {
            PercentPassedAllFreqMenuItemDialog.Off = !enable;

            this.PercentPassedAllFreqMenuItemDialog.UpdateRadioButtons(false);
        }

        public void UpdateSelectedOverAllPassStopCriteriaEnable(bool enable)
        {
            overAllPassStopCriteriaEnabled = enable;
            // UpdateOnOffContextMenu marks the On or Off child of the item to match the flag; the
            // same applies to the two stop-criteria methods below.
            ItemConfigHelper.UpdateOnOffContextMenu(OverallPassMenuItem, overAllPassStopCriteriaEnabled);
        }

        public void UpdateSelectedNoChanceToPassStopCriteriaEnable(bool enable)
        {
            noChanceToPassStopCriteriaEnabled = enable;
            ItemConfigHelper.UpdateOnOffContextMenu(NoChanceToPassMenuItem, noChanceToPassStopCriteriaEnabled);
        }

        public void UpdateSelectedPassAtFrequencyStopCriteriaEnable(bool enable)
        {
            passAtFrequencyStopCriteriaEnabled = enable;
            ItemConfigHelper.UpdateOnOffContextMenu(PointStopMenuItem, passAtFrequencyStopCriteriaEnabled);
        }

        public void UpdateSelectedStartFrequency(double startFrequency)
        {
            this.startFrequency = startFrequency;
            // Frequency values are written straight to the inner frequencyUserControl. The start
            // and end are also cached because the open handlers re-seed the control from them.
            this. frequencyMenuItemDialog.frequencyUserControl.StartFrequency = startFrequency;
        }

        public void UpdateSelectedEndFrequency(double endFrequency)
        {
            this.endFrequency = endFrequency;
            this.frequencyMenuItemDialog.frequencyUserControl.EndFrequency = endFrequency;
        }

        public void UpdateSelectedF2F1Ratio(double f2F1Ratio)
        {
            this.f2F1Ratio = f2F1Ratio;
            // The ratio is applied to the control, but FrequencyChanged does not include it in its
            // arguments.
            this.frequencyMenuItemDialog.frequencyUserControl.F2F1Ratio = f2F1Ratio;
        }

        public void UpdateSelectedPointPerOctave(PointsPerOctave pointPerOctave)
        {
            this.pointPerOctave = pointPerOctave;
            this.frequencyMenuItemDialog.frequencyUserControl.PointPerOctave = pointPerOctave;
        }

        public void UpdateSelectedSweepDirection(SweepDirection sweepDirection)
        {
            this.sweepDirection = sweepDirection;
            // Selects the sweep-direction child whose tag matches the value, the same tags that
            // sweepDirectionMenuItem_Click reads back.
            ItemConfigHelper.SetSelectedValue<SweepDirection>(sweepDirection, sweepDirectionMenuItem);
        }

        public void UpdateUseAdvancedFrequencySetting(bool useAdvancedFrequencySetting)
        {
            // Assigns through the dependency property, so bindings on UseAdvanceFrequencySetting
            // see the change.
            UseAdvanceFrequencySetting = useAdvancedFrequencySetting;
        }
        	
		/// <summary>
		/// Initializes the context menu.
		/// </summary>
		private void InitContextMenu()
		{
            //
            // Levels
            //

            this.AddLevels(this.l1MenuItemDialog);
            // L1 and L2 receive identical option lists from AddLevels.
            this.AddLevels(this.l2MenuItemDialog);

            //
            // Pass Criteria
            //
            ItemConfigHelper.AddPassCriteria(this.DPAmplitudeMenuItemDialog, StringResources.strDb);
            // The unit label comes from the dB string resource; the std-dev criterion below gets
            // null, so no unit.
            ItemConfigHelper.AddPassCriteria(this.SNRatioMenuItemDialog, StringResources.strDb);
            ItemConfigHelper.AddPassCriteria(this.SNRatioUnitsOfStdMenuItemDialog, null);

            // Picks the input pattern by the current culture's decimal separator. Any separator
            // other than "." gets the comma pattern.
            if (System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator == ".")
            {
                // Requires at least one digit, then optionally the separator and at most one
                // decimal digit. For example, "2.5" and "2." match, while "2.55" and ".5" do not.
                this.SNRatioUnitsOfStdMenuItemDialog.RegularExpression = @"^[0-9]+(\.[0-9]{0,1})?$";
            }

            else
            {
                this.SNRatioUnitsOfStdMenuItemDialog.RegularExpression = @"^[0-9]+(,[0-9]{0,1})?$";
            }

            
            // Both percentage criteria use "%" as their unit label.
            ItemConfigHelper.AddPassCriteria(this.PercentPassedAllFreqMenuItemDialog, "%");
            ItemConfigHelper.AddPassCriteria(this.PercentPassedEveryOctaveMenuItemDialog, "%");

            //
            // Stop Criteria
            //
            ItemConfigHelper.AddStopCriteria(this.OverallPassMenuItem);
            ItemConfigHelper.AddStopCriteria(this.NoChanceToPassMenuItem);
            ItemConfigHelper.AddStopCriteria(this.PointStopMenuItem);


            //
            // Sweep Direction
            //

            ItemConfigHelper.AddSweepDirection(this.sweepDirectionMenuItem);


            //
            // Advanced FM EventHandler
            //
            this.advancedFrequencyMenuItem.LaunchAdvancedFrequencyDialog +=
                 new EventHandler(frequencyMenuItemDialog_LaunchAdvancedFrequencyDialog);

            // Two sources, advancedFrequencyMenuItem and frequencyMenuItemDialog, feed the same
            // handler, so the public event fires whichever of them reports the change. Because
            // these subscriptions are made here, calling InitContextMenu again would subscribe
            // twice and add duplicate options.
            this.advancedFrequencyMenuItem.UseAdvancedFrequencySettingChanged +=
                 new EventHandler<EventArgs<bool>>(advancedFrequencyMenuItem_UseAdvancedFrequencySettingChanged);

            this.frequencyMenuItemDialog.UseAdvancedFrequencySettingChanged +=
                 new EventHandler<EventArgs<bool>>(advancedFrequencyMenuItem_UseAdvancedFrequencySettingChanged);


            //
            // Copy To
            //
            this.CopyToMenuItem.UseCopyToSettingChanged +=
                  new EventHandler<EventArgs<bool>>(contextCopyToMenuItem_UseCopySettingChanged);
		}

		/// <summary>
		/// Fills a level dialog with eight fixed levels from 40 to 75 dB in 5 dB steps, then a
		/// custom entry, and turns the dialog's custom field on.
		/// </summary>
		private void AddLevels(ContextMenuDialog menuDialog)
        {
            // Each ItemConfig pairs the numeric level with its display text, for example 40.00
            // with "40 " plus the dB string.
            ItemConfig level40db = new ItemConfig(40.00, "40 " + StringResources.strDb, true, false);
            ItemConfig level45db = new ItemConfig(45.00, "45 " + StringResources.strDb, true, false);
            ItemConfig level50db = new ItemConfig(50.00, "50 " + StringResources.strDb, true, false);
            ItemConfig level55db = new ItemConfig(55.00, "55 " + StringResources.strDb, true, false);
            ItemConfig level60db = new ItemConfig(60.00, "60 " + StringResources.strDb, true, false);
            ItemConfig level65db = new ItemConfig(65.00, "65 " + StringResources.strDb, true, false);
            ItemConfig level70db = new ItemConfig(70.00, "70 " + StringResources.strDb, true, false);
            ItemConfig level75db = new ItemConfig(75.00, "75 " + StringResources.strDb, true, false);

            // The custom entry has value -1 and empty text, and uses the overload that takes extra
            // flags and the dB unit string.
            ItemConfig customDb = new ItemConfig(-1, "", true, false, true, StringResources.strDb);

            // The fixed levels share the same four extra AddOptions arguments; only the custom
            // entry uses 30.0 instead of 35.0 for the first.
            menuDialog.AddOptions(level40db, 35.0, -1.0, 0.0, 1.0);
            menuDialog.AddOptions(level45db, 35.0, -1.0, 0.0, 1.0);
            menuDialog.AddOptions(level50db, 35.0, -1.0, 0.0, 1.0);
            menuDialog.AddOptions(level55db, 35.0, -1.0, 0.0, 1.0);
            menuDialog.AddOptions(level60db, 35.0, -1.0, 0.0, 1.0);
            menuDialog.AddOptions(level65db, 35.0, -1.0, 0.0, 1.0);
            menuDialog.AddOptions(level70db, 35.0, -1.0, 0.0, 1.0);
            menuDialog.AddOptions(level75db, 35.0, -1.0, 0.0, 1.0);
            menuDialog.AddOptions(customDb, 30.0, -1.0, 0.0, 1.0);
            // Set after all options are added, so the dialog knows the list ends with the custom
            // entry.
            menuDialog.HasCustomField = true;
		}

		#endregion Methods

        #region Event Methods
        /// <summary>
        /// Occurs when measureButton L1 level is changed.
        /// </summary>
        /// <param name="level">The level.</param>
        private void OnL1LevelChanged(int level)
        {
            // Raises only when a subscriber is attached. The args pair the current
            // MeasureButtonIndex with the level; the other On* methods follow the same pattern.
            if (L1LevelChanged != null)
            {
                L1LevelChanged(this, new LevelChangedEventArgs(this.MeasureButtonIndex, level));
            }
        }

        /// <summary>
        /// Occurs when measureButton L2 level is changed.
        /// </summary>
        /// <param name="level">The level.</param>
        private void OnL2LevelChanged(int level)
        {
            if (L2LevelChanged != null)
            {
                L2LevelChanged(this, new LevelChangedEventArgs(this.MeasureButtonIndex, level));
            }
        }

        /// <summary>
        /// Occurs when measureButton title is changed.
        /// </summary>
        /// <param name="title">The title.</param>
        private void OnTitleChanged(string title)
        {
            if (TitleChanged != null)
            {
                TitleChanged(this, new TitleChangedEventArgs(this.MeasureButtonIndex, title));
            }
        }

        /// <summary>
        /// Callers pass enable false together with double.MinValue when the criterion is switched
        /// off.
        /// </summary>
        private void OnAbsoluteDpAmplitudeChanged(double dpAmplitude, bool enable)
        {
            if (AbsoluteDpAmplitudeChanged != null)
            {
                AbsoluteDpAmplitudeChanged(this,
                    new CustomDoubleValueChangedEventArgs(measureButtonIndex, dpAmplitude, enable));
            }
        }

        private void OnSNRatioChanged(double snRatio, bool enable)
        {
            if (SNRatioChanged != null)
            {
                SNRatioChanged(this,
                    new CustomDoubleValueChangedEventArgs(measureButtonIndex, snRatio, enable));
            }
        }

        private void OnSNRatioStdDevChanged(double snRatioStdDev, bool enable)
        {
            if (SNRatioStdDevChanged != null)
            {
                SNRatioStdDevChanged(this,
                    new CustomDoubleValueChangedEventArgs(measureButtonIndex, snRatioStdDev, enable));
            }
        }

        /// <summary>
        /// The percentage is passed as a double here even though the cached fields and
        /// UpdateSelected* parameters are int.
        /// </summary>
        private void OnPercentPassedAllFrequenciesChanged(double percentPassedAllFrequencies, bool enable)
        {
            if (PercentPassedAllFrequenciesChanged != null)
            {
                PercentPassedAllFrequenciesChanged(this,
                    new CustomDoubleValueChangedEventArgs(
                        measureButtonIndex, percentPassedAllFrequencies, enable));
            }
        }

        private void OnPercentPassedEveryOctaveChanged(double percentPassedEveryOctave, bool enable)
        {
            if (PercentPassedEveryOctaveChanged != null)
            {
                PercentPassedEveryOctaveChanged(this,
                    new CustomDoubleValueChangedEventArgs(
                        measureButtonIndex, percentPassedEveryOctave, enable));
            }
        }

        private void OnPassAtFrequencyStopCriteriaEnable(bool enable)
        {
            if (PassAtFrequencyStopCriteriaEnableChanged != null)
            {
                PassAtFrequencyStopCriteriaEnableChanged(this,
                    new EnableChangedEventArgs(measureButtonIndex, enable));
            }
        }

        private void OnOverAllPassStopCriteriaEnableChanged(bool enable)
        {
            if (OverAllPassStopCriteriaEnableChanged != null)
            {
                OverAllPassStopCriteriaEnableChanged(this,
                    new EnableChangedEventArgs(measureButtonIndex, enable));
            }
        }

        private void OnNoChanceToPassStopCriteriaEnableChanged(bool enable)
        {
            if (NoChanceToPassStopCriteriaEnableChanged != null)
            {
                NoChanceToPassStopCriteriaEnableChanged(this,
                    new EnableChangedEventArgs(measureButtonIndex, enable));
            }
        }

        private void OnFrequencyChanged(double startFrequency, double endFrequency, PointsPerOctave pointPerOctave)
        {
            if (FrequencyChanged != null)
            {
                // Validated is read from the frequency control at raise time, not cached, so it
                // reflects the control's state when the submenu closed.
                FrequencyChanged(this,
                    new FrequencyChangedEventArgs(measureButtonIndex, startFrequency, endFrequency, pointPerOctave, 
                            this.frequencyMenuItemDialog.frequencyUserControl.Validated));
            }
        }

        private void OnSweepDirectionChanged(SweepDirection  sweepDirection)
        {
            if (SweepDirectionChanged != null)
            {
                SweepDirectionChanged(this,
                    new SweepDirectionChangedEventArgs(measureButtonIndex, sweepDirection));
            }
        }

        private void OnLaunchAdvancedFrequencyDialog()
        {
            if (this.LaunchAdvancedFrequencyDialog != null)
            {
                // Only the index is sent; the subscriber must decide which button's advanced
                // dialog to open.
                this.LaunchAdvancedFrequencyDialog(this, new EventArgs<int>(this.measureButtonIndex));
            }

        }

        private void OnUseAdvancedFrequencySettingChanged(bool useAdvancedSetting)
        {
                     if (this.UseAdvancedFrequencySettingChanged != null)
            {
                this.UseAdvancedFrequencySettingChanged(this,
                    new EnableChangedEventArgs(this.measureButtonIndex, useAdvancedSetting));
            }
        }

        private void OnUseCopyToSettingChanged(bool useCopyToSetting)
        {
            if (this.UseCopyToChanged != null)
            {
                this.UseCopyToChanged(this,
                    new EnableChangedEventArgs(this.measureButtonIndex, useCopyToSetting));
            }
        }
        #endregion Event Methods

        #region UI Event Handler

        private void changeTitleMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
             // SubmenuClosed bubbles up the menu tree, so the name check acts only when this
             // item's own submenu closes. Setting Handled then stops the event from reaching
             // ancestor handlers.
             if (((MenuItem)e.OriginalSource).Name == "changeTitleMenuItem")
            {
                this.OnTitleChanged(this.buttonTitleMenuDialog.ButtonTitle);
                e.Handled = true;
                
            }
        }

        private void changeTitleMenuItem_changeTitle(object sender, EventArgs e)
        {
            // Raises the title event directly from the dialog's changeTitle notification, without
            // waiting for the submenu to close.
            this.OnTitleChanged(buttonTitleMenuDialog.ButtonTitle);
        }

        private void L1MenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            if (((MenuItem)e.OriginalSource).Name == "L1MenuItem")
            {
                // Value is nullable, so reading .Value assumes the dialog holds a value. The cast
                // to int truncates; for example, 52.7 would be reported as 52.
                this.OnL1LevelChanged((int)(l1MenuItemDialog.Value.Value));
                e.Handled = true;
            }
        }

        private void L2MenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            if (((MenuItem)e.OriginalSource).Name == "L2MenuItem")
            {
                this.OnL2LevelChanged((int)(l2MenuItemDialog.Value.Value));
                e.Handled = true;
            }
        }

        private void DPAmplitudeMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            if (((MenuItem)e.OriginalSource).Name == "DPAmplitudeMenuItem")
            {
                // When the dialog is Off, double.MinValue and false are sent instead of the
                // dialog's value. The other pass-criteria handlers below follow the same rule.
                if (DPAmplitudeMenuItemDialog.Off)
                {
                    this.OnAbsoluteDpAmplitudeChanged(double.MinValue, false);
                }

                else
                {
                    this.OnAbsoluteDpAmplitudeChanged(DPAmplitudeMenuItemDialog.Value.Value, true);
                }
                e.Handled = true;
            }
        }

        private void SNRatioMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            if (((MenuItem)e.OriginalSource).Name == "SNRatioMenuItem")
            {
                if (SNRatioMenuItemDialog.Off)
                {
                    this.OnSNRatioChanged(double.MinValue, false);
                }

                else
                {
                    this.OnSNRatioChanged(SNRatioMenuItemDialog.Value.Value, true);
                }
                e.Handled = true;
            }
        }

        private void SNRatioUnitsOfStdMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            if (((MenuItem)e.OriginalSource).Name == "SNRatioUnitsOfStdMenuItem")
            {
                if (SNRatioUnitsOfStdMenuItemDialog.Off)
                {
                    this.OnSNRatioStdDevChanged(double.MinValue, false);
                }

                else
                {
                    this.OnSNRatioStdDevChanged(SNRatioUnitsOfStdMenuItemDialog.Value.Value, true);
                }
                e.Handled = true;
            }
        }

        private void PercentPassedAllFreqMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            if (((MenuItem)e.OriginalSource).Name == "PercentPassedAllFreqMenuItem")
            {
                if (PercentPassedAllFreqMenuItemDialog.Off)
                {
                    this.OnPercentPassedAllFrequenciesChanged(double.MinValue, false);
                }

                else
                {
                    this.OnPercentPassedAllFrequenciesChanged(PercentPassedAllFreqMenuItemDialog.Value.Value, true);
                }
                e.Handled = true;
            }
        }

        private void PercentPassedEveryOctaveMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            if (((MenuItem)e.OriginalSource).Name == "PercentPassedEveryOctaveMenuItem")
            {
                if (PercentPassedEveryOctaveMenuItemDialog.Off)
                {
                    this.OnPercentPassedEveryOctaveChanged(double.MinValue, false);
                }

                else
                {
                    this.OnPercentPassedEveryOctaveChanged(PercentPassedEveryOctaveMenuItemDialog.Value.Value, true);
                }
                e.Handled = true;
            }
        }

        private void PointStopMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The clicked element is the On or Off child added by AddStopCriteria. The casts
            // expect its Tag to be an ItemConfig whose own Tag is a bool.
            this.OnPassAtFrequencyStopCriteriaEnable(
                (bool)((ItemConfig)((MenuItem)e.OriginalSource).Tag).Tag);
        }

        private void OverallPassMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.OnOverAllPassStopCriteriaEnableChanged(
               (bool)((ItemConfig)((MenuItem)e.OriginalSource).Tag).Tag);
        }

        private void NoChanceToPassMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.OnNoChanceToPassStopCriteriaEnableChanged(
                (bool)((ItemConfig)((MenuItem)e.OriginalSource).Tag).Tag);
        }

        private void advancedFrequencyMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            // Only marks the event handled, so this inner submenu's close does not bubble on to
            // ancestor SubmenuClosed handlers.
            e.Handled = true;
        }

        private void sweepDirectionMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The casts expect the clicked child's ItemConfig tag to hold a SweepDirection, as set
            // up by AddSweepDirection.
            this.OnSweepDirectionChanged(
                (SweepDirection)((ItemConfig)((MenuItem)e.OriginalSource).Tag).Tag);
            
        }

        private void frequencyMenuItemDialog_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            // Stops the frequency dialog's close from bubbling further; the frequency event is
            // raised by changeFrequencySelectionMenuItem_SubmenuClosed.
            e.Handled = true;
        }

        private void frequencyMenuItemDialog_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            // Stops the open from bubbling further, so ancestor SubmenuOpened handlers do not also
            // run RefreshValues for it.
            e.Handled = true;
        }

        private void advancedFrequencyMenuItem_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
        }

        private void changeFrequencySelectionMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            // Unlike the other closed handlers, this one has no OriginalSource name check. It
            // reports on any SubmenuClosed that reaches it unhandled, which is why the inner
            // handlers above set Handled.
            this.OnFrequencyChanged(
                          this.frequencyMenuItemDialog.frequencyUserControl.StartFrequency,
                          this.frequencyMenuItemDialog.frequencyUserControl.EndFrequency,
                          this.frequencyMenuItemDialog.frequencyUserControl.PointPerOctave);
        }

        private void changeFrequencySelectionMenuItem_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            // Re-seeds the control from the cached start and end each time this submenu opens, so
            // it starts from the owner's last pushed range.
            this.frequencyMenuItemDialog.frequencyUserControl.RefreshValues(this.startFrequency, this.endFrequency);
        }

        private void frequencyMenuItemDialog_LaunchAdvancedFrequencyDialog(object sender, EventArgs e)
        {
            // Forwards the child's plain EventHandler as the public EventArgs<int> event carrying
            // the button index.
            this.OnLaunchAdvancedFrequencyDialog();
        }

        private void advancedFrequencyMenuItem_UseAdvancedFrequencySettingChanged(object sender, EventArgs<bool> e)
        {
            // Shared by both subscriptions made in InitContextMenu; e.Value is passed on as the
            // enable flag.
            this.OnUseAdvancedFrequencySettingChanged(e.Value);
        }

        private void contextCopyToMenuItem_UseCopySettingChanged(object sender, EventArgs<bool> e)
        {
            this.OnUseCopyToSettingChanged(e.Value);
        }

        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {     
            // Assigned only on the first open. The sender cast expects this handler to be attached
            // to a DpOaeContextMenu.
            if(null == parentControl)
                    parentControl = ((DpOaeContextMenu)sender).PlacementTarget;

            // Runs on every open, so the frequency control shows the cached range whenever the
            // whole menu appears.
            this. frequencyMenuItemDialog.frequencyUserControl.RefreshValues(startFrequency, endFrequency);
        }

        private void ContextMenu_Closed(object sender, RoutedEventArgs e)
        {

        }
        #endregion UI Event Handler

        private void CopyToMenuItem_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            // Only stops the copy-to submenu's open from bubbling further; the copy-to state is
            // reported through UseCopyToSettingChanged.
            e.Handled = true;
        }

        private void CopyToMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            // Only stops the close from bubbling to ancestor SubmenuClosed handlers, such as the
            // name-less frequency-selection one.
            e.Handled = true;
        }
    }
}
