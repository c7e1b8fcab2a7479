/*
 * Keeps a rolling history of pressure samples and draws it as target, probe and device polylines
 * over a window of time ending at zero. AddPoint trims the history, rebuilds all three curves,
 * formats the current and averaged readings and a drift figure, and then re-evaluates the Y scale.
 * SetRange and SetAverageTime change the window and the averaging span that later AddPoint calls
 * use. Extra layers such as the zero line live in OtherShapes and are given the axis converters
 * when added or refreshed.
 */
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.GraphALaCarte;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using NorsaVel.WpfMvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace IxbeVel.Immittance.UIElements.Calibration
{
    public class PressureMonitorGraphVM : XYGraphVMBase
    {
        LineShape _curveTarget;
        LineShape _curveProbe;
		LineShape _curveDevice;
		/// <summary>
		/// Each entry is (time, target, probe pressure, pump pressure). AddPoint trims the list to
		/// roughly the visible range plus the averaging span.
		/// </summary>
		List<Tuple<double, double, double, double>> _values;
		double _avgtime = 2;
		/// <summary>
		/// Holds the AutoScale value from the last UpdateAutoScale run, so the fixed range is
		/// reapplied once after AutoScale is switched off and skipped after that.
		/// </summary>
		bool _prevAutoScale = false;

		DoubleCollection _axisTicks1;
		DoubleCollection _axisTicks5;
		DoubleCollection _axisTicks10;
		DoubleCollection _axisTicks100;

        public PressureMonitorGraphVM() : base("PressureMonitorGraphVM")
        {
            // OtherShapes and its handler must exist before UpdateZeroLevelLine, because that call
            // adds the zero line to the collection and the handler gives it the converters.
            ShowTarget = true;
            XMax = 0;
            YMin = -650;
            YMax = 450;
            OtherShapes = new ObservableCollection<IGraphLayer>();
            OtherShapes.CollectionChanged += new NotifyCollectionChangedEventHandler(otherShapes_CollectionChanged);
            UpdateZeroLevelLine();
            AddCurveShapes();

			_axisTicks1 = new DoubleCollection();
			for (double v = -1000; v <= 1000; v++)
			{
				_axisTicks1.Add(v);
			}
			_axisTicks5 = new DoubleCollection();
			for (double v = -1000; v <= 1000; v += 5)
			{
				_axisTicks5.Add(v);
			}
			_axisTicks10 = new DoubleCollection();
			for (double v = -1000; v <= 1000; v += 10)
			{
				_axisTicks10.Add(v);
			}
			_axisTicks100 = new DoubleCollection();
			for (double v = -1000; v <= 1000; v += 100)
			{
				_axisTicks100.Add(v);
			}

			// _prevDelta starts at -1, so this first call always sets the 100-step Y ticks.
			// SetRange(10) then shows the last 10 time units with 1-step X ticks.
			UpdateYaxisTicks(100);
			SetRange(10);
        }

		public void ClearPoints()
		{
			_values.Clear();
			_curveDevice.SetLine(new List<ISymbol>());
			_curveProbe.SetLine(new List<ISymbol>());
			_curveTarget.SetLine(new List<ISymbol>());
		}

		public void SetAverageTime (double avgtime)
		{
			_avgtime = avgtime;
		}

		public void SetRange (double range)
		{
			// Ranges up to 20 get a tick at every unit, and wider ranges get a tick every 5.
			if (range <= 20)
			{
				XAxisTicks = _axisTicks1;
			}
			else
			{
				XAxisTicks = _axisTicks5;
			}
			XMin = -range;
			UpdateZeroLevelLine();
		}

		public void AddPoint (double time, double target, double probePressure, double pumpPressure)
		{
			_values.Add(new Tuple<double, double, double, double>(time, target, probePressure, pumpPressure));
			int index = 0;
			// Finds the first sample that is not older than the cutoff (newest time + XMin -
			// _avgtime) and drops all samples before it except one. Example: XMin -10, _avgtime 2
			// and time 20 give a cutoff of 8; with samples at 5, 6, 7 and 8 the index is 3, so 5
			// and 6 are removed and 7 stays.
			for (; index < _values.Count && (_values[index].Item1 < time + XMin - _avgtime); index++) ;
			if (index > 0)
				_values.RemoveRange(0, index - 1);

			if (ShowTarget)
			{
				// The x value is the sample time minus the newest time, so the newest sample sits
				// at 0. History kept only for averaging falls left of XMin and is filtered out.
				_curveTarget.SetLine(_values.Select(p => new ImmittanceShapeSymbol(p.Item1 - time, p.Item2, null)).Where(p => p.X >= XMin).ToList());
			}
			else
			{
				_curveTarget.SetLine(new List<ISymbol>());
			}
				
				_curveProbe.SetLine(
	_values
		.Select(p => new ImmittanceShapeSymbol(p.Item1 - time, p.Item3, 0))
		.Where(p => p.X >= XMin)
		.ToList()
);

				_curveDevice.SetLine(
				_values
					.Select(p => new ImmittanceShapeSymbol(p.Item1 - time, p.Item4, 0))
					.Where(p => p.X >= XMin)
					.ToList()
			);

			// Current readings are shown as whole numbers. DeviceChange is reset to "---" on every
			// call and is filled in only when both averaging windows are full.
			TargetValue = target.ToString("F0");
			ProbeValue = probePressure.ToString("F0");
			DeviceValue = pumpPressure.ToString("F0");
			DeviceChange = "---";

			if (_values.Count > 1)
			{
				var vfirst = _values.First();
				var vlast = _values.Last();
				// windowedValues covers the last _avgtime of samples, and windowedValuesFromstart
				// covers the first _avgtime after the oldest retained sample. Trimming moves that
				// oldest sample forward, so this baseline slides with it.
				var windowedValues = _values.Where(v => time - v.Item1 <= _avgtime).ToList();
				var windowedValuesFromstart = _values.Where(v => v.Item1 - vfirst.Item1 <= _avgtime).ToList();
				// A window counts as full when it spans at least _avgtime - 1. With _avgtime 2,
				// samples 1 time unit apart are enough.
				if (windowedValues.Count >= 2 && (windowedValues.Last().Item1 - windowedValues.First().Item1) >= _avgtime - 1)
				{
					var av1 = windowedValues.Select(p => p.Item4).Average();
					var av2 = windowedValues.Select(p => p.Item3).Average();
					DeviceValue += " (" + av1.ToString("F1") + ")";
					ProbeValue += " (" + av2.ToString("F1") + ")";
					if (windowedValuesFromstart.Count() > 1 && (windowedValuesFromstart.Last().Item1 - windowedValuesFromstart.First().Item1) >= _avgtime - 1)
					{
						var av1Start = windowedValuesFromstart.Select(p => p.Item4).Average();
						// The change is the latest average minus the baseline average, reported
						// over the time from the oldest to the newest sample minus _avgtime.
						// Example: averages of 12.5 and 10.0 with samples from 0 to 8 give "2.5
						// daPa / 6 s".
						DeviceChange = (av1 - av1Start).ToString("F1") + " daPa / " + (vlast.Item1 - vfirst.Item1 - _avgtime).ToString("F0") + " s";
						var av2Start = windowedValuesFromstart.Select(p => p.Item3).Average();
						ProbeChange = (av2 - av2Start).ToString("F1") + " daPa / " + (vlast.Item1 - vfirst.Item1 - _avgtime).ToString("F0") + " s";
					}
				}
			}

			UpdateAutoScale();
        }

        public string TargetValue { get { return GetValue<string>("TargetValue"); } private set { SetValue<string>("TargetValue", value); } }
        public string ProbeValue { get { return GetValue<string>("ProbeValue"); } private set { SetValue<string>("ProbeValue", value); } }
        public string DeviceValue { get { return GetValue<string>("DeviceValue"); } private set { SetValue<string>("DeviceValue", value); } }
        public string DeviceChange { get { return GetValue<string>("DeviceChange"); } private set { SetValue<string>("DeviceChange", value); } }
        public string ProbeChange { get { return GetValue<string>("ProbeChange"); } private set { SetValue<string>("ProbeChange", value); } }
        public bool ShowChangeValue { get { return GetValue<bool>("ShowChangeValue"); } set { SetValue<bool>("ShowChangeValue", value); } }
		public bool ShowTarget { get { return GetValue<bool>("ShowTarget"); } set { SetValue<bool>("ShowTarget", value); } }
		public bool AutoScale { get { return GetValue<bool>("AutoScale"); } set { SetValue<bool>("AutoScale", value); UpdateAutoScale(); } }

		public void UpdateAutoScale ()
		{
			if (!_prevAutoScale && !AutoScale)
			{
				return;
			}
			_prevAutoScale = AutoScale;

			// Autoscaling needs target points. With ShowTarget off the target curve is empty, so
			// the fixed -650..450 range is used even when AutoScale is on.
			if (!AutoScale || _curveTarget.Points.Count == 0)
			{
				YMin = -650;
				YMax = 450;
				UpdateYaxisTicks(100);
				return;
			}

			double min = 1000;
			double max = -1000;
			foreach (var curve in new List<LineShape> { _curveProbe, _curveDevice })
			{ 
				foreach (var p in curve.Points)
				{
					var v = YConverter.ConvertFromView(p.ViewY);
					if (v > max)
					{
						max = v;
					}
					if (v < min)
					{
						min = v;
					}
				}
			}

			// Pads each side by 5% of the span, picks the tick step from the unpadded span, and
			// rounds outward to that step. Example: min -23 and max 57 give a span of 80, padded
			// bounds of -27..61 and a step of 10, so the axis becomes -30..70.
			var span = max - min;
			max += span * .05;
			min -= span * .05;

			var delta = span > 100 ? 100 : span > 10 ? 10 : 1;
			min = (int)(Math.Floor (min / delta) * delta);
			max = (int)(Math.Ceiling(max / delta) * delta);

			UpdateYaxisTicks(delta);

			if (YMin != min)
			{
				YMin = min;
			}
			if (YMax != max)
			{
				YMax = max;
			}
		}

		int _prevDelta = -1;
		/// <summary>
		/// Caches the last step so repeated calls don't reassign YAxisTicks. Any step other than 1
		/// or 10 gets the 100-step ticks.
		/// </summary>
		void UpdateYaxisTicks (int delta)
		{
			if (_prevDelta == delta)
			{
				return;
			}
			_prevDelta = delta;

			switch (delta)
			{
				case 1:
					YAxisTicks = _axisTicks1;
					break;
				case 10:
					YAxisTicks = _axisTicks10;
					break;
				default:
					YAxisTicks = _axisTicks100;
					break;
			}
		}

		public DoubleCollection YAxisTicks { get { return GetValue<DoubleCollection>("YAxisTicks"); } private set { SetValue<DoubleCollection>("YAxisTicks", value); } }
		public DoubleCollection XAxisTicks { get { return GetValue<DoubleCollection>("XAxisTicks"); } private set { SetValue<DoubleCollection>("XAxisTicks", value); } }

		void AddCurveShapes()
        {
            _values = new List<Tuple<double, double, double, double>>();
            _curveTarget = new LineShape(CurveTypes.Polyline);
            _curveProbe = new LineShape(CurveTypes.Polyline);
			_curveDevice = new LineShape(CurveTypes.Polyline);
            _curveTarget.SetFormatting(Brushes.Black, 2, 0, null);
			_curveDevice.SetFormatting(Brushes.Red, 2, 0, null);
			_curveProbe.SetFormatting(Brushes.Blue, 2, 0, null);
            _curveTarget.SetAliasedRenderMode(true);
            _curveDevice.SetAliasedRenderMode(true);
            _curveProbe.SetAliasedRenderMode(true);
            Shapes.Add(_curveTarget);
			Shapes.Add(_curveDevice);
            Shapes.Add(_curveProbe);
    }

        LineShape _zeroLevelLineShape = null;

        /// <summary>
        /// Creates the zero line on first use and adds it to OtherShapes. Later calls only refit
        /// the line to the current XMin..XMax, which is why SetRange calls this method.
        /// </summary>
        void UpdateZeroLevelLine()
        {
            if (_zeroLevelLineShape == null)
            {
                _zeroLevelLineShape = new LineShape(CurveTypes.Polyline);
                _zeroLevelLineShape.SetFormatting(Brushes.Black, 1, 0, null);
                AddToOtherShapes(_zeroLevelLineShape);
            }

            _zeroLevelLineShape.SetLine(new List<ISymbol> { new ImmittanceShapeSymbol(XMin, 0, null), new ImmittanceShapeSymbol(XMax, 0, null) });
        }

        void otherShapes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems == null)
                return;

            foreach (var item in e.NewItems)
            {
                var s = item as IGraphLayer;
                if (s != null)
                {
                    s.UpdateConverters(XConverter, YConverter);
                }
            }
        }

        public ObservableCollection<IGraphLayer> OtherShapes { get { return GetValue<ObservableCollection<IGraphLayer>>("OtherShapes"); } private set { SetValue<ObservableCollection<IGraphLayer>>("OtherShapes", value); } }

        public void AddToOtherShapes(IGraphLayer shape)
        {
            OtherShapes.Add(shape);
        }

        protected override void UpdConvertersOnAllShapes()
        {
            // Extends the converter refresh to the layers in OtherShapes, so the zero line follows
            // axis changes too.
            base.UpdConvertersOnAllShapes();

            foreach (var otherShape in OtherShapes)
            {
                otherShape.UpdateConverters(XConverter, YConverter);
            }
        }
    }
}
