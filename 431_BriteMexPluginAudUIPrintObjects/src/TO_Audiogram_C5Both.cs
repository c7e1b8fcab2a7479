/*
 * Audiogram print object fixed to both ears, passing EarStates.Both to its base and using octave
 * frequency spacing.
 */
using System.Windows.Forms;
using BriteMex.GuiTools.WpfGraphs;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    public class TO_Audiogram_C5Both  : AudiogramBase
    {
        #region Construction
        public TO_Audiogram_C5Both()
            : base(EarStates.Both)
        {
            this.FrequencyRange = BriteMex.Plugin.Aud.FrequencyRange.Octave; 
        }
        #endregion
    }
}
