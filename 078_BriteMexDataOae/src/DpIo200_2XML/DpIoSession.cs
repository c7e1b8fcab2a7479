/*
 * XML counterpart of the 200_2 session, adding the calibration date to the 200_1 XML session. Two
 * implicit operators convert in both directions, and IFriendlyConverter.Convert on each class
 * casts to the other, so both conversions run through these operators.
 */
using System.Xml.Serialization;
using IxbeVel.XmlActionSerializer.Interface;
using BriteMex.Data.Common;
using BriteMex.Data.Oae.DpIo200_1XML;
using BriteMex.Data.Oae.DpIo200_2;

namespace BriteMex.Data.Oae.DpIo200_2XML
{
	[XmlType(Namespace = nameSpace)]
	[XmlRoot(Namespace = nameSpace)]
	public class DpIoSession : DpIo200_1XML.DpIoSession, IFriendlyConverter
	{
		#region constants

		public const string nameSpace = "urn:schemas-jaldera-com:DpIo200_2XML";

		#endregion

		#region private Elements
		/// <summary>
		/// Calibrationdate
		/// </summary>
		private TNOAHDateAndTime calibrationDate = new TNOAHDateAndTime();
		#endregion

		#region Elements

		public TNOAHDateAndTime CalibrationDate
		{
			get { return calibrationDate; }
			set { calibrationDate = value; }
		}

		public bool ShouldSerializeCalibrationDate()
		{
			return (calibrationDate.IsValid());
		}
		#endregion

		#region IFriendlyConverter
		object IFriendlyConverter.Convert()
		{
			return (DpIo200_2.DpIoSession)this;
		}
		#endregion

		#region Conversion

		public static implicit operator DpIoSession( DpIo200_2.DpIoSession dpIoSession200_2 )
		{
			DpIoSession dpIoSessionXml = new DpIoSession();

			// The shared fields are converted by the inherited helper; CalibrationDate is declared
			// only in the 200_2 classes, so it is assigned here after that call.
			ConvertToXML( dpIoSession200_2, dpIoSessionXml );
            
			dpIoSessionXml.CalibrationDate = dpIoSession200_2.CalibrationDate;

			return dpIoSessionXml;
		}
		public static implicit operator DpIo200_2.DpIoSession( DpIoSession dpIoSessionXml )
		{
			DpIo200_2.DpIoSession dpIoSession200_2 = new DpIo200_2.DpIoSession();

			ConvertToNoah( dpIoSessionXml, dpIoSession200_2 );
			
            // As in the opposite direction, the calibration date is carried over after the shared
            // fields have been converted.
            dpIoSession200_2.CalibrationDate = dpIoSessionXml.CalibrationDate;

			return dpIoSession200_2;
		}
		#endregion
	}
}
