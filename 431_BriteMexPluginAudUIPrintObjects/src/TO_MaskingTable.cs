using System.Windows.Forms;
using BriteMex.Plugin.Aud.UI.Graph;
namespace BriteMex.Plugin.Aud.UI.PrintObjects {
    /// <summary>
    /// Masking table print element that adds wider margins than the base table.
    /// </summary>
    public class TO_MaskingTable : MaskingTableBase
    {
        #region Construction
        public TO_MaskingTable()
        {           
        }

        /// <summary>
        /// Wider margins around the table in the printouts..
        /// </summary>
        /// <param name="graph"></param>
        protected override void InitializeGraphSettings(MaskingTable graph) {
            base.InitializeGraphSettings(graph);
            // Set after the base initialisation so these margins replace the base values: left 30,
            // top 5, right 5, bottom 20.
            graph.Margin = new Padding(30, 5, 5, 20);
        }
        #endregion
    }
}
