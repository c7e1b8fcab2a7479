/*
 * Configures a live reflex graph with a fixed axis range, tick marks and a dark gray zero-level
 * line, and keeps extra graph layers in OtherShapes scaled with the graph's converters. A layer
 * receives the current converters when it is added, through the collection-changed handler, and
 * again whenever the base class refreshes converters on all shapes. UpdateYAxis lets callers
 * replace the vertical range and the ticks in one call.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Media;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.GraphALaCarte;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;

namespace IxbeVel.Immittance.UIElements
{
    public class ReflexLiveGraphVM : XYGraphVMBase
    {
        #region Constructor
        public ReflexLiveGraphVM()
            : base( "ReflexLiveGraphVm" )
        {
            XMax = 6;
            XMin = 0;
            YMin = -0.15;
            YMax = 0.05;
            YAxisTicks = new DoubleCollection{0.05, 0, -0.05, -0.1, -0.15};

            var otherShapes = new ObservableCollection<IGraphLayer>();
            // The handler is attached before anything is added, so the zero-level line added below
            // also receives converters.
            otherShapes.CollectionChanged += otherShapes_CollectionChanged;
            OtherShapes = otherShapes;

            AddZeroLevelLine();
        }


        private void AddZeroLevelLine()
        {
            var line = new LineShape( CurveTypes.Straight );
            line.SetAliasedRenderMode( true );
            // The end point uses XMax as it is at the time of the call, 6 here; the line's points
            // are set only once.
            var axesLimits = new List<ISymbol> { new ImmittanceShapeSymbol( 0, 0 ), new ImmittanceShapeSymbol( XMax, 0 ) };
            line.SetLine( axesLimits );
            line.SetFormatting( Brushes.DarkGray, 2 );
            AddToOtherShapes( line );
        }
        #endregion

        void otherShapes_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
        {
            // NewItems is null for removals and resets, which need no converter update.
            if (e.NewItems == null)
                return;

            foreach (var newItem in e.NewItems)
            {
                var shape = newItem as IGraphLayer;
                shape?.UpdateConverters( XConverter, YConverter );
            }
        }

        #region Public Properties

        public ObservableCollection<IGraphLayer> OtherShapes
        {
            get { return GetValue<ObservableCollection<IGraphLayer>>( "OtherShapes" ); }
            private set { SetValue( "OtherShapes", value ); }
        }

        public DoubleCollection YAxisTicks
        {
            get { return GetValue<DoubleCollection>( "YAxisTicks" ); }
            private set { SetValue( "YAxisTicks", value ); }
        }

        #endregion

        #region Public Methods

        public void AddToOtherShapes( IGraphLayer shape )
        {
            OtherShapes.Add( shape );
        }

        public void UpdateYAxis( DoubleCollection doubles )
        {
            // The range follows the tick values: for ticks {0.1, 0, -0.2}, YMax becomes 0.1 and
            // YMin -0.2. The collection needs at least one value, since Max throws on an empty
            // sequence.
            YMax = doubles.Max();
            YMin = doubles.Min();
            YAxisTicks = doubles;
        }

        #endregion

        #region Override Methods

        protected override void UpdConvertersOnAllShapes()
        {
            base.UpdConvertersOnAllShapes();
            foreach (var shape in OtherShapes)
            {
                shape.UpdateConverters( XConverter, YConverter );
            }
        }

        #endregion
    }
}
