/*
 * Monaural or binaural test; UndefInt reuses the shared undefined 16-bit marker.
 */
using System.Xml.Serialization;
using BriteMex.Data.Common;

namespace BriteMex.Data.LoudnessScaling.LoudnessScaling_110
{
	/// type TLSBinaural

	public enum TLSBinaural
	{
	Monaural = 0,
	Binaural = 1,	

	UndefInt = Consts.UndefInt16
	}
}
