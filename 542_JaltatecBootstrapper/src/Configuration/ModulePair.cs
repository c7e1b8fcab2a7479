using System;

namespace Jaltatec.Bootstrapper.Configuration
{
    /// <summary>
    /// A module on screen (Item1) and its copy read back from the saved configuration (Item2).
    /// </summary>
    public class ModulePair : Tuple<InstallModuleVM, InstallModuleVM>
    {
        public ModulePair(InstallModuleVM original, InstallModuleVM clone)
            : base(original, clone)
        {
        }
    }
}
