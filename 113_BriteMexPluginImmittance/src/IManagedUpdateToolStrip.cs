namespace BriteMex.Plugin.Immittance
{
	/// <summary>
	/// A test modality's tool strip that follows the view: which tymp curve is selected, or all
	/// buttons disabled.
	/// </summary>
	public interface IManagedUpdateToolStrip
	{
		void UpdateToolStrip(ODSImpDef.TTympCurveSelector selectedCurves, bool bForceDisable);
	}
}
