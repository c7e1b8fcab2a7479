/*
 * Reports that the application cannot be restarted and throws if a restart is requested anyway; it
 * is registered as the IRestartService implementation.
 */
using System;
using ValdaVan.Modules.Common.ApplicationServices.Interface;
using Jalvetro.Framework.DI.Interface.Register;

namespace ValdaVan.Modules.Common.ApplicationServices
{
    [RegisterType(typeof(IRestartService))]
    public class RestartService : IRestartService, IGlobalSingletonDependency
    {
        public bool CanRestartApplication => false;

        public void RestartApplication()
        {
            // Always fails, which matches CanRestartApplication returning false.
            throw new InvalidOperationException("This application cannot be restarted");
        }
    }
}
