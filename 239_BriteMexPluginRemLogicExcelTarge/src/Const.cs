/*
 * Defines one internal integer constant for code in this namespace.
 */
namespace BriteMex.Plugin.Rem.Logic.ExcelTargetRule
{
    internal class Const
    {
        internal const int LenOfCombined3rdOctAndAudFrequencies = 24;
    }
}
