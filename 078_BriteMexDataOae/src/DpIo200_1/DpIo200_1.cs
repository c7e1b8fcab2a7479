using System;
using System.Text;
using System.Xml.Serialization;
using System.ComponentModel;

using System.Runtime.InteropServices;

using BriteMex.Data.Common;

using NorsaVel.BinarySerializer;

using BriteMex.Data.Oae.DpCommon;
using BriteMex.Data.Oae.DpIo200;
using BriteMex.Data.Oae.DpIo200_1XML;

using IxbeVel.XmlActionSerializer.Interface;

namespace BriteMex.Data.Oae.DpIo200_1
{
	// VERSION INDEPENDENT CURVE HEADERS ///////////////////////////////////////////////////////////
	/// <summary>
	/// Class TDpIoEx.
	/// </summary>
	public class TDpIoEx: IBaseElement
	{
		/// <summary>
		/// The dp io n points ex
		/// </summary>
		public const int DpIoNPointEx = 10;
		/// <summary>
		/// The dp io point
		/// </summary>
		private TDpIoPoint10 dpIoPoint = new TDpIoPoint10();
        /// <summary>
        /// Gets or sets the dp io point.
        /// </summary>
        /// <value>The dp io point.</value>
		public TDpIoPoint10 DpIoPoint
		{
			get {return dpIoPoint;}
			set {dpIoPoint = value;}
		}
		/// <summary>
		/// The dp io point ex
		/// </summary>
		private TDpIoPointExt20 dpIoPointEx = new TDpIoPointExt20();
        /// <summary>
        /// Gets or sets the dp io point ex.
        /// </summary>
        /// <value>The dp io point ex.</value>
		public TDpIoPointExt20 DpIoPointEx
		{
			get {return dpIoPointEx;}
			set {dpIoPointEx = value;}
		}
		
		/// <summary>
		/// The timestamp
		/// </summary>
		private TNOAHDateAndTime timestamp = new TNOAHDateAndTime();
        /// <summary>
        /// Gets or sets the timestamp.
        /// </summary>
        /// <value>The timestamp.</value>
		public TNOAHDateAndTime Timestamp
		{
			get {return timestamp;}
			set {timestamp = value;}
		}
		///<summary>
		///Array with FieldName, UIType, FieldType
		///------Start PropertyList------ 
		///Curve Comment		TLongString		string[80]
		///
		///------End PropertyList------ 
		///</summary>
		/// <summary>
        /// The curve comment
        /// </summary>
		private string curveComment = String.Empty;
		/// <summary>
        /// Gets or sets the CurveComment.
        /// </summary>
        /// <value>The CurveComment.</value>
        /// <serializeAs>Binary</serializeAs>
        /// <formatVersion>4.33.0.0</formatVersion>
		[ConstantStringAttribute(81, CharSet.Unicode), DefaultValue("")]
		public string CurveComment
		{
			get{return curveComment;}
			set{ curveComment = value;}
		}
        /// <summary>
        /// Gets or sets the length of the curve comment.
        /// </summary>
        /// <value>The length of the curve comment.</value>
        /// <serializeAs>Binary</serializeAs>
        /// <formatVersion>4.33.0.0</formatVersion>
		[DefaultValue((short)0)]
		public short  LenCurveComment 
		{
			// The binary field holds 81 Unicode characters, so this length stays within short
			// range for any comment that fits there.
			get { return (short)curveComment.Length; }
			// The setter discards its value on purpose: the length is always derived from
			// CurveComment, so a length read in from serialized data cannot disagree with the
			// text. For example, a comment of 12 characters always reports 12.
			set { }
		}
		
		/////////////////////////////////////////////////////////////////
		/// <summary>
		/// The dp io measurement setup
		/// </summary>
		private TDpIoMeasurementSetup dpIoMeasurementSetup = new TDpIoMeasurementSetup();
        /// <summary>
        /// Gets or sets the dp io measurement setup.
        /// </summary>
        /// <value>The dp io measurement setup.</value>
		public TDpIoMeasurementSetup DpIoMeasurementSetup
		{
			get {return dpIoMeasurementSetup;}
			set {dpIoMeasurementSetup = value;}
		}
		/////////////////////////////////////////////////////////////////
        /// <summary>
        /// Determines whether this instance is valid.
        /// </summary>
        /// <returns><c>true</c> if this instance is valid; otherwise, <c>false</c>.</returns>
		bool IBaseElement.IsValid()
		{
			// An element counts as valid only when it holds at least one extended point; the
			// ordinary points and the setup are not checked.
			return dpIoPointEx.Count > 0;
		}
	}
    /// <summary>
    /// This serialization format
    /// </summary>
    [Compression(NorsaVel.BinarySerializer.Compression.DoCompress)]
    [XmlType(Namespace = "urn:schemas-jaldera-com:DpIo200_1"), XmlRoot(Namespace = "urn:schemas-jaldera-com:DpIo200_1")]
    public class DpIoSession : BriteMex.Data.Oae.DpIo200.DpIoSession, IFriendlyConverter
    {
        /// <summary>
        /// The name space
        /// </summary>
        public const string nameSpace = "urn:schemas-jaldera-com:DpIo200_1";
        /// <summary>
        /// The dp io ex
        /// </summary>
        private TDpIoEx6 dpIoEx = new TDpIoEx6();
        /// <summary>
        /// Gets or sets the dp io ex.
        /// </summary>
        /// <value>The dp io ex.</value>
        public TDpIoEx6 DpIoEx
        {
            // The setter accepts any value, including null. Code that reads DpIoEx after a
            // deserialization or an assignment should not assume an instance is present.
            get { return dpIoEx; }
            set { dpIoEx = value; }
        }

        #region conversion methods
        /// <summary>
        /// Froms the format200_ xx.
        /// </summary>
        /// <param name="format200">The format200.</param>
        /// <returns>DpIoSession.</returns>
        public static DpIoSession FromFormat200_X(BriteMex.Data.Oae.DpIo200.DpIoSession format200)
        {
            // A new session starts with default members, so whatever Initialize does not copy
            // keeps its default value rather than null.
            DpIoSession format200_1 = new DpIoSession();
            format200_1.Initialize(format200);
            return format200_1;
        }

        /// <summary>
        /// Initializes the specified format200.
        /// </summary>
        /// <param name="format200">The format200.</param>
        protected internal override void Initialize(BriteMex.Data.Oae.DpIo200.DpIoSession format200)
        {
            // A source that is already of this version, or a type derived from it, is copied
            // element by element, so the members added in this version survive. An older session
            // goes through the base class, which leaves DpIoEx at its fresh default.
            if (format200 is DpIoSession)
            {
                // The copy is driven by the DpIoSession type of this version, so it covers the
                // members declared on this level as well as the inherited ones.
                Helper.CopyElements(this, format200, typeof(DpIoSession));
            }
            else
            {
                base.Initialize(format200);
            }
        }

        #endregion

        #region IFriendlyConverter Members
        /// <summary>
        /// Convert our internal object to be able to serialize it as a friendly XML
        /// </summary>
        /// <returns>The class to be serialize</returns>
        object IFriendlyConverter.Convert()
        {
            // The cast relies on a conversion operator declared on the XML-side DpIoSession. The
            // object returned is the readable form that gets written out, not this binary-oriented
            // instance.
            return (BriteMex.Data.Oae.DpIo200_1XML.DpIoSession)this;
        }
        #endregion
    }
}
