/*
 * Supplies the Y-monitor tymp graph updater, registered under IYMonitorTympGraphUpdater. It reuses
 * TympGraphUpdaterBase with the same settings, controller, messenger and logger. The one
 * difference is the view options it is given. It reads the screening view options from the
 * settings repository once, during construction. It then wraps them in
 * YMonitorTympViewOptionsHelper, which fixes almost every option to a constant. Only the tymp
 * selection state is passed through from the stored options.
 */
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;
using IxbeVel.Immittance.Presentation.Interface.TympScreening;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.Logger.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using IxbeVel.Immittance.DataController.Interface.Tymp;

namespace IxbeVel.Immittance.Presentation.TympScreening
{
    [RegisterType(typeof(IYMonitorTympGraphUpdater))]
    public class YMonitorTympGraphUpdater : TympGraphUpdaterBase, IYMonitorTympGraphUpdater, IGlobalSingletonDependency
    {
        public YMonitorTympGraphUpdater(ISettingsRepository settingsRepo, ITympController tympController, IGUIMessenger messenger, ILogger logger)
            : base(settingsRepo, new YMonitorTympViewOptionsHelper((ITympScreeningViewOptions)settingsRepo.GetSettings(TympScreeningViewOptionsModelId.UniqueId)), tympController, messenger, logger) { }
    }

    /// <summary>
    /// Overrides options to those presentable for Ymonitor
    /// </summary>
    class YMonitorTympViewOptionsHelper : ITympScreeningViewOptions
    {
        /// <summary>
        /// The only option forwarded from here is MyTympSelectionState. Changes to any other stored
        /// option do not reach this helper.
        /// </summary>
        private ITympScreeningViewOptions _primaryViewOptions;

        public YMonitorTympViewOptionsHelper(ITympScreeningViewOptions primaryViewOptions)
        {
            _primaryViewOptions = primaryViewOptions;
        }

        public bool[] AlwaysShowScreeningFrequencies
        {
            get
            {
                // An empty array, so no screening frequency is forced to show.
                return new bool[] { };
            }
        }

        public BaselineCompensation? BaselineCompensation
        {
            get
            {
                return Immittance.Interface.BaselineCompensation.NotCompensatedInUI;
            }
        }

        public BaselineReference BaselineReference
        {
            get
            {
                return BaselineReference.ReferToRedundantGraph;
            }
        }

        public ViewOptions.Interface.TympMeasurementSelectionState MyTympSelectionState
        {
            get
            {
                return _primaryViewOptions.MyTympSelectionState;
            }
        }

        public TympNormDataOverlay[] NormAreas
        {
            get
            {
                // All four slots hold the same instance, built with null arguments. Norm areas are
                // switched off anyway by ShowNormArea.
                var dummy = new TympNormDataOverlay(null, null, null);
                return new[] { dummy, dummy, dummy, dummy};
            }
        }

        public bool? ShowNormArea
        {
            get
            {
                return false;
            }
        }

        public TympCurvePresentation TympCurvePresentation
        {
            get { return Immittance.Interface.Tymp.TympCurvePresentation.AdmittanceOnly; }
        }
        
        public bool? UseAutoScale
        {
            get { return true; }
        }

        public bool UseBinauralView
        {
            get
            {
                return false;
            }
        }

        public bool UseDefaultPressureScale
        {
            get
            {
                return true;
            }
        }

        public bool UseTympanicWidth
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Both scale properties report Greatest, whether or not the curve is baselined.
        /// </summary>
        public Immittance.Interface.Tymp.VerticalTympScale? VerticalTympScaleBaselined
        {
            get
            {
                return Immittance.Interface.Tymp.VerticalTympScale.Greatest;
            }
        }

        public Immittance.Interface.Tymp.VerticalTympScale? VerticalTympScaleNotBaselined
        {
            get
            {
                return Immittance.Interface.Tymp.VerticalTympScale.Greatest;
            }
        }

        /// <summary>
        /// The clone wraps the same primary options object, so it and the original forward the same
        /// selection state.
        /// </summary>
        public ITympScreeningViewOptions TypedClone()
        {
            return new YMonitorTympViewOptionsHelper(_primaryViewOptions); 
        }
    }
}
