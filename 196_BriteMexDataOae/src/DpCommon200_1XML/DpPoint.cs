/*
 * DpPoint combines the inherited TDpPoint fields with the DpCommon200_1 result, correction,
 * sub-point, noise floor and time members. It copies TDpPointEx's member set rather than deriving
 * from that class.
 */
namespace BriteMex.Data.Oae.DpCommon200_1XML
{
	#region DpPoint
	/// <summary>
	/// Because IBaseElement is listed again, the explicit IsValid below replaces TDpPoint's for
	/// calls through the interface, so the inherited F1, F2 and DP level checks do not run when a
	/// DpPoint is validated that way.
	/// </summary>
	public class DpPoint : BriteMex.Data.Oae.DpCommon.TDpPoint, BriteMex.Data.Common.IBaseElement
	{
		public const int NoOfDpSubPoints=6;

		#region Members
		private BriteMex.Data.Oae.DpCommon200_1.DpPointResult	dpPointResult	= BriteMex.Data.Oae.DpCommon200_1.DpPointResult.Undefined;
		private short				f1Correction	= -32767;
		private short				f2Correction	= -32767;
		private BriteMex.Data.Oae.DpCommon200_1.TDpSubPoint6	dpSubPoints	= new BriteMex.Data.Oae.DpCommon200_1.TDpSubPoint6();
		private short				noiseFloor		= -32767;
		private short				pointTime		= -32767;
		#endregion
		#region Properties
		public BriteMex.Data.Oae.DpCommon200_1.DpPointResult DpPointResult
		{
			set {dpPointResult= value;}
			get {return(dpPointResult);}
		}
		public short F1Correction
		{
			set {f1Correction= value;}
			get {return(f1Correction);}
		}
		public short F2Correction
		{
			set {f2Correction= value;}
			get {return(f2Correction);}
		}
		public BriteMex.Data.Oae.DpCommon200_1.TDpSubPoint6 DpSubPoints
		{
			set {dpSubPoints= value;}
			get {return(dpSubPoints);}
		}
		public short NoiseFloor
		{
			set {noiseFloor= value;}
			get {return(noiseFloor);}
		}
		public short PointTime
		{
			set {pointTime= value;}
			get {return(pointTime);}
		}

		/***********************************************************************************/
		/// <summary>
		/// Class State
		/// </summary>
		bool BriteMex.Data.Common.IBaseElement.IsValid()
		{
			// Uses the same rule as TDpPointEx.IsValid: it returns false on an undefined result,
			// on any short still at -32767, or on a sub-point Count of 0.
			if (
					(dpPointResult == BriteMex.Data.Oae.DpCommon200_1.DpPointResult.Undefined)
					||  (f1Correction == -32767)
					||	(f2Correction == -32767)
					||	(noiseFloor == -32767)
					||	(pointTime == -32767)
					||  (dpSubPoints.Count == 0)
			)
			{
				return(false);
			}
			else
			{
				return(true);
			}
		}
		#endregion
	}
	#endregion
}
