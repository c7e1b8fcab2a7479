using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.UI
{
    using System.Collections.Generic;

    using System.Windows.Forms;

    using IxbeVel.MeasurementMetaData.Interface;

    /// <summary>
    /// Supplies the list the page loads on its first display and saves it. The page's Cancel passes
    /// false to save without closing.
    /// </summary>
    public interface ISetupSubjectWizard
    {
        List<ClientTest> ClientList { get; }

        void SaveClients(bool close);
    }

    /// <summary>
    /// The client struct is used to store whether the client is tested or not.
    /// Used mainly at the moment for validation purposes, so it is easy to work
    /// out whether a client has had settings applied to them or not.
    /// </summary>
    public struct ClientTest
    {
        
        /// <summary>
        /// ClientTest is a struct, so every read from a Tag or a list is a copy. Setting Tested on
        /// a copy leaves the stored entry unchanged.
        /// </summary>
        private Client client;

        private bool tested;

        /// <summary>
        /// The client being created
        /// </summary>
        public Client Client
        {
            get
            {
                return this.client;
            }
            set
            {
                this.client = value;
            }
        }

        /// <summary>
        /// Whether the client has been tested
        /// </summary>
        public bool Tested
        {
            get
            {
                return this.tested;
            }
            set
            {
                this.tested = value;
            }
        }
    }


}
