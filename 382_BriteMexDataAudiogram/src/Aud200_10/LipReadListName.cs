using System;
using BriteMex.Data.Common;
using BriteMex.Data.Audiogram.Aud200;

namespace BriteMex.Data.Audiogram.Aud200_10
{
/// <summary>Contains the name of a LipRead List</summary>
    public class LipReadListName : ICloneable
    {
        /// <summary>
        /// Initalizes all fields with a default values
        /// </summary>
        public LipReadListName()
        {
            // default(DateTime) means no creation time, and no lip-read entry is expected to match
            // it.
            DateTime = default(System.DateTime);
            ListName = "";
        }

        /// <summary>
        /// The DateTime when list was created
        /// </summary>
        public System.DateTime DateTime { get; set; }

        /// <summary>
        /// Gets or Sets the list name
        /// </summary>
        public string ListName { get; set; }

        #region ICloneable Members

        /// <summary>
        /// Creates a copy of this object
        /// </summary>
        /// <returns>A copy of this object</returns>
        public object Clone()
        {
            return new LipReadListName
            {
                DateTime = DateTime,
                ListName = ListName
            };
        }

        #endregion
    }
}
