using System;
using BriteMex.Kernel.Adapters.StandaloneAdapter;
using BriteMex.Kernel.Data.Types;

namespace BriteMex.Kernel.Adapters.NoahModule
{
    /// <summary>
    /// The module program that NOAH 4 starts (OTO4OMS4.exe, as 396 NoahInstaller registers it): the
    /// kernel window of ZalriVio.exe, launched by NOAH.
    /// </summary>
    static class NoahModule
    {
        [STAThread]
        static void Main(string[] args)
        {
            ContainerForm.RunZalriVio(Launcher.Noah, args);
        }
    }
}
