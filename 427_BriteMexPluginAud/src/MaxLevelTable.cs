/*
 * Maps int keys to int values in a serializable dictionary, with each pair serialized as a "Level"
 * element. Initialize replaces the whole contents from another table and then raises
 * OptionChanged. Clone builds a separate table holding the same pairs but with no event
 * subscribers.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud
{
    /// <summary>Collection class for MaxLevelTable</summary>
    public class MaxLevelTable : SerializableDictionary<int,int,MaxLevelEntryKVP>
    {
        /// <summary>Occurs when the option is changed</summary>
        public event EventHandler OptionChanged;

        /// <summary>Constructor, sets default values</summary>
        public MaxLevelTable()
            : base()
        {
        }

        /// <summary>initialize the level table</summary>
        /// <param name="maxLevelTable"></param>
        public void Initialize(MaxLevelTable maxLevelTable)
        {
            // Clearing first makes the result an exact copy of the source rather than a merge with
            // old entries.
            this.Clear();

            foreach (KeyValuePair<int, int> pair in maxLevelTable)
            {
                this.Add(pair.Key, pair.Value);
            }

            // Raised once after every pair is in place, not once per added pair.
            if (OptionChanged != null)
                OptionChanged(this, EventArgs.Empty);
        }

        public MaxLevelTable Clone()
        {
            var rVal = new MaxLevelTable();

            foreach (KeyValuePair<int, int> pair in this)
            {
                rVal.Add(pair.Key, pair.Value);
            }

            return rVal;
        }
    }

    /// <summary>MaxLevel limits in the user interface</summary>
    [XmlRoot(ElementName = "Level")]
    public class MaxLevelEntryKVP : SerializableKeyValuePair<int, int>
    {
    }
}
