/*
 * Exception for a missing component. The ComponentInstallInfo constructor uses its Title as the
 * message and stores the info in InstallInfo; every other constructor leaves InstallInfo null.
 */
using System;

namespace BriteMex.SoundUtility
{
    [Serializable]
    public class MissingComponentException : ApplicationException
    {
        public ComponentInstallInfo InstallInfo { get; private set; }

        public MissingComponentException(string s)
            :
            base(s)
        {            
        }

        public MissingComponentException(ComponentInstallInfo installInfo)
            :
            base(installInfo.Title)
        {
            InstallInfo = installInfo;
        }

        public MissingComponentException(string s, Exception e)
            :
            base(s, e)
        {
        }

        /// <summary>
        /// Reads only base data, so InstallInfo is not restored after deserialization.
        /// </summary>
        protected MissingComponentException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
