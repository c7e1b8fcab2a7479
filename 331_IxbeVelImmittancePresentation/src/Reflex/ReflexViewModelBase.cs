/*
 * Shared view-model logic for the reflex screens that keeps three live displays and a probe-status
 * label in step with the device. The constructor reads the ear from the general settings, builds
 * the live graph and the two indicator view models, and subscribes to online-value and
 * connection-state events on the messenger. Each online-values event redraws the admittance trace,
 * the level dot and the pressure dot, then refreshes the probe label and copies the active
 * measurement type. A connection change only redraws the displays. All drawing reads the shared
 * `OnlineValues` and `DeviceDetails` objects rather than the event payloads, and colours
 * everything by `SelectedEar`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using IxbeVel.Immittance.UIElements;
using NorsaVel.GraphLibrary.Shape;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;

namespace IxbeVel.Immittance.Presentation.Reflex
{
    public class ReflexViewModelBase : ViewModelBase
    {
        protected IGeneralMeasurementSettings GeneralMeasurementSettings { get; private set; }
        protected IOnlineValues OnlineValues { get; private set; }
        protected IDeviceDetails DeviceDetails { get; private set; }
        protected IGUIMessenger Messenger { get; private set; }

        /// <summary>
        /// Colour for each ear, looked up with `SelectedEar` on every redraw of the trace, the
        /// level dot and the pressure dot.
        /// </summary>
        private readonly Dictionary<Ear, Brush> _sideBrush = new Dictionary<Ear, Brush>
        {
            {Ear.Right, Brushes.Blue},
            {Ear.Left, Brushes.Red},
            {Ear.None, Brushes.LightGray}
        };

        private double[] _previousLiveData = new double[0];

        public ReflexViewModelBase()
        {
        }

        /// <summary>
        /// The order of these steps matters. The messenger, `OnlineValues` and `DeviceDetails` are
        /// stored before anything reads them, and `LivePressureIndicatorVm` is created before
        /// `UpdatePressureIndicator` draws into it. `SelectedEar` is taken from the settings once
        /// here and is not re-read afterwards in this class.
        /// </summary>
        public ReflexViewModelBase(
            IGUIMessenger messenger,
            ISettingsRepository measurementSettingsRepository,
            IOnlineValues onlineValues,
            IDeviceDetailsProvider deviceDetailsProvider)
        {
            Messenger = messenger;
            OnlineValues = onlineValues;
            DeviceDetails = deviceDetailsProvider.DeviceDetails;
            Messenger.Register<OnlineValuesUpdatedEvent>(this, HandleEvent);
            Messenger.Register<DeviceConnectionStateChangedEvent>(this, HandleEvent);
            // `Math.Round` uses banker's rounding by default, so 12.6 gives "13" but 12.5 gives
            // "12".
            CurrentPressure = Math.Round(OnlineValues.CurrentPressure).ToString();

            // The explicit cast throws `InvalidCastException` if the repository returns a settings
            // object of another type.
            GeneralMeasurementSettings = (IGeneralMeasurementSettings)measurementSettingsRepository.GetSettings(GeneralMeasurementSettingModelId.UniqueId);
            SelectedEar = GeneralMeasurementSettings.Ear;

            ReflexLiveGraphVm = new ReflexLiveGraphVM();
            // The level dot is plotted at the negated Y of the first admittance point, so this
            // range covers readings from -0.05 to 0.15.
            LiveValueIndicatorVm = new LiveValueIndicatorVM
            {
                YMin = -0.15,
                YMax = 0.05
            };
            LivePressureIndicatorVm = new LiveValueIndicatorVM
            {
                YMin = -10,
                YMax = 10
            };
            // Default pressure axis of ±10 around 0, with ticks at -10, 0 and 10. The call below
            // re-centres it on the target pressure once the probe is connected and Good.
            LivePressureIndicatorVm.UpdateYAxis(new DoubleCollection(new List<double> { -10, 0, 10 }), true);
            UpdatePressureIndicator();
            UpdateProbeStatus();
        }

        public Ear SelectedEar
        {
            get { return GetValue<Ear>(); }
            protected set { SetValue(value); }
        }

        public double TargetPressure
        {
            get { return GetValue<double>(); }
            protected set { SetValue(value); }
        }

        public string CurrentPressure
        {
            get { return GetValue<string>(); }
            protected set { SetValue(value); }
        }

        public ReflexLiveGraphVM ReflexLiveGraphVm
        {
            get { return GetValue<ReflexLiveGraphVM>(); }
            set { SetValue(value); }
        }

        public LiveValueIndicatorVM LiveValueIndicatorVm
        {
            get { return GetValue<LiveValueIndicatorVM>(); }
            set { SetValue(value); }
        }

        public LiveValueIndicatorVM LivePressureIndicatorVm
        {
            get { return GetValue<LiveValueIndicatorVM>(); }
            set { SetValue(value); }
        }

        public string ProbeStatus
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public bool ShowProbeStatus
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public MeasurementType MeasurementStatus
        {
            get { return GetValue<MeasurementType>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Does nothing until the live graph exists. Otherwise it redraws the trace, then the level
        /// dot, then the pressure dot.
        /// </summary>
        private void UpdateReflexLive()
        {
            if (ReflexLiveGraphVm == null)
                return;

            UpdateReflexLiveShape();
            UpdateLevelIndicator();
            UpdatePressureIndicator();
        }

        /// <summary>
        /// Reuses the graph's first shape as the trace and creates it only once, sized to the
        /// graph's `XMax`. The cast throws if another shape type was added first.
        /// </summary>
        private void UpdateReflexLiveShape()
        {
            var line = (RightLeftLineShape)ReflexLiveGraphVm.Shapes.FirstOrDefault();

            if (line == null)
            {
                line = new RightLeftLineShape(ReflexLiveGraphVm.XMax);
                ReflexLiveGraphVm.Shapes.Add(line);
            }

            // `&&` binds tighter than `||`, so the trace is blanked when the device is
            // disconnected, or when the probe is neither Good nor IntermittentProbeFit.
            if(!DeviceDetails.Connected || OnlineValues.ProbeStatus != IxbeVel.Immittance.TestModel.Interface.ProbeStatus.Good && OnlineValues.ProbeStatus != IxbeVel.Immittance.TestModel.Interface.ProbeStatus.IntermittentProbeFit)
            {
                line.SetLine(new List<ISymbol>());
                return;
            }

            var graphSymbol = new List<ISymbol>();

            // Walks the points newest-first, taking the last point's time as zero, so older points
            // get negative X. For example, times 10.0, 10.5 and 11.0 become 0, -0.5 and -1.0. Y is
            // the admittance magnitude minus the baseline magnitude, e.g. 0.52 - 0.50 = 0.02.
            // Points without a baseline are skipped.
            if (OnlineValues.AdmittanceTimePoints.Count > 0)
            {
                var lastTime = OnlineValues.AdmittanceTimePoints.Last().Time; 

                foreach (var point in Enumerable.Reverse(OnlineValues.AdmittanceTimePoints))
                {
                    var time = point.Time - lastTime;
                    if (point.Baseline != null)
                    {
                        graphSymbol.Add(new ImmittanceShapeSymbol(time, point.Admittance.Magnitude - point.Baseline.Value.Magnitude));
                    }
                }
            }
            // Colour and width are reapplied on every redraw, so a change of `SelectedEar` shows
            // on the next update.
            line.SetFormatting(_sideBrush[SelectedEar],2);
            line.SetLine(graphSymbol);
        }

        /// <summary>
        /// Unlike the trace and the pressure dot, this runs without checking the connection or the
        /// probe status.
        /// </summary>
        private void UpdateLevelIndicator()
        {
            var ellipse = (UIElements.Shapes.UIElementShape)LiveValueIndicatorVm.Shapes.FirstOrDefault();
            if (ellipse == null)
            {
                ellipse = new UIElements.Shapes.UIElementShape("Threshold.LiveValue") { ElementSize = 0.008 };
                LiveValueIndicatorVm.AddShape(ellipse);
            }

            if(OnlineValues.AdmittanceTimePoints.Any() == false)
            {
                // With no data the dot is moved to `Double.MaxValue` coordinates, outside the
                // indicator's Y range, rather than removed.
                ellipse.ValuePoint = new Point(Double.MaxValue,Double.MaxValue);
                return;
            }

            ellipse.FillBrush = _sideBrush[SelectedEar];

            var first = OnlineValues.AdmittanceTimePoints.First();
            ellipse.ValuePoint = new Point(0, -first.Y);
        }

        /// <summary>
        /// Protected so derived view models can refresh it. It only draws when the device is
        /// connected and the probe is Good, which is stricter than the trace, since
        /// IntermittentProbeFit also clears it. Clearing drops the dot, so the next qualifying call
        /// creates a new one.
        /// </summary>
        protected void UpdatePressureIndicator()
        {
            if (!DeviceDetails.Connected || OnlineValues.ProbeStatus != IxbeVel.Immittance.TestModel.Interface.ProbeStatus.Good)
            {
                LivePressureIndicatorVm.Shapes.Clear();
                return;
            }

            var ellipse = (UIElements.Shapes.UIElementShape)LivePressureIndicatorVm.Shapes.FirstOrDefault();
            if (ellipse == null)
            {
                ellipse = new UIElements.Shapes.UIElementShape("Threshold.Pressure") { ElementSize = 0.8 };
                LivePressureIndicatorVm.AddShape(ellipse);
            }

            ellipse.FillBrush = _sideBrush[SelectedEar];

            // The target is stored rounded but compared unrounded. For example, with a TPP of
            // -20.4 and an offset of 0, `TargetPressure` becomes -20 and the axis becomes -30..-10
            // with a tick at -20. Because -20.4 never equals -20, the axis is rebuilt with the
            // same values on every call.
            var newTargetPressure = GetNewTargetPressure();
            if (TargetPressure != newTargetPressure)
            {
                TargetPressure = Math.Round(newTargetPressure);
                var min = TargetPressure - 10;
                var max = TargetPressure + 10;

                LivePressureIndicatorVm.YMin = min;
                LivePressureIndicatorVm.YMax = max;
                LivePressureIndicatorVm.UpdateYAxis(
                    new DoubleCollection(new List<double> { min, TargetPressure, max }), true);
            }

            // A pressure of `Double.MinValue` is treated as no reading, so the dot position and
            // the `CurrentPressure` text keep their previous values.
            if(OnlineValues.CurrentPressure == Double.MinValue)
            {
                return;
            }

            ellipse.ValuePoint = new Point(0, OnlineValues.CurrentPressure);
            CurrentPressure = Math.Round(OnlineValues.CurrentPressure).ToString();
        }

        /// <summary>
        /// Target is the current TPP plus the configured pressure offset. If either is NaN the sum
        /// is NaN, and 0.0 is returned instead, which gives the default -10..10 axis.
        /// </summary>
        private double GetNewTargetPressure()
        {
            var result = OnlineValues.CurrentTpp + GeneralMeasurementSettings.PressureOffset;

            if (!double.IsNaN(result))
            {
                return result;
            }

            return 0.0;
        }

        /// <summary>
        /// Maps the probe state to a label. NoSeal, Leak and Occluded show it, and Good hides it
        /// and leaves the old text in place.
        /// </summary>
        private void UpdateProbeStatus()
        {
            var status = OnlineValues.ProbeStatus;
            switch (status)
            {
                case IxbeVel.Immittance.TestModel.Interface.ProbeStatus.Unknown:
                    ProbeStatus = "Unknown";
                    ShowProbeStatus = false;
                    break;

                // NoSeal shows the same "Leak" text as Leak and LeakLowFrequency.
                case IxbeVel.Immittance.TestModel.Interface.ProbeStatus.NoSeal:
                    ProbeStatus = "Leak";
                    ShowProbeStatus = true;
                    break;

                case IxbeVel.Immittance.TestModel.Interface.ProbeStatus.Good:
                    ShowProbeStatus = false;
                    break;

                case IxbeVel.Immittance.TestModel.Interface.ProbeStatus.Leak:
                case IxbeVel.Immittance.TestModel.Interface.ProbeStatus.LeakLowFrequency:
                    ProbeStatus = "Leak";
                    ShowProbeStatus = true;
                    break;

                case IxbeVel.Immittance.TestModel.Interface.ProbeStatus.Occluded:
                    ProbeStatus = "Occluded";
                    ShowProbeStatus = true;
                    break;

                // IntermittentProbeFit is treated like Unknown here, with the label hidden, even
                // though the live trace is still drawn for it.
                case IxbeVel.Immittance.TestModel.Interface.ProbeStatus.IntermittentProbeFit:
                default:
                    ProbeStatus = "Unknown";
                    ShowProbeStatus = false;
                    break;
            }
        }

        /// <summary>
        /// The event object is not read; all values come from the shared `OnlineValues`. The
        /// displays are redrawn before the probe label and the measurement type are updated.
        /// </summary>
        private void HandleEvent(OnlineValuesUpdatedEvent ev)
        {
            UpdateReflexLive();
            UpdateProbeStatus();
            MeasurementStatus = OnlineValues.ActiveMeasurementType;
        }

        /// <summary>
        /// A connection change redraws the displays but leaves `ProbeStatus` and
        /// `MeasurementStatus` as they were.
        /// </summary>
        private void HandleEvent(DeviceConnectionStateChangedEvent ev)
        {
            UpdateReflexLive();
        }
    }
}
