/*
 * Shows a window bound to a model, modally or not; TViewModel is contravariant.
 */
namespace Jaltatec.Bootstrapper
{
	using System;
	using System.Windows;

	public interface IDialog<TView, in TViewModel> where TView : Window, new()
	{
		TView Window { get; }

		bool? ShowDialog(TViewModel model, IntPtr owner);

		void Show(TViewModel model, IntPtr owner);
	}
}
