namespace IxbeVel.Pmm.RearPresentation.ReportElementDefinition.RearLegend
{
	/// <summary>
	/// Display order for the legend settings. It is separate from the graph order, so Ear and
	/// FittingMode keep their own positions here.
	/// </summary>
	enum SettingsOrder
	{
		Ear = 0,
		FittingMode,
		CurveColor,
		CurveVisibility,
		HeaderText,
		// The names the legend's provider registers its editors under
		EarState = Ear,
		FittingColors = CurveColor,
		FittingVisible = CurveVisibility,
		LegendHeaderText = HeaderText
	}
}
