/*
 * Three-point array of TLSPoint, with a Clone that copies it point by point.
 */
using System;
using System.Xml.Serialization;
using BriteMex.Data.Common;

namespace BriteMex.Data.LoudnessScaling.LoudnessScaling_100
{
/// <summary>
/// struct TLSPoint [3] , 3rd Frequency, Overall,dB Level and LGOB results.
/// </summary>
	public class TLSPoint3 : ArrayOf<TLSPoint>, System.ICloneable
	{
		protected override int GetSize()
			{ return 3; }

		/// <summary>
		/// Builds a new TLSPoint for each point and copies Level and Loudness, so the clone shares
		/// no point object with this array.
		/// </summary>
		public Object Clone()
			{
			TLSPoint3 TheClone= new TLSPoint3();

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
