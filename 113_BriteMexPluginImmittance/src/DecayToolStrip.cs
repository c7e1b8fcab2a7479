/*
 * Adds no buttons of its own. It meets IManagedUpdateToolStrip with an UpdateToolStrip that
 * changes nothing, and makes the base GetToolStrip public, so only the base buttons appear.
 */
namespace BriteMex.Plugin.Immittance
{
	using ODSImpDef;
    /// <summary>
	/// Summary description for DecayToolStrip.
	/// </summary>
	public class DecayToolStrip : BaseToolStrip, IManagedUpdateToolStrip
	{
        public DecayToolStrip()
        {
        }
        
		public virtual void UpdateToolStrip(ODSImpDef.TTympCurveSelector selectedCurves, bool bForceDisable)
		{
		}

        public new virtual System.Windows.Forms.ToolStrip GetToolStrip(System.Windows.Forms.Control control)
        {
            return base.GetToolStrip(control);
        }

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DecayToolStrip));
			this.SuspendLayout();
			resources.ApplyResources(this, "$this");
			this.Name = "DecayToolStrip";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
    }
}
