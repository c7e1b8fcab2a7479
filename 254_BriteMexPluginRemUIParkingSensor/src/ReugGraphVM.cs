using System;
using System.Collections.Generic;
using NorsaVel.WpfMvvm;

namespace BriteMex.Plugin.Rem.UI.ParkingSensor
{
	/// <summary>The REUG monitor of the parking sensor dialog: the last REUG curve (frequency, level in dB) of the selected ear.</summary>
	public class ReugGraphVM : ViewModelBase
	{
		public bool IsLeftEar
		{
			get { return GetValue<bool>(); }
			set { SetValue(value); }
		}

		public List<Tuple<int, int>> Curve
		{
			get { return GetValue<List<Tuple<int, int>>>(); }
			private set { SetValue(value); }
		}

		public void UpdateGraph(List<Tuple<int, int>> curve)
		{
			Curve = curve;
		}
	}
}
