using System.Runtime.CompilerServices;

// The Noah 3 and Noah 4 connections derive from the internal command classes of NoahBase.
[assembly: InternalsVisibleTo("BriteMex.Kernel.Data.Noah")]
[assembly: InternalsVisibleTo("BriteMex.Kernel.Data.Noah4")]
