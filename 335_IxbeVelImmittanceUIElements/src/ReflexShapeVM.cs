using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Converters;
using NorsaVel.WpfMvvm;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace IxbeVel.Immittance.UIElements
{
    /// <summary>
    /// This class represents a curve.
    /// It keeps the points as both value-points 
    /// and screen-points. Setting <see cref="ValuePoints"/>
    /// converts the points to <see cref="ScreenPoints"/>
    /// </summary>
    public class ReflexShapeVM : ViewModelBase, IReflexGraphShape, IGraphLayer
    {
        #region Construction and Setting Style

        private bool _isEditable;
        private IGraphViewConverter _xConverter = new NoConverter();
        private IGraphViewConverter _yConverter = new NoConverter();

        public ReflexShapeVM(string debugString = "No debug string")
        {
            DebugString = debugString;

            IsEditable = false;

            GraphRightMouseDownCommand = new DelegateCommand<object>(HandleMouseRightDown);
            GraphLeftMouseDownCommand = new DelegateCommand<object>(HandleMouseLeftDown);
            ContextMenuClosingCommand = new DelegateCommand<object>(s => IsSelected = false);

            SetFormatting(Brushes.Black, 1);

            // Assigning ValuePoints runs UpdateScreenPoints, which enumerates the list, so it must
            // be set before the stim values below and must never be null.
            ValuePoints = new List<Point>();
            // Zero means no stimulus onset; UpdateScreenPoints then leaves StimBeginScreen at
            // (0,0), which the shape control treats as hidden.
            StimBeginValue = 0;
            StimEndValue = 0;

            IsSelected = false;
            DebugString = debugString;
        }

        private void HandleMouseRightDown(object obj)
        {
            // A curve with no points cannot be selected, so clicks on an empty curve leave
            // IsSelected unchanged.
            if (ValuePoints!=null &&  ValuePoints.Any())
            {
                // Right click always selects rather than toggles, so the context menu opens on a
                // selected curve; closing the menu clears it again.
                IsSelected = true;
            }
        }

        private void HandleMouseLeftDown(object obj)
        {
            if (ValuePoints != null && ValuePoints.Any())
            {
                // Left click toggles the selection.
                IsSelected = !IsSelected;
            }
        }

        /// <summary>
        /// Used to set the style properties 
        /// </summary>
        public void SetFormatting(Brush lineBrush, double lineThickness, DoubleCollection lineDashArray = null )
        {
            this.LineBrush = lineBrush;
            this.LineThickness = lineThickness;
            this.LineDashArray = lineDashArray;
        }

        public ICommand GraphSetThresholdCommand
        {
            get { return GetValue<ICommand>(); }
            set { SetValue(value); }
        }
        public ICommand GraphDeleteCommand
        {
            get { return GetValue<ICommand>(); }
            set { SetValue(value); }
        }
        public ICommand GraphSwapEarCommand
        {
            get { return GetValue<ICommand>(); }
            set { SetValue(value); }
        }
        public ICommand GraphSetNRCommand
        {
            get { return GetValue<ICommand>(); }
            set { SetValue(value); }
        }
        public ICommand GraphRemoveThresholdInfoCommand
        {
            get { return GetValue<ICommand>(); }
            set { SetValue(value); }
        }
        public ICommand GraphRightMouseDownCommand
        {
            // The getter and setter use the key "GraphRightClickedCommand", so change notification
            // carries that name and not the property name.
            get { return GetValue<ICommand>("GraphRightClickedCommand"); }
            set { SetValue(value, "GraphRightClickedCommand"); }
        }
        public ICommand GraphLeftMouseDownCommand
        {
            get { return GetValue<ICommand>("GraphLeftMouseDownCommand"); }
            set { SetValue(value, "GraphLeftMouseDownCommand"); }
        }
        public ICommand ContextMenuClosingCommand
        {
            get { return GetValue<ICommand>(); }
            set { SetValue(value); }
        }

        public event EventHandler ConvertersChanged = delegate { };
        #endregion Construction and Setting Style

        #region Properties and Fields

        #region Graph Data

        /// <summary>
        /// A tag that can be used to detect which curve has been clicked 
        /// </summary>
        public object CurveTag { get { return GetValue<object>(); } set { SetValue(value); } }

        /// <summary>
        /// The total time of the curve
        /// </summary>
        public double TotalTime { get { return GetValue<double>(); } set { SetValue(value); } }

        /// <summary>
        /// The value points on the graph's value coordinate system
        /// </summary>
        public List<Point> ValuePoints { get { return GetValue<List<Point>>("Points"); } set { SetValue(value, "Points"); UpdateScreenPoints(); } }

        /// <summary>
        /// The value points on the graph's actual screen coordinate system
        /// </summary>
        public PointCollection ScreenPoints { get { return GetValue<PointCollection>(); } private set { SetValue(value); } }

        #endregion Graph Data

        #region Line Layout
        /// <summary>
        /// Brush used to draw the line. Default is black.
        /// </summary>
        public Brush LineBrush { get { return GetValue<Brush>(); } set { SetValue(value); } }

        /// <summary>
        /// Line thickness. Default is 1 pixel
        /// </summary>
        public double LineThickness { get { return GetValue<double>(); } set { SetValue(value); } }

        /// <summary>
        /// Dash pattern used to draw the line. Default is a solid line.
        /// </summary>
        public DoubleCollection LineDashArray { get { return GetValue<DoubleCollection>(); } set { SetValue(value); } }
        #endregion

        #region IReflexGraphShape

        /// <summary>
        /// Whether the curve is selected
        /// </summary>
        public bool IsSelected { get { return GetValue<bool>(); } set { SetValue(value); } }

        public bool IsIpsi { get; set; }

        public bool ThresholdReflex { get { return GetValue<bool>(); } set { SetValue(value); } }

        /// <summary>
        /// Stimulus Onset Time measured in seconds
        /// </summary>
        public double StimBeginValue
        {
            get { return GetValue<double>(); }
            set { SetValue(value); UpdateScreenPoints(); }
        }

        /// <summary>
        /// Stimulus Offset Time measured in seconds
        /// </summary>
        public double StimEndValue
        {
            get { return GetValue<double>(); }
            set { SetValue(value); UpdateScreenPoints(); }
        }

        /// <summary>
        /// Screen position of the stimulus onset
        /// </summary>
        public Point StimBeginScreen { get { return GetValue<Point>(); } private set { SetValue(value); } }

        /// <summary>
        /// Screen position of the stimulus offset
        /// </summary>
        public Point StimEndScreen { get { return GetValue<Point>(); } private set { SetValue(value); } }

        public string StimulusTypeText { get { return GetValue<string>(); } set { SetValue(value); } }
        public string StimulusLevelText { get { return GetValue<string>(); } set { SetValue(value); } }

        public bool DataEditable { get { return GetValue<bool>(); } set { SetValue(value); } }

        public double Deflection { get { return GetValue<double>(); } set { SetValue(value); } }

        public string DeflectionString { get { return GetValue<string>(); } set { SetValue(value); } }

        /// <summary>
        /// Backed by a plain field, so changing it raises no property change notification.
        /// </summary>
        public bool IsEditable { get { return _isEditable; } set { _isEditable = value; } }

        public bool IsMeasuring { get { return GetValue<bool>(); } set { SetValue(value); } }

        #endregion IReflexGraphShape

        #endregion Properties and Fields

        #region IGraphLayer

        public IGraphViewConverter XConverter { get { return _xConverter; } }

        /// <summary>
        /// Changes the converters defined for converting to the view ScreenPoints
        /// </summary>
        public void UpdateConverters(IGraphViewConverter xConverter, IGraphViewConverter yConverter)
        {

            // Skips the recalculation and the ConvertersChanged event when both converters nearly
            // equal the current ones, so repeated layout passes with unchanged axes do no work.
            if (_xConverter.NearlyEquals(xConverter) && _yConverter.NearlyEquals(yConverter))
                return;

            _xConverter = xConverter;
            _yConverter = yConverter;

            // Screen points are recalculated before the event fires, so handlers of
            // ConvertersChanged see positions already in the new coordinates.
            UpdateScreenPoints();

            ConvertersChanged(this, EventArgs.Empty);
        }

        public bool IsVisibleShape { get { return true; } }

        /// <summary>
        /// Whether to multiply by 100 before applying converter. 
        /// 
        /// This is sometimes done for percentage values
        /// </summary>
        public bool XAxisUsePercentageConverter { get; set; }

        /// <summary>
        /// Whether to multiply by 100 before applying converter. 
        /// 
        /// This is sometimes done for percentage values
        /// </summary>
        public bool YAxisUsePercentageConverter { get; set; }

        #endregion IGraphLayer

        #region Converting to Absolute Screen Points
        
        /// <summary>
        /// Converts the value points to screen points using the
        /// current converters, and updates the screen positions
        /// of the stimulus onset and offset.
        /// </summary>
        private void UpdateScreenPoints()
        {
            var converted = new List<Point>();
            foreach (var point in ValuePoints)
            {
                converted.Add(new Point(
                    _xConverter.ConvertToView(point.X),
                    _yConverter.ConvertToView(point.Y)));
            }
            // A new PointCollection is assigned on each call, rather than the existing one being
            // changed, so the ScreenPoints change notification fires every time.
            this.ScreenPoints = new PointCollection(converted);

            // Only a positive onset time gets a marker; zero or a negative value resets the marker
            // to (0,0).
            if (StimBeginValue > 0)
            {
                // The marker snaps to the first sample at or after the onset time, e.g. onset 0.25
                // with samples at 0.2 and 0.3 gives x = 0.3. If no sample is that late,
                // FirstOrDefault yields (0,0) and the marker sits at x converted from 0.
                var p = ValuePoints.FirstOrDefault(point => point.X >= StimBeginValue);
                // The marker is placed vertically at the view position of y = 0, not at the
                // sample's own value.
                StimBeginScreen = new Point(_xConverter.ConvertToView(p.X), _yConverter.ConvertToView(0));
            }
            else
                StimBeginScreen = new Point();

            if (StimEndValue > 0)
            {
                var p = ValuePoints.FirstOrDefault(point => point.X >= StimEndValue);
                StimEndScreen = new Point(_xConverter.ConvertToView(p.X), _yConverter.ConvertToView(0));
            }
            else
                StimEndScreen = new Point();
        }

        #endregion Converting to Absolute Screen Points


        #region DEBUG

        public string DebugString { get; private set; }

        #endregion
    }
}
