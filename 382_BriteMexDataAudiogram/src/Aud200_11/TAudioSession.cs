using System;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Common;
using BriteMex.Data.Audiogram.Aud200;

namespace BriteMex.Data.Audiogram.Aud200_11
{
    /// <summary>
    ///<para>Version 2.11.0: Added in Version 4.14.0.0 - Contains one TToneTHRAmbientNoiseExtension for each bone conduction test that contains ambient noise.</para>
    ///<para>Version 2.11.0: Added in Version 4.14.0.0 - Contains one TToneTHRAmbientNoiseExtension for each speech test that contains ambient noise.</para>
    ///<para>Version 2.11.0: Added in Version 4.14.0.0 - Contains information about Stenger Tone Ambient Noise.</para>
    ///<para>Version 2.11.0: Added in Version 4.14.0.0 - Contains information about Stenger Speech Ambient Noise.</para>
    /// </summary>
    [System.Xml.Serialization.XmlType(Namespace = nameSpace)]
    [System.Xml.Serialization.XmlRoot(Namespace = nameSpace)]
    [Compression(NorsaVel.BinarySerializer.Compression.DoCompress)]
    public class TAudioSession : BriteMex.Data.Audiogram.Aud200_10.TAudioSession, IxbeVel.XmlActionSerializer.Interface.IFriendlyConverter
	{
        /// <summary>
        /// Constructor - instantiates Stenger sets
        /// </summary>
		public TAudioSession()
		{
            // All three members are created here so a new session never holds nulls. Conversions
            // may overwrite them when copying.
            ToneTHRAmbientNoiseExtension = new TToneTHRAmbientNoiseExtension27();
            StengerToneAmbientNoise = new TAmbientNoiseStatus();
            StengerSpeechAmbientNoise = new TAmbientNoiseStatus();
		}

        /// <summary>
        /// Gets or sets an array of 27 TToneTHRAmbientNoiseExtension for the bone conduction tests
        /// </summary>
        public TToneTHRAmbientNoiseExtension27 ToneTHRAmbientNoiseExtension { get; set; }

        /// <summary>The namespace for the XML Serialization of this class</summary>
        public const string nameSpace = "urn:schemas-jaldera-com:aud200_11";

        /// <summary>
        /// Starts as an empty list rather than null, so callers can add items without checking for
        /// null first.
        /// </summary>
        private VarList<TSpeechAmbientNoiseExtension> speechAmbientNoiseExtensions = new VarList<TSpeechAmbientNoiseExtension>();

        /// <summary>
        /// Gets or sets the speech ambient noise extensions
        /// </summary>
        public VarList<TSpeechAmbientNoiseExtension> SpeechAmbientNoiseExtensions
        {
            get { return speechAmbientNoiseExtensions; }
            set { speechAmbientNoiseExtensions = value; }
        }

        /// <summary>
        /// Stores the information about the Stenger results
        /// </summary>
        public TAmbientNoiseStatus StengerToneAmbientNoise { get; set; }
        /// <summary>
        /// Stores the information about the Stenger results
        /// </summary>
        public TAmbientNoiseStatus StengerSpeechAmbientNoise { get; set; }

        /// <summary>
        /// Converts old Aud200_X TAudioSession to Aud200_11 TAudioSession
        /// </summary>
        /// <param name="audioSession200">The old instance</param>
        /// <returns>An Aud200_11 object</returns>
		public static TAudioSession FromFormat200(BriteMex.Data.Audiogram.Aud200.TAudioSession audioSession200)
		{
			TAudioSession result = new TAudioSession();
			result.Initialize(audioSession200);
            // Sessions converted from the base format drop ToneTHRAudiogramExtension. It is
            // cleared after Initialize so that copied data cannot bring it back.
            result.ToneTHRAudiogramExtension = null;
            
            return result;
		}

        /// <summary>
        /// Converts old Aud200_10 TAudioSession to Aud200_11 TAudioSession
        /// </summary>
        /// <param name="audioSession200_10">The old instance</param>
        /// <returns>An Aud200_11 object</returns>
        public static TAudioSession FromFormat200_10(BriteMex.Data.Audiogram.Aud200_10.TAudioSession audioSession200_10)
		{
			TAudioSession result = new TAudioSession();
			// Unlike FromFormat200, this path keeps ToneTHRAudiogramExtension.
			result.Initialize(audioSession200_10);
			return result;
		}

        /// <summary>
        /// Converts general Aud200_X TAudioSession to Aud200_11 TAudioSession
        /// </summary>
        /// <param name="audioSession200_X">The general instance</param>
        /// <returns>An Aud200_11 object</returns>
		public static TAudioSession FromFormat200_X(BriteMex.Data.Audiogram.Aud200.TAudioSession audioSession200_X)
		{
			// An object that is already this version is returned as is, not copied, so changes to
			// the result also change the argument.
			if( audioSession200_X is TAudioSession )
				return (TAudioSession) audioSession200_X;

			if( audioSession200_X is BriteMex.Data.Audiogram.Aud200_10.TAudioSession )
				return FromFormat200_10( (BriteMex.Data.Audiogram.Aud200_10.TAudioSession) audioSession200_X );

			// Older versions are converted one step at a time: first to Aud200_10, then to this
			// version.
			return FromFormat200_10( BriteMex.Data.Audiogram.Aud200_10.TAudioSession.FromFormat200_X( audioSession200_X ));
		}

        protected void Initialize(TAudioSession initialObject)
        {
            // Copies members according to the TAudioSession type given here. The passed object may
            // be an older version that is cast to this type.
            Helper.CopyElements(this, initialObject, typeof(TAudioSession));
        }

        #region IFriendlyConverter Members

        object IxbeVel.XmlActionSerializer.Interface.IFriendlyConverter.Convert()
        {
            // Relies on an explicit or implicit conversion operator defined on the Aud200_11XML
            // type.
            return (BriteMex.Data.Audiogram.Aud200_11XML.TAudioSession) this;
        }

        #endregion

    }
}
