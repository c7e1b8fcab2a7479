/*
 * Turns tymp settings received as external configuration into a single command that sets the Tymp
 * screening view options, sent through the messenger. The constructor registers the instance as a
 * configuration consumer, and ISettingsProvider.Initialize raises RequestConfigurationUpdate to
 * ask for the one configuration type it consumes. UpdateConfigurations then delivers the values,
 * but it ignores them until an update flagged as initial has arrived. Each settings object it
 * receives is also subscribed to for SettingsChanged. Later in-place edits to that object
 * therefore rebuild and resend the full set of view options, not just the option that changed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.DiDependentTypes;
using BriteMex.Plugin.Immittance.ImmittanceSettings;
using TMSettings;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;

namespace BriteMex.Plugin.Immittance.ExternalReportingConfigurationProvider
{
    /// <summary>
    /// Monitors the ImmittanceSettings_Tymp and provides a Settings object to set the ViewOptions for The Tymp Screening Options
    /// </summary>
    [RegisterType(typeof(ISettingsProvider))]
    public partial class TympConfigurationProvider : IExternalConfigurationConsumer, ISettingsProvider, ICompositionDependency
    {
        /// <summary>
        /// Key of the only configuration type this provider asks for and matches in
        /// UpdateConfigurations.
        /// </summary>
        private static readonly string TympViewOptions = "BriteMex.Plugin.Immittance.Tymp";
        private IMessenger _messenger;
        private EventHandler<EventArgs<IEnumerable<string>>> _requestConfigurationUpdate;
        /// <summary>
        /// Set by the first initial update and never cleared; it gates UpdateConfigurations and
        /// backs ISettingsProvider.Initialized.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// Result of registering as a consumer, reported unchanged through
        /// ISettingsProvider.IsValid.
        /// </summary>
        private bool _isSettingsProviderValid;
        // The tymp view settings whose SettingsChanged this provider follows (EnsureUpdates).
        private TMTympSettings _tympViewOptions;

        public TympConfigurationProvider(IMessenger messenger, IExternalConfigurationConsumers externalConfigurationConsumers)
        {
            _messenger = messenger;
            // Tell the external configuration consumers manager we want external configuration information
            _isSettingsProviderValid = externalConfigurationConsumers.RegisterConsumer(this);
        }

        #region IExternalConfigurationConsumer Members

        public IEnumerable<string> ConsumedConfigurationTypes
        {
            get
            {
                // A new list on each call; Initialize passes it as the payload of the update
                // request.
                return new List<string> { TympViewOptions };
            }
        }

        event EventHandler<EventArgs<IEnumerable<string>>> IExternalConfigurationConsumer.RequestConfigurationUpdate
        {
            add { _requestConfigurationUpdate += value; }
            remove { _requestConfigurationUpdate -= value; }
        }

        void IExternalConfigurationConsumer.UpdateConfigurations(IEnumerable<KeyValuePair<string, object>> configurations, bool initialUpdate)
        {
            // An initial update unlocks processing, so non-initial updates that arrive before one
            // are dropped.
            if (initialUpdate)
            {
                _initialized = true;
            }

            if (!_initialized)
                return;

            foreach (var configurationVals in configurations)
            {
                if (configurationVals.Key == TympViewOptions)
                {
                    // Direct cast, so a value of any other type under this key throws
                    // InvalidCastException.
                    TMTympSettings newValue = (TMTympSettings)configurationVals.Value;

                    // Make sure we'll always be notified of any setting changes
                    EnsureUpdates(newValue);

                    // Update our Settings ViewOptions from the tymp settings
                    UpdateAllTympViewOptions(newValue, initialUpdate);
                }
            }
        }

        /// <summary>
        /// Builds a dictionary holding every tymp view option and sends it as one command.
        /// UpdateConfigurations and the SettingsChanged handler both call it, so both paths replace
        /// all options at once.
        /// </summary>
        private void UpdateAllTympViewOptions(TMTympSettings newValue, bool initialUpdate)
        {

            //This dictionary needs to represent all the settings that the popup ui wants changed when any tymp viewOption is changed. 
            var dictionary = new Dictionary<TympScreeningViewOptionId, object>();

            // Only norm region 0 is read; regions 2 to 4 are sent as overlays with all-null
            // arguments.
            dictionary.Add(TympScreeningViewOptionId.NormReq1, ParseNormRegion(newValue, 0));
            dictionary.Add(TympScreeningViewOptionId.NormReq2, new TympNormDataOverlay(null, null, null));
            dictionary.Add(TympScreeningViewOptionId.NormReq3, new TympNormDataOverlay(null, null, null));
            dictionary.Add(TympScreeningViewOptionId.NormReq4, new TympNormDataOverlay(null, null, null));
            dictionary.Add(TympScreeningViewOptionId.ShowNormalization, newValue.TympShowNormData);
            // ShowTympCurveNormalized chooses which autoscale flag applies and whether any
            // baseline compensation is used.
            dictionary.Add(TympScreeningViewOptionId.PerformYAxisAutoScale, ParseAutoScale(newValue.ShowTympCurveNormalized, newValue.TympYAutoScaleBaselined, newValue.TympYAutoScaleNonBaselined));
            dictionary.Add(TympScreeningViewOptionId.BaselineCompensation, ParseBaselineCompensation(newValue.ShowTympCurveNormalized, newValue.NumericBaselineComp));
            dictionary.Add(TympScreeningViewOptionId.XAxisScale, ParseDefaultPressureScale(newValue.TMTympXAxisScale));
            dictionary.Add(TympScreeningViewOptionId.VerticalTympScale_Normalized, ParseVerticalScale(newValue.TympYAxisScale_Normalized));
            dictionary.Add(TympScreeningViewOptionId.VerticalTympScale_NonNormalized, ParseVerticalScale(newValue.TympYAxisScale_NotNormalized));
            // Only initial updates carry HasSetInitialValues; change notifications leave it out of
            // the dictionary.
            if (initialUpdate)
            {
                //use this flag so that switching settings doesn't automatically show the norm curve
                dictionary.Add(TympScreeningViewOptionId.HasSetInitialValues, true);
            }

            // Each send uses a fresh TransactionId and passes null as the third argument.
            SetTympScreeningViewOptionsCommand command = new SetTympScreeningViewOptionsCommand(new TransactionId(), dictionary, null);

            _messenger.Send(command);

        }

        private TympNormDataOverlay ParseNormRegion(TMTympSettings newValue, uint index)
        {
            TNormRegion region = default(TNormRegion);

            newValue.GetNormRegion(index, out region);

            // Corners are passed in the order upper-left, upper-right, lower-right, lower-left,
            // which differs from the struct's field order. The region title is the third argument.
            var normregion = new TympNormDataOverlay(new List<Point>() { ParsePoint(region.PointUL), ParsePoint(region.PointUR), ParsePoint(region.PointLR), ParsePoint(region.PointLL) }, null, region.bstrTitel);

            return normregion;
        }

        private Point ParsePoint(tagPOINT tagPoint)
        {
            // x is kept as is and y is divided by 100, so a point of (200, 150) becomes (200,
            // 1.5).
            return new Point(tagPoint.x, tagPoint.y / 100d);
        }

        /// <summary>
        /// Parses Settings Options Box value for Tymp Y-Axis Autoscale
        /// </summary>
        private object ParseAutoScale(bool showTympCurveNormalized, bool tympYAutoScaleBaselined, bool tympYAutoScaleNonBaselined)
        {
            // For example, with normalized display on, the result is the baselined flag and the
            // non-baselined flag is ignored.
            return showTympCurveNormalized ? tympYAutoScaleBaselined : tympYAutoScaleNonBaselined;
        }

        private VerticalTympScale ParseVerticalScale(TTympYScale tympYAxisScale)
        {
            // Maps 0.3 to 1.5 to ±0.6, 3.0 to ±3.0, 4.5 and 6.0 to ±6.0, and 9.0, 18.0 and any
            // unlisted value to ±18.0.
            switch (tympYAxisScale)
            {
                case TTympYScale.ETYS_0_3:
                case TTympYScale.ETYS_0_6:
                case TTympYScale.ETYS_0_9:
                case TTympYScale.ETYS_1_5:
                    return VerticalTympScale.Scale_PlusMinus_0_6;
                case TTympYScale.ETYS_3_0:
                    return VerticalTympScale.Scale_PlusMinus_3_0;
                case TTympYScale.ETYS_4_5:
                case TTympYScale.ETYS_6_0:
                    return VerticalTympScale.Scale_PlusMinus_6_0;
                case TTympYScale.ETYS_9_0:
                case TTympYScale.ETYS_18_0:
                    return VerticalTympScale.Scale_PlusMinus_18_0;
                default:
                    return VerticalTympScale.Scale_PlusMinus_18_0;
            }
        }

        private bool ParseDefaultPressureScale(TTympXScale tMTympXAxisScale)
        {
            // Returns false only for M600_P400; M400_P200 and any unlisted value give true.
            switch (tMTympXAxisScale)
            {
                case TTympXScale.ETXS_M400_P200:
                    return true;
                case TTympXScale.ETXS_M600_P400:
                    return false;
                default:
                    return true;
            }
        }

        private BaselineCompensation ParseBaselineCompensation(bool showTympCurveNormalized, bool numericBaselineComp)
        {
            // Without normalized display the numeric flag is ignored and no compensation is used.
            // With it, the flag picks numeric or location compensation.
            if (!showTympCurveNormalized)
            {
                return BaselineCompensation.BaselineCompensationNone;
            }
            else
            {
                if (numericBaselineComp)
                {
                    return BaselineCompensation.NumericBaselineCompensationOn;
                }
                else
                {
                    return BaselineCompensation.LocationBaselineCompensationOn;
                }
            }
        }


        private void EnsureUpdates(TMTympSettings value)
        {

            // The reference check keeps the same object from getting a second handler. A different
            // object has the handler moved from the old instance, so the old one no longer
            // triggers sends.
            if (!ReferenceEquals(_tympViewOptions, value))
            {
                if (_tympViewOptions != null)
                {
                    _tympViewOptions.SettingsChanged -= _tympViewOptions_SettingsChanged;
                }
                _tympViewOptions = value;
                _tympViewOptions.SettingsChanged += _tympViewOptions_SettingsChanged;
            }

        }

        private void _tympViewOptions_SettingsChanged(object sender, BriteMex.Plugin.Immittance.ImmittanceSettings.ViewSettingsChangeEventArgs arg)
        {
            // Rebuilds from the stored settings object rather than the sender, and always as a
            // non-initial update.
            UpdateAllTympViewOptions(_tympViewOptions, false);
        }

        #endregion

        #region ISettingsProvider Members

        void ISettingsProvider.Initialize()
        {
            // With no subscriber nothing is requested, so no configuration arrives through this
            // path.
            if (_requestConfigurationUpdate != null)
            {
                _requestConfigurationUpdate(this, new EventArgs<IEnumerable<string>>(ConsumedConfigurationTypes));
            }
        }

        SettingsModelId ISettingsProvider.TargetConfiguration
        {
            // Identifies the view-options model these settings are applied to.
            get { return TympScreeningViewOptionsModelId.UniqueId; }
        }

        bool ISettingsProvider.Initialized
        {
            get { return _initialized; }
        }

        bool ISettingsProvider.IsValid
        {
            get { return _isSettingsProviderValid; }
        }

        #endregion
    }
}
