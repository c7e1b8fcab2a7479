namespace IxbeVel.Immittance.UIElements.ETFP
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Windows;
	using System.Windows.Controls;
	using NorsaVel.MeasureControls;
	using NorsaVel.WpfMvvm;

	/// <summary>
	/// Interaction logic for ETFPResultTable.xaml
	/// </summary>
	[ExcludeFromCodeCoverage]
	public partial class ETFPResultTable : MeasureControl
	{
		public ETFPResultTable()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// The base measure still runs so children get laid out, but the table reports a zero size
		/// to its parent.
		/// </summary>
		protected override Size MeasureOverride(Size constraint)
		{
			// This control will not give an anser to the width or height, therefore it will definitely exceeds the space available
			// Because of this the will give an other pair of values than zero, that we still don't want to consume any space at all to prevent
			//  any part of the grapgh form being cut-off, which would loose the meaning of the content (because the description could be lost
			//  while the content remains, which would be missinterpreted.
			base.MeasureOverride(constraint);
			// Reporting no desired size stops the table from taking space from the graph, so the
			// graph's description cannot be pushed off while its content stays.
			return new Size(0.0, 0.0);
		}
	}

	/// <summary>
	/// Each entry in Results becomes one column of the table.
	/// </summary>
	public class ETFPResultTableVM : ViewModelBase
	{
		public ETFPResultTableVM()
		{
			this.Results = new System.Collections.ObjectModel.ObservableCollection<ETFPResultColumnVM>();

		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024")]
		public System.Collections.ObjectModel.ObservableCollection<ETFPResultColumnVM> Results
		{
			get { return GetValue<System.Collections.ObjectModel.ObservableCollection<ETFPResultColumnVM>>(); }
			private set { SetValue(value); }
		}

	}

	public class ETFPResultColumnVM : ViewModelBase
	{
		public string OpenHeaderText
		{
			get { return GetValue<String>(); }
			set { SetValue(value); }
		}

		public string CloseHeaderText
		{
			get { return GetValue<String>(); }
			set { SetValue(value); }
		}

		public string PositiveOpenText
		{
			get { return GetValue<String>(); }
			set { SetValue(value); }
		}

		public string PositiveCloseText
		{
			get { return GetValue<String>(); }
			set { SetValue(value); }
		}

		public string NegativeOpenText
		{
			get { return GetValue<String>(); }
			set { SetValue(value); }
		}

		public string NegativeCloseText
		{
			get { return GetValue<String>(); }
			set { SetValue(value); }
		}
	}
}
