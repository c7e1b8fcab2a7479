using System;
using BriteMex.Data.RemHit.Rem200_4;
using RemHit200 = BriteMex.Data.RemHit.RemHit200;

namespace BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling
{
	/// <summary>
	/// RECD coupler response of one ear as held in the probe: 21 curve points (point 0 undefined,
	/// -32767), adapter, earpiece, coupler type, measurement date and signal.
	/// </summary>
	public class CouplerInfo
	{
		public const int NotAvailable = -32767;

		public CouplerInfo()
		{
			Clear();
		}

		public int[] CouplerCurve { get; } = new int[21];
		public TCouplerAdapter CouplerAdapter { get; set; }
		public TEarpiece Earpiece { get; set; }
		public RemHit200.TCouplerType CouplerType { get; set; }
		public DateTime MeasurementTime { get; set; }
		public byte Signal { get; set; }

		/// <summary>True while no coupler curve has been measured or read.</summary>
		public bool IsEmpty
		{
			get { return MeasurementTime == DateTime.MinValue; }
		}

		public void Clear()
		{
			ClearMeasurement();
			CouplerAdapter = TCouplerAdapter.Unknown;
			Earpiece = TEarpiece.Unknown;
		}

		/// <summary>Clears curve, type, date and signal; adapter and earpiece stay.</summary>
		public void ClearMeasurement()
		{
			for (int i = 0; i < CouplerCurve.Length; i++)
				CouplerCurve[i] = NotAvailable;
			CouplerType = RemHit200.TCouplerType.NotDefined;
			MeasurementTime = DateTime.MinValue;
			Signal = 0;
		}

		public void InitializeFrom(CouplerInfo other)
		{
			Array.Copy(other.CouplerCurve, CouplerCurve, CouplerCurve.Length);
			CouplerAdapter = other.CouplerAdapter;
			Earpiece = other.Earpiece;
			CouplerType = other.CouplerType;
			MeasurementTime = other.MeasurementTime;
			Signal = other.Signal;
		}

		public override string ToString()
		{
			return string.Format("Adapter={0} Earpiece={1} Type={2} Time={3:yyyy-MM-dd} Signal={4} Curve=[{5}]",
				CouplerAdapter, Earpiece, CouplerType, MeasurementTime, Signal, string.Join(",", CouplerCurve));
		}
	}
}
