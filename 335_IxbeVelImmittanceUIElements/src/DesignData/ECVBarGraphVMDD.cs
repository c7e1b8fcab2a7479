/*
 * Fills an ECV bar graph view model with fixed values: X from -1 to 1, Y from -0.5 to 1.5, a bar
 * value of 1.0 and a 10 by 300 default size.
 */
namespace IxbeVel.Immittance.UIElements.DesignData
{
	using System.Diagnostics.CodeAnalysis;
	using System.Windows;
	using IxbeVel.Immittance.UIElements.Tymp;

	[ExcludeFromCodeCoverage]
	public class ECVBarGraphVMDD : ECVBarGraphVM
	{
		#region Fields
		private Size _designSize;
		#endregion

		#region Construction

		public ECVBarGraphVMDD()
			: this(new Size(10,300))
		{
		}

		public ECVBarGraphVMDD(Size designSize)
		{
			this.XMin = -1.0;
			this.XMax = 1.0;
			this.YMin = -0.5;
			this.YMax = 1.5;

			this.ECVValue = 1.0;

			// Assigned last, so the axis converter update in the setter runs after the ranges and
			// value above are set.
			this.DesignSize = designSize;
		}

		public Size DesignSize
		{
			get { return _designSize; }
			set
			{
				_designSize = value;
				this.UpdateAxisConverters(_designSize);
			}
		}
		#endregion
	}
}
