/*
 * Converts a DpIo200_1.DpIoSession to and from a form that XML serialisation can write. Per index,
 * the binary session keeps a TDpIo with the basic points and settings plus a TDpIoEx with extra
 * points, per-point private data and a measurement setup. The XML side folds all of these into one
 * DpIo6 entry, which holds a single DpIoPoint20 list and one DpIoMeasurementSetup. Each implicit
 * operator builds a fresh target and fills it through ConvertToXML or ConvertToNoah,
 * IFriendlyConverter.Convert goes through the operator toward the binary session, and overloaded
 * Copy helpers move fields one by one in each direction.
 */
using System;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.XmlActionSerializer.Interface;
using BriteMex.Data.Common;
using BriteMex.Data.Oae.DpCommon200_1XML;
using BriteMex.Data.Oae.DpIo200_1;
using BriteMex.Data.Oae.DpIo200_1XML;
namespace BriteMex.Data.Oae.DpIo200_1XML
{
	//------------------------------------------------------------
	// Lets Define the Data Structure using the XML handling Types
	//------------------------------------------------------------


	[XmlTypeAttribute(Namespace="urn:schemas-jaldera-com:DpIo200_1XML")]
	[XmlRootAttribute(Namespace="urn:schemas-jaldera-com:DpIo200_1XML")]
	public class DpIoSession : IFriendlyConverter
	{
		/// <summary>
		/// Same URN as the XmlType and XmlRoot attributes on this class.
		/// </summary>
		public const String nameSpace = "urn:schemas-jaldera-com:DpIo200_1XML" ;

