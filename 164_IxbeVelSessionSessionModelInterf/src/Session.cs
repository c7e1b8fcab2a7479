using System.Runtime.Serialization;

namespace IxbeVel.Session.SessionModel.Interface
{
    /// <summary>
    /// Pairs one client with one examiner. The members are held in readonly fields and cannot be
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
        }


        [DataMember]
        public Examiner Examiner
        {
            get
            {
                return _examiner;
            }
        }

        private readonly Examiner _examiner;

        private readonly Client _client;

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
