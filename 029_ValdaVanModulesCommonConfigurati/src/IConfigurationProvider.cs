using System.Linq;

using Jalvetro.Framework.DI.Interface.Register;

namespace ValdaVan.Modules.Common.ConfigurationRepository.Interface
{
    /// <summary>
    /// An object that is interested in some contents on the application's 
    /// configuration file might decide to check this provider, that 
    /// reads it for whoever wants to read it from them.
    /// </summary>
    public interface IConfigurationProvider : ICompositionDependency
    {
        /// <summary>
        /// Names the configuration this provider reads; its Category shows which repository it
        /// belongs to.
        /// </summary>
        ConfigurationModelId TargetConfiguration { get; }
        /// <summary>
        /// Must be called before the provider's contents are read; Initialized reports whether that
        /// has happened.
        /// </summary>
        void Initialize();
        bool Initialized { get; }
    }
}
