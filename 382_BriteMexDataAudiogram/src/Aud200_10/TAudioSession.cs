using System;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Audiogram.Aud200;

namespace BriteMex.Data.Audiogram.Aud200_10
{
    /// <summary>
    ///<para>Version 2.10.0: Added in Version 4.12.0.0 - Contains the names of the LipRead lists.</para>
    /// </summary>
    [System.Xml.Serialization.XmlType(Namespace = nameSpace)]
    [System.Xml.Serialization.XmlRoot(Namespace = nameSpace)]
    [Compression(NorsaVel.BinarySerializer.Compression.DoCompress)]
    public class TAudioSession : Aud200_9.TAudioSession,IxbeVel.XmlActionSerializer.Interface.IFriendlyConverter
    {
        /// <summary>The namespace for the XML Serialization of this class</summary>
        public const string nameSpace = "urn:schemas-jaldera-com:aud200_10";

        /// <summary>
        /// Starts as an empty list, so Noah2Xml can read Count without checking for null.
        /// </summary>
        private VarList<LipReadListName> lipReadListNames = new VarList<LipReadListName>();


        /// <summary>
        /// Gets or sets the names of the LipRead lists
        /// </summary>
        public VarList<LipReadListName> LipReadListNames
        {
            get { return lipReadListNames; }
            set { lipReadListNames = value; }
        }

        /// <summary>
        /// This field has no public property in this class.
        /// </summary>
        private Amtas amtas = new Amtas();

        /// <summary>
        /// Converts old Aud200_X TAudioSession to Aud200_10 TAudioSession
        /// </summary>
        /// <param name="audioSession200">The old instance</param>
        /// <returns>An Aud200_10 object</returns>
        public static TAudioSession FromFormat200(Aud200.TAudioSession audioSession200)
        {
            TAudioSession result = new TAudioSession();
            result.Initialize(audioSession200);
            // Sessions converted from the base format drop ToneTHRAudiogramExtension, the same as
            // in the Aud200_11 conversion.
            result.ToneTHRAudiogramExtension = null;

            return result;
        }

        /// <summary>
        /// Converts old Aud200_9 TAudioSession to Aud200_10 TAudioSession
        /// </summary>
        /// <param name="audioSession200_9">The old instance</param>
        /// <returns>An Aud200_10 object</returns>
        public static TAudioSession FromFormat200_9(Aud200_9.TAudioSession audioSession200_9)
        {
            TAudioSession result = new TAudioSession();
            result.Initialize(audioSession200_9);
            return result;
        }

        /// <summary>
        /// Converts general Aud200_X TAudioSession to Aud200_10 TAudioSession
        /// </summary>
        /// <param name="audioSession200_X">The general instance</param>
        /// <returns>An Aud200_10 object</returns>
        public static TAudioSession FromFormat200_X(Aud200.TAudioSession audioSession200_X)
        {
            // Returned as is, not copied, so the result is the same instance as the argument.
            if (audioSession200_X is TAudioSession)
                return (TAudioSession)audioSession200_X;

            if (audioSession200_X is Aud200_9.TAudioSession)
                return FromFormat200_9((Aud200_9.TAudioSession)audioSession200_X);

            // Older versions are first converted to Aud200_9, one step at a time.
            return FromFormat200_9(Aud200_9.TAudioSession.FromFormat200_X(audioSession200_X));
        }
        protected void Initialize(TAudioSession initialObject)
        {
            Common.Helper.CopyElements(this, initialObject, typeof(TAudioSession));
        }
        #region IFriendlyConverter Members

        object IxbeVel.XmlActionSerializer.Interface.IFriendlyConverter.Convert()
        {
            return (Aud200_10XML.TAudioSession) this;
        }

        #endregion
    }
}
