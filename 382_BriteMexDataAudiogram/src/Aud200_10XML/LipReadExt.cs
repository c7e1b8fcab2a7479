using System;
using BriteMex.Data.Common;

namespace BriteMex.Data.Audiogram.Aud200_10XML
{
    /// <summary>
    /// Instances of TLipRead store the results of lip read test.
    /// </summary>
    public class LipReadExt : BriteMex.Data.Audiogram.Aud200_8.LipRead
	{
        /// <summary>
        /// From Converts a LipRead to a LipReadExt
        /// </summary>
        /// <param name="lipRead">The LipRead to copy</param>
        /// <param name="listName">The name of the list</param>
        /// <returns>A LipReadExt instance with an identical copy except any new fields that were not part of the LipRead instance</returns>
        public static LipReadExt FromLipRead(BriteMex.Data.Audiogram.Aud200_8.LipRead lipRead, string listName)
        {
            // Each property is copied one by one. A property added to LipRead later must be added
            // here and in ToLipRead, or it is lost in conversion.
            return new LipReadExt
            {   
                Comment = lipRead.Comment,
                DateTime = lipRead.DateTime,
                DisplayMode = lipRead.DisplayMode,
                Intensity1 = lipRead.Intensity1,
                Intensity2 = lipRead.Intensity2,
                IsStimulusOn = lipRead.IsStimulusOn,
                Masked = lipRead.Masked,
                MaterialName = lipRead.MaterialName, 
                MultiSpeakerSaveAs = lipRead.MultiSpeakerSaveAs,
                UseMultiSpeaker = lipRead.UseMultiSpeaker,
                SentencesList = (Aud200_8.PotentialSentenceList) lipRead.SentencesList.Clone(),
                SignalOutput1 = lipRead.SignalOutput1,
                SignalOutput2 = lipRead.SignalOutput2,
                ListName = listName             
            };
        }

        private string listName;

        /// <summary>
        /// Gets or sets the LipRead list name
        /// </summary>
        public string ListName
        {
            get { return listName; }
            set { listName = value; }
        }

        /// <summary>
        /// Converts this LipReadExt instance to a Aud200_8 LipRead instance
        /// </summary>
        /// <returns>A LipRead instance</returns>
        internal object ToLipRead()
        {
            // The list name is left out because Aud200_8.LipRead has no field for it. Callers
            // store it separately in LipReadListNames.
            return new Aud200_8.LipRead
            {
                Comment = Comment,
                DateTime = DateTime,
                DisplayMode = DisplayMode,
                Intensity1 = Intensity1,
                Intensity2 = Intensity2,
                IsStimulusOn = IsStimulusOn,
                Masked = Masked,
                MaterialName = MaterialName,
                MultiSpeakerSaveAs = MultiSpeakerSaveAs,
                UseMultiSpeaker = UseMultiSpeaker,
                SentencesList = (Aud200_8.PotentialSentenceList)SentencesList.Clone(),
                SignalOutput1 = SignalOutput1,
                SignalOutput2 = SignalOutput2                                                
            };
        }
	}
}
