using System.Runtime.CompilerServices;

// The NOAH front (395 BriteMex.Kernel.Data.Noah) creates the NOAH 4 commands and installer.
[assembly: InternalsVisibleTo("BriteMex.Kernel.Data.Noah")]
