/*
 * Immutable, serializable personal name of a client.
 */
using System.Runtime.Serialization;

namespace IxbeVel.Session.SessionModel.Interface
{
    [DataContract]
    public class ClientName
    {
        [DataMember]
        public string Title { get; private set; }

        [DataMember]
        public string FirstName { get; private set; }

        [DataMember]
        public string LastName { get; private set; }

        [DataMember]
        public string MiddleName { get; private set; }

        /// <summary>
        /// Parameters run title, first, middle, last, while the properties declare LastName before
        /// MiddleName. All are plain strings stored as given.
        /// </summary>
        public ClientName(string title, string firstName, string middleName, string lastName)
        {
            Title = title;
            FirstName = firstName;
            MiddleName = middleName;
            LastName = lastName;
        }
    }
}
