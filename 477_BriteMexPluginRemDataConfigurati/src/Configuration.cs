/*
 * Holds one plugin configuration object that creates each measurement and view settings object on
 * first use and turns their change events into outgoing SendNotification messages. A settings
 * setter adopts the first instance it is given and after that copies later values into that same
 * instance through Initialize, so references held elsewhere and event subscriptions stay valid.
 * Severity bands are built from an overlay object fetched once through a
 * GetGlobalValueNotification, and are rebuilt whenever that overlay reports a data change. Dispose
 * clears the shared ReadOnly singleton and the static RemView.ReadOnly, so it affects every user
 * of those statics.
 */
using System;
using BriteMex.Plugin.Rem.DataTypes;
using IxbeVel.MediaConfiguration;
using IxbeVel.MeasurementMetaData;
using BriteMex.Plugin.Rem.Data.FittingDetails_200_2;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>
    /// Owns the lazily created settings objects and relays their events. Consumers should attach
    /// SendNotification before reading SeverityOverlay or SeverityBands, because the overlay can
    /// only be fetched through that event.
    /// </summary>
    public class Configuration : IConfiguration, IDisposable
    {

        #region Private variables
        /// <summary>
        /// Stays null until SeverityOverlay is read while a SendNotification handler is attached;
        /// after that it is reused and never fetched again.
        /// </summary>
        private ISeverityOverlay severityOverlay;
        /// <summary>
        /// Built on first read of SeverityBands and cleared and refilled in place when the overlay
        /// data changes, so holders of the reference see the new bands.
        /// </summary>
        private Shared.Vsm.Data.Configuration.SeverityBands severityBands;
        private RemMeasurement remMeasurementSettings;
        private ReurMeasurement reurMeasurementSettings;
        private ReorMeasurement reorMeasurementSettings;
        private RearMeasurement rearMeasurementSettings;
        private FreeStyleMeasurement freeStyleMeasurementSettings;
        private NoiseReductionMeasurement noiseReductionMeasurementSettings;
        private RecdMeasurement recdMeasurementSettings;
        private RemView remViewSettings;
        private ReurView reurViewSettings;
        private ReorView reorViewSettings;
        private RearView rearViewSettings;
        private FreeStyleView freeStyleViewSettings;
        private NoiseReductionView noiseReductionViewSettings;
        /// <summary>
        /// Unlike the other settings fields, no change handler is ever attached to this object.
        /// </summary>
        private PersistedConfiguration persistedConfiguration;
        private RecdView recdViewSettings;
        #endregion

        #region Events
        public event EventHandler SeverityOverlayConfigurationChanged;
        /// <summary>
        /// The single outlet for options-changed, refresh-dialog and forwarded actor notifications,
        /// and the channel used to fetch the severity overlay.
        /// </summary>
        public event NotificationEventHandler SendNotification;
        public event EventHandler RefreshEarState;
        public event EventHandler FittingDetailsDialogRequested;
        #endregion

        #region Public properties
        /// <summary>
        /// Only this measurement type subscribes all four events; the other measurement types
        /// subscribe OptionsChangedId alone.
        /// </summary>
        public RemMeasurement RemMeasurementSettings
        {
            get
            {
                if (remMeasurementSettings == null)
                {
                    // Goes through the property setter rather than the field so the new instance
                    // gets its four event handlers attached.
                    RemMeasurementSettings = new RemMeasurement();
                }
                return remMeasurementSettings;
            }
            // The first non-null value becomes the stored instance; a later non-null value is
            // copied into it with Initialize, so handlers stay attached to the one instance.
            // Assigning null drops the instance and the next get creates a fresh one.
            set
            {
                // Don't call Initialize whenever the backing store is null, or on the first time
                if (remMeasurementSettings == null || value == null)
                {
                    remMeasurementSettings = value;
                    if(value != null)
                        {
                        remMeasurementSettings.OptionsChangedId += remMeasurementSettings_OptionsChangedId;
                        remMeasurementSettings.RequestActors += remMeasurementSettings_RequestActors;
                        remMeasurementSettings.RefreshEarState += remMeasurementSettings_RefreshEarState;
                        remMeasurementSettings.FittingDetailsDialogRequested += remMeasurementSettings_FittingDetailsDialogRequested;
                        }
                }
                else
                {
                // The passed object is only a source of values here and is not subscribed to.
                remMeasurementSettings.Initialize(value);
            }
        }
        }
        /// <summary>
        /// Passes on the original sender rather than this configuration, unlike RefreshEarState
        /// below.
        /// </summary>
        void remMeasurementSettings_FittingDetailsDialogRequested(object sender, EventArgs e)
        {
            if (this.FittingDetailsDialogRequested != null) 
            {
                this.FittingDetailsDialogRequested(sender, e);
            }
        }
        /// <summary>
        /// Re-raised with this configuration as the sender, so listeners cannot see which settings
        /// object asked.
        /// </summary>
        void remMeasurementSettings_RefreshEarState(object sender, EventArgs e)
        {
            if (RefreshEarState != null)
            {
                RefreshEarState(this, e);
            }
        }
        /// <summary>
        /// Shares the measurement change handler, so a FittingDetails or FittingMode id raised here
        /// also triggers a dialog refresh.
        /// </summary>
        public ReurMeasurement ReurMeasurementSettings
        {

            get
            {
                if (this.reurMeasurementSettings == null)
                {
                    this.ReurMeasurementSettings = new ReurMeasurement();
                }
                return this.reurMeasurementSettings;
            }
            set
            {
                // Don't call Initialize whenever the backing store is null, or on the first time
                if (this.reurMeasurementSettings == null || value == null)
                {
                    this.reurMeasurementSettings = value;
                    if (value != null)
                    {
                        this.reurMeasurementSettings.OptionsChangedId += remMeasurementSettings_OptionsChangedId;
                    }
                }
                else
                {
                    this.reurMeasurementSettings.Initialize(value);
                }
            }
        }
        public ReorMeasurement ReorMeasurementSettings
        {
            
            get
            {
                if (this.reorMeasurementSettings == null)
                {
                    this.ReorMeasurementSettings = new ReorMeasurement();
                }
                return this.reorMeasurementSettings;
            }
            set
            {
                // Don't call Initialize whenever the backing store is null, or on the first time
                if (this.reorMeasurementSettings == null || value == null)
                {
                    this.reorMeasurementSettings = value;
                    if (this.reorMeasurementSettings != null)
                    {
                        this.reorMeasurementSettings.OptionsChangedId += remMeasurementSettings_OptionsChangedId;
                    }
                }
                else
                {
                    this.reorMeasurementSettings.Initialize(value);
                }

            }
        }
        /// <summary>
        /// Works like ReurMeasurementSettings: lazy creation through the setter and a single
        /// OptionsChangedId subscription.
        /// </summary>
        public RearMeasurement RearMeasurementSettings
        {

            get
            {
                if (this.rearMeasurementSettings == null)
                {
                    this.RearMeasurementSettings = new RearMeasurement();
                }
                return this.rearMeasurementSettings;
            }
            set
            {
                // Don't call Initialize whenever the backing store is null, or on the first time
                if (this.rearMeasurementSettings == null || value == null)
                {
                    this.rearMeasurementSettings = value;
                    if (rearMeasurementSettings != null)
                    {
                        this.rearMeasurementSettings.OptionsChangedId += remMeasurementSettings_OptionsChangedId;
                    }
                }
                else
                {
                    this.rearMeasurementSettings.Initialize(value);
                }
            }
        }
        public FreeStyleMeasurement FreeStyleMeasurementSettings
        {
            get
            {
                if (this.freeStyleMeasurementSettings == null)
                {
                    this.FreeStyleMeasurementSettings = new FreeStyleMeasurement();
                }
                return this.freeStyleMeasurementSettings;
            }
            set
            {
                // Don't call Initialize whenever the backing store is null, or on the first time
                if (this.freeStyleMeasurementSettings == null || value == null)
                {
                    this.freeStyleMeasurementSettings = value;
                    if (this.freeStyleMeasurementSettings != null)
                    {
                        this.freeStyleMeasurementSettings.OptionsChangedId += remMeasurementSettings_OptionsChangedId;
                    }
                }

                else
                {
                    this.freeStyleMeasurementSettings.Initialize(value);
                }
            }
        }
        /// <summary>
        /// Same lazy-create and adopt-or-copy pattern as the other measurement settings.
        /// </summary>
        public NoiseReductionMeasurement NoiseReductionMeasurementSettings
        {
            get
            {
                if (this.noiseReductionMeasurementSettings == null)
                {
                    this.NoiseReductionMeasurementSettings = new NoiseReductionMeasurement();
                }
                return this.noiseReductionMeasurementSettings;
            }
            set
            {
                // Don't call Initialize whenever the backing store is null, or on the first time
                if (this.noiseReductionMeasurementSettings == null || value == null)
                {
                    this.noiseReductionMeasurementSettings = value;
                    if (this.noiseReductionMeasurementSettings != null)
                    {
                        this.noiseReductionMeasurementSettings.OptionsChangedId += remMeasurementSettings_OptionsChangedId;
                    }
                }
                else
                {
                    this.noiseReductionMeasurementSettings.Initialize(value);
                }
            }
        }
        /// <summary>
        /// Follows the same pattern; its OptionsChangedId also goes to the shared measurement
        /// handler.
        /// </summary>
        public RecdMeasurement RecdMeasurementSettings
        {
            get
            {
                if (recdMeasurementSettings == null)
                {
                    RecdMeasurementSettings = new RecdMeasurement();
                }
                return recdMeasurementSettings;
            }
            set
            {
                // Don't call Initialize whenever the backing store is null, or on the first time
                if (this.recdMeasurementSettings == null || value == null)
                {
                    recdMeasurementSettings = value;
                    if (recdMeasurementSettings != null)
                    {
                        recdMeasurementSettings.OptionsChangedId += remMeasurementSettings_OptionsChangedId;
                    }
                }
                else
                {
                    recdMeasurementSettings.Initialize(value);
                }
            }
        }
        /// <summary>
        /// The static RemView.ReadOnly is set before the constructor runs, so a new RemView can see
        /// the shared read-only data while it is being built.
        /// </summary>
        public RemView RemViewSettings
        {
            get
            {
                if (remViewSettings == null)
                {
                    // Static assignment: it applies to every RemView, not just this one.
                    RemView.ReadOnly = this.ReadOnly;
                    remViewSettings = new RemView();
                    remViewSettings.OptionsChangedId += remViewSettings_OptionsChangedId;
                }
                return remViewSettings;
            }
            // The static ReadOnly is set again on adoption so an instance supplied from outside
            // sees the same shared data as one created by the getter.
            set
            {
                // Don't call Initialize whenever the backing store is null, or on the first time
                if (remViewSettings == null || value == null)
                {
                    remViewSettings = value;
                    if (remViewSettings != null)
                    {
                        RemView.ReadOnly = this.ReadOnly;
                        remViewSettings.OptionsChangedId += remViewSettings_OptionsChangedId;
                    }
                    
                }
                else
                {
                    remViewSettings.Initialize(value);
                }
            }
        }
        /// <summary>
        /// Unlike the measurement getters, the view getters assign the field directly and subscribe
        /// inline instead of going through the setter.
        /// </summary>
        public ReurView ReurViewSettings
        {
            get
            {
                if (reurViewSettings == null)
                {
                    reurViewSettings = new ReurView();
                    // All view types share one handler, which always sends a plain options-changed
                    // notification whatever the id.
                    reurViewSettings.OptionsChangedId += remViewSettings_OptionsChangedId;
                }
                return reurViewSettings;
            }
            set
            {
                // Don't call Initialize whenever the backing store is null, or on the first time
                if (reurViewSettings == null || value == null)
                {
                    reurViewSettings = value;
                    if (reurViewSettings != null)
                    {
                        reurViewSettings.OptionsChangedId += remViewSettings_OptionsChangedId;
                    }
                }
                else
                {
                    reurViewSettings.Initialize(value);
                }
            }
        }
        /// <summary>
        /// Same lazy-create and adopt-or-copy pattern as ReurViewSettings.
        /// </summary>
        public ReorView ReorViewSettings
        {
            get
            {
                if (reorViewSettings == null)
                {
                    reorViewSettings = new ReorView();
                    reorViewSettings.OptionsChangedId += remViewSettings_OptionsChangedId;
                }
                return reorViewSettings;
            }
            set
            {
                // Don't call Initialize whenever the backing store is null, or on the first time
                if (reorViewSettings == null || value == null)
                {
                    reorViewSettings = value;
                    if (reorViewSettings != null)
                    {
                        reorViewSettings.OptionsChangedId += remViewSettings_OptionsChangedId;
                    }
                }
                else
                {
                    reorViewSettings.Initialize(value);
                }
            }
        }
        public RearView RearViewSettings
        {
            get
            {
                if (rearViewSettings == null)
                {
                    rearViewSettings = new RearView();
                    rearViewSettings.OptionsChangedId += remViewSettings_OptionsChangedId;
                }
                return rearViewSettings;
            }
            set
            {
                // Don't call Initialize whenever the backing store is null, or on the first time
                if (rearViewSettings == null || value == null)
                {
                    rearViewSettings = value;
                    if (rearViewSettings != null)
                    {
                        rearViewSettings.OptionsChangedId += remViewSettings_OptionsChangedId;
                    }
                }
                else
                {
                    rearViewSettings.Initialize(value);
                }
            }
        }
        /// <summary>
        /// Same pattern; the view change handler ignores which option changed.
        /// </summary>
        public FreeStyleView FreeStyleViewSettings
        {
            get
            {
                if (freeStyleViewSettings == null)
                {
                    freeStyleViewSettings = new FreeStyleView();
                    freeStyleViewSettings.OptionsChangedId += remViewSettings_OptionsChangedId;
                }
                return freeStyleViewSettings;
            }
            set
            {
                // Don't call Initialize whenever the backing store is null, or on the first time
                if (freeStyleViewSettings == null || value == null)
                {
                    freeStyleViewSettings = value;
                    if (freeStyleViewSettings != null)
                    {
                        freeStyleViewSettings.OptionsChangedId += remViewSettings_OptionsChangedId;
                    }
                }
                else
                {
                    freeStyleViewSettings.Initialize(value);
                }
            }
        }
        public NoiseReductionView NoiseReductionViewSettings
        {
            get
            {
                if (noiseReductionViewSettings == null)
                {
                    noiseReductionViewSettings = new NoiseReductionView();
                    noiseReductionViewSettings.OptionsChangedId += remViewSettings_OptionsChangedId;
                }
                return noiseReductionViewSettings;
            }
            set
            {
                // Don't call Initialize whenever the backing store is null, or on the first time
                if (noiseReductionViewSettings == null || value == null)
                {
                    noiseReductionViewSettings = value;
                    if (noiseReductionViewSettings != null)
                    {
                        noiseReductionViewSettings.OptionsChangedId += remViewSettings_OptionsChangedId;
                    }
                }
                else
                {
                    noiseReductionViewSettings.Initialize(value);
                }
            }
        }

        /// <summary>
        /// Same pattern as the other views.
        /// </summary>
        public RecdView RecdViewSettings
        {
            get
            {
                if (recdViewSettings == null)
                {
                    recdViewSettings = new RecdView();
                    recdViewSettings.OptionsChangedId += remViewSettings_OptionsChangedId;
                }
                return recdViewSettings;
            }
            set
            {
                // Don't call Initialize whenever the backing store is null, or on the first time
                if (recdViewSettings == null || value == null)
                {
                    recdViewSettings = value;
                    if (recdViewSettings != null)
                    {
                        recdViewSettings.OptionsChangedId += remViewSettings_OptionsChangedId;
                    }
                }
                else
                {
                    recdViewSettings.Initialize(value);
                }
            }
        }

        

        /// <summary>
        /// Follows the adopt-or-copy setter rule but raises no notifications when its values
        /// change.
        /// </summary>
        public PersistedConfiguration PersistedConfiguration
        {
            get
            {
                if (persistedConfiguration == null)
                {
                    persistedConfiguration = new PersistedConfiguration();
                }
                return persistedConfiguration;
            }
            set
            {
                // Don't call Initialize whenever the backing store is null, or on the first time
                if (persistedConfiguration == null || value == null)
                {
                    persistedConfiguration = value;
                }
                else
                {
                    // Copies the values into the existing instance so earlier references keep
                    // seeing current data.
                    persistedConfiguration.Initialize(value);
                }
                
            }
        }
        /// <summary>
        /// Returns the process-wide singleton, so every configuration sees the same object until
        /// Dispose sets it to null.
        /// </summary>
        public ReadOnly ReadOnly
        {
            get
            {
                return Data.Configuration.ReadOnly.Instance;
            }
        }
    
        
        /// <summary>
        /// Read through the shared ReadOnly singleton each time, so it reflects whatever
        /// calibration that singleton currently holds.
        /// </summary>
        public string RefMicCalibrationFile
        {
            get
            {
                return ReadOnly.Calibration.RefMicCalibrationFile;
            }

        }
        /// <summary>
        /// The overlay comes from the host through a notification whose Value is filled in during
        /// the SendNotification call.
        /// </summary>
        public ISeverityOverlay SeverityOverlay
        {
            get
            {
                // With no SendNotification handler attached, nothing is fetched and null is
                // returned; the next read tries again.
                if (SendNotification != null && severityOverlay==null)
                {
                    BriteMex.Plugin.GetGlobalValueNotification notification = new BriteMex.Plugin.GetGlobalValueNotification(GlobalValue.SeverityOverlay, null);
                    SendNotification(this, new BriteMex.Plugin.NotificationEventArgs(notification));

                    // Read right after the synchronous event call, so the handler must have filled
                    // Value before it returned.
                    severityOverlay = (ISeverityOverlay)notification.Value;
                    // Subscribed only once, because this block runs only while the field is still
                    // null.
                    severityOverlay.SeverityOverlayDataChanged += new EventHandler(SeverityOverlay_SeverityOverlayDataChanged); 
                }
                return severityOverlay;
            }
        }
        /// <summary>
        /// Copies each overlay entry into a band, passing the same 10000 that the SeverityBands
        /// getter uses, and then raises SeverityOverlayConfigurationChanged.
        /// </summary>
        void SeverityOverlay_SeverityOverlayDataChanged(object sender, EventArgs e)
        {
            // The bands are rebuilt from scratch rather than merged, so removed overlay entries
            // disappear. Clearing goes through SeverityBands, so the list is created first if
            // it has never been read.
            SeverityBands.Clear();
            // The loop writes to the field directly, which the SeverityBands call above has just
            // made sure is created.
            for (int i = 0; i < this.SeverityOverlay.Count; i++)
            {
                severityBands.Add(new BriteMex.Plugin.Shared.Vsm.Data.Configuration.SeverityBand(SeverityOverlay[i].LowerBoundary, SeverityOverlay[i].UpperBoundary, 10000,
                                                   SeverityOverlay[i].Color, SeverityOverlay[i].HeadlinePosition.X, SeverityOverlay[i].HeadlinePosition.Y, SeverityOverlay[i].Headline));
            }
            OnSeverityOverlayConfigurationChanged();
        }
        /// <summary>
        /// Sends fresh, empty EventArgs with this configuration as the sender.
        /// </summary>
        void OnSeverityOverlayConfigurationChanged()
        {
            if (SeverityOverlayConfigurationChanged != null)
            {
                SeverityOverlayConfigurationChanged(this, new EventArgs());
            }
        }
        /// <summary>
        /// On first read, builds one band per overlay entry in overlay order. For example, an
        /// overlay with 3 entries gives 3 bands, each taking its boundaries, color, headline
        /// position X and Y, and headline from the matching entry.
        /// </summary>
        public Shared.Vsm.Data.Configuration.SeverityBands SeverityBands
        {
            get
            {
                if (severityBands == null)
                {
                    // The constant 10000 is also passed to each band here and in the change
                    // handler; the two places must stay the same.
                    severityBands = new BriteMex.Plugin.Shared.Vsm.Data.Configuration.SeverityBands(10000);
                    for (int i = 0; i < this.SeverityOverlay.Count; i++)
                    {
                        severityBands.Add(new BriteMex.Plugin.Shared.Vsm.Data.Configuration.SeverityBand(SeverityOverlay[i].LowerBoundary, SeverityOverlay[i].UpperBoundary, 10000,
                                                        SeverityOverlay[i].Color, SeverityOverlay[i].HeadlinePosition.X, SeverityOverlay[i].HeadlinePosition.Y, SeverityOverlay[i].Headline));
                    }
                }

                return severityBands;
            }
            // A band list assigned here is replaced in place by the next overlay data change,
            // which clears it and refills it from the overlay.
            set
            {
                severityBands = value;
            }
        }
        #endregion

        /// <summary>
        /// Drops the view option id, so every view change looks the same to listeners.
        /// </summary>
        void remViewSettings_OptionsChangedId(object sender, EventArgsId<ViewOptionsNotificationID> e)
        {
            OnOptionsChanged();
        }

        /// <summary>
        /// Does nothing when no SendNotification handler is attached.
        /// </summary>
        void OnOptionsChanged()
        {
            if (SendNotification != null)
            {
                SendNotification(this, new NotificationEventArgs(new OptionsChangedNotification()));
            }
        }
        /// <summary>
        /// Sent only for fitting-related measurement changes, and always after the options-changed
        /// notification.
        /// </summary>
        void OnRefreshOptionDialog()
        {
            if (SendNotification != null)
            {
                SendNotification(this, new NotificationEventArgs(new RefreshOptionsDialogNotification()));
            }
        }

        /// <summary>
        /// Serves every measurement type, not just REM, because all of them subscribe this same
        /// handler.
        /// </summary>
        void remMeasurementSettings_OptionsChangedId(object sender, EventArgsId<MeasurementSettingsNotificationID> e)
        {

            OnOptionsChanged();

            // Example: a FittingMode change sends two notifications, options-changed and then
            // refresh-dialog; a LoopSignal change sends only the first.
            if ((e.Id == MeasurementSettingsNotificationID.FittingDetails) || (e.Id == MeasurementSettingsNotificationID.FittingMode))
            {
                OnRefreshOptionDialog();
            }

        }

        /// <summary>
        /// Re-sends the actor request unchanged with this configuration as the sender; with no
        /// SendNotification handler attached, the request is dropped.
        /// </summary>
        void remMeasurementSettings_RequestActors(object sender, NotificationEventArgs e)
        {
            if (SendNotification != null)
            {
                SendNotification(this, e);
            }
        }

        /// <summary>
        /// Always throws. Only minValue and maxValue are put into the message, formatted through
        /// the StringResource.MinMax template.
        /// </summary>
        public static void ThrowRangeException(string tableName, string parameter, object value, 
                                            object minValue, object maxValue)
        {
            string description = string.Format(StringResource.MinMax, minValue, maxValue);
            // A null parameter name is passed, so the exception's ParamName is empty.
            throw new ArgumentOutOfRangeException(null, description);
        }

        /// <summary>
        /// Both bounds are inclusive. For value 10 with range 0 to 10 nothing happens; for 10.5
        /// ThrowRangeException is called. A NaN value fails both comparisons and so passes.
        /// </summary>
        public static void CheckRange(string tableName, string parameter, double value,
                                            double minValue, double maxValue)
        {
            if (value < minValue || value > maxValue)
            {
                ThrowRangeException(tableName, parameter, value, minValue, maxValue);
            }
        }
        /// <summary>
        /// The first statement reads through the property so the REM settings exist before the
        /// following lines use the field directly. The manual targets are cleared for both ears,
        /// which requires ManualInputParams to actually be a FittingDetailsManual.
        /// </summary>
        public void Reset()
        {
            RemMeasurementSettings.ActorsInitialized = false;
            ((FittingDetailsManual)remMeasurementSettings.FittingDetails.ManualInputParams).ClearManualTargets(Ear.Left);
            ((FittingDetailsManual)remMeasurementSettings.FittingDetails.ManualInputParams).ClearManualTargets(Ear.Right);
        }
        

        #region IDisposable Members

        /// <summary>
        /// The static resets below affect every Configuration and RemView in the process, not only
        /// this instance.
        /// </summary>
        public void Dispose()
        {
            // Handlers are removed by matching delegate. The delegate built here targets
            // SeverityOverlay_SeverityOverlayDataChanged, so it matches the subscription added
            // in SeverityOverlay.
            if (severityOverlay != null)
            {
                severityOverlay.SeverityOverlayDataChanged -= new EventHandler(SeverityOverlay_SeverityOverlayDataChanged);
            }

            // After this, the ReadOnly property and RefMicCalibrationFile return or read through
            // null until something assigns the singleton again.
            Data.Configuration.ReadOnly.Instance = null;
            RemView.ReadOnly = null;

         }

        #endregion
    }
}
