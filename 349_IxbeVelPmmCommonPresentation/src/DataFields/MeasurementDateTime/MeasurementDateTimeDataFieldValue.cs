/*
 * Supplies a report data field whose value is the latest measurement time of the current test of
 * one test type and ear. Initialize reads both choices from the element's settings. It drops
 * earlier messenger registrations, resolves the matching current-test controller, subscribes to
 * its change message, and stores a function that reads the controller's measurement times. Value
 * calls that function on each read, so it always reflects the controller's current data. Change
 * messages and settings updates are raised as ValueChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.CommonPresentation.Utility;
using IxbeVel.Pmm.FreeStyleModel.Interface;
using IxbeVel.Pmm.FreeStylePresentation.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.NoiseReductionModel.Interface;
using IxbeVel.Pmm.NoiseReductionPresentation.Interface;
using IxbeVel.Pmm.RearModel.Interface;
using IxbeVel.Pmm.RearPresentation.Interface;
using IxbeVel.Pmm.RecdModel.Interface;
using IxbeVel.Pmm.RecdPresentation.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;

namespace IxbeVel.Pmm.CommonPresentation.DataFields.MeasurementDateTime
{
    /// <summary>
    /// The "PMM Measurement Date Time" data field: when the current test of the chosen type
    /// (aided response, RECD, free style, noise reduction) was last measured for the chosen ear
    /// (the settings MeasurementDateTimeDefinitionProvider registers). Empty while that test holds
    /// no measurement.
    /// </summary>
    [RegisterType(typeof(IMeasurementDateTimeDataFieldValue))]
    public class MeasurementDateTimeDataFieldValue : IMeasurementDateTimeDataFieldValue
    {
        /// <summary>
        /// The settings key read for the ear choice.
        /// </summary>
        private const string EAR_STATE_SETTING_KEY = "EarState";
        /// <summary>
        /// The settings key read for the test type choice.
        /// </summary>
        private const string TEST_TYPE_SETTING_KEY = "TestType";

        private readonly IMessenger _messenger;
        private readonly ILazyResolve _lazyResolver;
        private Ear _earState;
        private TestType _testType;
        /// <summary>
        /// Starts as an empty sequence, so Value before Initialize is the empty string.
        /// </summary>
        private Func<IEnumerable<DateTime?>> _measurementTimes = () => Enumerable.Empty<DateTime?>();

        public event EventHandler ValueChanged;

        public MeasurementDateTimeDataFieldValue(IMessenger messenger, ILazyResolve lazyResolver)
        {
            _messenger = messenger;
            _lazyResolver = lazyResolver;
        }

        /// <summary>
        /// The test type enum's name, so it follows the configured test and not the ear.
        /// </summary>
        public string DisplayName => _testType.ToString();

        public object Value
        {
            get
            {
                // A null sequence counts as empty. Null times are skipped, and Max of an empty
                // nullable sequence is null. For example, [null, 10:00, 09:00] gives 10:00, and
                // [null] gives the empty string.
                var latest = (_measurementTimes() ?? Enumerable.Empty<DateTime?>()).Where(x => x.HasValue).Max();
                // A found time is returned boxed as a DateTime. Otherwise an empty string is
                // returned.
                return latest.HasValue ? (object)latest.Value : string.Empty;
            }
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            _earState = PmmExtensions.ParseEnumSetting<Ear>(EAR_STATE_SETTING_KEY, settings);
            _testType = PmmExtensions.ParseEnumSetting<TestType>(TEST_TYPE_SETTING_KEY, settings);
            // Drops this object's registrations from any earlier Initialize before the new
            // controller's message is registered. Without it, repeated settings updates would add
            // more handlers.
            _messenger.Unregister(this);
            // Resolving here, and not in the constructor, makes the chosen controller follow the
            // current settings.
            _measurementTimes = ResolveMeasurementTimes();
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            // Re-runs the whole setup for the new ear and test.
            Initialize(settings);
            // Raised once after every settings update, even when ear and test are unchanged.
            OnValueChanged();
        }

        /// <summary>
        /// The current-test controller of the chosen test and ear; its changes are passed on as
        /// ValueChanged.
        /// </summary>
        private Func<IEnumerable<DateTime?>> ResolveMeasurementTimes()
        {
            // Every ear value other than Left uses the right-ear controller.
            bool left = _earState == Ear.Left;
            // Test types not listed, including the aided response, fall to the default branch.
            switch (_testType)
            {
                case TestType.Recd:
                    if (left)
                    {
                        // The controller is resolved once here. The returned lambda keeps it and
                        // reads its current data on every call.
                        var recd = _lazyResolver.Resolve<ICurrentRecdController<RecdLId>>();
                        _messenger.Register<CurrentRecdChangedEvent<RecdLId>>(this, x => OnValueChanged());
                        // Null current data or null measurements make the lambda return null,
                        // which Value treats as empty.
                        return () => recd.CurrentRecdData?.Measurements?.Select(x => x.TimeOfMeasurement);
                    }
                    else
                    {
                        var recd = _lazyResolver.Resolve<ICurrentRecdController<RecdRId>>();
                        _messenger.Register<CurrentRecdChangedEvent<RecdRId>>(this, x => OnValueChanged());
                        return () => recd.CurrentRecdData?.Measurements?.Select(x => x.TimeOfMeasurement);
                    }
                case TestType.Freestyle:
                    if (left)
                    {
                        var freeStyle = _lazyResolver.Resolve<ICurrentFreeStyleController<FreeStyleLId>>();
                        _messenger.Register<CurrentFreeStyleChangedEvent<FreeStyleLId>>(this, x => OnValueChanged());
                        return () => freeStyle.CurrentFreeStyleData?.Measurements?.Select(x => x.TimeOfMeasurement);
                    }
                    else
                    {
                        var freeStyle = _lazyResolver.Resolve<ICurrentFreeStyleController<FreeStyleRId>>();
                        _messenger.Register<CurrentFreeStyleChangedEvent<FreeStyleRId>>(this, x => OnValueChanged());
                        return () => freeStyle.CurrentFreeStyleData?.Measurements?.Select(x => x.TimeOfMeasurement);
                    }
                case TestType.NoiseReduction:
                    if (left)
                    {
                        var noiseReduction = _lazyResolver.Resolve<ICurrentNoiseReductionController<NoiseReductionLId>>();
                        _messenger.Register<CurrentNoiseReductionChangedEvent<NoiseReductionLId>>(this, x => OnValueChanged());
                        return () => noiseReduction.CurrentNoiseReductionData?.Measurements?.Select(x => x.TimeOfMeasurement);
                    }
                    else
                    {
                        var noiseReduction = _lazyResolver.Resolve<ICurrentNoiseReductionController<NoiseReductionRId>>();
                        _messenger.Register<CurrentNoiseReductionChangedEvent<NoiseReductionRId>>(this, x => OnValueChanged());
                        return () => noiseReduction.CurrentNoiseReductionData?.Measurements?.Select(x => x.TimeOfMeasurement);
                    }
                default:
                    if (left)
                    {
                        // The aided response controller serves the default case for the left ear.
                        var rear = _lazyResolver.Resolve<ICurrentRearController<RearLId>>();
                        _messenger.Register<CurrentRearChangedEvent<RearLId>>(this, x => OnValueChanged());
                        return () => rear.CurrentRearData?.Measurements?.Select(x => x.TimeOfMeasurement);
                    }
                    else
                    {
                        var rear = _lazyResolver.Resolve<ICurrentRearController<RearRId>>();
                        _messenger.Register<CurrentRearChangedEvent<RearRId>>(this, x => OnValueChanged());
                        return () => rear.CurrentRearData?.Measurements?.Select(x => x.TimeOfMeasurement);
                    }
            }
        }

        private void OnValueChanged()
        {
            // Raised with no details, so listeners read Value again to get the new time.
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
