/*
 * Abstract base for loudness graph view models: it holds the ear, the layer collection, the graph
 * size and the header and comment text, each stored by name through the base class's GetValue and
 * SetValue. Subclasses supply the observed size, header visibility and sizing logic, then call
 * UpdateGraph, which accepts only a size that is neither NaN nor zero in either dimension.
 * UpdateHeader turns measurement conditions and a timestamp into one dash-separated caption, and
 * CreateSymbol wraps a coordinate pair for the graph layers.
 */
using System;
using System.Text;
using System.Windows;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.LoudnessScalingModel.Interface;
using IxbeVel.Audiometry.LoudnessScalingPresentation.Interface;
using IxbeVel.Audiometry.LoudnessScalingPresentation.ViewModel.LSTable.Symbols;

namespace IxbeVel.Audiometry.LoudnessScalingPresentation.ViewModel.LSTable
{
    public abstract class LoudnessGraphBase : ViewModelBase
    {
        /// <summary>
        /// Fallback size that subclasses use when an observed size cannot be used.
        /// </summary>
        protected double OriginalWidth;
        protected double OriginalHeight;

        public abstract double ObservedHeight { get; set; }
        public abstract double ObservedWidth { get; set; }
        public abstract bool ShowHeader { get; set; }

        public abstract void OverrideGraphSize();
        public abstract void OverrideGraphSize( double actualWidth, double actualHeight );

        public abstract double GetHeight();
        /// <summary>
        /// Margins around the plot area (left 20, top 20, right 5, bottom 5) that subclasses
        /// subtract when computing a fixed-ratio size.
        /// </summary>
        protected Thickness AxisThickness = new Thickness( 20, 20, 5, 5 );

        protected LoudnessGraphBase( EarState earState )
            : base()
        {
            EarState = earState;
            // Series is created once here and has a private setter, so layers are changed through
            // the collection rather than by replacing it.
            Series = new RangeObservableCollection<IGraphLayer>();
        }

        /// <summary>
        /// The series layers
        /// </summary>
        public RangeObservableCollection<IGraphLayer> Series
        {
            get { return GetValue<RangeObservableCollection<IGraphLayer>>( "Series" ); }
            private set { SetValue<RangeObservableCollection<IGraphLayer>>( "Series", value ); }
        }


        public double GraphWidth
        {
            get { return GetValue<double>( "GraphWidth" ); }
            set { SetValue<double>( "GraphWidth", value ); }
        }

        public double GraphHeight
        {
            get { return GetValue<double>( "GraphHeight" ); }
            set { SetValue<double>( "GraphHeight", value ); }
        }

        public EarState EarState
        {
            get { return GetValue<EarState>( "EarState" ); }
            set { SetValue<EarState>( "EarState", value ); }
        }

        public string Header
        {
            get { return GetValue<string>( "Header" ); }
            set { SetValue<string>( "Header", value ); }
        }

        public string Comment
        {
            get { return GetValue<string>( "Comment" ); }
            set { SetValue<string>( "Comment", value ); }
        }

        public void SetInitialSize( double width, double height )
        {
            // NaN leaves the matching dimension unchanged, so one dimension can be set alone.
            if ( !double.IsNaN( width ) )
            {
                GraphWidth = width;
            }
            if ( !double.IsNaN( height ) )
            {
                GraphHeight = height;
            }
        }

        public void SetShowHeader( bool value )
        {
            ShowHeader = value;
        }

        protected virtual void UpdateGraph( Size desiredSize )
        {
            // If either dimension is NaN or zero, neither dimension changes, so width and height
            // are always updated together.
            if ( double.IsNaN( desiredSize.Width ) ||
                 double.IsNaN( desiredSize.Height ) )
            {
                return;
            }

            if ( desiredSize.Width.Equals( 0 ) ||
                 desiredSize.Height.Equals( 0 ) )
            {
                return;
            }

            GraphWidth = desiredSize.Width;
            GraphHeight = desiredSize.Height;
        }

        protected string UpdateHeader( MeasurementConditions measurementConditions, DateTime timeStamp )
        {
            // Produces for example "<SignalType> - AC - Adaptive-Manual - Unaided - (dd-MM-yyyy)";
            // null conditions give an empty string, and a null transducer maps to Undefined, which
            // gives an empty transducer segment.
            StringBuilder strBldHeader = new StringBuilder();
            if ( measurementConditions != null )
            {
                var transducerType = measurementConditions.Transducer == null
                                         ? Transducer.TransducerType.Undefined
                                         : measurementConditions.Transducer.Type;
                // Any AidedEars value other than None counts as aided.
                bool unaided = measurementConditions.AidedEars == Ears.None;
                

                strBldHeader.Append( measurementConditions.SignalType );
                strBldHeader.Append( string.Format( " - {0}", GetTransducerString( transducerType ) ) );
                strBldHeader.Append( string.Format( " - {0}",GetMeasurementMethod(measurementConditions.MeasurementMethod) ));
                strBldHeader.Append( unaided ? " - Unaided" : " - Aided" );
                strBldHeader.Append( string.Format( " - ({0:dd-MM-yyyy})", timeStamp.Date ) );
            }
            return strBldHeader.ToString();
        }

        private string GetMeasurementMethod(MeasurementMethod measurementMethod)
        {
            // Three members print their enum names, the other three get hyphenated labels, and any
            // value not listed yields an empty string.
            string measurement = string.Empty;
            switch (measurementMethod)
            {
                case MeasurementMethod.Adaptive:
                case MeasurementMethod.AdaptiveAuto:
                case MeasurementMethod.NonAdaptiveAuto:
                    measurement = measurementMethod.ToString();
                    break;
                case MeasurementMethod.AdaptiveManual:
                    measurement = "Adaptive-Manual";
                    break;
                case MeasurementMethod.NonAdaptiveManual:                    
                    measurement = "Non-Adaptive-Manual";
                    break;
                case MeasurementMethod.NonAdaptive:                                        
                    measurement = "Non-Adaptive";
                    break;
            }
            return measurement;
        }

        private string GetTransducerString( Transducer.TransducerType transducer )
        {
            // A transducer type without a case throws ArgumentOutOfRangeException, so a new type
            // needs a case here before a header can be built for it.
            switch ( transducer )
            {
                case Transducer.TransducerType.AcMono:
                    return "AC";

                case Transducer.TransducerType.BcBilateral:
                    return "BC";

                case Transducer.TransducerType.SoundField:
                    return "SF";

                case Transducer.TransducerType.Undefined:
                    return "";

                default:
                    throw new ArgumentOutOfRangeException( "transducer", transducer, null );
            }
        }

        protected ISymbol CreateSymbol( double x, double y, object dataContext )
        {
            // dataContext travels with the coordinates: the function curve passes null, and
            // measured points pass their marker symbol.
            return new LoudnessSymbol( x, y, dataContext );
        }
    }
}
