/*
 * Reports a fixed client id of "0"; values assigned to ClientId are discarded.
 */
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
	internal class GetCurrentClientIdCommand : IGetCurrentClientIdCommand
    {
        internal GetCurrentClientIdCommand()
		{
		}

        public string ClientId
        {
            get { return "0"; }
            set { }
		}
	}
}
