namespace BriteMex.Plugin.Shared.Vsm.UI.Components
{
	/// <summary>
	/// Values of IGraphView.RecordedCurveSelected: the index of the highlighted recorded curve.
	/// </summary>
	public static class RecordedCurveStates
	{
		/// <summary>The first recorded curve.</summary>
		public const int Selected1 = 0;
	}

	/// <summary>
	/// The selection values the graph views share.
	/// </summary>
	public static class AudiogramGraphBase
	{
		public static class AudiogramCurveSelection
		{
			/// <summary>No recorded curve highlighted (an index no curve has, as GraphView uses for the other ear's graph).</summary>
			public const int AudiogramSelectionNone = int.MaxValue;
		}
	}
}
