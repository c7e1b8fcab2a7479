using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.GraphALaCarte;
using NorsaVel.WpfMvvm;

namespace IxbeVel.Immittance.UIElements
{
    /// <summary>
    /// One page of reflex curves. Each curve shape it holds gets the graph's context commands, so
    /// a delete, swap-ear, threshold, NR or remove-threshold request on a curve comes out as the
    /// graph's event with that curve's tag; selecting a curve raises CurveSelectedEvent. The other
    /// shapes (zero and criteria lines) are drawn under the curves on the same axes.
    /// </summary>
    public class ReflexGraphVM : XYGraphVMBase
    {
        public ReflexGraphVM(string debugString = "No debug string")
            : base(debugString)
        {
            OtherShapes = new ObservableCollection<IGraphLayer>();
            OtherShapes.CollectionChanged += OtherShapes_CollectionChanged;
            Shapes.CollectionChanged += Shapes_CollectionChanged;
        }

        public event EventHandler<ReflexCurveArgs> DeleteEvent;
        public event EventHandler<ReflexCurveArgs> SwapEarEvent;
        public event EventHandler<ReflexCurveArgs> SetThresHoldEvent;
        public event EventHandler<ReflexCurveArgs> SetNREvent;
        public event EventHandler<ReflexCurveArgs> RemoveThresholdInfoEvent;
        public event EventHandler<ReflexGraphVM> CurveSelectedEvent;

        public ObservableCollection<IGraphLayer> OtherShapes { get { return GetValue<ObservableCollection<IGraphLayer>>("OtherShapes"); } private set { SetValue("OtherShapes", value); } }

        /// <summary> YAxisValues </summary>
        public DoubleCollection YAxisValues { get { return GetValue<DoubleCollection>("YAxisValues"); } set { SetValue("YAxisValues", value); } }

        /// <summary> Admittance UnitString </summary>
        public string AdmittanceUnitString { get { return GetValue<string>("AdmittanceUnitString"); } set { SetValue("AdmittanceUnitString", value); } }

        public void AddToOtherShapes(IGraphLayer shape)
        {
            OtherShapes.Add(shape);
        }

        /// <summary>
        /// The Y range follows the tick set; for example ticks {-0.1, 0, 0.1} give YMin -0.1 and
        /// YMax 0.1. An empty collection makes Max throw.
        /// </summary>
        public void UpdateYAxis(DoubleCollection doubles)
        {
            YMax = doubles.Max();
            YMin = doubles.Min();
            YAxisValues = doubles;
        }

        public void ClearSelectedShape()
        {
            foreach (var shape in Shapes.OfType<IReflexGraphShape>())
            {
                shape.IsSelected = false;
            }
        }

        /// <summary>
        /// Marks the given curve as the threshold curve of this page; the others are not.
        /// </summary>
        public void SetThreshold(ReflexShapeVM thresholdShape)
        {
            foreach (var shape in Shapes.OfType<IReflexGraphShape>())
            {
                shape.ThresholdReflex = ReferenceEquals(shape, thresholdShape);
            }
        }

        public void ClearThreshold()
        {
            foreach (var shape in Shapes.OfType<IReflexGraphShape>())
            {
                shape.ThresholdReflex = false;
            }
        }

        protected override void UpdConvertersOnAllShapes()
        {
            base.UpdConvertersOnAllShapes();

            foreach (var otherShape in OtherShapes)
            {
                otherShape.UpdateConverters(XConverter, YConverter);
            }
        }

        private void OtherShapes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems == null)
                return;

            foreach (var shape in e.NewItems.OfType<IGraphLayer>())
            {
                shape.UpdateConverters(XConverter, YConverter);
            }
        }

        private void Shapes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems == null)
                return;

            foreach (var shape in e.NewItems.OfType<ReflexShapeVM>())
            {
                var curve = shape;
                curve.GraphDeleteCommand = new DelegateCommand(() => Raise(DeleteEvent, curve));
                curve.GraphSwapEarCommand = new DelegateCommand(() => Raise(SwapEarEvent, curve));
                curve.GraphSetThresholdCommand = new DelegateCommand(() => Raise(SetThresHoldEvent, curve));
                curve.GraphSetNRCommand = new DelegateCommand(() => Raise(SetNREvent, curve));
                curve.GraphRemoveThresholdInfoCommand = new DelegateCommand(() => Raise(RemoveThresholdInfoEvent, curve));
                curve.PropertyChanged -= Curve_PropertyChanged;
                curve.PropertyChanged += Curve_PropertyChanged;
            }
        }

        private void Raise(EventHandler<ReflexCurveArgs> handler, ReflexShapeVM curve)
        {
            if (handler != null)
            {
                handler(this, new ReflexCurveArgs(curve.CurveTag));
            }
        }

        private void Curve_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var curve = sender as ReflexShapeVM;
            if (e.PropertyName == "IsSelected" && curve != null && curve.IsSelected && CurveSelectedEvent != null)
            {
                CurveSelectedEvent(this, this);
            }
        }
    }
}
