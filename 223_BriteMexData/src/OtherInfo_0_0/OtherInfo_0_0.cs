using System;

using NorsaVel.BinarySerializer;
using IxbeVel.XmlActionSerializer.Interface;

namespace BriteMex.Data.OtherInfo_0_0
{
	/// <summary>
	/// Stores an individual OtherInfo action for the application program to store"other" information 
	/// that is still actionable.  One important example is analysis results.  
	/// </summary>
	public class OtherInfoAction : System.ICloneable, System.IEquatable<OtherInfoAction>
	{
        /// <summary>
        /// Each unique data type has a unique Guid so it can be tracked.
        /// </summary>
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

        ByteList data = new ByteList();
		/// <summary>
		/// Other information stored as raw bytes.
		/// </summary>
		public ByteList Data { get { return data; } set { data = value; } }

        [System.Xml.Serialization.XmlIgnore]
        public int ActionNumber { get; set; }
	
		public object Clone()
		{
            // Data is cloned so the copy does not share the byte list with this action.
            return new OtherInfoAction() { DataType = this.DataType, Date = this.Date, Description = this.Description, Data = (ByteList)this.Data.Clone(), ActionNumber = this.ActionNumber };
        }

        // required to compare one OtherInfoAction with another 
        #region IEquatable<OtherInfoAction> Members

        /// <summary>
        /// Returns true if the relevant properties are identical to this OtherInfoAction, else false.
        /// </summary>
        public bool Equals(OtherInfoAction other)
        {
            // Description, Data and ActionNumber are left out, so two actions with the same
            // DataType and Date are equal even when their bytes differ.
            if (other == null) 
                return false;

            // do not include description in comparing
            return
                this.DataType == other.DataType &&
                this.Date == other.Date;
        }

        /// <summary>
        /// Uses only Date and DataType, matching Equals, so equal actions always give equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            // get hash code from sub object(s)
            int returnValue = Date.GetHashCode();

            // xor with the rest of the results
            byte[] arrayArray = DataType.ToByteArray();
            foreach (byte b in arrayArray)
            {
                // Each Guid byte is XORed into the low 8 bits only, so the Guid changes the hash
                // just within that range; e.g. bytes 0x01 and 0x01 cancel out to no change.
                returnValue ^= b;
            }

            return returnValue;
        }

        #endregion
    }

    /// <summary>
    /// OtherInfo is used to record other actions (like analyzes) this device performed against data.
    /// </summary>
	[System.Xml.Serialization.XmlType(Namespace="urn:schemas-jaldera-com:otherinfo_0_0_9651")]
	[System.Xml.Serialization.XmlRoot(Namespace="urn:schemas-jaldera-com:otherinfo_0_0_9651")]
	[BriteMex.Data.Common.ActionConverter(NorsaVel.NoahDataTypeCodes.DataType.OtherInfo, BriteMex.Data.Common.NoahDataPart.Public, 0, 0, 9651)]
	public class OtherInfo : IFriendlyConverter
	{
		public const string nameSpace = "urn:schemas-jaldera-com:otherinfo_0_0_9651";

		VarList<OtherInfoAction> actions = new VarList<OtherInfoAction>();

		/// <summary>
		/// Holds actions performed on data.
		/// </summary>
		public VarList<OtherInfoAction> Actions
		{ get { return actions; } set { actions = value; } }

        public void InitializeFrom(OtherInfo source)
        {
			// Replaces the list with a clone rather than adding to it, so earlier actions on this
			// instance are dropped.
			this.Actions = (VarList<OtherInfoAction>)source.Actions.Clone();
		}

		public object Clone()
		{
			OtherInfo otherInfo = new OtherInfo();

			otherInfo.InitializeFrom(this);
			return otherInfo;
		}

        public bool IsEmpty
        { get { return Actions.Count == 0; } }

        #region IFriendlyConverter Members

        object IFriendlyConverter.Convert()
		{
			// Goes through the implicit operator on the XML type, which base64-encodes each
			// action's bytes.
			return (BriteMex.Data.OtherInfo_0_0XML.OtherInfo)this;
		}

		#endregion
	}
}
