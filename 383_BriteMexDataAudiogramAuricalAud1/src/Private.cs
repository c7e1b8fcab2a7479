/*
 * Holds the XML-serializable form of the private session data and turns it into the native
 * TAudioSession_Private through an explicit cast. Both parts start as fresh instances, so a cast
 * still has objects to convert when XML omits an element.
 */
using System;
using System.Xml.Serialization;

namespace BriteMex.Data.Audiogram.Aurical_Aud100_8
{
	/// <summary>
	/// Xml Version of the <see cref="TAudioSession_Private"/>.
	/// </summary>
	public class Private
	{
		#region Method Definitions=

                private TPrivateSpeech tPrivateSpeech = new TPrivateSpeech();
                        public virtual TPrivateSpeech TPrivateSpeech {
                                get { return tPrivateSpeech; }
                                set { tPrivateSpeech = value; }
                        }

                private TuningForktest tuningForkTest = new TuningForktest();
                        public TuningForktest TuningForkTest {
                                get { return tuningForkTest; }
                                set { tuningForkTest = value; }
                        }


		/// <summary>
		///	Convert from Xml Version
		/// </summary>
		public static explicit operator TAudioSession_Private(Private xmlVersion)
		{
			TAudioSession_Private nativeVersion = new TAudioSession_Private();
	
      // Goes through the TPrivateSpeech cast operator. The PrivateSpeech setter rebuilds the
      // speech and SNR indexers, so they read this new block.
      nativeVersion.PrivateSpeech = (PrivateSpeech) xmlVersion.TPrivateSpeech;
      // Yields three bytes in the order Weber, RinneRight, RinneLeft, which are the positions the
      // native tuning-fork getters read.
      nativeVersion.TuningForkTest = (byte[]) xmlVersion.TuningForkTest;

			return nativeVersion;
		}
		#endregion
	}
}
