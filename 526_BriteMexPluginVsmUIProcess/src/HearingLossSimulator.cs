/*
 * Drives the hearing loss test modality on top of the shared simulator base. The UI component is
 * created lazily on the first GetUi call and reused after that. Configuration events keep its
 * output selection and view in step. Unlike the instrument simulator, it has no predicted aided
 * audiogram: a threshold curve is visible only while simulating and for the measured ear. Handlers
 * use the component without a null check, so GetUi must run before output events arrive.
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
    public class HearingLossSimulator : SimulatorBase, IDisposable
    {
        /// <summary>
        /// Stays false in the shown code, so the GetUi trace is not written unless this is changed.
        /// </summary>
        private bool debugOn = false;

        /// <summary>
        /// Uses the hearing loss modality and its view settings. The resource keys choose the
        /// headline text for the simulation on and off states, and the falling peak curve is turned
        /// off.
        /// </summary>
        public HearingLossSimulator()
            : base(VsmTypes.TestModality.HearingLoss, LogicSingleton.ServiceInterface.Configuration.HlsViewSettings)//TON 62597
        {
            notSimulatingStringResource = "strNoHearingLoss";
            simulatingStringResource = "strHearingLoss";
			showFallingPeakCurve = false;
        }

        /// <summary>
        /// Created only by GetUi and released in Dispose.
        /// </summary>
        private BriteMex.Plugin.Vsm.UI.Components.HearingLossSimulator hearingLossSimulator;

        public Plugin.ITestModalityUI GetUi()
        {
            if (debugOn)
            {
                OdsTrace.Instance.WriteInfo("[HearingLossSimulator] GetUi");
            }

            if (hearingLossSimulator == null)
            {
                // A trial licence counts as licensed, so the component is built in licensed mode
                // in either case.
                isTMLicensed = LogicSingleton.ServiceInterface.RuntimeState.IsTestModalityLicensed(VsmTypes.TestModality.HearingLoss)
                                || LogicSingleton.ServiceInterface.RuntimeState.IsTestModalityTrial(VsmTypes.TestModality.HearingLoss);
                hearingLossSimulator = new BriteMex.Plugin.Vsm.UI.Components.HearingLossSimulator(isTMLicensed, LogicSingleton.IsStandalone, LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration);
                hearingLossSimulator.HelpNamespace = LogicSingleton.GetHelpFileNameAndPath();
                hearingLossSimulator.HelpKeyword = HelpInfo.strHelpKeywordHearingLossSimulator;
                GetUi(hearingLossSimulator);
                // If configuration or its measurement settings are missing, the component keeps
                // the output selection it was built with.
                if (configuration != null && configuration.HlsMeasurementSettings != null)
                {
                  ((BriteMex.Plugin.Vsm.UI.Components.SimulatorBase)hearingLossSimulator).OutputSelection = configuration.HlsMeasurementSettings.OutputDestination;
                }
            }
            return hearingLossSimulator;
        }

        #region HLS specific methods and eventhandlers

        /// <summary>
        /// Created once from the control panel; events are wired only on that first creation.
        /// </summary>
        protected override PlayerConfiguration playerConfiguration
        {
            get
            {
                if (localPlayerConfiguration != null)
                    return localPlayerConfiguration;

                localPlayerConfiguration = new PlayerConfigurationHls(simulatorBase.GetControlPanel());
                AddPlayerConfigurationEvents();
                return localPlayerConfiguration;
            }
        }

        /// <summary>
        /// The view settings event is subscribed directly, and the output destination event goes
        /// through eventContainer.
        /// </summary>
        protected override void AddEventListeners()
        {
            base.AddEventListeners();
            if (configuration != null)
            {
                configuration.HlsViewSettingsChanged += new EventHandler(configuration_HlsViewSettingsChanged);
                eventContainer.Add(configuration.HlsMeasurementSettings, "OutputDestinationChanged", new Plugin.Vsm.Data.Configuration.CommonMeasurement.OutputDestinationChangedEventHandler(HlsMeasurementSettings_OutputDestinationChanged));
            }
        }

        /// <summary>
        /// Only the direct view settings subscription is removed here.
        /// </summary>
        protected override void RemoveEventListeners()
        {
            base.RemoveEventListeners();
            if (configuration != null)
            {
                configuration.HlsViewSettingsChanged -= new EventHandler(configuration_HlsViewSettingsChanged);
            }
        }

        /// <summary>
        /// Valid ear states are recomputed before the component is told about the new destination,
        /// view mode and ear selection.
        /// </summary>
        private void HlsMeasurementSettings_OutputDestinationChanged(object sender, OutputDestinationEventArgs e)
        {
            UpdateValidEarStates();
            hearingLossSimulator.OutputSelection = configuration.HlsMeasurementSettings.OutputDestination;
            hearingLossSimulator.OutputSelectionChanged(configuration.HlsViewSettings.ViewMode, LogicSingleton.ServiceInterface.RuntimeState.CurrentEarSelection);
        }
       
        protected override void outputSelection_Changed(OutputSelection outputSelection)
        {
          hearingLossSimulator.OutputSelection = outputSelection;
          hearingLossSimulator.SetViewModeToolbarButtonEnabledState();
        }

        private void configuration_HlsViewSettingsChanged(object sender, EventArgs e)
        {
            configuration_ViewSettingsChanged(sender, e);
        }

        /// <summary>
        /// The output destination is read before the base load so it is in place while that load
        /// runs.
        /// </summary>
        protected override void LoadConfiguration()
        {
            outputSelection = configuration.HlsMeasurementSettings.OutputDestination;
            base.LoadConfiguration();
        }

        /// <summary>
        /// Example: measurement ear Left with simulation on shows the Left curve and hides the
        /// Right one. With simulation off, both sides are hidden whatever the ear, and the curve
        /// type does not matter.
        /// </summary>
        protected override void UpdateSimulatorBaseHtlCurve(EarStates side, IToneAudiogramCurve curve, AudiogramCurveType type)
        {
            bool showHTL;
            if (SimulationState == true && (measurementEar == side || measurementEar == EarStates.Both))
            {
                showHTL = true;
            }
            else
            {
                showHTL = false;
            }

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
        /// Events are removed before the component is disposed and nulled, and the base is disposed
        /// last.
        /// </summary>
        public override void Dispose()
        {
            RemoveEventListeners();

            if (hearingLossSimulator != null)
            {
                hearingLossSimulator.Dispose();
                hearingLossSimulator = null;
            }
            base.Dispose();
        }
        #endregion

    }
}
