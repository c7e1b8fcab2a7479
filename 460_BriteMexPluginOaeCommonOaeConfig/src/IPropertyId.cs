#region Using directives

#endregion // Using directives

using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    /// <summary>
    /// Interface declaration for properties with ConfigurationId.
    /// </summary>
    public interface IPropertyId<T>
    {
        /// <summary>
        /// Read-only identifier for the property; T is the identifier type.
        /// </summary>
        T Id
        {
            get;
        }
    }
}