		public DpIoSession()
		{			
		}
		/// <summary>
		/// Created on construction so that ConvertToXML can write into DpIo6[i] on a new session
		/// without allocating anything first.
		/// </summary>
		private DpIo6 dpIo6 = new DpIo6() ;
		public  DpIo6 DpIo6
		{
			get
			{
				return dpIo6;
			}
			set
			{
				this.dpIo6 = (DpIo6)value ;
			}
		}
		// --------------------------------------------------------------
		// Converter Part
		// --------------------------------------------------------------
		object IFriendlyConverter.Convert()
		{
			// Convert the xml object to the binary session object
			return (BriteMex.Data.Oae.DpIo200_1.DpIoSession) this ;
		}
		// --------------------------------------------------------------
		public static implicit operator 
		DpIoSession(BriteMex.Data.Oae.DpIo200_1.DpIoSession dpIoSession200_1)
		{
			DpIoSession target = new DpIoSession() ;
			ConvertToXML(dpIoSession200_1, target) ;
			return target ;		
		}
		/// <summary>
		/// Fills an already constructed XML session in place, one index at a time.
		/// </summary>
		protected internal static void ConvertToXML(BriteMex.Data.Oae.DpIo200_1.DpIoSession dpIoSession200_1,
			DpIoSession dpIoSessionXml) 
		{
			// Driven by the binary DpIo count, while DpIoEx and the XML DpIo6 are indexed by the
			// same i, so both need at least as many entries.
			for(int i = 0 ; i < dpIoSession200_1.DpIo.Count ; i++)
			{
				// Declared outside the loop because the extended points continue from the position
				// where the basic points stopped.
				int index = 0;
				for(; index < dpIoSession200_1.DpIo[i].Point.Count ; index++)
				{
					CopyPublicPointInfo(
						dpIoSessionXml.DpIo6[i].DpIoPoint20[index],
						dpIoSession200_1.DpIo[i].Point[index]) ;
				}
				// Extended public points land after the basic ones: with 10 basic points,
				// DpIoPoint[0] goes to XML point 10 and DpIoPoint[3] goes to point 13.
				for(int j = 0 ; j < dpIoSession200_1.DpIoEx[i].DpIoPoint.Count ; j++)
				{
					CopyPublicPointInfo(
						dpIoSessionXml.DpIo6[i].DpIoPoint20[index + j],
						dpIoSession200_1.DpIoEx[i].DpIoPoint[j]) ;
				}
				// Private data restarts at XML point 0, not at index, so DpIoPointEx[k] is laid
				// onto XML point k, the same combined position that already holds public data.
				for(int k = 0 ; k < dpIoSession200_1.DpIoEx[i].DpIoPointEx.Count ; k++)
				{
					CopyPrivatePointInfo(
						dpIoSessionXml.DpIo6[i].DpIoPoint20[k],
						dpIoSession200_1.DpIoEx[i].DpIoPointEx[k]) ;
				}
				dpIoSessionXml.DpIo6[i].CurveComment = dpIoSession200_1.DpIoEx[i].CurveComment ;
				dpIoSessionXml.DpIo6[i].Timestamp = dpIoSession200_1.DpIoEx[i].Timestamp ;
				// The setup fields come from DpIoEx, while the mask, norm, frequency, start-level
				// and increment fields below come from DpIo, and all of them end up in the single
				// XML setup.
				CopyMeasurementSetup(dpIoSessionXml.DpIo6[i].DpIoMeasurementSetup,
					dpIoSession200_1.DpIoEx[i].DpIoMeasurementSetup);
				dpIoSessionXml.DpIo6[i].DpIoMeasurementSetup.MaskLevel = 
					dpIoSession200_1.DpIo[i].MaskLevel ;
				dpIoSessionXml.DpIo6[i].DpIoMeasurementSetup.MaskFreq = 
					dpIoSession200_1.DpIo[i].MaskFreq ;
				dpIoSessionXml.DpIo6[i].DpIoMeasurementSetup.MaskSignal = 
					dpIoSession200_1.DpIo[i].MaskSignal ;
				dpIoSessionXml.DpIo6[i].DpIoMeasurementSetup.Norm = 
					dpIoSession200_1.DpIo[i].Norm ;
				dpIoSessionXml.DpIo6[i].DpIoMeasurementSetup.Frequency = 
					dpIoSession200_1.DpIo[i].Frequency ;
				dpIoSessionXml.DpIo6[i].DpIoMeasurementSetup.F1Startlevel = 
					dpIoSession200_1.DpIo[i].F1Startlevel ;
				dpIoSessionXml.DpIo6[i].DpIoMeasurementSetup.F2Startlevel = 
					dpIoSession200_1.DpIo[i].F2Startlevel ;
				dpIoSessionXml.DpIo6[i].DpIoMeasurementSetup.F1Inc = 
					dpIoSession200_1.DpIo[i].F1Inc ;
				dpIoSessionXml.DpIo6[i].DpIoMeasurementSetup.F2Inc = 
					dpIoSession200_1.DpIo[i].F2Inc ;
			}
		}
		private static void CopyPublicPointInfo(
			DpPoint target, BriteMex.Data.Oae.DpCommon.TDpPoint source)
		{
			target.StimAdj = source.StimAdj ;
			target.TimeWindow = source.TimeWindow ;
			target.F1 = source.F1 ;
			target.F2 = source.F2 ;
			target.F1Level = source.F1Level ;
			target.F2Level = source.F2Level ;
			target.SelectDP = source.SelectDP ;
			target.DP1Level = source.DP1Level ;
			target.DP1Phase = source.DP1Phase ;
			target.DP1Noise = source.DP1Noise ;
			target.DP2Level = source.DP2Level ;
			target.DP2Phase = source.DP2Phase ;
			target.DP2Noise = source.DP2Noise ;
			target.AccMeas = source.AccMeas ;
			target.RejMeas = source.RejMeas ;
			target.NRLevel = source.NRLevel ;
			target.MinFreq = source.MinFreq ;
			target.MaxFreq = source.MaxFreq ;
			target.Samples = source.Samples ;
			// ValidSamples is recomputed from the number of samples instead of copied from the
			// source; the cast to short truncates any count above 32767.
			target.ValidSamples = (short)source.Samples.Count ;
		}

		/// <summary>
		/// Copies only the fields held in TDpPointEx and leaves the public fields as
		/// CopyPublicPointInfo set them.
		/// </summary>
		private static void CopyPrivatePointInfo(
			DpPoint target, BriteMex.Data.Oae.DpCommon200_1.TDpPointEx source)
		{
			target.DpPointResult = source.DpPointResult ;
			target.F1Correction = source.F1Correction ;
			target.F2Correction = source.F2Correction ;
			target.NoiseFloor = source.NoiseFloor ;
			target.PointTime = source.PointTime ;
			target.DpSubPoints = source.DpSubPoints ;
		}
		/// <summary>
		/// Works on the DpIo200_1 setup type, so L1EndLevel and L2EndLevel carry over as well;
		/// those two are what TDpIoMeasurementSetup.IsValid checks.
		/// </summary>
		private static void CopyMeasurementSetup(
			DpIoMeasurementSetup target, 
			BriteMex.Data.Oae.DpIo200_1.TDpIoMeasurementSetup source)
		{
			target.DeviceSerialNo = source.DeviceSerialNo ; 
			target.StimulusCorrection = source.StimulusCorrection ;
			target.MaxLevelCorrection = source.MaxLevelCorrection ;
			target.F2F1Ratio = source.F2F1Ratio ;
			target.SweepsPerBlock = source.SweepsPerBlock ;
			target.Sweeps = source.Sweeps ;
			target.Blocks = source.Blocks ;
			target.Retry = source.Retry ;
			target.NoiseRejectLevel = source.NoiseRejectLevel ;
			target.ResponseAutoStop = source.ResponseAutoStop ;
			target.ResponseDpIndex = source.ResponseDpIndex ;
			target.AbsoluteDpAmplitude = source.AbsoluteDpAmplitude ;
			target.SnRatio = source.SnRatio ;
			target.SnRatioStdDev = source.SnRatioStdDev ;
			target.MeasurementTitle = source.MeasurementTitle ;
			target.LenDpGramTitle = source.LenDpGramTitle ;
			target.L1EndLevel = source.L1EndLevel ;
			target.L2EndLevel = source.L2EndLevel ;
		}


