/*
 * Specializes the reflex graph view model for one screening graph, tagged with probe tone
 * frequency, ear and side, with a horizontal scale fixed by the Scale constant.
 */
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Converters;
using System.Collections.Generic;
using System.Windows.Media;

namespace IxbeVel.Immittance.UIElements
{
    public class ReflexScreeningGraphVM : ReflexGraphVM
    {
        private const double Scale = 30;

        public ReflexScreeningGraphVM(bool isRed = true, string debugString="No debug string")
            : base(debugString)
        {
            // Starts from an empty set of extra shapes and a single y-axis value of 0.
            OtherShapes.Clear();
            YAxisValues = new DoubleCollection( new List<double> { 0 } );

            IsRed = isRed;
        }

        #region Public Properties

        public int ProbeToneFrequency
        {
            get { return GetValue<int>( "ProbeToneFrequency" ); }
            set { SetValue( "ProbeToneFrequency", value ); }
        }

        public string Ear
        {
            get { return GetValue<string>( "Ear" ); }
            set { SetValue( "Ear", value ); }
        }

        public bool IsRed { get; private set; }

        #endregion

        protected override IGraphViewConverter CreateXConverter( double width, double xMin, double xMax )
        {
            // The converter is built from the fixed Scale and the x range, so the width passed in
            // does not change it.
            return LinearGraphConverter.GetConverterFromAxisScale( Scale, xMin, XMax, true, "ReflexScreeningGraphVM - XConverter" );
        }
    }
}
