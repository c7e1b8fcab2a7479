using Jalvetro.Framework.DI.Interface.Register;
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.Common.HelpProvider.Interface
{
    /// <summary>
    /// Interface for the HelpProvider component.
    /// </summary>
    public interface IHelpProvider : IGlobalSingletonDependency
    {
        /// <summary>
        /// Shows help.
        /// </summary>
        void ShowHelp();
    }

    /// <inheritdoc />
    [ExcludeFromCodeCoverage]
    internal abstract class IHelpProviderContract : IHelpProvider
    {
        /// <inheritdoc />
        public void ShowHelp()
        {
        }
    }
}
