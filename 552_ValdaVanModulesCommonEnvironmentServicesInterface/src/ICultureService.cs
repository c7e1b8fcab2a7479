using System.Collections.Generic;
using System.Globalization;
using Jalvetro.Framework.DI.Interface.Register;

namespace ValdaVan.Modules.Common.EnvironmentServices.Interface
{
    ///<summary>The culture the program runs in and the cultures it has translations for.</summary>
    public interface ICultureService : IGlobalSingletonDependency
    {
        CultureInfo CurrentCulture { get; }

        IEnumerable<CultureInfo> GetSupportedCulture();
    }
}
