/*
 * Session type for format 200_2 that extends the 200_1 session with a calibration date.
 * FromFormat200_X creates an empty session and fills it through Initialize from an older-format
 * session. The IFriendlyConverter route turns it into its XML counterpart through the implicit
 * operator declared in the XML class.
 */
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using IxbeVel.XmlActionSerializer.Interface;
using BriteMex.Data.Common;
using BriteMex.Data.Oae.DpIo200;
using BriteMex.Data.Oae.DpIo200_1;
using BriteMex.Data.Oae.DpIo200_2XML;

namespace BriteMex.Data.Oae.DpIo200_2
{
	/// <summary>
	/// Elements are bound to the 200_2 namespace, and the NorsaVel binary serializer is told to
	/// compress this type.
	/// </summary>
	[XmlType(Namespace = nameSpace)]
	[XmlRoot(Namespace = nameSpace)]
	[Compression(NorsaVel.BinarySerializer.Compression.DoCompress)]
	public class DpIoSession : DpIo200_1.DpIoSession, IFriendlyConverter
	{
		#region constants

		public const string nameSpace = "urn:schemas-jaldera-com:DpIo200_2";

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

		/// <summary>
		/// CalibrationDate is written only when valid, so a session without a calibration has no
		/// such element.
		/// </summary>
		public bool ShouldSerializeCalibrationDate()
		{
			return (calibrationDate.IsValid());
		}
		#endregion

		
        public static DpIoSession FromFormat200_X( DpIo200.DpIoSession format200 )
		{
			DpIoSession format200_2 = new DpIoSession();

			format200_2.Initialize( format200 );

			return format200_2;
		}

		/// <summary>
		/// Initializes this instance from a less complete DpIoSessionFormat.
		/// </summary>
        protected internal override void Initialize(DpIo200.DpIoSession format200)
		{
            // A source that is already a 200_2 session has its elements copied according to the
            // 200_2 type, CalibrationDate included; an older session falls back to the 200_1
            // conversion, leaving CalibrationDate at its initial value.
            if (format200 is DpIoSession)
            {
                Helper.CopyElements( this, format200, typeof(DpIoSession) );
            }
            else
            {
                base.Initialize(format200);
            }
        }

        #region IFriendlyConverter
        object IFriendlyConverter.Convert()
        {
            // The cast invokes the implicit operator declared in the XML class.
            return (Oae.DpIo200_2XML.DpIoSession)this;
        }
        #endregion
    }
}
