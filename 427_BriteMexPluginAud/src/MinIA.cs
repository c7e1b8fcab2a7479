/*
 * Holds one frequency and level pair for IMinIA and writes both as XML attributes. The public
 * parameterless constructor leaves both at 0, so XmlSerializer can create the object before it
 * sets the properties.
 */
using System.Xml.Serialization;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Contains a cut-off tone of a crossing point.
    /// </summary>
    public class MinIA : IMinIA
    {
        private int frequency = 0;
        private int level = 0;

        public MinIA()
        {
        }

        /// <summary>
        /// Sets both values at once, with no range checks.
        /// </summary>
        public MinIA(int frequency, int level)
        {
            this.frequency = frequency;
            this.level = level;
        }

        #region IMinIA Members

        [XmlAttribute]
        public int Frequency
        {
            get
            {
                return this.frequency;
            }
            set
            {
                this.frequency = value;
            }
        }

        [XmlAttribute]
        public int Level
        {
            get
            {
                return this.level;
            }
            set
            {
                this.level = value;
            }
        }

        #endregion
    }
}
