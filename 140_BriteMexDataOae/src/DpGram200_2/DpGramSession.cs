/*
 * Extends the binary 200_1 DP-gram session with a calibration date, which is written to XML only
 * when it is valid, and marks the type for compression by the binary serializer. FromFormat200_X
 * builds a new session from any DpGram200 session through Initialize. Convert returns the 200_2
 * XML form through that class's implicit operator.
 */
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using IxbeVel.XmlActionSerializer.Interface;
using BriteMex.Data.Common;
using BriteMex.Data.Oae.DpGram200;
using BriteMex.Data.Oae.DpGram200_2XML;

namespace BriteMex.Data.Oae.DpGram200_2
{
	[XmlType(Namespace = DpGramSession.nameSpace)]
	[XmlRoot(Namespace = DpGramSession.nameSpace)]
	[Compression(NorsaVel.BinarySerializer.Compression.DoCompress)]
	public class DpGramSession : DpGram200_1.DpGramSession, IFriendlyConverter
	{
	    #region Constants and Fields

        public const string nameSpace = "urn:schemas-jaldera-com:DpGram200_2";
		
		private TNOAHDateAndTime calibrationDate = new TNOAHDateAndTime();

	    #endregion Constants and Fields

	    #region Public Properties

        public TNOAHDateAndTime CalibrationDate
		{
			get
			{
				return this.calibrationDate;
			}

			set 
			{
				this.calibrationDate = value;
			}
		}

	    #endregion

	    #region Public Methods

	    public static DpGramSession FromFormat200_X(DpGram200.DpGramSession format200)
	    {
	        var session = new DpGramSession();
	        session.Initialize(format200);
	        return session;
	    }

        public bool ShouldSerializeCalibrationDate()
		{
			return this.calibrationDate.IsValid();
		}

        #endregion

        #region Protected Methods

	    protected internal override void Initialize(DpGram200.DpGramSession format200)
        {
            // A source that is already this type, or derives from it, is handed to
            // Helper.CopyElements with this type, and the method returns early; any other source
            // goes through the base conversion.
            if (format200 is DpGramSession)
            {
                Helper.CopyElements(this, format200, typeof(DpGramSession));
                return;
            }
            base.Initialize(format200);
        }

	    #endregion Protected Methods

        #region Explicit Interface Methods

        object IFriendlyConverter.Convert()
        {
            return (DpGram200_2XML.DpGramSession)this;
        }

	    #endregion Explicit Interface Methods
    }
}
