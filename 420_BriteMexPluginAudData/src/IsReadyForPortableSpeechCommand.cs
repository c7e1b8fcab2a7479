using System;
using System.Text;

namespace BriteMex.Plugin.Aud.Data
{
    class IsReadyForPortableSpeechCommand : SparcCommand, IIsReadyForPortableSpeechCommand
    {
        #region IIsReadyForPortableSpeechCommand members
        public ExtendedOutputType ExtendedOutputType { get; set; }
        #endregion
        #region ISparcCommand members
        public override byte[] GetCommand()
        {
            // The output type is sent as its integer value; the description reply is read later
            // through Ready.
            return Encoding.ASCII.GetBytes(String.Format("ENED {0} 0;", (int)this.ExtendedOutputType));
        }
      
        /// <summary>
        /// Reads only entry 0 of the stored descriptions for this output, so it is valid only after
        /// the reply has filled that shared state.
        /// </summary>
        public bool Ready
        {
            get
            {
                // if entry is an empty string, firmware is returning no description,
                // meaning coefficients are not loaded! set should be considered not ready!
                if (string.IsNullOrEmpty(SharedMembers.EqualizerDescription[(int)this.ExtendedOutputType][0]))
                {
                    return false;
                }
                return true;
            }
        }
        #endregion
    }
}
