/*
 * Requests tone audiogram data and exposes three curve lists given at construction. Xeta devices
 * get GCD with the shared client ID, and other brands get GHD;. The reply token is chosen by brand
 * and by the shared version string, so brand, version and client ID must be set before use.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    class GetToneDataCommand: IteraCommand, IGetToneDataCommand
    {
        internal List<ToneAudiogramData> audCurve;
        internal List<ToneAudiogramData> uclCurve;
        internal List<ToneAudiogramData> mclCurve;
        internal SharedMembers sharedMembers;

        internal GetToneDataCommand(
            List<ToneAudiogramData> audCurve,
            List<ToneAudiogramData> uclCurve,
            List<ToneAudiogramData> mclCurve,
            SharedMembers sharedMembers)
        {
            this.audCurve = audCurve;
            this.uclCurve = uclCurve;
            this.mclCurve = mclCurve;
            this.sharedMembers = sharedMembers;
        }
        #region IDeviceCommand Members

        public override byte[] GetCommand()
        {
            if (sharedMembers.brand == Brands.Xeta)
            {
                // ClientId must already hold the wanted ID, either set directly or through
                // GetCurrentClientIdCommand, which shares it. ID 7 gives GCD "7";.
                return Encoding.ASCII.GetBytes("GCD \"" + ClientId + "\";"); //Command syntax -> GCD "<clientid>";
            }
            else
            {
                return Encoding.ASCII.GetBytes("GHD;"); //Command syntax -> GHD;
            }
        }

        // Reply syntax -> ReplyGHD <0>[;]<Date YYMMDD>[,Time HHUUMM][,Condition ???]
        //                 {,Freq Hz [-1|0-1|-10]@<Count dB>:<HL dB>;}+;
        public override string GetReplyToken()
        {
            if (sharedMembers.brand == Brands.Xeta)
            {
                // Versions are compared as strings, not as Version values. For example, "3.36" or
                // "3.40" gives ReplyGCD, while "3.35" gives ReplyGCDOld.
                if (0 <= (sharedMembers.version.CompareTo("3.36")))
                    return "ReplyGCD";
                return "ReplyGCDOld";
            }
            else
            {
                // Example: "2.30" gives ReplyGHD. "2.23" is not greater than "2.23", so it gives
                // ReplyGHD223, and "2.16" falls through to ReplyGHD216.
                if (sharedMembers.version.CompareTo("2.23") > 0)
                    return "ReplyGHD";
                if (sharedMembers.version.CompareTo("2.16") > 0)
                    return "ReplyGHD223";
                return "ReplyGHD216";
            }
        }
        /// <summary>
        /// The curves are returned as the same list objects passed to the constructor, not as
        /// copies.
        /// </summary>
        public IList<ToneAudiogramData> AudCurve
        {
            get { return this.audCurve; }
        }

        public IList<ToneAudiogramData> UclCurve
        {
            get { return this.uclCurve; }
        }

        public IList<ToneAudiogramData> MclCurve
        {
            get { return this.mclCurve; }
        }

        #endregion

        public string ClientId
        {
            get
            {
                return sharedMembers.clientID;
            }
            set
            {
                sharedMembers.clientID = value;
            }
        }

        public long RecordNumber
        {
            get
            {
                return sharedMembers.recordNumber;
            }
        }
    }
}
