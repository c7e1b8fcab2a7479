/*
 * Chooses a graph's DataTemplate by runtime type: contour and function graphs get their own
 * templates, and null or other graphs fall back to ForceRenderTemplate.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxbeVel.Audiometry.LoudnessScalingPresentation.ViewModel.LSTable.View
{
	public class GraphTemplateSelector : DataTemplateSelector
	{
		public DataTemplate ContourGraphTemplate { get; set; }
		public DataTemplate FunctionGraphTemplate { get; set; }
		public DataTemplate ForceRenderTemplate { get; set; }

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			if (item != null)
			{
				// A non-null item that is not a LoudnessGraphBase makes this cast throw
				// InvalidCastException.
				var graph = (LoudnessGraphBase)item;

				if (graph is LoudnessContourGraph)
				{
					return ContourGraphTemplate;
				}

				if (graph is LoudnessFunctionGraph)
				{
					return FunctionGraphTemplate;
				}
			}

			return ForceRenderTemplate;
		}
	}
}
