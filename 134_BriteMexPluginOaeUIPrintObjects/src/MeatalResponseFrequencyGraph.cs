/*
 * Print object that reuses the generic meatal-response base graph, closed over the common
 * meatal-response frequency graph type, and exposes it as IGraphWpf.
 */
namespace BriteMex.Plugin.Oae.UI.PrintObjects
{
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.LowLevelUtility;
using System.Windows.Ink;
using System.Windows;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
    public class MeatalResponseFrequencyGraph : MeatalResponseBaseGraph<UiCommon.MeatalResponseFrequencyGraph>, IGraphWpf
    {
public MeatalResponseFrequencyGraph() : base(){}
    }
}
