/*
 * Immutable, serializable identity of the examiner in a session, made of initials and a full name,
 * both stored exactly as passed to the constructor.
 */
using System.Runtime.Serialization;

namespace IxbeVel.Session.SessionModel.Interface
{
    [DataContract]
    public class Examiner
    {
        [DataMember]
        public string Initials
        {
            get;
            private set;
        }

        [DataMember]
        public string Name
        {
            get;
            private set;
        }

        public Examiner(string initials, string name)
        {
            this.Initials = initials;
            this.Name = name;
        }
    }
}
