/*
 * An FftCurve whose point frequencies come from a fixed static table instead of the base class,
 * while the levels are held as in FftCurve. Index 16 maps to 157 Hz, the value the
 * frequency-shifting test expects.
 */
using BriteMex.Modules.FftCurve.Interface;

namespace BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary
{
	internal class ShiftedFftCurve : FftCurve
	{
		override public int Frequency(int index)
		{
			// An index past the table's end throws IndexOutOfRangeException, so the table needs an
			// entry for every point of the curve.
			return fftFrequencies[index];
		}

		public ShiftedFftCurve()
		{
		}

		static int[] fftFrequencies =
				{
					99, 101, 104, 107, 110, 113, 116, 120, 123, 126, 130, 134, 138, 142, 147, 152, 157, 162, 167, 172, 177, 182, 187, 192, 197, 203, 209, 215, 221, 227, 233, 239, 246, 254, 261, 268, 276, 285, 295, 303, 311, 320, 330, 340, 350, 360, 370, 381, 393, 406, 418, 431, 443, 456, 468, 481, 493, 507, 522, 537, 552, 570, 590, 607, 622, 640, 660, 680, 700, 720, 740, 762, 787, 812,
					837, 862, 887, 912, 937, 962, 987, 1015, 1045, 1075, 1105, 1135, 1165, 1200, 1235, 1265, 1300, 1340, 1380, 1425, 1475, 1525, 1575, 1625, 1675, 1725, 1775, 1825, 1875, 1925, 1975, 2030, 2090, 2150, 2210, 2270, 2330, 2395, 2465, 2540, 2615, 2685, 2760, 2850, 2950, 3035, 3110, 3200, 3300, 3400,
					3500, 3600, 3700, 3810, 3934, 4060, 4184, 4310, 4435, 4560, 4685, 4810, 4935, 5074, 5224, 5374, 5524, 5699, 5899, 6075, 6225, 6399, 6599, 6799, 6999, 7199, 7399, 7624, 7874, 8124, 8374, 8624, 8874, 9124, 9374, 9624, 9874
				};
	}
}
