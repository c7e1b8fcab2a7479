/*
 * Holds a shared routed command for lost keyboard focus and a helper that raises it on an element
 * without a parameter.
 */
using System.Windows;
using System.Windows.Input;
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.ReportBuilder.ReportBuilder.View
{
	[ExcludeFromCodeCoverage]
	public static class ViewCommands
	{
		public static readonly RoutedCommand KeyboardFocusLostCommand = new RoutedCommand();
		public static void ExecuteKeyboardFocusLostCommand( UIElement target )
		{
			KeyboardFocusLostCommand.Execute( null, target );
		}
	}
}
