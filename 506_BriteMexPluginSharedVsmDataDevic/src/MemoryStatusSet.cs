using System;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling
{
    /// <summary>
    /// Set of VSM Vector memory's; X, Y and P.
    /// </summary>
	public class MemoryStatusSet
	{
		private int[] Arr;

		internal MemoryStatusSet(int[] arr)
		{
			Arr = arr;
		}

		/// <summary>
		/// Returns VSM Vector memory status for specified memory type.
		/// </summary>
		/// <param name="MemType">Memory type (PData, XData, YData).</param>
		public MemoryStatus this[MemoryType MemType]
		{
			get
			{
				if (MemType < 0 || MemType > MemoryType.P)
					throw new ReceiveException("MemoryType must be X, Y or P");
				// Arr needs at least nine entries. For P (value 2) the entries used are 2, 5 and
				// 8.
				return new MemoryStatus(Arr[(int)MemType], Arr[3+(int)MemType], Arr[6+(int)MemType]);
			}
		}
	}
}
