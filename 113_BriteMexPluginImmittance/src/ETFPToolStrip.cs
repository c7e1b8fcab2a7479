/*
 * Strip with only the base buttons. Its UpdateToolStrip leaves every button as it is, and its
 * GetToolStrip just makes the base tagging public.
 */
namespace BriteMex.Plugin.Immittance
{
	using System.Windows.Forms;
	using ODSImpDef;

	public class ETFPToolStrip : BaseToolStrip, IManagedUpdateToolStrip
	{

		public ETFPToolStrip()
        { }

		public virtual void UpdateToolStrip(ODSImpDef.TTympCurveSelector selectedCurves, bool bForceDisable)
		{
		}     

        public new virtual ToolStrip GetToolStrip(Control control)
        {
            return base.GetToolStrip(control);
        }

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ETFPToolStrip));
			this.SuspendLayout();
			resources.ApplyResources(this, "$this");
			this.Name = "ETFPToolStrip";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

    }
}
