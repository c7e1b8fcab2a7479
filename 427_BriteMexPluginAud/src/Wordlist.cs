using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// A named list of words with speech-in-noise settings.
    /// </summary>
    public class Wordlist : IWordlist
    {
        string name;
        string description;
        bool areItemsIdentified;
        bool speechInNoise = false;
        short snrValue;

        ObjectInterfaceList<WordDefinition, IWordDefinition> words = new ObjectInterfaceList<WordDefinition, IWordDefinition>();

        /// <summary>
        /// Initializes a new instance of the Wordlist class.
        /// </summary>
        public Wordlist()
        {
        }

        /// <summary>
        /// Name of the wordlist.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Description for display in setup screen.
        /// </summary>
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// Items are identified by name
        /// </summary>
        public bool AreItemsIdentified
        {
            get { return areItemsIdentified; }
            set { areItemsIdentified = value; }
        }

        /// <summary>
        /// List of words in the wordlist.
        /// </summary>
        public ObjectInterfaceList<WordDefinition, IWordDefinition> Words
        {
            get { return words; }
            set { words = value; }
        }
        IList<IWordDefinition> IWordlist.Words
        {
            get { return words; }
        }

        public bool SpeechInNoise
        {
            set
            {
                speechInNoise = value;
            }
            get
            {
                return speechInNoise;
            }
        }

        public bool AutoSnr { get; set; }

        /// <summary>
        /// Speech/noise ratio. Defined in dB.
        /// </summary>
        public short SNR
        {
            get
            {
                return snrValue;
            }
            set
            {
                snrValue = value;
            }
        }

        /// <summary>
        /// Returns 0 for an empty list.
        /// </summary>
        public int GetMaxPhonemeCount()
        {
            //get maximum phoneme count for the wordlist
            int phonemeCount = 0;
            foreach (WordDefinition wd in this.Words)
            {
                if (wd.PhonemeCount > phonemeCount)
                {
                    phonemeCount = wd.PhonemeCount;
                }
            }
            return phonemeCount;
        }
    }
}
