/*
 * Design-time reflex shape whose sample curve is a step sampled every 0.02. It starts at -0.01
 * until 0.2, holds at (1+k)*-0.025 until 1.7, then sits at -0.009 until 2.2. For k = 1 the level
 * text is "85", the type text is 0.035 and the plateau is -0.05. Only k = 1 is marked selected.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using IxbeVel.Immittance.UIElements;

namespace IxbeVel.Immittance.Reporting.DesignData {
	[ExcludeFromCodeCoverage]
	public class ReportDeflectionShapeDesignDataVM
		: ReflexShapeVM {

		#region Constructor
		public ReportDeflectionShapeDesignDataVM()
			: this( 1) {

		}

		public ReportDeflectionShapeDesignDataVM( int k)
			: base( " No debug string") {
			SetFormatting( Brushes.Green, 1.0, null);
			StimulusLevelText = (80+k*5).ToString();
			StimulusTypeText = (0.01+k*0.025).ToString();
			IsSelected = k == 1;

			List<Point> points = new List<Point>();

			double onsetTime = 0.2;
               double holdTime = onsetTime + 1.5;
               double totalTime = holdTime + 0.5;
			double refPressure = (1+k) * -0.025;
			for ( double t=0.0; t<onsetTime; t+=0.02) {
				points.Add( new Point( t, -0.01));
			}
			for ( double t=onsetTime; t<holdTime; t+=0.02) {
				points.Add( new Point( t, refPressure));
			}
			for ( double t=holdTime; t<totalTime; t+=0.02) {
				points.Add( new Point( t, -0.009));
			}
			this.ValuePoints = points;
		}
		#endregion

	}
}
