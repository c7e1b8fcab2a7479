/*
 * Defines the format 200_9 session, which extends the 200_8 session with tinnitus data, pediatric
 * response data, speech data extensions, speech sentence lists and generic speech audiograms, each
 * starting as a new object or empty list. Two of these lists are sorted whenever they are
 * assigned. Older sessions are upgraded through FromFormat200_X, which converts to 200_8 first,
 * and Convert casts the session to the Aud200_9XML form.
 */
using System;
using System.Text;
using NorsaVel.BinarySerializer;
using IxbeVel.XmlActionSerializer.Interface;
using System.Xml.Serialization;


namespace BriteMex.Data.Audiogram.Aud200_9
{
    [Compression(NorsaVel.BinarySerializer.Compression.DoCompress)]
    [XmlRoot(Namespace = "urn:schemas-jaldera-com:aud200_9")]
    [XmlType(Namespace = "urn:schemas-jaldera-com:aud200_9")]
    public class TAudioSession : BriteMex.Data.Audiogram.Aud200_8.TAudioSession, IFriendlyConverter
    {
        public new const string nameSpace = "urn:schemas-jaldera-com:aud200_9";

        // Tinnitus
        public Tinnitus Tinnitus
        {
            get { return tinnitus; }
            set { tinnitus = value; }
        }

        // PediatricResponseData
        public PediatricResponseData PediatricResponse
        {
            get { return pediatricResponse; }
            set { pediatricResponse = value; }
        }
         
        // SpeechDataExtensions
        public VarList<SpeechDataExtension> SpeechDataExtensions
        {
            get { return speechDataExtensions; }
            
            // Calls Sort on each list that is assigned, and stores null without sorting. Items
            // added later through the getter are not re-sorted by this property.
            set
            {
                speechDataExtensions = value;
                if (speechDataExtensions != null)
                    speechDataExtensions.Sort();
            }
        }
 
        // SpeechSentenceLists
        public VarList<SpeechSentenceList> SpeechSentenceLists
        {
            get { return speechSentenceLists; }
            set { speechSentenceLists = value; }
        }
        
        // GenericSpeechAudiograms
        public VarList<TSpeechAudiogram> GenericSpeechAudiograms
        {
            get { return genericSpeechAudiograms; }

            // Follows the same rule as SpeechDataExtensions: the list is sorted on assignment
            // only, and null is allowed.
            set
            {
                genericSpeechAudiograms = value;
                if (genericSpeechAudiograms != null)
                    genericSpeechAudiograms.Sort();
            }
        }        

        #region Convert from a low version format

        /// <summary>
        /// Like the 200_8 version, builds a session from a plain 200 session and then clears
        /// ToneTHRAudiogramExtension.
        /// </summary>
        public static new Aud200_9.TAudioSession FromFormat200(BriteMex.Data.Audiogram.Aud200.TAudioSession audioSession200)
        {
            Aud200_9.TAudioSession audioSession200_9 = new TAudioSession();
            audioSession200_9.Initialize(audioSession200);
            audioSession200_9.ToneTHRAudiogramExtension = null;
            return audioSession200_9;
        }

        /// <summary>
        /// The 200_8 argument selects the inherited 200_8 Initialize overload. The five new members
        /// keep the fresh defaults created by their field initializers.
        /// </summary>
        public static new BriteMex.Data.Audiogram.Aud200_9.TAudioSession FromFormat200_8(BriteMex.Data.Audiogram.Aud200_8.TAudioSession audioSession200_8)
        {
            BriteMex.Data.Audiogram.Aud200_9.TAudioSession audioSession200_9 = new TAudioSession();
            audioSession200_9.Initialize(audioSession200_8);
            return audioSession200_9;
        }

        /// <summary>
        /// Returns a 200_9 instance as is and copies a 200_8 session directly. Anything older goes
        /// through Aud200_8's FromFormat200_X first, so a 200_7 session passes 200_7 → 200_8 →
        /// 200_9.
        /// </summary>
        public static new BriteMex.Data.Audiogram.Aud200_9.TAudioSession FromFormat200_X(BriteMex.Data.Audiogram.Aud200.TAudioSession audioSession200_X)
        {
            if (audioSession200_X is BriteMex.Data.Audiogram.Aud200_9.TAudioSession)
            {
                return (BriteMex.Data.Audiogram.Aud200_9.TAudioSession) audioSession200_X;
            }
            if (audioSession200_X is BriteMex.Data.Audiogram.Aud200_8.TAudioSession)
            {
                return FromFormat200_8((BriteMex.Data.Audiogram.Aud200_8.TAudioSession) audioSession200_X);
            }
            return FromFormat200_8(BriteMex.Data.Audiogram.Aud200_8.TAudioSession.FromFormat200_X(audioSession200_X));
        }

        #endregion

        protected void Initialize(TAudioSession initialObject)
        {
            BriteMex.Data.Common.Helper.CopyElements(this, initialObject, typeof(TAudioSession));
        }

        #region IFriendlyConverter Members

        /// <summary>
        /// The cast returns this session in its Aud200_9XML form.
        /// </summary>
        object IFriendlyConverter.Convert()
        {
            return (BriteMex.Data.Audiogram.Aud200_9XML.TAudioSession)this;
        }

        #endregion

        private Tinnitus tinnitus = new Tinnitus();
        private PediatricResponseData pediatricResponse = new PediatricResponseData();
        private VarList<SpeechDataExtension> speechDataExtensions = new VarList<SpeechDataExtension>();
        private VarList<SpeechSentenceList> speechSentenceLists = new VarList<SpeechSentenceList>();
        private VarList<TSpeechAudiogram> genericSpeechAudiograms = new VarList<TSpeechAudiogram>();
    };
}
