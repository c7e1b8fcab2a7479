/*
 * Immutable, serializable postal address of a client, set once through the constructor and exposed
 * through private setters.
 */
using System.Runtime.Serialization;

namespace IxbeVel.Session.SessionModel.Interface
{
    [DataContract]
    public class ClientAddress
    {
        [DataMember]
        public string Address1 { get; private set; }

        [DataMember]
        public string Address2 { get; private set; }

        [DataMember]
        public string Address3 { get; private set; }

        [DataMember]
        public string State { get; private set; }

        [DataMember]
        public string City { get; private set; }

        [DataMember]
        public string Country { get; private set; }

        [DataMember]
        public string PostalCode { get; private set; }

        /// <summary>
        /// The parameters put city before state, which is the reverse of the property declarations,
        /// so callers must pass (…, city, state, …). Both are strings, so the compiler would not
        /// catch a swap.
        /// </summary>
        public ClientAddress(string address1, string address2, string address3, string city, string state, string country, string postalcode)
        {
            Country = country;
            State = state;
            City = city;
            Address3 = address3;
            Address2 = address2;
            Address1 = address1;
            PostalCode = postalcode;
        }
    }
}
