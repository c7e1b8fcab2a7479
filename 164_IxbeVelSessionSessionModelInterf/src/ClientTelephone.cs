/*
 * Immutable, serializable set of a client's home, work and mobile numbers, held as strings exactly
 * as passed in.
 */
using System.Runtime.Serialization;

namespace IxbeVel.Session.SessionModel.Interface
{
    [DataContract]
    public class ClientTelephone
    {
        [DataMember]
        public string HomeTelephone { get; private set; }


        [DataMember]
        public string WorkTelephone { get; private set; }


        [DataMember]
        public string MobileTelephone { get; private set; }

        /// <summary>
        /// Arguments map by position to home, work and mobile; the order of the assignments below
        /// has no effect.
        /// </summary>
        public ClientTelephone(string home, string workTelephone, string mobileTelephone)
        {
            MobileTelephone = mobileTelephone;
            WorkTelephone = workTelephone;
            HomeTelephone = home;
        }
    }
}
