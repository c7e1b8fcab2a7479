/*
 * Lists the stored Oldenburg measurements and lets the user open or delete them. The data
 * handler's DataChanged event rebuilds DataCol on the UI thread, with one entry per matching
 * action: its date and a display name looked up in the string resources. Opening sends the raw
 * data of each action that matches the selected date to MolmAppHandler, whose start and end events
 * show and close a wait dialog over the kernel window. The delete button is enabled only when the
 * handler allows editing and an editable action exists for the selected date.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Resources;
using System.Threading;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Input;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UILibrary;

namespace BriteMex.Plugin.Aud.UI
{
    // The delegate: BriteMex.Plugin.Action (101, an outer namespace) would be found first.
    using Action = System.Action;

	/// <summary>
	/// Interaction logic for WPFOldenburgView.xaml
	/// </summary>
	public partial class WpfOldenburgView : WPFCommonView, IWPFView
	{
		/// <summary>
		/// This is a dependency property so XAML bindings can reach the collection. It is assigned
		/// once in the constructor and then only cleared and refilled, so the bound instance never
		/// changes.
		/// </summary>
		private static readonly DependencyProperty DataColProperty = DependencyProperty.Register("DataCol", typeof(DataCollection), typeof(WPFCommonView));
		private DataCollection DataCol
		{
			get { return (DataCollection)GetValue(DataColProperty); }
			set { SetValue(DataColProperty, value); }
		}

		public WpfOldenburgView()
		{
			InitializeComponent();

			DataCol = new DataCollection();

			LazySingletonBase<MolmAppHandler>.Instance.MolmStarted += OnMolmStarted;
			LazySingletonBase<MolmAppHandler>.Instance.MolmEnded += OnMolmEnded;
			OldenburgDataHandler.Instance.DataChanged += DataChanged;
		}

		private void OnMolmStarted(object sender, EventArgs e)
		{
			var win = AudKernelAccess.Instance.GetKernelWindow();
            OdsTrace.Instance.WriteVerbose("WpfOldenburgView.OnMolmStarted says: Showing kernel window.");
			UILibrary.WaitForCloseDialog.ShowIt(win);
		}

		private void OnMolmEnded(object sender, EventArgs e)
		{
			UILibrary.WaitForCloseDialog.CloseIt();
		}

		private void DataChanged()
		{
			// The event may come from another thread. Invoke is synchronous, so the caller waits
			// until the list has been rebuilt on the UI thread.
			if (this.Dispatcher.CheckAccess())
				UpdateData();
			else
				this.Dispatcher.Invoke(new Action(UpdateData));
		}

		private void UpdateData()
		{
			DataCol.Clear();

			// Every action is accepted; sub-actions are filtered to the Oldenburg data type, and
			// each returned action gives one list entry.
			foreach (BriteMex.Data.OtherInfo_0_0.OtherInfoAction noahAction in OldenburgDataHandler.Instance.QuerySubActions(noahAction => true,
				subAction => subAction.DataType == OldenburgDataHandler.dataGuid))
			{
				string desc = this.GetTestFriendlyName(noahAction.Description);
				DataCol.Add(new DataItem() { Date = noahAction.Date, Description = desc });
			}
		}

		private string GetTestFriendlyName(string test)
		{
			try
			{
				ResourceManager rm = new ResourceManager(typeof(OldenburgStringResource));
				string name = rm.GetString(test);

				// A missing resource key gives null, and any exception also falls back, so the raw
				// description is shown unchanged.
				return name ?? test;
			}
			catch
			{
				return test;
			}
		}

		private void listBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			EnableButtons();
		}

		private void EnableButtons()
		{
			var di = listBox.SelectedItem as DataItem;
			if (di == null || !OldenburgDataHandler.Instance.CanEdit())
			{
				deleteButton.IsEnabled = false;
				return;
			}

			// Only editable actions whose sub-actions have the Oldenburg type and the exact date
			// of the selected item count here.
			var tci = OldenburgDataHandler.Instance.QuerySubActions(noahAction => noahAction.CanEdit,
				meas => meas.DataType == OldenburgDataHandler.dataGuid && meas.Date == di.Date);

			deleteButton.IsEnabled = tci.Count() > 0;
		}

		private void listBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
		    OpenMeasurement();
		}

		private void OpenButton_Click(object sender, RoutedEventArgs e)
		{
			this.OpenMeasurement();
		}

		private void DeleteButton_Click(object sender, RoutedEventArgs e)
		{
			this.DeleteMeasurement();
		}

		private void OpenMeasurement()
		{
            var di = listBox.SelectedItem as DataItem;

		    if (di == null)
		        return;

		    DateTime selectedDate = di.Date;

            // Each action that matches the selected date is opened by its own OpenMolmTest call
            // with the same device name.
            foreach (BriteMex.Data.OtherInfo_0_0.OtherInfoAction noahAction in OldenburgDataHandler.Instance.QuerySubActions(noahAction => true,
                meas => meas.DataType == OldenburgDataHandler.dataGuid && meas.Date == selectedDate))
            {
                LazySingletonBase<MolmAppHandler>.Instance.OpenMolmTest(noahAction.Data.ToArray(), AudService.Instance.DeviceNameForOldenburg);
            }
		}

		private void DeleteMeasurement()
		{
			DataItem di = listBox.SelectedItem as DataItem;
			// The action to delete is found by data type and the selected item's date; with
			// nothing selected, nothing happens.
			if (di != null)
				OldenburgDataHandler.Instance.DeleteAction(OldenburgDataHandler.dataGuid, di.Date);
		}
	}

	/// <summary>
	/// A list row, observable so that bound controls update when Date or Description is set.
	/// </summary>
	class DataItem : INotifyPropertyChanged
	{
		private string description = "";

		private DateTime date;
		public DateTime Date
		{
			get { return date; }
			set
			{
				date = value;
				OnPropertyChanged("Date");
			}
		}

		public string Description
		{
			get { return description; }
			set
			{
				description = value;
				OnPropertyChanged("Description");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string name)
		{
			// Copying the handler to a local keeps it from becoming null between the check and the
			// call if a listener unsubscribes.
			PropertyChangedEventHandler handler = PropertyChanged;

			if (handler != null)
			{
				var e = new PropertyChangedEventArgs(name);
				handler(this, e);
			}
		}
	}

	class DataCollection : ObservableCollection<DataItem>
	{
	}

	class DateTimeConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// A null value or any type other than DateTime yields null here, and that leads to the
			// throw. Dates are formatted with the current UI culture.
			var v = value as DateTime?;
			if (v != null)
				return v.Value.ToString(Thread.CurrentThread.CurrentUICulture);
			else
				throw new ArgumentException("Value converter encountered an unexpected type. Type was: " +
						value.GetType() + ". Type expected: " + typeof(DateTime) + ".");
		}

		/// <summary>
		/// Only one-way binding is supported; converting back always throws.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}

}
