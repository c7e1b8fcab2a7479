/*
 * Fifty-point array of TLSPoint that holds the raw data.
 */
using System;
using System.Xml.Serialization;
using BriteMex.Data.Common;

namespace BriteMex.Data.LoudnessScaling.LoudnessScaling_100
{
	public class TLSPoint50 : ArrayOf<TLSPoint>
	{
		protected override int GetSize()
			{ return 50; }


		/// <summary>
		/// Copies each point's Level and Loudness into a fresh TLSPoint, so the clone shares no
		/// point object with this array.
		/// </summary>
		public Object Clone()
		{
			TLSPoint50 TheClone= new TLSPoint50();

			foreach(TLSPoint Item in this)
			{
				TLSPoint ItemClone = new TLSPoint ();
				ItemClone.Level = Item.Level;
				ItemClone.Loudness = Item.Loudness;
				TheClone.Add(ItemClone);
			}

			return TheClone;
		}
	}
}