		// --------------------------------------------------------------

		public static implicit operator 
		BriteMex.Data.Oae.DpIo200_1.DpIoSession(DpIoSession dpIoSessionXml)
		{
			// Starts from a freshly constructed binary session, which ConvertToNoah then fills in
			// place.
			BriteMex.Data.Oae.DpIo200_1.DpIoSession target = new BriteMex.Data.Oae.DpIo200_1.DpIoSession() ;
			ConvertToNoah(dpIoSessionXml, target) ;
			return target ;		
		}
		protected internal static void ConvertToNoah(DpIoSession dpIoSessionXml,
			BriteMex.Data.Oae.DpIo200_1.DpIoSession dpIoSession200_1) 
		{
			// Driven by the XML count this time, so the binary DpIo and DpIoEx arrays need an
			// entry for every XML entry.
			for(int i = 0 ; i < dpIoSessionXml.DpIo6.Count ; i++)
			{
				// The capacity of the basic point array is the split point: XML points below it go
				// to DpIo[i].Point and the rest go to DpIoEx[i].DpIoPoint. With a capacity of 10,
				// XML point 12 goes to DpIoPoint[2], which mirrors the layout ConvertToXML writes
				// when the basic list is full.
				int noValidPoints = dpIoSession200_1.DpIo[i].Point.Capacity ;
				
				for(int j = 0 ; j < dpIoSessionXml.DpIo6[i].DpIoPoint20.Count ; j++)
				{
					if(j < noValidPoints)
					{
						CopyPublicPointInfo(
							dpIoSession200_1.DpIo[i].Point[j],
							dpIoSessionXml.DpIo6[i].DpIoPoint20[j]) ;
					}
					else
					{
						CopyPublicPointInfo(
							dpIoSession200_1.DpIoEx[i].DpIoPoint[j - noValidPoints],
							dpIoSessionXml.DpIo6[i].DpIoPoint20[j]) ;
					}
				}
				
				// Every XML point also feeds DpIoPointEx at the same index, so the private data
				// stays aligned with the combined point list rather than with either half of it.
				for(int j = 0 ; j < dpIoSessionXml.DpIo6[i].DpIoPoint20.Count ; j++)
				{
					CopyPrivatePointInfo(
						dpIoSession200_1.DpIoEx[i].DpIoPointEx[j],
								dpIoSessionXml.DpIo6[i].DpIoPoint20[j]) ;
				}
				dpIoSession200_1.DpIoEx[i].CurveComment = dpIoSessionXml.DpIo6[i].CurveComment ;
				// The setup is first replaced from the XML setup, and CopyMeasurementSetup then
				// writes the listed fields into that object explicitly, so those fields come
				// straight from the XML side.
				dpIoSession200_1.DpIoEx[i].DpIoMeasurementSetup = dpIoSessionXml.DpIo6[i].DpIoMeasurementSetup ;
				dpIoSession200_1.DpIoEx[i].Timestamp = dpIoSessionXml.DpIo6[i].Timestamp ;
				CopyMeasurementSetup(dpIoSession200_1.DpIoEx[i].DpIoMeasurementSetup,
									 dpIoSessionXml.DpIo6[i].DpIoMeasurementSetup);
				// Mask, norm, frequency, start-level and increment settings go back onto DpIo[i],
				// which reverses what ConvertToXML read from there.
				dpIoSession200_1.DpIo[i].MaskLevel = 
					dpIoSessionXml.DpIo6[i].DpIoMeasurementSetup.MaskLevel ;
				dpIoSession200_1.DpIo[i].MaskFreq = 
					dpIoSessionXml.DpIo6[i].DpIoMeasurementSetup.MaskFreq ;
				dpIoSession200_1.DpIo[i].MaskSignal = 
					dpIoSessionXml.DpIo6[i].DpIoMeasurementSetup.MaskSignal ;
				dpIoSession200_1.DpIo[i].Norm = 
					dpIoSessionXml.DpIo6[i].DpIoMeasurementSetup.Norm ;
				dpIoSession200_1.DpIo[i].Frequency = 
					dpIoSessionXml.DpIo6[i].DpIoMeasurementSetup.Frequency ;
				dpIoSession200_1.DpIo[i].F1Startlevel = 
					dpIoSessionXml.DpIo6[i].DpIoMeasurementSetup.F1Startlevel ;
				dpIoSession200_1.DpIo[i].F2Startlevel = 
					dpIoSessionXml.DpIo6[i].DpIoMeasurementSetup.F2Startlevel ;
				dpIoSession200_1.DpIo[i].F1Inc = 
					dpIoSessionXml.DpIo6[i].DpIoMeasurementSetup.F1Inc ;
				dpIoSession200_1.DpIo[i].F2Inc = 
					dpIoSessionXml.DpIo6[i].DpIoMeasurementSetup.F2Inc ;
			}
		}
		/// <summary>
		/// This reverse-direction overload is chosen by the argument types, and ValidSamples is
		/// again recomputed from the sample count.
		/// </summary>
		private static void CopyPublicPointInfo(
			BriteMex.Data.Oae.DpCommon.TDpPoint target, DpPoint source)
		{
			target.StimAdj = source.StimAdj ;
			target.TimeWindow = source.TimeWindow ;
			target.F1 = source.F1 ;
			target.F2 = source.F2 ;
			target.F1Level = source.F1Level ;
			target.F2Level = source.F2Level ;
			target.SelectDP = source.SelectDP ;
			target.DP1Level = source.DP1Level ;
			target.DP1Phase = source.DP1Phase ;
			target.DP1Noise = source.DP1Noise ;
			target.DP2Level = source.DP2Level ;
			target.DP2Phase = source.DP2Phase ;
			target.DP2Noise = source.DP2Noise ;
			target.AccMeas = source.AccMeas ;
			target.RejMeas = source.RejMeas ;
			target.NRLevel = source.NRLevel ;
			target.MinFreq = source.MinFreq ;
			target.MaxFreq = source.MaxFreq ;
			target.Samples = source.Samples ;
			target.ValidSamples = (short)source.Samples.Count ;
		}

