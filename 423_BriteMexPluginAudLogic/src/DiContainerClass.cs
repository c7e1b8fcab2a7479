/*
 * Keeps one static resolver that a plugin registers through SetResolver; reading Instance before
 * that throws InvalidOperationException.
 */
using System;
using BriteMex.Plugin;

namespace BriteMex.Plugin.Aud.Logic
{
    public class DiContainerClass
    {
        private static IDiResolver _instance;

        public static IDiResolver Instance
        {
            get
            {
                if (_instance == null)
                {
                    throw new InvalidOperationException("Resolver not set by plugin yet.");
                }
                return _instance;
            }
        }

        public static void SetResolver(IDiResolver resolver)
        {
            // Each later call replaces the stored resolver, and passing null makes Instance throw
            // again.
            _instance = resolver;
        }
    }
}
