using System.Runtime.Serialization;

namespace IxbeVel.Session.SessionModel.Interface
{
    /// <summary>
    /// Pairs one client with one examiner. The members are held in private fields and are not
    /// replaced after construction.
    /// </summary>
    [DataContract]
    public class Session
    {
        [DataMember]
        public Client Client
        {
            get
            {
                return _client;
            }
            private set
            {
                _client = value;
            }
        }


        [DataMember]
        public Examiner Examiner
        {
            get
            {
                return _examiner;
            }
            private set
            {
                _examiner = value;
            }
        }

        private Examiner _examiner;

        private Client _client;

        /// <summary>
        /// Both arguments are stored without null checks.
        /// </summary>
        public Session(Client client, Examiner examiner)
        {
            this._client = client;
            this._examiner = examiner;
        }
    }
}
