using System.Globalization;

namespace BriteMex
{
    /// <summary>
    /// The alternative name for the client (e.g. "patient", as an installation property gives it),
    /// lower case and with an initial capital, for texts that name the client.
    /// </summary>
    public static class ClientProvider
    {
        private static string alternativeClient;
        private static string alternativeClientInitialCap;

        /// <summary>
        /// The alternative client name; stored in lower case.
        /// </summary>
        public static string AlternativeClient
        {
            get { return alternativeClient; }
            set
            {
                alternativeClient = value != null ? value.ToLower() : value;
                if (string.IsNullOrEmpty(value))
                {
                    alternativeClientInitialCap = value;
                }
                else
                {
                    alternativeClientInitialCap = char.ToUpper(value[0], CultureInfo.CurrentUICulture).ToString();
                    if (value.Length > 1)
                        alternativeClientInitialCap += value.Substring(1);
                }
            }
        }

        /// <summary>
        /// The alternative client name starting with an upper case letter.
        /// </summary>
        public static string AlternativeClientInitialCap
        {
            get { return alternativeClientInitialCap; }
        }
    }
}
