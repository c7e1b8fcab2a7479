/*
 * Builds the ADC request that adds a client to the device. It takes the client ID and the first
 * and last names from settable properties and emits each of them in double quotes.
 */
using System;
using System.Text;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    class AddClientCommand : IteraCommand, IAddClientCommand
    {
        internal string clientID;
        #region IDeviceCommand Members

        internal string firstName;
        internal string lastName;

        public override byte[] GetCommand()
        {
            // Encoded with code page 28591 (ISO-8859-1) rather than ASCII, so name characters up
            // to U+00FF keep one byte each. Example: ID 7 with names A and B gives ADC "7" "A"
            // "B";.
            return Encoding.GetEncoding(28591).GetBytes("ADC \"" + clientID + "\" \"" + firstName + "\" \"" + lastName + "\";");
                                                        //Command syntax -> ADC [<Flags>] <"ClientID"> <"First"> <"Last">
        }

        #endregion
        #region IAddClientCommand Members

        public string ClientId
        {
            get
            {
                return clientID;
            }
            set
            {
                clientID = value;
            }
        }

        public string FirstName
        {
            get
            {
                return firstName;
            }
            set
            {
                firstName = value;
            }
        }

        public string LastName
        {
            get
            {
                return lastName;
            }
            set
            {
                lastName = value;
            }
        }

        #endregion
    }
}
