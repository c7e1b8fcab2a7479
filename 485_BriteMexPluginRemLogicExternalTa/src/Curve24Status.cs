/*
 * Keeps one AudiogramPointStatus per frequency of the same 24-entry table that Curve24 uses, so
 * the status at index i describes the value at index i of a matching Curve24. It is filled the
 * same way: IModify.Clear resets the write position and all slots, then each Add fills the next
 * index.
 */
using System.Collections;
using System.Collections.Generic;

namespace BriteMex.Plugin.Rem.Logic.ExternalTargetRule
{
    public class Curve24Status : IEnumerable<AudiogramPointStatus>, IModify
	{
		private static readonly int[] frequencies = new[] { 125, 160, 200, 250, 315, 400, 500, 630, 750, 800, 1000, 1250, 1500, 1600, 2000, 2500, 3000, 3150, 4000, 5000, 6000, 6300, 8000, 10000 };
		public int[] Frequencies
		{
			get { return Curve24Status.frequencies; }
		}
		private readonly AudiogramPointStatus[] inner = new AudiogramPointStatus[Curve24Status.frequencies.Length];
		public AudiogramPointStatus this[int index]
		{
			get { return this.inner[index]; }
			set { this.inner[index] = value; }
		}
		IEnumerator<AudiogramPointStatus> IEnumerable<AudiogramPointStatus>.GetEnumerator()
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
			get { return AudiogramPointStatus.MeasuredPoint; }
		}

		int addIx = 0;

		void IModify.Clear()
		{
			addIx = 0;
			// Zeroing sets every slot to MeasuredPoint, which also equals Pending. A new instance
			// starts with that same value in every slot.
			global::System.Array.Clear(inner, 0, inner.Length);
		}

		void IModify.Add(object value)
		{
			// A 25th Add without a Clear throws IndexOutOfRangeException.
			inner[addIx++] = (AudiogramPointStatus)value;
		}

		#endregion
	}
}
