using System;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>Optional services: the plug-in works on without them (trail, trail converter, flow loader).</summary>
    public static class DiResolverExtensions
    {
        /// <summary>The registered implementation of T, or null when none is registered.</summary>
        public static T TryResolve<T>(this IDiResolver resolver) where T : class
        {
            try
            {
                return resolver.Resolve<T>();
            }
            catch (Exception e)
            {
                BriteMex.Diagnostics.OdsTrace.Instance.WriteVerbose("No " + typeof(T).Name + " registered: " + e.Message);
                return null;
            }
        }
    }
}
