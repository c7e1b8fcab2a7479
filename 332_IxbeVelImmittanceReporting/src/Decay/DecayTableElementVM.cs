/*
 * Holds the display state for one reflex test: a decay graph plus five text fields. Update redraws
 * the graph from the test's time–deflection curve first, then fills the strings. A null test
 * clears the graph shapes and sets every string to empty. The constructor fixes the graph's y-axis
 * ticks and admittance unit once, and Update never changes them.
 */
using System;
using System.Globalization;
using System.Windows.Media;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.UIElements;
using IxbeVel.Immittance.UIElements.Decay;
using IxbeVel.Immittance.Utility;

namespace IxbeVel.Immittance.Reporting.Decay {
	public class DecayTableElementVM
		: ViewModelBase {

		#region Constructors
		public DecayTableElementVM() {
			DecayGraphVm = new DecayGraphVM();
			// These ticks are fixed at 0.1 down to -0.3 and are not taken from the curve data.
			DecayGraphVm.UpdateYAxis( new DoubleCollection { 0.1, 0, -0.1, -0.2, -0.3} );
			DecayGraphVm.AdmittanceUnitString = "mmho";
		}
		#endregion

		#region Properties
		public DecayGraphVM DecayGraphVm {
			get { return GetValue<DecayGraphVM>("DecayGraphVm"); }
			set { SetValue("DecayGraphVm", value); }
		}

		public string StimFreqString {
			get { return GetValue<string>("StimFreqString"); }
			set { SetValue("StimFreqString", value); }
		}

		public string StimOutputString {
			get { return GetValue<string>("StimOutputString"); }
			set { SetValue("StimOutputString", value); }
		}

		public string StimLevelString {
			get { return GetValue<string>("StimLevelString"); }
			set { SetValue("StimLevelString", value); }
		}

		public string ProbeFreqString {
			get { return GetValue<string>("ProbeFreqString"); }
			set { SetValue("ProbeFreqString", value); }
		}

		public string HalfLifeString {
			get { return GetValue<string>("HalfLifeString"); }
			set { SetValue("HalfLifeString", value); }
		}
		#endregion

		#region Implementation
		public void Update( IReflexTest test) {
			UpdateReflexGraph( test);
			UpdateTable( test);
		}

		private void UpdateTable( IReflexTest test) {
			if ( test == null) {
				StimFreqString = "";
				StimOutputString = "";
				StimLevelString = "";
				ProbeFreqString = "";
				HalfLifeString = "";
			} else {
				// Frequency, output and probe strings get a trailing space, but the level and
				// half-life strings do not.
				StimFreqString = EnumUtil.ReflexSignalTypeToString(test.StimulusType) + " ";
				StimOutputString = EnumUtil.StimulusOutputToString(test.StimulusOutput) + " ";
				// "F0" with the invariant culture rounds to a whole number, for example 85.4
				// becomes "85".
				StimLevelString = test.StimulusLevel.ToString("F0", CultureInfo.InvariantCulture);
				ProbeFreqString = test.ProbeToneFrequency.ToString() + " ";
				HalfLifeString = FormatHalfLife( test.HalfDeflectionTime);
			}
		}

		/// <summary>
		/// NaN gives a single space rather than an empty string. Other values get one decimal in
		/// the invariant culture, for example 3.14 becomes "3.1".
		/// </summary>
		private string FormatHalfLife( double d)
		{
			string ret = " ";
			if ( !Double.IsNaN( d)) {
				ret = d.ToString("F1", CultureInfo.InvariantCulture);
			}
			return ret;
		}

		private void UpdateReflexGraph( IReflexTest test) {
			// Clearing comes before the null check, so a null test leaves the graph with no
			// shapes.
			DecayGraphVm.Shapes.Clear();
			if ( test == null) {
				return;
			}
			LineShape lineShape = new LineShape( CurveTypes.Linear);
			lineShape.SetFormatting( Brushes.Black, 2.0, 10.0);
			lineShape.SetAliasedRenderMode( true);
			var line = new System.Collections.Generic.List<ISymbol>();
			// Curve points are added in enumeration order as (Time, Deflection). An empty curve
			// still adds a line shape with no points.
			foreach ( DeflectionTimePoint point in test.Curve) {
				line.Add( new ImmittanceShapeSymbol( point.Time, point.Deflection));
			}
			lineShape.SetLine( line);
			DecayGraphVm.AddShape( lineShape);
		}
		#endregion

	}
}
