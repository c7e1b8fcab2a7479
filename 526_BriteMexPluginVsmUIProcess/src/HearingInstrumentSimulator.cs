/*
 * Drives the hearing instrument test modality on top of the shared simulator base. The UI
 * component is created lazily on the first GetUi call and is then reused. Configuration events and
 * menu clicks update its output selection, predicted-aided-audiogram flag and speech banana
 * overlay. Two flags decide which threshold curve each ear shows: whether the predicted aided
 * audiogram is enabled and whether simulation is on. Several overrides use the component without a
 * null check, so GetUi must have run before configuration or simulation updates reach them.
 * Dispose unsubscribes events before releasing the component.
 */
using System;
using BriteMex.Plugin.Shared.Vsm.UI.Components;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary;
using BriteMex.Plugin.Vsm.UI.Components;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Vsm.UI.Process
{
    public class HearingInstrumentSimulator : SimulatorBase, IDisposable
    {
        /// <summary>
        /// Stays false in the shown code, so the GetUi trace line is never written unless this is
        /// changed.
        /// </summary>
        private bool debugOn = false;

        /// <summary>
        /// Passes the instrument modality and its own view settings to the base. The two resource
        /// keys select the headline text with and without simulation. The falling peak curve is
        /// enabled here but disabled in the hearing loss simulator.
        /// </summary>
        public HearingInstrumentSimulator()
            : base(VsmTypes.TestModality.Instrument, LogicSingleton.ServiceInterface.Configuration.HisViewSettings)//TON 62597
        {
            notSimulatingStringResource = "strWithoutHearingInstrument";
            simulatingStringResource = "strWithHearingInstrument";
			showFallingPeakCurve = true;
        }

        /// <summary>
        /// Created only in GetUi, then disposed and set to null in Dispose; every later GetUi call
        /// returns this same instance.
        /// </summary>
        private BriteMex.Plugin.Vsm.UI.Components.HearingInstrumentSimulator HearingInstrumentSimulatorInstance;

        #region ITestModalityController Members

        public ITestModalityUI GetUi()
        {
            if (debugOn)
            {
                OdsTrace.Instance.WriteInfo("[HearingInstrumentSimulator] GetUi");
            }

            if (HearingInstrumentSimulatorInstance == null)
            {
                // A trial licence counts as licensed, so the component is built in licensed mode
                // in either case.
                isTMLicensed = LogicSingleton.ServiceInterface.RuntimeState.IsTestModalityLicensed(VsmTypes.TestModality.Instrument) 
                                || LogicSingleton.ServiceInterface.RuntimeState.IsTestModalityTrial(VsmTypes.TestModality.Instrument);
                HearingInstrumentSimulatorInstance = new BriteMex.Plugin.Vsm.UI.Components.HearingInstrumentSimulator(isTMLicensed, LogicSingleton.IsStandalone, LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration);
                HearingInstrumentSimulatorInstance.HelpNamespace = LogicSingleton.GetHelpFileNameAndPath();
                HearingInstrumentSimulatorInstance.HelpKeyword = HelpInfo.strHelpKeywordHearingInstrumentSimulator;
                // Hands the new component to the base class overload before the output destination
                // is copied onto it.
                GetUi(HearingInstrumentSimulatorInstance);
                // Without configuration or measurement settings, the component keeps whatever
                // output selection it was built with.
                if (configuration != null && configuration.HisMeasurementSettings != null)
                {
                  ((BriteMex.Plugin.Vsm.UI.Components.SimulatorBase)HearingInstrumentSimulatorInstance).OutputSelection = configuration.HisMeasurementSettings.OutputDestination;
                }
            }
            return HearingInstrumentSimulatorInstance;
        }

        /// <summary>
        /// The overlay depends on the simulation state that the base update may have changed, so it
        /// is recomputed after the base call.
        /// </summary>
        protected override void UpdateAll(EarStates side)
        {
            base.UpdateAll(side); 
            SetShowPersonalSpeechBananaOverlay();
        }

        /// <summary>
        /// Assigns the component flag only when it differs from the loaded value, then lets the
        /// base initialize the rest.
        /// </summary>
        protected override void InitializeSimulatorProperties()
        {
          if (showPredictedAidedAudiogram != HearingInstrumentSimulatorInstance.ShowPredictedAidedAudiogram)
          {
             HearingInstrumentSimulatorInstance.ShowPredictedAidedAudiogram = showPredictedAidedAudiogram;
          }

          base.InitializeSimulatorProperties();
        }

        /// <summary>
        /// While the predicted aided audiogram is shown, the player's simulated FFT is switched
        /// off, and it is switched back on when the audiogram is hidden.
        /// </summary>
        protected override void showPredictedAidedAudiogram_Changed(bool state)
        {
            UpdateHeadlineText(state);
            HearingInstrumentSimulatorInstance.ShowPredictedAidedAudiogram = state;
            SetShowPersonalSpeechBananaOverlay();
            LogicSingleton.ServiceInterface.PlayerControl.SimulatedFft = !state;
        }

        /// <summary>
        /// The personal speech banana is hidden whenever the predicted aided audiogram is shown
        /// during simulation. In every other case it is shown, filled or not according to the
        /// current overlay selection. For example, predicted on with simulation off gives (true,
        /// selection).
        /// </summary>
        private void SetShowPersonalSpeechBananaOverlay()
        {
            if (showPredictedAidedAudiogram && SimulationState == true)
            {
                HearingInstrumentSimulatorInstance.SetShowPersonalSpeechBananaOverlay(false, false);
            }
            else
            {
                HearingInstrumentSimulatorInstance.SetShowPersonalSpeechBananaOverlay(true, currentOverlaySelection.PersonalSpeechBanana);
            }
        }

        /// <summary>
        /// Built once from the control panel on first access. Event wiring runs only on that first
        /// creation, so repeated reads do not subscribe twice.
        /// </summary>
        protected override PlayerConfiguration playerConfiguration
        {
            get
            {
                if (localPlayerConfiguration != null)
                    return localPlayerConfiguration;

                localPlayerConfiguration = new PlayerConfigurationHis(simulatorBase.GetControlPanel());
                AddPlayerConfigurationEvents();
                return localPlayerConfiguration;
            }
        }

        /// <summary>
        /// Valid ear states are recomputed first so the component's output change is evaluated
        /// against the current ear availability, view mode and ear selection.
        /// </summary>
        private void HisMeasurementSettings_OutputDestinationChanged(object sender, OutputDestinationEventArgs e)
        {
          UpdateValidEarStates();
          HearingInstrumentSimulatorInstance.OutputSelection = configuration.HisMeasurementSettings.OutputDestination;
          HearingInstrumentSimulatorInstance.OutputSelectionChanged(configuration.HisViewSettings.ViewMode, LogicSingleton.ServiceInterface.RuntimeState.CurrentEarSelection);
        }

        /// <summary>
        /// Only flips the stored setting; the view itself is updated through the configuration
        /// change events, not here.
        /// </summary>
        private void hearingInstrumentSimulator_MnuViewPredictedAudiogram_Click(object sender, EventArgs e)
        {
            configuration.HisViewSettings.ShowPredictedAidedAudiogram = !configuration.HisViewSettings.ShowPredictedAidedAudiogram;
        }

        /// <summary>
        /// The view settings event is subscribed directly, while the output destination and menu
        /// click go through eventContainer. The menu click is registered even when configuration is
        /// null.
        /// </summary>
        protected override void AddEventListeners()
        {
            base.AddEventListeners();
            if (configuration != null)
            {
                configuration.HisViewSettingsChanged += new EventHandler(configuration_HisViewSettingsChanged);
                eventContainer.Add(configuration.HisMeasurementSettings, "OutputDestinationChanged", new Plugin.Vsm.Data.Configuration.CommonMeasurement.OutputDestinationChangedEventHandler(HisMeasurementSettings_OutputDestinationChanged));
            }

            eventContainer.Add(simulatorBase, "MnuViewPredictedAudiogram_Click", new EventHandler(hearingInstrumentSimulator_MnuViewPredictedAudiogram_Click));//TON62777
         }
        

        /// <summary>
        /// Only the directly subscribed view settings handler is removed here. A new delegate with
        /// the same target and method compares equal, so the unsubscription matches the earlier
        /// one.
        /// </summary>
        protected override void RemoveEventListeners()
        {
            base.RemoveEventListeners();

            if (configuration != null)
            {
                configuration.HisViewSettingsChanged -= new EventHandler(configuration_HisViewSettingsChanged);
            }
        }

        /// <summary>
        /// Example: predicted audiogram on, simulation on, measurement ear Left. Side Left gets
        /// PredictedMeasuredPredAid and side Right gets Hearing. With either flag off, both sides
        /// get Hearing.
        /// </summary>
        protected override AudiogramCurveType GetHtlCurveindex(EarStates side)
        {
            //SimulationState - is when the btnSimulation toggle button i.e. "With/Without Hearing Instrument" is pressed or not
            if (showPredictedAidedAudiogram && SimulationState == true)
            {
                if (measurementEar == side || measurementEar == EarStates.Both)
                {
                    return AudiogramCurveType.PredictedMeasuredPredAid;
                }
                else
                {
                    return AudiogramCurveType.Hearing;
                }
            }
            return AudiogramCurveType.Hearing;
          }

        /// <summary>
        /// Pushes the new output selection to the component, then refreshes the view mode toolbar
        /// button for it.
        /// </summary>
        protected override void outputSelection_Changed(OutputSelection outputSelection)
        {
          HearingInstrumentSimulatorInstance.OutputSelection = outputSelection;
          HearingInstrumentSimulatorInstance.SetViewModeToolbarButtonEnabledState();
        }

        private void configuration_HisViewSettingsChanged(object sender, EventArgs e)
        {
            configuration_ViewSettingsChanged(sender, e);
        }

        /// <summary>
        /// The HIS-specific fields are set before the base load runs, so they are already in place
        /// while it works.
        /// </summary>
        protected override void LoadConfiguration()
        {
            showPredictedAidedAudiogram = configuration.HisViewSettings.ShowPredictedAidedAudiogram;
            outputSelection = configuration.HisMeasurementSettings.OutputDestination;
            base.LoadConfiguration();
        }

        /// <summary>
        /// Decides whether this curve type is the visible threshold curve for the side. With no
        /// measurement ear, only Hearing curves show. For the measured side or Both, the predicted
        /// flag picks PredictedMeasuredPredAid over Hearing. The other side shows nothing. Example:
        /// measurement ear Right and predicted off gives Hearing on Right visible and Left hidden.
        /// </summary>
        protected override void UpdateSimulatorBaseHtlCurve(EarStates side, IToneAudiogramCurve curve, AudiogramCurveType type)
        {
            bool showHTL = false;
            if (measurementEar == EarStates.None)
            {
                if (type == AudiogramCurveType.Hearing)
                    showHTL = true;
                else
                    showHTL = false;
            }

            if (measurementEar == side || measurementEar == EarStates.Both)
            {
                if (showPredictedAidedAudiogram == true)
                {
                    if (type == AudiogramCurveType.PredictedMeasuredPredAid)
                        showHTL = true;
                    else
                        showHTL = false;
                }
                else
                {
                    if (type == AudiogramCurveType.Hearing)
                        showHTL = true;
                    else
                        showHTL = false;
                }
            }

            // The curve is converted with HlSplConvert and split before being drawn. Only the
            // visibility flag varies by case; the last two arguments are fixed.
            simulatorBase.UpdateCurve(
                AudiogramCurveSplitter.Split(HlSplConvert(curve)),
                myType,
                side,
                type,
                showHTL, 
                true, 
                false
            );
        }

        #endregion

        #region IDisposable Members
        /// <summary>
        /// Listeners are removed before the component is disposed, so no configuration event can
        /// reach a disposed or nulled component.
        /// </summary>
        public override void Dispose()
        {
            RemoveEventListeners();

            if (HearingInstrumentSimulatorInstance != null)
            {
                HearingInstrumentSimulatorInstance.Dispose();
                HearingInstrumentSimulatorInstance = null;
            }
            base.Dispose();
        }
        #endregion
    }
}
