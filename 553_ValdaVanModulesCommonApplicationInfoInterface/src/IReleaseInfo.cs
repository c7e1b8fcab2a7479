/*
 * Exposes the installed program's version, whether it is a release build, and its build date,
 * through an interface marked as a global singleton dependency.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;

namespace ValdaVan.Modules.Common.ApplicationInfo.Interface
{
    ///<summary>The version of the installed program.</summary>
    public interface IReleaseInfo : IGlobalSingletonDependency
    {
        Version ApplicationVersion { get; }

        bool IsReleaseVersion { get; }

        DateTime BuildDate { get; }
    }
}
