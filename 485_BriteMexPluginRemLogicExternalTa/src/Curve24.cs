/*
 * Holds one double per entry of a fixed 24-frequency table, so the value at index i belongs to
 * Frequencies[i]. Through IModify a caller clears the curve and then adds values in order, each
 * Add writing the next slot from index 0 upward.
 */
using System.Collections;
using System.Collections.Generic;

namespace BriteMex.Plugin.Rem.Logic.ExternalTargetRule
{
	public class Curve24 : IEnumerable<double>, IModify
	{
		private static readonly int[] frequencies = new[] { 125, 160, 200, 250, 315, 400, 500, 630, 750, 800, 1000, 1250, 1500, 1600, 2000, 2500, 3000, 3150, 4000, 5000, 6000, 6300, 8000, 10000 };
		public int[] Frequencies
		{
			get { return Curve24.frequencies; }
		}
		/// <summary>
		/// After Clear every slot is 0.0. Unboxing in Add needs a boxed double, and a 25th Add
		/// without a Clear throws IndexOutOfRangeException.
		/// </summary>
		private readonly double[] inner = new double[Curve24.frequencies.Length];
		public double this[int index]
		{
			get { return this.inner[index]; }
			set { this.inner[index] = value; }
		}
		IEnumerator<double> IEnumerable<double>.GetEnumerator()
		{
			for (int i = 0; i < this.inner.Length; i++)
			{
				yield return this.inner[i];
			}
		}
		IEnumerator IEnumerable.GetEnumerator()
		{
			for (int i = 0; i < this.inner.Length; i++)
			{
				yield return this.inner[i];
			}
		}
		public int Count
		{
			get { return this.inner.Length; }
		}

		#region IModify Members

		object IModify.TypeElement
		{
			get { return 0.0; }
		}

		int addIx = 0;

		void IModify.Clear()
		{
			addIx = 0;
			global::System.Array.Clear(inner, 0, inner.Length);
		}

		void IModify.Add(object value)
		{
			inner[addIx++] = (double)value;
		}

		#endregion
	}
}