		/// <summary>
		/// Writes the XML point's private fields into the binary extended point, the reverse of the
		/// helper above.
		/// </summary>
		private static void CopyPrivatePointInfo(
			BriteMex.Data.Oae.DpCommon200_1.TDpPointEx target, DpPoint source)
		{
			target.DpPointResult = source.DpPointResult ;
			target.F1Correction = source.F1Correction ;
			target.F2Correction = source.F2Correction ;
			target.NoiseFloor = source.NoiseFloor ;
			target.PointTime = source.PointTime ;
			target.DpSubPoints = source.DpSubPoints ;
		}
		/// <summary>
		/// Copies the same fields as the XML-bound overload, including both end levels, back into
		/// the binary setup.
		/// </summary>
		private static void CopyMeasurementSetup(
			BriteMex.Data.Oae.DpIo200_1.TDpIoMeasurementSetup target, 
			DpIoMeasurementSetup source)
		{
			target.DeviceSerialNo = source.DeviceSerialNo ; 
			target.StimulusCorrection = source.StimulusCorrection ;
			target.MaxLevelCorrection = source.MaxLevelCorrection ;
			target.F2F1Ratio = source.F2F1Ratio ;
			target.SweepsPerBlock = source.SweepsPerBlock ;
			target.Sweeps = source.Sweeps ;
			target.Blocks = source.Blocks ;
			target.Retry = source.Retry ;
			target.NoiseRejectLevel = source.NoiseRejectLevel ;
			target.ResponseAutoStop = source.ResponseAutoStop ;
			target.ResponseDpIndex = source.ResponseDpIndex ;
			target.AbsoluteDpAmplitude = source.AbsoluteDpAmplitude ;
			target.SnRatio = source.SnRatio ;
			target.SnRatioStdDev = source.SnRatioStdDev ;
			target.MeasurementTitle = source.MeasurementTitle ;
			target.LenDpGramTitle = source.LenDpGramTitle ;
			target.L1EndLevel = source.L1EndLevel ;
			target.L2EndLevel = source.L2EndLevel ;
		}


	}
}
