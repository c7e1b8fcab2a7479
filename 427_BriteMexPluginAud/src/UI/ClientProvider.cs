namespace BriteMex.Plugin.Aud.UI
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Provides Aud client extensions.
    /// </summary>
    public static class ClientProvider
    {
        private static string alternativeClient;
        private static string alternativeClientInitialCap;

        /// <summary>
        /// Gets or sets the alternative GUI client name (as returned by an installation property getter).
        /// </summary>
        public static string AlternativeClient
        {
            get
            {
                return alternativeClient;
            }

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
                    {
                        alternativeClientInitialCap += value.Substring(1);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the alternative GUI client name that starts with an upper case character.
        /// </summary>
        public static string AlternativeClientInitialCap
        {
            get
            {
                return alternativeClientInitialCap;
            }
        }
    }
}
