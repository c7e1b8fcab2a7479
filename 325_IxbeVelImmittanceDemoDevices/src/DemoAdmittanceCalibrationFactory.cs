/*
 * Supplies a fixed table of demo calibration entries, built on the first GetData call and cached
 * in a static field. Each entry pairs an integer key with two complex values and two doubles, and
 * only the first entry has nonzero doubles.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Windows;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DemoDevices
{
	internal static class DemoAdmittanceCalibrationFactory
	{
		/// <summary>
		/// Null until the first GetData call; after that, every call returns this same list
		/// instance, so a change one caller makes is seen by later callers.
		/// </summary>
		private static List<Tuple<int, Complex, Complex, double, double>> _data;

		internal static List<Tuple<int, Complex, Complex, double, double>> GetData()
		{
			if (_data != null)
			{
				return _data;
			}
			Tuple<int, Complex, Complex, double, double> calibration226 = new Tuple<int, Complex, Complex, double, double>(226, new Complex(0.386076957, 1.00255358), new Complex(0.219952226, 0.245535374), -0.052215863, 0.0334817879);
			Tuple<int, Complex, Complex, double, double> calibration678 = new Tuple<int, Complex, Complex, double, double>(678, new Complex(3.956177, 1.9906739), new Complex(0.256603718, 0.0900950432), 0.0, 0.0);
			Tuple<int, Complex, Complex, double, double> calibration800 = new Tuple<int, Complex, Complex, double, double>(800, new Complex(4.66307116, -0.759371638), new Complex(0.243498266, 0.218400061), 0.0, 0.0);
			Tuple<int, Complex, Complex, double, double> calibration1000 = new Tuple<int, Complex, Complex, double, double>(1000, new Complex(3.71148896, -3.20607495), new Complex(0.27534613, 0.34128499), 0.0, 0.0);
			Tuple<int, Complex, Complex, double, double> calibration21 = new Tuple<int, Complex, Complex, double, double>(21, new Complex(-0.0428418368, -0.0911356583), new Complex(0.0685300976, 0.0432093143), 0.0, 0.0);
			// Entries keep this order, with key 21 last rather than sorted.
			_data = new List<Tuple<int, Complex, Complex, double, double>>
			{
				calibration226,
				calibration678,
				calibration800,
				calibration1000,
				calibration21
			};
			return _data;
		}
	}
}
