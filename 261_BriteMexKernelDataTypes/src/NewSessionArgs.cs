/*
 * Carries options for starting a new session: a suppressCP flag, the actors to use and a Canceled
 * flag.
 */
namespace BriteMex.Kernel.Data.Types
{
    using IxbeVel.MeasurementMetaData.Interface;

    public class NewSessionArgs
    {
        /// <summary>
        /// Shared instance that is created on first access. Its properties stay settable, so a
        /// change made through Empty is seen by every later caller.
        /// </summary>
        private static NewSessionArgs empty;

        private bool suppressCP;

        private Actors newActors;

        private bool canceled;

        public static NewSessionArgs Empty
        {
            get
            {
                if (empty == null)
                {
                    empty = new NewSessionArgs(false);
                }

                return empty;
            }
        }

        public NewSessionArgs(bool suppressCP)
        {
            this.suppressCP = suppressCP;
            this.canceled = false;
            this.NewActors = new Actors();
        }

        /// <summary>
        /// Copies both flags but shares the same Actors object with the source instead of creating
        /// a new one.
        /// </summary>
        public NewSessionArgs(NewSessionArgs args)
        {
            this.suppressCP = args.suppressCP;
            this.canceled = args.canceled;
            this.NewActors = args.NewActors;
        }

        public bool SuppressCP
        {
            get { return this.suppressCP; }
            set { this.suppressCP = value; }
        }

        public Actors NewActors
        {
            get { return this.newActors; }
            set { this.newActors = value; }
        }

        public bool Canceled
        {
            get { return this.canceled; }
            set { this.canceled = value; }
        }
    }
}
