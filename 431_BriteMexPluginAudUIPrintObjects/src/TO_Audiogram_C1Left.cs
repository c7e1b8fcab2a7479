/*
 * Left-ear audiogram print with a 30-pixel left and 20-pixel bottom graph margin.
 */
using System.Windows.Forms;
using BriteMex.BaseGraph;
using BriteMex.D3DBase;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    public class TO_Audiogram_C1Left : AudiogramBase
    {
        public TO_Audiogram_C1Left()
            : base(EarStates.Left)
        {

        }

        protected override void InitializeGraphSettings(BaseGraph.BaseGraph graph)
        {
            base.InitializeGraphSettings(graph);
            graph.Margin = new Padding(30, 5, 5, 20);
            // Runs at every draw before the range is applied, so the 250 Hz to 8 kHz range always
            // wins over attributes.
            FrequencyRange = FrequencyRange.F250F8K;
        }
    }
}
