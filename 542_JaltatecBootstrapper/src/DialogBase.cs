namespace Jaltatec.Bootstrapper
{
	using System;
	using System.Windows;

	using Jaltatec.Bootstrapper.Mainview;

	using WindowInteropHelper = System.Windows.Interop.WindowInteropHelper;

	/// <summary>
	/// Creates the window once and reuses it until it is closed, so its DataContext stays the model
	/// it was created with; later model arguments are ignored while it exists.
	/// </summary>
	public class DialogBase<TView, TViewModel> : IDialog<TView, TViewModel>
		where TView : Window, new()
		where TViewModel : IMainWindowModel
	{
		public TView Window { get; private set; }

		public bool? ShowDialog(TViewModel model, IntPtr owner)
		{
			if (this.Window == null)
			{
				this.Window = new TView();
				// The owner is the application's main window; the owner handle passed in is not
				// used here.
				this.Window.Owner = Application.Current.MainWindow;
				this.Window.DataContext = model;
				this.Window.Closed += (sender, e) => this.Window = null;
			}

			return this.Window.ShowDialog();
		}

		public void Show(TViewModel model, IntPtr owner)
		{
			if (this.Window == null)
			{
				this.Window = new TView();
				this.Window.Owner = Application.Current.MainWindow;
				this.Window.DataContext = model;
				this.Window.Closed += (sender, e) => this.Window = null;
			}

			WindowInteropHelper owners = new WindowInteropHelper(this.Window) { Owner = owner };
			this.Window.Show();
		}
	}
}
