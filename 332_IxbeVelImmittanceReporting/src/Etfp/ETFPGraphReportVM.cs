/*
 * View model for a report element that draws one ear's ETFP curve from the current test model. The
 * report settings choose the ear and the pressure range for the Y axis. After each settings change
 * or messenger event, it reads the current model from the controller again, rebuilds the curve
 * shape, and re-evaluates whether the element should be hidden. Hiding applies only when
 * show-only-if-content is on and the element is in print mode. In that case the element is hidden
 * when there is no current model or no test for the chosen ear.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using NorsaVel.DataModel.Interface;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.DataController.Interface;
using IxbeVel.Immittance.DataController.Interface.ETFP;
using IxbeVel.Immittance.DataModel.Interface.ETFP;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.UIElements;
using IxbeVel.Immittance.UIElements.DesignData;
using IxbeVel.Immittance.UIElements.ETFP;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using Resource = IxbeVel.Immittance.Reporting.Properties.Resource;
using StringResources = IxbeVel.Immittance.Reporting.StringResources;
using Jalvetro.Framework.DI.Interface.Register;
using System.Diagnostics.CodeAnalysis;
using System.Linq;


namespace IxbeVel.Immittance.Reporting.Etfp
{
    [RegisterResource("Resources.xaml")]
    [RegisterTypeAttribute(typeof(IETFPGraphReportVM))]
    public class ETFPGraphReportVM : ViewModelBase, IETFPGraphReportVM, IHandleShowOnlyIfContent, IHandleDesignModeReportElement
    {
        /// <summary>
        /// Padding in daPa added below and above the chosen pressure range. For example, a range of
        /// -450 to 450 gives a YMin of -480 and a YMax of 480.
        /// </summary>
        private const double GraphYAxisBuffer = 30;

        readonly IETFPController _etfpController;
        readonly IGUIMessenger _messenger;

        /// <summary>
        /// Design-time constructor: it shows design data, leaves the controller and messenger
        /// unset, and registers for no events.
        /// </summary>
        protected ETFPGraphReportVM()
        {
            this.ViewModel = new ETFPGraphDesignDataVM();
            this.InstanceId = Guid.NewGuid();

        }

        /// <summary>
        /// Runtime constructor. It subscribes to messenger events so the graph refreshes when test
        /// data or the active model changes.
        /// </summary>
        public ETFPGraphReportVM(IETFPController etfpController, IGUIMessenger messenger)
        {
            this.InstanceId = Guid.NewGuid();
            _etfpController = etfpController;
            _messenger = messenger;

            // We currently only need to respond when the actual test data is updated or when
            // we switch patient.  We do not need to respond to when someone switches MAS offsets
            _messenger.Register<ModelContentChangedEvent<ETFPId>>(this, HandleEvent);
            _messenger.RegisterSpecificType<ActiveModelChangedEvent<ETFPId>>(this, HandleEvent);

            this.ViewModel = new EtfpGraphVM();
            ViewModel.PressureUnitString = StringResources.DecaPascal;
        }

        private void HandleEvent(ModelContentChangedEvent<ETFPId> modelContentChangedEvent)
        {
            var etfp = _etfpController.GetCurrentModel();
            // Skips the event while there is no current model, and also when the content change
            // concerns a model other than the controller's current one.
            if (etfp == null || etfp.ModelId != modelContentChangedEvent.AggregateId)
            {
                return;
            }
            UpdateCurves(etfp);
        }

        /// <summary>
        /// Switching the active model needs no id check, because the curves are rebuilt from
        /// whatever the controller now reports as current.
        /// </summary>
        private void HandleEvent(ActiveModelChangedEvent<ETFPId> ev)
        {
            UpdateCurves();
        }

        public EtfpGraphVM ViewModel
        {
            get { return GetValue<EtfpGraphVM>(); }
            set { base.SetValue(value); }
        }

        /// <summary>
        /// Set from the Side setting in SettingsUpdated, and selects which test gets drawn and
        /// which test counts as content.
        /// </summary>
        public Ear Ear
        {
            get { return GetValue<Ear>(); }
            internal set { base.SetValue(value); }
        }

        private void UpdateCurves()
        {
            var etfp = this._etfpController.GetCurrentModel();
            UpdateCurves(etfp);
        }

        private void UpdateCurves(IETFPReadModel etfp)
        {
            //TestID and ETFP ID are the same in this case
            if (etfp == null || etfp.Tests == null)
            {
                // With no model or no tests, the graph is cleared, but visibility is still
                // re-evaluated so hiding can take effect.
                FillShape(null);
                EnsureShowIfContentVisiblity();
                return;
            }
            // SingleOrDefault returns null when no test matches this ear, which leaves an empty
            // graph. It throws if two tests share the same ear.
            var test = etfp.Tests.SingleOrDefault(t => t.Ear == Ear);
            FillShape(test);
            EnsureShowIfContentVisiblity();
        }

        [ExcludeFromCodeCoverage]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "")]
        private void FillMarkers(IETFPTest test)
        {
            if (test == null)
            {
                return;
            }
            ViewModel.MarkerShapes.Clear();
            foreach (var mrkr in test.TubeOpenings)
            {
                if (mrkr.Open != null && mrkr.Close != null)
                {
                    //prevent disposal of unmanaged resources
                    var symbl = new TwoPointMarkerShape
                    {
                        ValueP1 = mrkr.Open.Value,
                        ValueP2 = mrkr.Close.Value,
                        ElementSize = GraphYAxisBuffer

                    };
                    ViewModel.MarkerShapes.Add(symbl);
                }
            }            
        }

        private void FillShape(IETFPTest test)
        {
            // Clearing first makes every update replace the curve instead of adding a second one.
            ViewModel.Shapes.Clear();
            if (test == null)
            {
                return;
            }

            var shape = new LineShape(CurveTypes.Curve);
            ViewModel.Shapes.Add(shape);

            // The right ear is drawn in blue and any other ear in red, both with a line width of
            // 2.
            if (test.Ear == Ear.Right)
            {
                shape.SetFormatting(Brushes.Blue, 2);
            }
            else
            {
                shape.SetFormatting(Brushes.Red, 2);
            }
            var sl = new List<ISymbol>();
            // Each curve point becomes a symbol built from the point's Time and Pressure, passed
            // in that order.
            Array.ForEach(test.Curve.ToArray(), p => sl.Add(new ImmittanceShapeSymbol(p.Time, p.Pressure, null)));
            shape.SetLine(sl);
        }

        
        #region Implementation of IDynamicReportElement<StaticTextReportElementSettingsVO>

        public string DisplayName
        {
            get { return Resource.ETFPGraphElementName; }
        }

        /// <summary>
        /// Initial settings go through the same path as later updates.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            var sideString = settings.GetStringSetting(ETFPGraphReportDefinitionProvider.SideKey);
            // The Side string, "Left" or "Right" as written by the definition provider, is
            // converted to an ear by ReportingCommon.
            Ear = new ReportingCommon().StringToEar(sideString);

            //ShowOnlyIfContent isn't sent redundantly as printing is taking to long for some reason, doesn't set correctly
            ShowIfContent = settings.GetBooleanSetting(ETFPGraphReportDefinitionProvider.ShowOnlyIfContent) ?? false;

            // If the scale setting is absent, the previous Y limits stay in place.
            var pressureScales = settings.GetComplexXmlSetting<Range>(ETFPGraphReportDefinitionProvider.PressureScalesKey);
            if (pressureScales != null)
            {
                ViewModel.YMin = pressureScales.LowerBound - GraphYAxisBuffer;
                ViewModel.YMax = pressureScales.UpperBound + GraphYAxisBuffer;
            }

            // Refreshes after Ear and the scale may have changed, so the test for the newly chosen
            // side is drawn.
            UpdateCurves();
            
        }

        #endregion

        #region Implementation of IDynamicSizeReportControl

        public double MinHeight
        {
            get { return 100; }
        }

        public double MinWidth
        {
            get { return 100; }
        }

        public double OriginalHeight
        {
            get { return 300; }
        }

        public double OriginalWidth
        {
            // Width is twice the height, so 600.
            get { return OriginalHeight * 2; }
        }

        #endregion

        #region Implementation of IReportElement

        public Guid InstanceId { get; private set; }

        public bool IsPrintMode
        {
            get { return GetValue<Boolean>(); }
            set
            {
                base.SetValue(value);
                // Visibility is re-evaluated on each mode switch and after each UpdateCurves, so
                // a data or settings update also triggers it.
                EnsureShowIfContentVisiblity();
            }
        }

        #endregion

        #region IHandleShowOnlyIfContent

        /// <summary>
        /// A plain auto-property, not stored through SetValue. It holds the result of the last
        /// EnsureShowIfContentVisiblity call.
        /// </summary>
        public bool HideElement { get; private set; }

        public bool ShowIfContent
        {
            get { return GetValue<Boolean>(); }
            private set { base.SetValue(value); }
        }
        #endregion

        #region IHandleDesignModeReportElement

        void IHandleDesignModeReportElement.SwitchToDesignMode()
        {
            IsPrintMode = false;
        }

        void IHandleDesignModeReportElement.SwitchToPrintMode()
        {
            IsPrintMode = true;
        }
        #endregion

        /// <summary>
        /// In design mode, or with show-only-if-content off, the element is never hidden. In print
        /// mode with the flag on, it is hidden when there is no current model or no test for Ear.
        /// </summary>
        void EnsureShowIfContentVisiblity()
        {
            if (ShowIfContent && IsPrintMode)
            {
                var etfp = this._etfpController.GetCurrentModel();

                if (etfp == null)
                {
                    HideElement = true;
                    return;
                }

                HideElement = IsEtfTestCollectionNullOrEmpty(etfp.Tests, Ear);
            }
            else
            {
                HideElement = false;
            }
        }
        /// <summary>
        /// This only provides a simplistic way of checking if there is content in ETF test,
        /// one that will probably work for the purposes of the requirement. It doesn't attempt to check 
        /// The inner content of the ETF test.
        /// 
        /// Without a ETF-specific solution, this method can be shared between OtoflexEtfpOpeningTable and 
        /// ETFPGraphReportVM (or provided by IETFPController).
        /// </summary>
        private bool IsEtfTestCollectionNullOrEmpty(IList<IETFPTest> tests, Ear ear)
        {
            // Uses the same SingleOrDefault lookup as UpdateCurves, so two tests with the same ear
            // throw here too.
            return (tests == null || tests.SingleOrDefault(t => t.Ear == ear) == null);
        }
    }
}
