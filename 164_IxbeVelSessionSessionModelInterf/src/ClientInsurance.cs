/*
 * Immutable, serializable pair of insurance entries for a client; either may be null, since the
 * constructor stores both arguments unchecked.
 */
using System.Runtime.Serialization;

namespace IxbeVel.Session.SessionModel.Interface
{
    [DataContract]
    public class ClientInsurance
    {
        [DataMember]
        public string Insurance1 { get; private set; }

        [DataMember]
        public string Insurance2 { get; private set; }

        public ClientInsurance(string insurance1, string insurance2)
        {
            Insurance2 = insurance2;
            Insurance1 = insurance1;
        }
    }
}
