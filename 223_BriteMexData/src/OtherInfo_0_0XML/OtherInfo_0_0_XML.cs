/*
 * Converts OtherInfo data between its binary-side form and an XML-serializable form. The two
 * implicit operators each build an empty target and fill it through Noah2Xml or Xml2Noah, which
 * copy every action's DataType, Description and Date and turn its byte list into a base64 string
 * or back. ActionNumber is not carried in either direction. IFriendlyConverter.Convert uses the
 * implicit operator to return the binary-side type.
 */
using System;
using System.Xml.Serialization;
using IxbeVel.XmlActionSerializer.Interface;
using NorsaVel.BinarySerializer;

namespace BriteMex.Data.OtherInfo_0_0XML
{
    /// <summary>
    /// Xml serializable form of an other info action.
    /// </summary>
    [XmlRoot(Namespace="urn:schemas-jaldera-com:OtherInfo0_0XML")]
    public class OtherInfoAction : System.ICloneable
    {
		public Guid DataType { get; set; }

        /// <summary>
        /// A description of the data.
        /// </summary>
        [ConstantString(0)]
        public string	Description { get; set; }

        /// <summary>
        /// The date this other info occurred interactively.
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// Stored data, encoded as base64.
        /// </summary>
        public string	Data { get; set; }

        /// <summary>
        /// Performs a deep explicit copy of the instance.
        /// </summary>
        public object Clone()
        {
			// Data is an immutable string, so sharing the reference still leaves the clone
			// independent of the original.
			return new OtherInfoAction() { DataType = this.DataType, Date = this.Date, Description = this.Description, Data = this.Data };
		}
    }

    /// <summary>
    /// Xml serializable form of the other info data.
    /// </summary>
    [XmlType(Namespace="urn:schemas-jaldera-com:OtherInfo0_0XML")]
    [XmlRoot(Namespace="urn:schemas-jaldera-com:OtherInfo0_0XML")]
    [BriteMex.Data.Common.ActionConverter(NorsaVel.NoahDataTypeCodes.DataType.OtherInfo, BriteMex.Data.Common.NoahDataPart.Xml, 0, 0, 9651)]
    public class OtherInfo : IFriendlyConverter
    {
        public const string NameSpace = "urn:schemas-jaldera-com:OtherInfo0_0XML";

	    public OtherInfo() {}

        VarList<OtherInfoAction> actions = new VarList<OtherInfoAction>();

        /// <summary>
        /// All actions for this data type.
        /// </summary>
        public VarList<OtherInfoAction> Actions { get { return actions; } set { actions = value; } }

        #region IFriendlyConverter Members

        object IFriendlyConverter.Convert()
        {
			// The cast runs the implicit operator declared below, which goes through Xml2Noah.
			return (BriteMex.Data.OtherInfo_0_0.OtherInfo)this;
        }

        #endregion

		public static implicit operator OtherInfo(BriteMex.Data.OtherInfo_0_0.OtherInfo otherInfo)
		{
			// The new instance starts with an empty Actions list, so the result holds only the
			// source's actions.
			OtherInfo o = new OtherInfo();
			Noah2Xml(otherInfo, o);
			return o;
		}

		protected static void Noah2Xml(
			BriteMex.Data.OtherInfo_0_0.OtherInfo otherInfo,
			OtherInfo otherInfoXml
			)
		{
			// This appends to the target's Actions and does not clear it first, so it relies on
			// the caller passing an empty target.
			for(int i=0; i<otherInfo.Actions.Count; ++i)
			{
				BriteMex.Data.OtherInfo_0_0.OtherInfoAction otherInfoAction = otherInfo.Actions[i];
				OtherInfoAction otherInfoActionXml = new OtherInfoAction();
				otherInfoActionXml.DataType = otherInfoAction.DataType;
				otherInfoActionXml.Description = otherInfoAction.Description;
				otherInfoActionXml.Date = otherInfoAction.Date;
				// The byte list is flattened to an array and base64-encoded, so bytes 1, 2, 3
				// become "AQID".
				byte[] bytes = ((VarListByValue<byte>)otherInfoAction.Data).ToArray();
				otherInfoActionXml.Data = System.Convert.ToBase64String(bytes);
				otherInfoXml.Actions.Add(otherInfoActionXml);
			}
		}

		public static implicit operator BriteMex.Data.OtherInfo_0_0.OtherInfo(OtherInfo otherInfoXml)
		{
			BriteMex.Data.OtherInfo_0_0.OtherInfo o = new BriteMex.Data.OtherInfo_0_0.OtherInfo();
			Xml2Noah(otherInfoXml, o);
			return o;
		}

		protected static void Xml2Noah(
			OtherInfo otherInfoXml,
			BriteMex.Data.OtherInfo_0_0.OtherInfo otherInfo
			)
		{
			// The actions keep their order, and each one is added to the new list as a fresh
			// binary-side action.
			for(int i=0; i<otherInfoXml.Actions.Count; ++i)
			{
				OtherInfoAction otherInfoActionXml = otherInfoXml.Actions[i];
				BriteMex.Data.OtherInfo_0_0.OtherInfoAction otherInfoAction = new BriteMex.Data.OtherInfo_0_0.OtherInfoAction();
				otherInfoAction.DataType = otherInfoActionXml.DataType;
				otherInfoAction.Description = otherInfoActionXml.Description;
				otherInfoAction.Date = otherInfoActionXml.Date;
				// FromBase64String throws on a null or malformed string, and that error ends the
				// whole conversion.
				byte[] bytes = System.Convert.FromBase64String(otherInfoActionXml.Data);
				((VarListByValue<byte>)otherInfoAction.Data).FromArray(bytes);
				otherInfo.Actions.Add(otherInfoAction);
			}
		}


    }
}
