/*
 * Declares the configuration contracts. IConfigurationBase gets and sets properties by a generic
 * id and an index, and it extends IGlobalSingletonDependency. Small interfaces expose an index, an
 * id and initialisation from a source object.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;

namespace BriteMex.Plugin.Immittance2.Configuration
{
    public enum ConfigurationClientType
    {
        KernelConfiguration,
        Configuration
    }

    public interface IConfigurationBase : IGlobalSingletonDependency
    {
        void SetProperty<PID>( PID configurationId, object newValue, int index );
        void SetPropertyList( Dictionary<object, object> changedProperties );
        object GetProperty<PID>( PID configurationId, int index );
    }

    public interface IIndexable
    {
        int Index { get; }
    }

    public interface IInitializable
    {
        void Initialize( object src, bool ignoreXmlIgnore );
    }

    public interface IPropertyId<T>
    {
        T Id { get; }
    }
}
