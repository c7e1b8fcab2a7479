/*
 * Adds two end levels to the common measurement setup, and both start at the -32767 not-set value.
 */
using NorsaVel.NoahDataTypeCodes;
using BriteMex.Data.Oae.DpCommon200_1;
namespace BriteMex.Data.Oae.DpIo200_1
{
	/// <summary>
	/// Summary description for TDpIoMeasurementSetup.
	/// </summary>
	public class TDpIoMeasurementSetup : TDpCommonMeasurementSetup
	{
		public short L1EndLevel
		{
			get
			{
				return l1EndLevel;
			}
			set
			{
				this.l1EndLevel = value ;
			}
		}
		public short L2EndLevel 
		{
			get
			{
				return l2EndLevel;
			}
			set
			{
				this.l2EndLevel = value ;
			}
		}
		private short l1EndLevel = -32767 ;
		private short l2EndLevel = -32767 ;

		/// <summary>
		/// Hides the base IsValid instead of overriding it, so a call through the base type runs
		/// the base check; this one requires both end levels to differ from -32767.
		/// </summary>
		new public bool IsValid()
		{
			return (l1EndLevel != -32767) && 
				   (l2EndLevel != -32767) 
				   ;
		}
	}
}
