/*
 * Builds the "NTF" command that sets a socket's equalizer filter for six signal kinds in one
 * write: pure tone, narrow band noise, narrow band stimulus, speech noise, white noise and speech.
 * Each value is sent as its enum number. These are the same six kinds that
 * GetTransducerEqualizingFiltersCommand reads per socket. Any filter left unset is sent as enum
 * value 0.
 */
namespace BriteMex.Plugin.Aud.Data
{
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// The write transducer equalizing filters commands.
    /// </summary>
    public class WriteTransducerEqualizingFilters : AlligatorCommand, IDeviceCommand
    {
        internal SocketId socketId;

        internal TransducerEqualizerFilters pureToneFilter;

        internal TransducerEqualizerFilters nbnFilter;

        internal TransducerEqualizerFilters nbStimFilter;

        internal TransducerEqualizerFilters snFilter;

        internal TransducerEqualizerFilters wnFilter;

        internal TransducerEqualizerFilters speechFilter;

        public override byte[] GetCommand()
        {
            // The order in the text is fixed: socket, pure tone, nbn, nb stim, speech noise, white
            // noise, speech. For example, socket 1 with filters numbered 0 to 5 in that order
            // gives "NTF 1 0 1 2 3 4 5;".
            string s = string.Format(
                "NTF {0} {1} {2} {3} {4} {5} {6};",
                (int)this.socketId,
                (int)this.pureToneFilter,
                (int)this.nbnFilter,
                (int)this.nbStimFilter,
                (int)this.snFilter,
                (int)this.wnFilter,
                (int)this.speechFilter);

            return Encoding.ASCII.GetBytes(s);
        }

        public SocketId SocketId
        {
            get
			{
                return this.socketId;
			}

            set
			{
                this.socketId = value;
			}
        }

        public TransducerEqualizerFilters PureToneFilter
        {
            get
			{
                return this.pureToneFilter;
			}

            set
			{
                this.pureToneFilter = value;
			}
        }

        public TransducerEqualizerFilters NbnFilter
        {
            get
			{
                return this.nbnFilter;
			}

            set
			{
                this.nbnFilter = value;
			}
        }

        public TransducerEqualizerFilters NbStimFilter
        {
            get
			{
                return this.nbStimFilter;
			}

            set
			{
                this.nbStimFilter = value;
			}
        }

        public TransducerEqualizerFilters SnFilter
        {
            get
			{
                return this.snFilter;
			}

            set
			{
                this.snFilter = value;
			}
        }

        public TransducerEqualizerFilters WnFilter
        {
            get
			{
                return this.wnFilter;
			}

            set
			{
                this.wnFilter = value;
			}
        }

        public TransducerEqualizerFilters SpeechFilter
        {
            get
			{
                return this.speechFilter;
			}

            set
			{
                this.speechFilter = value;
			}
        }
    }
}
