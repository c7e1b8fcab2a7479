using System;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Kernel.Data.Noah;
namespace BriteMex.Kernel.Data.Noah
{
    /// <summary>
    /// Provides a container for an <see cref="ActionData"/> and the binaries
    /// associated with it, that is the public and private data decoded from 
    /// a <see cref="UInt16"/> to a <see>byte[]</see>.
    /// </summary>
    public class NoahBinaryAction
    {
        #region Fields
        private ActionData actionData;
        private byte[] publicData;
        private byte[] privateData;
        #endregion

        #region Constructors
        /// <summary>
        /// A null actionData throws ArgumentNullException through the property setter. The binaries
        /// may be null.
        /// </summary>
        public NoahBinaryAction(ActionData actionData, byte[] publicData, byte[] privateData)
        {
            ActionData = actionData;
            PublicData = publicData;
            PrivateData = privateData;
        }
        #endregion

        #region Instance Properties
        public ActionData ActionData
        {
            get { return actionData; }
            set 
            {
                // Every instance is guaranteed a non-null ActionData.
                if (value == null)
                {
                    throw new ArgumentNullException("value", "ActionData cannot be null");
                }
                actionData = value;
            }
        }

        public byte[] PublicData
        {
            get { return publicData; }
            // The array is stored by reference, so later changes by the caller show through here.
            set { publicData = value; }
        }

        public byte[] PrivateData
        {
            get { return privateData; }
            set { privateData = value; }
        }
        #endregion
    }
}
